/*
 * Tracks open soft phones keyed by SoftPhoneId, each held in a SoftPhoneWrapper. AddSoftPhone
 * registers a phone and GetSoftPhone looks it up. GetConnectSoftPhoneIds takes a snapshot of the
 * keys, and ClearSoftPhone removes an entry, triggers the wrapper's dispose and returns the inner
 * phone so the caller can close it.
 */
using CommonLock = PELDEBEX.Utils.Common.TimedLock;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// Keeps at most one wrapper per SoftPhoneId; every dictionary access runs under
    /// _softPhonesLock.
    /// </summary>
    public class SoftPhoneProvider : ISoftPhoneProvider
    {
        private readonly object _softPhonesLock;
        private readonly System.Collections.Generic.IDictionary<SoftPhoneId, SoftPhoneWrapper> _softPhones;

        public SoftPhoneProvider()
        {
            _softPhonesLock = new object();
            _softPhones = new System.Collections.Generic.Dictionary<SoftPhoneId, SoftPhoneWrapper>();
        }

        public ISoftPhoneWrapper GetSoftPhone(SoftPhoneId softPhoneId)
        {
            using (CommonLock.Lock(_softPhonesLock))
            {
                if (_softPhones.TryGetValue(softPhoneId, out var softPhone))
                {
                    return softPhone;
                }

                // An unknown id gives null rather than an exception; SoftPhoneService.Open uses
                // that null to decide it must create a phone.
                return default;
            }
        }

        public System.Collections.Generic.IList<SoftPhoneId> GetConnectSoftPhoneIds()
        {
            // Returns a copy of the keys, taken under the lock, so callers can remove entries
            // while iterating the result.
            using (CommonLock.Lock(_softPhonesLock))
            {
                return System.Linq.Enumerable.ToList(_softPhones.Keys);
            }
        }

        public ISoftPhoneWrapper AddSoftPhone(SoftPhoneId softPhoneId, ISoftPhone softPhone)
        {
            using (CommonLock.Lock(_softPhonesLock))
            {
                var softPhoneWrapper = new SoftPhoneWrapper(softPhone);
                // The indexer overwrites an existing wrapper for the same id without disposing it,
                // so a second add for one id replaces the first.
                _softPhones[softPhoneId] = softPhoneWrapper;
                return softPhoneWrapper;
            }
        }

        public ISoftPhone ClearSoftPhone(SoftPhoneId softPhoneId)
        {
            using (CommonLock.Lock(_softPhonesLock))
            {
                _softPhones.TryGetValue(softPhoneId, out var softPhone);
                _ = _softPhones.Remove(softPhoneId);
                // Dispose runs after removal and under the lock, so no GetSoftPhone can hand out
                // the wrapper meanwhile; for an unknown id softPhone stays null and null is
                // returned.
                softPhone?.TriggerSoftPhoneDispose();
                return softPhone?.SoftPhone;
            }
        }
    }
}
