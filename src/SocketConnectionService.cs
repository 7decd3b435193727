/*
 * Opens a Socket.IO connection to the address given by the address service and returns it wrapped,
 * but only after the connect event arrives. Connect and disconnect events are forwarded as status
 * events on the wrapper. A temporary watcher releases a wait handle on connect; if that does not
 * happen within 30 seconds, the socket is closed and a TimeoutException is thrown. CloseConnect
 * closes a wrapper's socket and logs rather than throws on failure.
 */
using Quobject.SocketIoClientDotNet.Client;
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Phone.Dialer
{
    public class SocketConnectionService : ISocketConnectionService
    {
        private static readonly ILogger logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
        private readonly ISocketAddressService _socketAddressService;

        public SocketConnectionService(ISocketAddressService socketAddressService)
        {
            _socketAddressService = socketAddressService;
        }

        public async Task<SocketWrapper> Connect()
        {
            string hostURL = await _socketAddressService.GetSocketAddress();
            Quobject.SocketIoClientDotNet.Client.Socket socket = null;

            // The manual-reset handle starts unset and is set by the connect watcher; WaitOne
            // below blocks this thread rather than awaiting, for up to 30 seconds.
            EventWaitHandle waitHandle = new ManualResetEvent(false);
            Action<SocketStatus> connectWatcher = (status) =>
            {
                if (status == SocketStatus.Connect)
                {
                    logger.LogInformation("Connect !!");
                    // The pause runs on the socket's event thread before signalling, so Connect
                    // returns about 0.2 seconds after the connection is made.
                    Thread.Sleep(TimeSpan.FromSeconds(0.2));
                    waitHandle.Set();
                }
            };
            try
            {
                logger.LogInformation("ServerIp == ");

                socket = Quobject.SocketIoClientDotNet.Client.IO.Socket(hostURL);

                var socketWrapper = new SocketWrapper() { Socket = socket };
                socketWrapper.SocketStatusEvent += connectWatcher;

                socket.On(Socket.EVENT_CONNECT, () => { socketWrapper.TriggerSocketStatusEvent(SocketStatus.Connect); });
                socket.On(Socket.EVENT_DISCONNECT, () => { socketWrapper.TriggerSocketStatusEvent(SocketStatus.Close); });

                if (waitHandle.WaitOne(TimeSpan.FromSeconds(30)))
                {
                    // The watcher is detached once connected, so later reconnects no longer touch
                    // the wait handle; the connect and disconnect forwarders stay attached for the
                    // wrapper's consumers.
                    socketWrapper.SocketStatusEvent -= connectWatcher;
                    return socketWrapper;
                }

                throw new TimeoutException();
            }
            catch (Exception)
            {
                // Any failure, including the timeout, closes the socket on a best-effort basis;
                // socket is still null if IO.Socket itself threw, and close errors are swallowed
                // so the rethrow reports the original exception.
                try
                {
                    socket?.Close();
                }
                catch (Exception)
                {
                }

                throw;
            }
        }

        public async Task CloseConnect(SocketWrapper socketWrapper)
        {
            await Task.CompletedTask;
            try
            {
                // A null wrapper or socket makes this a no-op.
                socketWrapper?.Socket?.Close();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "close socket failed");
            }
        }

    }
}
