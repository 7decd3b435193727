/*
 * Exposes the soft-phone and dialer features as module actions. The constructor resolves services
 * from the application's service provider, registers six named action handlers and subscribes to
 * line-status changes. The start, stop and restart handlers block on the soft-phone service's
 * asynchronous calls and pass each opened phone to the status service. Line-status events are
 * copied into global flags and then re-raised as a module event. The dialer and extension handlers
 * delegate to the dialer service, logging and showing any exception instead of letting it
 * propagate, and every handler returns null.
 */
#nullable enable

using Autofac;
using DevExpress.LookAndFeel;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using System;
using PELDEBEX.Client.Framework;
using PELDEBEX.Utils.DependencyInjection;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Client.Framework.Attributes;
using PELDEBEX.Client.Icon;


namespace PELDEBEX.Client.Phone.Dialer
{
    [ModuleAttribute("Phone.LineManager.Modules.LineManager")]
    public sealed class PhoneDialerModuleClass : BaseClass
    {
        /// <summary>
        /// The logger category is the declaring type found by reflection during static
        /// initialization, so the category follows this class without naming it.
        /// </summary>
        private static readonly ILogger logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);


        /// <summary>
        /// Resolved once in the constructor and used by the handlers below; GetService returns null
        /// for an unregistered service, which would only show up later as a NullReferenceException
        /// inside a handler.
        /// </summary>
        private readonly ISoftPhoneService _softPhoneService;
        private readonly IDialerService _dialerService;
        private readonly ISoftPhoneStatusService _softPhoneStatusService;

        #region 窗口模块初始化 

        /// <summary>
        /// 窗口模块初始化
        /// </summary>
        public PhoneDialerModuleClass()
        {
            _softPhoneStatusService = ApplicationDependencyInjection.ServiceProvider.GetService<ISoftPhoneStatusService>();
            _softPhoneService = ApplicationDependencyInjection.ServiceProvider.GetService<ISoftPhoneService>();
            _dialerService = ApplicationDependencyInjection.ServiceProvider.GetService<IDialerService>();
            var callLogService = ApplicationDependencyInjection.ServiceProvider.GetService<ICallLogService>();
            var callingService = ApplicationDependencyInjection.ServiceProvider.GetService<ISoftPhoneCallingService>();
            var notificationService = ApplicationDependencyInjection.ServiceProvider.GetService<ISoftPhoneNotificationService>();
            var extensionStatusService = ApplicationDependencyInjection.ServiceProvider.GetService<ISoftPhoneExtensionStatusService>();

            RegisterHandlers();
            _softPhoneService.LineStatusChangedEvent += RaiseLineStatusChanged;
        }

        #endregion

        #region 处理Window需要的方法 

        /// <summary>
        /// 注册各类事件
        /// </summary> 
        public override void RegisterHandlers()
        {
            base.RegisterHandlers();

            // Each key maps to a private handler below; Restart is Stop followed by the same steps
            // as Start.
            base.AddSupportedAction(SupportedActionConstant.StartSoftPhone, new ActionModuleHandler(LoadSoftPhone), true);
            base.AddSupportedAction(SupportedActionConstant.StopSoftPhone, new ActionModuleHandler(StopSoftPhone), true);
            base.AddSupportedAction(SupportedActionConstant.RestartSoftPhone, new ActionModuleHandler(RestartSoftPhone), true);
            base.AddSupportedAction(SupportedActionConstant.ShowFrmDialer, new ActionModuleHandler(ShowFrmDialer), true);
            base.AddSupportedAction(SupportedActionConstant.ShowFrmDialer_Other, new ActionModuleHandler(ShowFrmDialerOther), true);
            base.AddSupportedAction(SupportedActionConstant.ShowFrmExtensions, new ActionModuleHandler(ShowFrmExtensions), true);
        }

        private EventArgs StopSoftPhone(string key, object? sender, EventArgs e)
        {
            // Wait blocks the calling thread until the phone has stopped, and a failure from the
            // task surfaces wrapped in an AggregateException that is not caught here.
            _softPhoneService.Stop().Wait();
            return null!;
        }

        private EventArgs RestartSoftPhone(string key, object? sender, EventArgs e)
        {
            // Stop completes synchronously before Open starts, so the old and new phone never
            // overlap; the opened phone is then registered with the status service exactly as
            // LoadSoftPhone does.
            _softPhoneService.Stop().Wait();
            var softPhone = _softPhoneService.Open().Result;
            _softPhoneStatusService.SetSoftPhone(softPhone);
            return null!;
        }

        private EventArgs LoadSoftPhone(string key, object? sender, EventArgs e)
        {
            // Result blocks until Open finishes; unlike the dialer handlers, a failure here is not
            // caught and reaches the caller as an AggregateException.
            var softPhone = _softPhoneService.Open().Result;
            _softPhoneStatusService.SetSoftPhone(softPhone);
            return null!;
        }

        private void RaiseLineStatusChanged(LineStatusArgs e)
        {
            // The global flags are written before the event is raised, so subscribers that read
            // Global.Global already see the new enabled, connected and account values.
            Global.Global.IfLineEnabled = e.IfEnabled;
            Global.Global.IfLineConnected = e.IfConnected;
            Global.Global.LineAccount = e.Account;

            base.RaiseSupportedEvent(ReturnedEventConstant.LineStatusChanged, this, e);
        }

        private EventArgs ShowFrmDialer(string key, object? sender, EventArgs e)
        {
            try
            {
                // Any other EventArgs type makes this cast throw InvalidCastException, which the
                // catch turns into a log entry and a message box; a null e casts to null and is
                // passed on unchanged.
                var frmDialerLoadArgs = (DialerLoadArgs)e;
                _dialerService.ShowFrmDialer(frmDialerLoadArgs);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "open dialer from phone number received failed");
                PELDEBEXMessageBox.Show("open dialer from phone number received failed: " + ex.Message);
            }
            return null!;
        }

        /// <summary>
        /// 由變更號碼開啟撥號器
        /// </summary>
        private EventArgs ShowFrmDialerOther(string key, object? sender, EventArgs e)
        {
            try
            {
                // This works like ShowFrmDialer but expects PhoneNumberLoadArgs and passes true as
                // the second argument; the log text matches ShowFrmDialer's, so failures from the
                // two handlers read the same in logs.
                var frmDialerLoadArgs = (PhoneNumberLoadArgs)e;
                _dialerService.ShowFrmDialer(frmDialerLoadArgs,true);
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "open dialer from phone number received failed");
                PELDEBEXMessageBox.Show("open dialer from phone number received failed: " + ex.Message);
            }
            return null!;
        }

        /// <summary>
        /// 開啟視訊分機設定
        /// </summary>
        private EventArgs ShowFrmExtensions(string key, object? sender, EventArgs e)
        {
            try
            {
                // Failures opening the extensions form are logged and shown, but not rethrown to
                // the caller.
                _dialerService.ShowFrmExtensions();
            }
            catch (Exception ex)
            {
                logger.LogError(ex, "open FrmExtensions failed");
                PELDEBEXMessageBox.Show("open FrmExtensions failed: " + ex.Message);
            }

            return null!;
        }

        #endregion
    }
}
