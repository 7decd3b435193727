/*
 * Supplies the socket server address as an already completed task, always the same fixed local
 * HTTP address.
 */
using System;
using System.Threading.Tasks;

namespace PELDEBEX.Client.Phone.Dialer
{
    public class SocketAddressService : ISocketAddressService
    {
        public async Task<string> GetSocketAddress()
        {
            await Task.CompletedTask;

            var ip = "http://localhost:3031";
            return ip;
        }
    }
}
