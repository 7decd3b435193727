/*
 * A borderless dialer window that opens a softphone when it loads, lets the user build a number
 * from a keypad, an address book or two call-history tabs, places calls, and shows one display
 * control per entry in the calling service's list. The constructor resolves three services, builds
 * the designer controls, configures an optional auto-close timer and then wires the handlers. Load
 * places the window, opens the softphone and subscribes to calling-info changes, which the
 * designer part's Dispose unsubscribes. Any typing, tab switch, key-down or non-client click stops
 * the timer. The form closes from the exit button, the timer, softphone disposal, a failed open,
 * or an emptied call list when CloseWhenHangup is set.
 */
using DevExpress.Data.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Phone.Dialer.Enum;
using PELDEBEX.Client.Phone.Dialer.Main;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.WindowsAPI;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.DependencyInjection;
namespace PELDEBEX.Client.Phone.Dialer
{
    public partial class FrmDialer : XtraForm
    {
        /// <summary>
        /// The logger is keyed by the declaring type, found through reflection on the current
        /// method.
        /// </summary>
        private static readonly ILogger Logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

        /// <summary>
        /// WM_NCLBUTTONDOWN with HTCAPTION is sent to drag the borderless form. The three
        /// non-client button messages and WM_KEYDOWN are watched in WndProc as user activity.
        /// </summary>
        private const int WM_NCLBUTTONDOWN = 0xA1;
        private const int WM_NCRBUTTONDOWN = 0xA4;
        private const int WM_NCMBUTTONDOWN = 0xA7;
        private const int WM_KEYDOWN = 0x100;
        private const int HTCAPTION = 2;

        private readonly ISoftPhoneService _softPhoneService;
        private readonly ICallLogService _callLogService;
        private readonly ISoftPhoneCallingService _callingService;

        /// <summary>
        /// Set only after Open succeeds in Load, so it stays null before Load and after a failed
        /// open; BtnCall_Click dereferences it with the null-forgiving operator.
        /// </summary>
        private ISoftPhoneWrapper? _softPhoneWrapper;

        /// <summary>
        /// Null when the configured display time is 0; otherwise it is started once and only ever
        /// disabled afterwards.
        /// </summary>
        private System.Timers.Timer? _timer;

        /// <summary>
        /// Read when the calling list becomes empty, to decide whether the window closes itself.
        /// </summary>
        private bool _closeWhenHangup;
        /// <summary>
        /// Created lazily in Timer_Elapsed so the close can be marshalled onto the UI thread.
        /// </summary>
        private OnTimeOutHandler? _onTimeOutHandler;

        private delegate void OnTimeOutHandler();

        #region 建構
        public FrmDialer()
        {
            // The services are resolved with the null-forgiving operator, so a missing
            // registration leaves a null field.
            _softPhoneService = ApplicationDependencyInjection.ServiceProvider.GetService<ISoftPhoneService>()!;
            _callLogService = ApplicationDependencyInjection.ServiceProvider.GetService<ICallLogService>()!;
            _callingService = ApplicationDependencyInjection.ServiceProvider.GetService<ISoftPhoneCallingService>()!;
            // InitializeComponent must run first because the next two calls use the designer
            // controls.
            InitializeComponent();
            InitializeComponents();
            AssignEvents();
        }

        private void InitializeComponents()
        {
            SuspendLayout();
            // The value is in seconds and 0 turns auto-close off; for example 30 gives a 30000 ms
            // interval.
            int timerInterval = PELDEBEX.Client.Config.SoftPhoneConfig.InstanceOf().PhoneDialerDisplayTimeInSeconds;
            try
            {
                if (timerInterval != 0)
                {
                    _timer = new System.Timers.Timer(timerInterval * 1000);
                    _timer.Elapsed += Timer_Elapsed;
                }

                lsCallDisplays.FlowDirection = FlowDirection.TopDown;
                lsCallDisplays.WrapContents = false;

                // This runs before AssignEvents, so no page-changed handler is attached yet.
                // LoadTabData loads nothing for the keypad page.
                ChangeTab(tpgNumPad);

                // With an empty number the call button starts disabled.
                BtnHangupStatus();
                // The keep-top button starts checked; its CheckedChanged handler is attached
                // later, so TopMost is set here directly.
                btnKeepTop.Checked = TopMost = true;
                ApplyLanguageChange();
            }
            finally
            {
                ResumeLayout(true);
            }
            if (timerInterval != 0)
            {
                // The timer starts at construction, not at Load, so its interval counts from when
                // the form is built.
                _timer!.Start();
            }
        }

