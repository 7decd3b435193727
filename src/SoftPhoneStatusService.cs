
/*
 * Holds the current soft phone wrapper and announces changes: setting a new one first raises
 * SoftPhoneDisposeEvent for the previous wrapper, then NewSoftPhoneCreatedEvent for the new one.
 */
namespace PELDEBEX.Client.Phone.Dialer
{
    public class SoftPhoneStatusService : ISoftPhoneStatusService
    {
        private ISoftPhoneWrapper _softPhoneWrapper;

        public event System.Action<ISoftPhoneWrapper> NewSoftPhoneCreatedEvent;

        public event System.Action<ISoftPhoneWrapper> SoftPhoneDisposeEvent;

        public void SetSoftPhone(ISoftPhoneWrapper softPhoneWrapper)
        {
            if (_softPhoneWrapper is not null)
            {
                SoftPhoneDisposeEvent?.Invoke(_softPhoneWrapper);
                _softPhoneWrapper = null;
            }

            _softPhoneWrapper = softPhoneWrapper;
            // Passing null still raises NewSoftPhoneCreatedEvent, with a null argument.
            NewSoftPhoneCreatedEvent?.Invoke(_softPhoneWrapper);
        }
    }
}
