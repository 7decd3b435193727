/*
 * Shows a taskbar popup when an incoming call starts and the softphone setting for it is on. A
 * handler is attached to each softphone as it is created. For every such call the handler looks up
 * the caller's entity by number and builds a title and body for one of three cases: nothing known
 * about the caller, caller not matched, or caller matched. It then opens a PhoneAlerter on the
 * main form, passing the matched entity's item when one is available.
 */
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.MainFrm.TaskbarNotifier;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// 本类负责处理软电话客户端的通知，有弹出通知
    /// 等功能，当前只用于处理来电弹出通知
    /// </summary>
    public class SoftPhoneNotificationService : ISoftPhoneNotificationService
    {
        /// <summary>
        /// Resolves the caller's number to a stored entity for the popup text and item.
        /// </summary>
        private readonly IPhoneRelatedEntityService m_PhoneRelatedEntityService;

        /// <summary>
        /// 构造函数，负责订阅ISoftPhoneStatusService，即软电话状态变化事件，以便于当软电话创建之后添加软电话事件
        /// 监听，如来电等基础事件。
        /// </summary>
        /// <param name="softPhoneStatusService">软电话状态服务接口</param>
        public SoftPhoneNotificationService(ISoftPhoneStatusService softPhoneStatusService, IPhoneRelatedEntityService phoneRelatedEntityService)
        {
            m_PhoneRelatedEntityService = phoneRelatedEntityService;
            softPhoneStatusService.NewSoftPhoneCreatedEvent += OnNewSoftPhoneCreatedEvent;
        }

        private void OnNewSoftPhoneCreatedEvent(ISoftPhoneWrapper softPhoneWrapper)
        {
            softPhoneWrapper.SoftPhone.OnCalled += OnCalled;
        }

        private void OnCalled(object sender, CalledEventArgs e)
        {
            // All three conditions must hold. Call ends and outgoing calls show nothing. The
            // setting is read on every call, so a change applies to the next call.
            if (e.IsStart
                && e.IsIncoming
                && PELDEBEX.Client.Config.SoftPhoneConfig.InstanceOf().ShowTaskBarNotificationWhenIncoming)
            {
                EntityInfo entityInfo = null;
                // Without a number the lookup is skipped and the call is treated as unmatched.
                if (e.CallerNumber != null)
                {
                    entityInfo = m_PhoneRelatedEntityService.FindCallerEntity(e.CallerNumber);
                }

                string title;
                string content;
                // Title and body join the caller details with the language texts of these keys.
                if (string.IsNullOrEmpty(e.CallerName) && e.CallerNumber == null)
                {
                    // Used only when the name is empty and the number is null.
                    title = LanguageService.GetString("Phone.TaskbarNotification.IncomingTitle_Unknown");
                    content = LanguageService.GetString("Phone.TaskbarNotification.IncomingBody_Unknown");
                }
                else if (entityInfo == null)
                {
                    // Empty parts are dropped. For example, name X with number 100 gives "X: 100:
                    // " followed by the language text. Because the lookup also returns null when
                    // offline or on error, a known caller can end up here.
                    title = (string.IsNullOrEmpty(e.CallerName) ? "" : (e.CallerName + ": ")) +
                            (e.CallerNumber == null ? "" : (e.CallerNumber + ": ")) +
                            LanguageService.GetString("Phone.TaskbarNotification.IncomingTitle_UnknownNumber");
                    // When only a name is known, the number is null and the two texts are joined
                    // with nothing between them.
                    content = LanguageService.GetString("Phone.TaskbarNotification.IncomingBody_UnknownNumber1") +
                              e.CallerNumber +
                              LanguageService.GetString("Phone.TaskbarNotification.IncomingBody_UnknownNumber2");
                }
                else
                {
                    // A matched caller's title is the entity name. The body starts with the
                    // IncomingTitle text, then the name and number parts.
                    title = entityInfo.EntityName + ": ";
                    content = LanguageService.GetString("Phone.TaskbarNotification.IncomingTitle") +
                              (string.IsNullOrEmpty(e.CallerName) ? "" : (e.CallerName + ": ")) +
                              (e.CallerNumber == null ? "" : (e.CallerNumber + ": ")) +
                              LanguageService.GetString("Phone.TaskbarNotification.IncomingCall");
                }

                IEntityItem entityItem = null;
                // The item stays null when there is no match or no item can be loaded, and the
                // popup is still shown.
                if (entityInfo?.Entity != null)
                {
                    entityItem = CommonDB.GetEntityItem(entityInfo.Entity);
                }
                // The main form is passed as the owner of the popup.
                new PhoneAlerter(Global.Global.FrmMain, entityItem, title, content).Show();
            }
        }
    }
}