        private void AssignEvents()
        {
            Load += FrmDialer_Load;
            Activated += FrmDialer_Activated;

            // Pressing on the panel background or the title starts a window drag.
            pcTopBar.MouseDown += Form_MouseDown;
            lblTitle.MouseDown += Form_MouseDown;

            xtabInputMode.SelectedPageChanged += XtabInputModeOnSelectedPageChanged;

            btnClose.Click += BtnClose_Click;
            btnExit.Click += BtnExit_Click;
            btnKeepTop.CheckedChanged += BtnKeepTop_CheckedChanged;
            txtPhoneNumber.TextChanged += TxtPhoneNumber_TextChanged;
            txtPhoneNumber.KeyDown += TxtPhoneNumber_KeyDown;
            btnCall.Click += BtnCall_Click;
            ctrlNumPad1.NumPadKeyPressed += CtrlNumPad1_NumPadKeyPressed;
            ctrlAddressBook1.PhoneNumberSelected += OnPhoneNumberSelected;
            ctrlCallHistoryDialed.PhoneNumberSelected += OnPhoneNumberSelected;
            ctrlCallHistoryReceived.PhoneNumberSelected += OnPhoneNumberSelected;
            LanguageService.LanguageChanged += LanguageChanged;
        }

        #endregion

        #region 事件註冊方法

        private void FrmDialer_Load(object? sender, EventArgs e)
        {
            // The bottom-right corner of the work area of FrmMain's screen; e.g. a 1920x1040 work
            // area at 0,0 with this 334x479 form gives (1586, 561).
            var screen = Screen.GetWorkingArea(Global.Global.FrmMain!);
            var location = new Point(screen.Left + screen.Width - Width, screen.Top + screen.Height - Height);
            Location = location;

            try
            {
                // .Result blocks the UI thread until the open completes; any exception lands in
                // the catch.
                var wrapper = _softPhoneService.Open().Result;
                wrapper.SoftPhoneDisposed += SoftPhoneWrapper_SoftPhoneDisposed;
                _softPhoneWrapper = wrapper;
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Open Softphone failed");
                PELDEBEXMessageBox.Show("Softphone開啟失敗!", "撥號器錯誤");
                // The closed form subscribes to no calling info.
                Close();
                return;
            }

            // After subscribing, the handler is called once with the current list so existing
            // calls show at once.
            _callingService.CallingInfosChangedEvent += OnCallingInfosChangedEvent;
            OnCallingInfosChangedEvent(_callingService.GetCallInfos());
        }

        /// <summary>
        /// Public entry that switches to the address-book tab and hands it the load arguments.
        /// </summary>
        public void LoadAddressBook(DialerLoadArgs args)
        {
            ChangeTab(tbAddressBook);
            ctrlAddressBook1.LoadDialer(args);
        }

        /// <summary>
        /// Fills in the number and dials right away through the same path as the call button.
        /// </summary>
        public void LoadPhoneNumber(PhoneNumberLoadArgs args)
        {
            ChangeTab(tpgNumPad);
            txtPhoneNumber.Text = args.PhoneNumber;
            txtPhoneNumber.Focus();
            BtnCall_Click(this, EventArgs.Empty);
        }

        public bool CloseWhenHangup
        {
            get => _closeWhenHangup;
            set => _closeWhenHangup = value;
        }

        

        private void BtnCall_Click(object? sender, EventArgs e)
        {
            // The raw edit text is dialled, then recorded as an outgoing CallInfo with an empty
            // name and a UTC time.
            _softPhoneWrapper!.SoftPhone.Call(txtPhoneNumber.Text);
            var callInfo = new CallInfo { IsIncoming = false, Remote = new Caller { Name = "", Number = txtPhoneNumber.Text }, DateTime = DateTime.UtcNow };
            AddCallInfo(callInfo);
        }

        private void Form_MouseDown(object? sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left)
            {
                WindowsAPI.ReleaseCapture();
                // Releasing capture and faking a caption press makes Windows run its own move loop
                // for the form.
                WindowsAPI.SendMessage(Handle, WM_NCLBUTTONDOWN, HTCAPTION, 0);
            }
        }

