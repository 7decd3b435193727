/*
 * Opens a soft phone for the configured company and user, reuses one the provider already holds,
 * and closes every held phone on Stop. Open reads the config, builds a SoftPhoneId and asks the
 * provider; only on a miss does OpenSoftPhone create the phone through the factory, register it
 * and subscribe to its connection status. Each status change, and the initial status, is raised on
 * LineStatusChangedEvent as LineStatusArgs.
 */
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;

namespace PELDEBEX.Client.Phone.Dialer
{
    public class SoftPhoneService : BaseClass, ISoftPhoneService
    {
        private readonly ISoftPhoneConfigService _softPhoneConfigService;
        private readonly ISoftPhoneProvider _softPhoneProvider;
        private readonly ISoftPhoneFactory _softPhoneFactory;

        public SoftPhoneService(ISoftPhoneConfigService softPhoneConfigService, ISoftPhoneProvider softPhoneProvider, ISoftPhoneFactory softPhoneFactory)
        {
            _softPhoneConfigService = softPhoneConfigService;
            _softPhoneProvider = softPhoneProvider;
            _softPhoneFactory = softPhoneFactory;
        }

        public event System.Action<LineStatusArgs> LineStatusChangedEvent;

        public async System.Threading.Tasks.Task<ISoftPhoneWrapper> Open()
        {
            var softPhoneConfig = await _softPhoneConfigService.GetSoftPhoneConfig().ConfigureAwait(false);

            if (softPhoneConfig is null)
            {
                // With no config there is nothing to open, so the caller gets null instead of a
                // wrapper.
                return default;
            }

            var softPhoneId = new SoftPhoneId(softPhoneConfig.CompanyName, softPhoneConfig.UserName);
            var softPhone = _softPhoneProvider.GetSoftPhone(softPhoneId);

            if (softPhone is null)
            {
                softPhone = await OpenSoftPhone(softPhoneId, softPhoneConfig.Password).ConfigureAwait(false);
            }

            return softPhone;
        }

        public async System.Threading.Tasks.Task Stop()
        {
            var connectIds = _softPhoneProvider.GetConnectSoftPhoneIds();

            foreach (var connectId in connectIds)
            {
                // The ids are a snapshot, so an id may already have been cleared elsewhere; then
                // ClearSoftPhone returns null and there is nothing to close.
                var softPhone = _softPhoneProvider.ClearSoftPhone(connectId);

                if (softPhone is null)
                {
                    continue;
                }

                await _softPhoneFactory.CloseSoftPhone(softPhone).ConfigureAwait(false);
            }
        }

        private async System.Threading.Tasks.Task<ISoftPhoneWrapper> OpenSoftPhone(SoftPhoneId softPhoneId, string password)
        {
            var softPhone = await _softPhoneFactory.CreateSoftPhone(softPhoneId, password).ConfigureAwait(false);
            _ = _softPhoneProvider.AddSoftPhone(softPhoneId, softPhone);

            var softPhoneWrapper = _softPhoneProvider.GetSoftPhone(softPhoneId);
            softPhoneWrapper.SoftPhone.SoftPhoneConnectionStatusChangedEvent += OnSoftPhoneConnectionStatusChanged;
            // Invoked once by hand with the current status so listeners learn the state the phone
            // has at creation, not only later changes.
            OnSoftPhoneConnectionStatusChanged(softPhoneWrapper.SoftPhone.SoftPhoneConnectionStatus);

            return softPhoneWrapper;
        }

        private void OnSoftPhoneConnectionStatusChanged(SoftPhoneConnectionStatus softPhoneConnectionStatus)
        {
            // The config is fetched again on every status change and waited on synchronously
            // through Result, to put its user name and presence into the event args.
            var config = _softPhoneConfigService.GetSoftPhoneConfig().Result;
            var userName = config?.UserName;

            if (softPhoneConnectionStatus == SoftPhoneConnectionStatus.Connect)
            {
                // The first argument tells whether a config exists, the second whether the phone
                // is connected; any status other than Connect is reported as not connected.
                LineStatusChangedEvent?.Invoke(new LineStatusArgs(
                    config is not null,
                    true,
                    userName));
                return;
            }

            LineStatusChangedEvent?.Invoke(new LineStatusArgs(
                config is not null,
                false,
                userName));
        }
    }
}
