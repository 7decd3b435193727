using System;
using Quobject.SocketIoClientDotNet.Client;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// SocketWrapper
    /// </summary>
    public class SocketWrapper
    {
        /// <summary>
        /// SocketStatus
        /// </summary>
        public SocketStatus SocketStatus { get; private set; }

        /// <summary>
        /// Socket
        /// </summary>
        public Socket Socket { get; set; }

        /// <summary>
        /// Raised when the socket status changed
        /// </summary>
        public event Action<SocketStatus> SocketStatusEvent;

        /// <summary>
        /// TriggerSocketStatusEvent
        /// </summary>
        /// <param name="socketStatus">The socket status</param>
        public void TriggerSocketStatusEvent(SocketStatus socketStatus)
        {
            // The status is stored before the event fires, so a handler that reads SocketStatus
            // sees the new value.
            SocketStatus = socketStatus;

            // A null check stands in for subscribers; with none, only the stored status changes.
            SocketStatusEvent?.Invoke(socketStatus);
        }
    }
}