        private void FrmDialer_Activated(object? sender, EventArgs e)
        {
            txtPhoneNumber.Focus(); // 關鍵：切回來時強制焦點回輸入框
        }

        private void XtabInputModeOnSelectedPageChanged(object? sender, TabPageChangedEventArgs e)
        {
            // A user tab switch counts as activity and stops auto-close.
            if (_timer != null) _timer.Enabled = false;
            LoadTabData(e.Page);
        }

        private void ChangeTab(XtraTabPage page)
        {
            xtabInputMode.SelectedTabPage = page;
            // Selecting the page and then loading its data directly means a history tab is
            // refreshed when opened from code.
            LoadTabData(page);
        }

        private void LoadTabData(XtraTabPage? page)
        {
            // Only the two history tabs reload data, on every selection; the keypad and address
            // book load nothing here.
            if (page == tbHistoryDialed)
            {
                ctrlCallHistoryDialed.LoadData(CallHistoryType.Dialed);
            }
            else if (page == tbHistoryReceived)
            {
                ctrlCallHistoryReceived.LoadData(CallHistoryType.Received);
            }
        }

        private void TxtPhoneNumber_KeyDown(object? sender, KeyEventArgs e)
        {
            // Enter dials only when the call button is enabled, which requires a non-empty number.
            if (e.KeyCode == Keys.Return && btnCall.Enabled)
            {
                BtnCall_Click(btnCall, null!);
            }
        }

        private void TxtPhoneNumber_TextChanged(object? sender, EventArgs e)
        {
            // Typing stops auto-close and refreshes the call button's enabled state.
            if (_timer != null) _timer.Enabled = false;
            BtnHangupStatus();
        }

        private void BtnClose_Click(object? sender, EventArgs e)
        {
            // The "_" button minimizes the window instead of closing it.
            WindowState = FormWindowState.Minimized;
        }

        private void BtnExit_Click(object? sender, EventArgs e)
        {
            Close();
        }

        private void BtnKeepTop_CheckedChanged(object? sender, EventArgs e)
        {
            TopMost = btnKeepTop.Checked;
        }

        private void SoftPhoneWrapper_SoftPhoneDisposed(object? sender, EventArgs e)
        {
            // Once the softphone wrapper is disposed, the dialer closes.
            Close();
        }

        private void CtrlNumPad1_NumPadKeyPressed(object? sender, KeyPressEventArgs e)
        {
            txtPhoneNumber.Focus();
            // The keypad key is forwarded to the edit control as if typed.
            txtPhoneNumber.SendKey(null, e);
        }

        private void OnPhoneNumberSelected(object? sender, PhoneNumberSelectEventArgs e)
        {
            var phoneNumber = e.PhoneNumber;
            // Only country, area and local parts go into the text; the extension is kept in Tag.
            txtPhoneNumber.Text = PhoneNumberUtil.Format(phoneNumber.CountryCode, phoneNumber.AreaCode, phoneNumber.LocalNumber);
            txtPhoneNumber.Tag = phoneNumber.Extension;
            txtPhoneNumber.Focus();

            // Puts the caret at the end so further digits append.
            txtPhoneNumber.SelectionStart = txtPhoneNumber.Text.Length;
            txtPhoneNumber.SelectionLength = 0;
        }

        private void Timer_Elapsed(object? sender, System.Timers.ElapsedEventArgs e)
        {
            // Disabled first so it does not fire again. Elapsed runs off the UI thread, so the
            // close is marshalled through Invoke.
            _timer!.Enabled = false;
            if (_onTimeOutHandler == null)
                _onTimeOutHandler = new OnTimeOutHandler(ClosePhoneTalkBoxProxy);
            if (InvokeRequired)
            {
                Invoke(_onTimeOutHandler);
                return;
            }
            ClosePhoneTalkBox();
        }

        private void ClosePhoneTalkBoxProxy()
        {
            ClosePhoneTalkBox();
        }

        private void ClosePhoneTalkBox()
        {
            Close();
        }
        
        public void ResetTimer()
        {
            // Only disables the timer; nothing in this form restarts it, so one act of activity
            // cancels auto-close for the window's lifetime.
            if (_timer != null) _timer.Enabled = false;
        }

