/*
 * Keeps the list of calls that are currently in progress and raises CallingInfosChangedEvent,
 * passing the live list, after every change. A handler is attached to each softphone as it is
 * created. The start of an incoming call appends an entry, and the end of any call replaces the
 * list with an empty one. AddCallInfo lets other code append entries as well.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// 维护当前正在进行中的来电信息
    /// </summary>
    public class SoftPhoneCallingService : ISoftPhoneCallingService
    {
        /// <summary>
        /// Not readonly because the end of a call swaps in a new list. A list obtained earlier
        /// keeps its old entries.
        /// </summary>
        private IList<CallInfo> m_CallInfos;

        public event Action<IList<CallInfo>> CallingInfosChangedEvent;

        public SoftPhoneCallingService(ISoftPhoneStatusService softPhoneStatusService)
        {
            softPhoneStatusService.NewSoftPhoneCreatedEvent += OnNewSoftPhoneCreatedEvent;
            m_CallInfos = new List<CallInfo>();
        }

        /// <summary>
        /// Returns the field itself, not a copy. Holders see later additions but not the
        /// replacement made when a call ends.
        /// </summary>
        public IList<CallInfo> GetCallInfos()
        {
            return m_CallInfos;
        }

        public void AddCallInfo(CallInfo callInfo)
        {
            m_CallInfos.Add(callInfo);
            CallingInfosChangedEvent?.Invoke(m_CallInfos);
        }

        private void OnNewSoftPhoneCreatedEvent(ISoftPhoneWrapper softPhoneWrapper)
        {
            // Each new softphone gets its own handler, and earlier softphones stay subscribed.
            softPhoneWrapper.SoftPhone.OnCalled += OnCalled;
        }

        private void OnCalled(object sender, CalledEventArgs e)
        {
            // The end of any call clears every entry, not only the one for the call that ended.
            if (!e.IsStart)
            {
                m_CallInfos = new List<CallInfo>();
                CallingInfosChangedEvent?.Invoke(m_CallInfos);
            }
            else
            {
                // The start of an outgoing call adds nothing here. Such entries only arrive
                // through AddCallInfo.
                if (e.IsIncoming)
                {
                    var callInfo = new CallInfo
                    {
                        IsIncoming = true,
                        Remote = new Caller
                        {
                            Name = e.CallerName,
                            Number = e.CallerNumber
                        },
                        DateTime = DateTime.UtcNow
                    };

                    m_CallInfos.Add(callInfo);
                    CallingInfosChangedEvent?.Invoke(m_CallInfos);
                }
            }
        }
    }
}
