using System;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// SoftPhoneWrapper
    /// </summary>
    public class SoftPhoneWrapper : ISoftPhoneWrapper
    {
        /// <summary>
        /// SoftPhone
        /// </summary>
        public ISoftPhone SoftPhone { get; }

        /// <summary>
        /// Raised when the SoftPhone Disposed
        /// </summary>
        public event EventHandler<EventArgs> SoftPhoneDisposed;

        /// <summary>
        /// SoftPhone
        /// </summary>
        /// <param name="softPhone">The softPhone</param>
        public SoftPhoneWrapper(ISoftPhone softPhone) => SoftPhone = softPhone;

        /// <summary>
        /// TriggerSoftPhoneDispose
        /// </summary>
        public void TriggerSoftPhoneDispose() => SoftPhoneDisposed?.Invoke(this, EventArgs.Empty);
    }
}