        /// <summary>
        /// 判斷游標和滑鼠動作
        /// </summary>
        /// <param name="msg"></param>
        protected override void WndProc(ref Message msg)
        {
            // Presses on the title bar or border and key-downs that reach the form itself count as
            // activity.
            if (msg.Msg == WM_NCLBUTTONDOWN
                || msg.Msg == WM_NCRBUTTONDOWN
                || msg.Msg == WM_NCMBUTTONDOWN
                || msg.Msg == WM_KEYDOWN)
            {
                ResetTimer();
            }
            base.WndProc(ref msg);
        }
        #endregion

        private void OnCallingInfosChangedEvent(IList<CallInfo> callInfos)
        {
            // The update is marshalled through FrmMain's Invoke, which blocks the calling thread
            // until it finishes.
            Global.Global.FrmMain!.Invoke(new Action(() =>
            {
                if (callInfos.Count == 0)
                {
                    // A ToList snapshot is taken because disposing a control removes it from the
                    // collection being iterated.
                    foreach (var callDisplay in lsCallDisplays.Controls.Cast<Control>().ToList())
                    {
                        callDisplay.Dispose();
                    }
                    lsCallDisplays.Controls.Clear();

                    //視窗自動關閉
                    if (CloseWhenHangup)
                    {
                        Close();
                    }

                    return;
                }
                
                // Surplus displays are removed and disposed from the end, then new ones are added,
                // so existing controls are reused.
                while (lsCallDisplays.Controls.Count > callInfos.Count)
                {
                    var last = lsCallDisplays.Controls[lsCallDisplays.Controls.Count - 1];
                    lsCallDisplays.Controls.RemoveAt(lsCallDisplays.Controls.Count - 1);
                    last.Dispose();
                }

                while (lsCallDisplays.Controls.Count < callInfos.Count)
                {
                    // New displays are 24 pixels narrower than the list.
                    var callDisplay = new CtrlCallingDisplay() { Width = lsCallDisplays.Width - 24 };
                    lsCallDisplays.Controls.Add(callDisplay);
                }

                // Reversed so the last entry appears at the top; infos [A, B, C] show as C, B, A.
                var reversedCallInfos = callInfos.Reverse().ToList();
                for (int i = 0; i < reversedCallInfos.Count; i++)
                {
                    var callInfo = reversedCallInfos[i];
                    if (lsCallDisplays.Controls[i] is CtrlCallingDisplay callDisplay)
                    {
                        callDisplay.Update(callInfo);
                    }
                }
            }));
        }

        #region 呼叫電話
        /// <summary>
        /// 記錄撥出的通話資訊
        /// </summary>
        private void AddCallInfo(CallInfo callInfo)
        {
            // The call is recorded both in the live calling list and in the dialed-call log.
            _callingService.AddCallInfo(callInfo);
            _callLogService.AddDialedCallInfo(callInfo);
        }
        #endregion

        #region Form & Control較配置相關動作
        private void BtnHangupStatus()
        {
            SuspendLayout();
            try
            {
                // A Tag of true marks call mode, which ApplyLanguageChange reads to pick the
                // button caption.
                btnCall.Enabled = txtPhoneNumber.Text.Length > 0;
                btnCall.Text = LanguageService.GetString("CallOut");
                btnCall.Tag = true;
            }
            finally
            {
                ResumeLayout(true);
            }
        }

        /// <summary>
        /// 語言包轉換
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void LanguageChanged(object? sender, string e)
        {
            // The language event may arrive on another thread; BeginInvoke queues the update
            // without blocking that thread.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(ApplyLanguageChange));
                return;
            }

            ApplyLanguageChange();
        }

        private void ApplyLanguageChange()
        {
            lblTitle.Text = LanguageService.GetString("PhoneConsole");
            tbHistoryReceived.Text = LanguageService.GetString("History-In"); //通話紀錄
            tbHistoryDialed.Text = LanguageService.GetString("History-Out"); //通話紀錄
            tbAddressBook.Text = LanguageService.GetString("LookupAddressBook");
            tpgNumPad.Text = LanguageService.GetString("DigitalPhone");

            //撥出/結束通話預設會用btnCall.Tag做判被 避免跨執行緒問題
            if ((bool)btnCall.Tag)
            {
                btnCall.Text = LanguageService.GetString("CallOut");
            }
            else
            {
                btnCall.Text = LanguageService.GetString("HangUp");
            }
            // The form caption is also re-read from the language service.
            Text = LanguageService.GetString("PhoneTalkMessage");
        }
        #endregion
    }
}
