/*
 * Builds soft-phone login settings from the local soft-phone configuration and returns null when
 * the soft phone is disabled. The company name is fetched from the audio-visual server
 * configuration on first use and cached in the instance. The password is decrypted from its stored
 * hashed form.
 */
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Server;
using PELDEBEX.Utils.Common;
using System.Threading.Tasks;

namespace PELDEBEX.Client.Phone.Dialer
{
    public class SoftPhoneConfigService : ISoftPhoneConfigService
    {
        private string _companyName;

        public async Task<SoftPhoneConfig> GetSoftPhoneConfig()
        {
            await Task.CompletedTask;
            
            var softPhone = PELDEBEX.Client.Config.SoftPhoneConfig.InstanceOf();
            if (softPhone.Enable)
            {
                var config = new SoftPhoneConfig();
                // An empty fetched name is not cached, so the server is asked again on the next
                // call.
                if (string.IsNullOrEmpty(_companyName))
                {
                    _companyName = ServerProvider.Server.AudioVisualServerDB
                        .GetAudioVisualConfiguration().CompanyName;
                }

                config.CompanyName = _companyName;
                config.UserName = softPhone.Account;
                config.Password = Encryption.DecryptRegistry(softPhone.HashedPassword);
                return config;
            }

            return null;
        }


    }
}
