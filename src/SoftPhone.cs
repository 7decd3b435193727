using System;
using System.Threading.Tasks;
using PELDEBEX.Utils.DependencyInjection;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// SoftPhone
    /// </summary>
    public class SoftPhone : ISoftPhone
    {
        /// <summary>
        /// The soft phone connection Status
        /// </summary>
        public SoftPhoneConnectionStatus SoftPhoneConnectionStatus { get; set; }

        /// <summary>
        /// The softPhone method service
        /// </summary>
        public ISoftPhoneMethodService SoftPhoneMethodService { get; set; }


        /// <summary>
        /// SocketWrapper
        /// </summary>
        public SocketWrapper SocketWrapper { get; set; }

        /// <summary>
        /// Raised when receive socket Called Event
        /// </summary>
        public event EventHandler<CalledEventArgs> OnCalled;

        /// <summary>
        /// Raised when the soft phone connection changed status
        /// </summary>
        public event Action<SoftPhoneConnectionStatus> SoftPhoneConnectionStatusChangedEvent;

        /// <summary>
        /// Raised when the soft phone extension changed status
        /// </summary>
        public event Action<SoftPhoneExtensionStatusInfo> SoftPhoneExtensionStatusChangedEvent;

        /// <summary>
        /// TriggerOnCalled
        /// </summary>
        /// <param name="calledEventArgs">The calledEventArg</param>
        public void TriggerOnCalled(CalledEventArgs calledEventArgs) => OnCalled?.Invoke(this, calledEventArgs);

        /// <summary>
        /// TriggerSoftPhoneConnectionStatusChanged
        /// </summary>
        /// <param name="softPhoneConnectionStatus">The softPhoneConnectionStatus</param>
        public void TriggerSoftPhoneConnectionStatusChanged(SoftPhoneConnectionStatus softPhoneConnectionStatus)
        {
            // The property is set first so handlers reading SoftPhoneConnectionStatus during the
            // event see the value passed in.
            SoftPhoneConnectionStatus = softPhoneConnectionStatus;

            // Handlers receive the same status just stored; without subscribers the call only
            // updates the property.
            SoftPhoneConnectionStatusChangedEvent?.Invoke(softPhoneConnectionStatus);
        }

        /// <summary>
        /// TriggerSoftPhoneExtensionStatusChanged
        /// </summary>
        /// <param name="softPhoneExtensionStatusInfo">The softPhoneExtensionStatusInfo</param>
        public void TriggerSoftPhoneExtensionStatusChanged(SoftPhoneExtensionStatusInfo softPhoneExtensionStatusInfo) => SoftPhoneExtensionStatusChangedEvent?.Invoke(softPhoneExtensionStatusInfo);

        /// <summary>
        /// Call
        /// </summary>
        /// <param name="phoneNumber">phoneNumber</param>
        /// <returns>Task</returns>
        public async Task Call(string phoneNumber) => await SoftPhoneMethodService.Call(this, phoneNumber);

        /// <summary>
        /// SendExtensionMessage
        /// </summary>
        /// <returns>Task</returns>
        public async Task SendExtensionMessage() => await SoftPhoneMethodService.SendExtensionsMessage(this);
    }
}
