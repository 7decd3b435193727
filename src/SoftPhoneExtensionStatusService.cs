/*
 * Tracks the status of each phone extension in a case-insensitive dictionary keyed by extension.
 * When a softphone is created, the service subscribes to its status events and then sends the
 * extension request, blocking until it completes. Each status event either updates the stored
 * entry in place or adds a new one. SoftPhoneExtensionStatusChangedEvent is then raised with the
 * stored entry.
 */
using System;
using System.Collections.Generic;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// 软电话分机状态管理服务
    /// </summary>
    /// <remarks>
    /// 通过软电话上线后，第一时间获取分机列表状态，并注册监听状态变化。
    /// </remarks>
    public class SoftPhoneExtensionStatusService : ISoftPhoneExtensionStatusService
    {
        public SoftPhoneExtensionStatusService(ISoftPhoneStatusService softPhoneStatusService)
        {
            // With this comparer, extensions that differ only in letter case share one entry.
            m_SoftPhoneExtensionInfoDic = new Dictionary<string,SoftPhoneExtensionStatusInfo>(StringComparer.InvariantCultureIgnoreCase);
            softPhoneStatusService.NewSoftPhoneCreatedEvent += OnNewSoftPhoneCreatedEvent;
        }

        public IDictionary<string, SoftPhoneExtensionStatusInfo> GetSoftPhoneExtensionStatusInfos()
        {
            return m_SoftPhoneExtensionInfoDic;
        }

        public event Action<SoftPhoneExtensionStatusInfo> SoftPhoneExtensionStatusChangedEvent;

        private void OnNewSoftPhoneCreatedEvent(ISoftPhoneWrapper softPhoneWrapper)
        {
            // Holds only the most recent wrapper and is overwritten for each new softphone.
            m_SoftPhone = softPhoneWrapper;
            // Subscribing before sending the request means status events raised while it runs
            // already reach the handler.
            m_SoftPhone.SoftPhone.SoftPhoneExtensionStatusChangedEvent += OnSoftPhoneExtensionStatusChangedEvent;
            // Wait blocks the thread that raised the creation event. A failure in the task is
            // thrown here as an AggregateException.
            softPhoneWrapper.SoftPhone.SendExtensionMessage().Wait();
        }

        private void OnSoftPhoneExtensionStatusChangedEvent(SoftPhoneExtensionStatusInfo e)
        {
            // The stored object is updated in place, so subscribers receive that object rather
            // than e.
            if (m_SoftPhoneExtensionInfoDic.TryGetValue(e.Extension, out var info)) // 已经存在，更新状态
            {
                info.Status = e.Status;
                // Status is always overwritten, but a null name keeps the earlier name.
                info.ExtensionName = e.ExtensionName ?? info.ExtensionName;
            }
            else // 不存在, 添加
            {
                info = e;
                // The event object itself is stored and later mutated by updates.
                m_SoftPhoneExtensionInfoDic[e.Extension] = e;
            }

            SoftPhoneExtensionStatusChangedEvent?.Invoke(info);
        }

        private readonly IDictionary<string, SoftPhoneExtensionStatusInfo> m_SoftPhoneExtensionInfoDic;
        private ISoftPhoneWrapper m_SoftPhone;
    }
}
