/*
 * Shows a scrollable list of recent dialed or received calls, one row per call, and raises
 * PhoneNumberSelected with the remote number when a row gains focus. LoadData runs once: it pulls
 * the history from the call log service, builds a row per entry, updates the count label, then
 * subscribes to the service's new-call event for that history type. New calls arrive through
 * CallInfoReceived, are moved onto the UI thread and inserted at the top by SetControlFirst.
 * _callInfos also serves as the loaded flag, and Dispose checks it to decide whether service
 * subscriptions must be removed.
 */
using DevExpress.Data.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using PELDEBEX.Client.Language;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.Client.Phone.Dialer.Enum;
using PELDEBEX.Utils.DependencyInjection;

namespace PELDEBEX.Client.Phone.Dialer
{
    public partial class CtrlHistory : XtraUserControl
    {
        #region 정의 (Definition)

        /// <summary>
        /// Fetched only in LoadData and null before that, which is why Dispose tests _callInfos
        /// before touching it.
        /// </summary>
        private ICallLogService _callLogService;
        private CallHistoryType _callHistoryType;
        /// <summary>
        /// Row panel currently highlighted; null until a row is first focused.
        /// </summary>
        private PanelControl _selectedPanel;
        /// <summary>
        /// Holds every CallInfo that has a row, in the order rows were created rather than display
        /// order; only its Count is read. Null means LoadData has not run yet.
        /// </summary>
        private IList<CallInfo> _callInfos;
        /// <summary>
        /// Created on the first cross-thread arrival and reused by every later Invoke.
        /// </summary>
        private Action<CallInfo> _processCallReceived;

        /// <summary>
        /// 전화번호 선택 이벤트
        /// </summary>
        public event EventHandler<PhoneNumberSelectEventArgs> PhoneNumberSelected;

        #endregion 정의 (Definition)

        #region 초기화 (Initialization)

        public CtrlHistory()
        {
            InitializeComponent();
            // Must follow InitializeComponent because it configures _flowContainerCallInfo, which
            // is created there.
            InitializeControls();
            InitializeEvent();
        }

        private void InitializeControls()
        {
            SuspendLayout();

            _flowContainerCallInfo.FlowDirection = FlowDirection.TopDown;
            _flowContainerCallInfo.WrapContents = false;

            // At construction _callInfos is still null, so the label keeps the designer's empty
            // text.
            LanguageChanged();

            ResumeLayout(false);
        }

        /// <summary>
        /// 표시 데이터 로딩
        /// </summary>
        public void LoadData(CallHistoryType callHistoryType)
        {
            // Later calls return at once even with a different history type; the list, type and
            // subscription from the first call stay in place.
            if (_callInfos != null)
            {
                return;
            }

            SuspendLayout();

            _callInfos = new List<CallInfo>();
            _callLogService = ApplicationDependencyInjection.ServiceProvider.GetService<ICallLogService>();
            _callHistoryType = callHistoryType;

            //DB로부터 최근통화기록을 가져와 적재
            IList<CallInfo> callInfos = new List<CallInfo>();

            // For Missed neither branch runs, so no rows are built and no event is subscribed, and
            // the label shows a count of zero.
            if (_callHistoryType == CallHistoryType.Dialed)
            {
                // Result blocks the calling thread until the service's task completes.
                callInfos = _callLogService.GetDialedCallInfos().Result;
            }
            else if (_callHistoryType == CallHistoryType.Received)
            {
                callInfos = _callLogService.GetReceivedCallInfos().Result;
            }

            // The service keeps its list oldest first and it is walked from its last item to its
            // first, so the newest call ends up at the top of the flow panel; SetControlFirst keeps
            // that order for later arrivals.
            for (var i = callInfos.Count - 1; i >= 0; i--)
            {
                // SetControl appends the row at the bottom of the panel and records the entry in
                // _callInfos.
                SetControl(callInfos[i]);
            }

            SetHistoryCountLabel();

            ResumeLayout(false);

            // Subscribing only after the initial rows exist keeps an incoming call from being
            // inserted while the list is still being filled.
            if (_callHistoryType == CallHistoryType.Dialed)
            {
                _callLogService.NewDialedCallEvent += CallInfoReceived;
            }
            else if (_callHistoryType == CallHistoryType.Received) // 부재중은 미리 받아 오기 때문에 계산하지 않음
            {
                _callLogService.NewReceivedCallInfoEvent += CallInfoReceived;
            }
        }

        private void SetHistoryCountLabel()
        {
            if (_callInfos != null)
            {
                if (_callHistoryType == CallHistoryType.Dialed)
                {
                    // The localized format string receives the row count as its first argument,
                    // e.g. 12 rows gives the format filled with 12.
                    _historyCntLabel.Text = string.Format(LanguageService.GetString("DIALED_HISTORY_COUNT"), _callInfos.Count);
                }
                else if (_callHistoryType == CallHistoryType.Missed)
                {
                    _historyCntLabel.Text = string.Format(LanguageService.GetString("MISSED_HISTORY_COUNT"), _callInfos.Count);
                }
                else if (_callHistoryType == CallHistoryType.Received)
                {
                    _historyCntLabel.Text = string.Format(LanguageService.GetString("RECEIVED_HISTORY_COUNT"), _callInfos.Count);
                }
            }
        }

        /// <summary>
        /// 짧은 번호 최근통화내역 생성
        /// </summary>
        /// <param name="callInfo">통화 이력 정보</param>
        private void SetControl(CallInfo callInfo)
        {
            // 패널 생성.
            var panel = new PanelControl();
            panel.LookAndFeel.UseDefaultLookAndFeel = false;
            panel.BorderStyle = BorderStyles.NoBorder;
            panel.BackColor = Color.Transparent;
            // The Tag carries the CallInfo so CallControlFocused can read the number back from the
            // focused row.
            panel.Tag = callInfo;
            // Rows are 26 pixels narrower than the flow panel, e.g. a 290 pixel panel gives 264 by
            // 36 pixel rows; width is fixed at creation and not updated on resize.
            panel.Size = new Size(_flowContainerCallInfo.Width - 26, 36);
            var callControl = new CtrlCallSimple();
            callControl.UpdateCall(callInfo);
            callControl.Dock = DockStyle.Fill;
            panel.Controls.Add(callControl);
            _flowContainerCallInfo.Controls.Add(panel);
            // Every row routes focus to the same handler, which finds the row through the sender's
            // Parent.
            callControl.OnFocused += CallControlFocused;
            _callInfos.Add(callInfo);
        }

        /// <summary>
        /// 짧은 번호 최근통화내역 생성. 단, 가장 위에 추가되도록 함.
        /// </summary>
        /// <param name="callInfo">통화 이력 정보</param>
        private void SetControlFirst(CallInfo callInfo)
        {
            SuspendLayout();

            // 패널 생성.
            var panel = new PanelControl();
            panel.LookAndFeel.UseDefaultLookAndFeel = false;
            panel.BorderStyle = BorderStyles.NoBorder;
            panel.BackColor = Color.Transparent;
            panel.Tag = callInfo;
            panel.Size = new Size(_flowContainerCallInfo.Width - 26, 36);
            var callControl = new CtrlCallSimple();
            callControl.UpdateCall(callInfo);
            callControl.Dock = DockStyle.Fill;
            panel.Controls.Add(callControl);

            // The flow panel lays controls out in collection order, so to put the new row first
            // every existing row is copied out, the collection cleared, the new row added, and the
            // old rows added back behind it.
            IList<Control> controls = new List<Control>();

            foreach (Control control in _flowContainerCallInfo.Controls)
            {
                controls.Add(control);
            }

            _flowContainerCallInfo.Controls.Clear();
            _flowContainerCallInfo.Controls.Add(panel);

            foreach (Control control in controls)
            {
                _flowContainerCallInfo.Controls.Add(control);
            }

            callControl.OnFocused += CallControlFocused;
            // The entry is appended at the end of _callInfos even though its row sits at the top.
            _callInfos.Add(callInfo);

            // Passing true performs the pending layout at once so the reordered rows reposition
            // immediately.
            ResumeLayout(true);
        }

        /// <summary>
        /// 이벤트 초기화
        /// </summary>
        private void InitializeEvent()
        {
            LanguageService.LanguageChanged += LanguageService_LanguageChanged;
        }

        #endregion 초기화 (Initialization)

        #region DB에서 전달되는 통화 이력 처리

        /// <summary>
        /// DB에서 통화 정보 수신 시 이벤트 핸들러
        /// </summary>
        /// <param name="info">통신이력 객체</param>
        private void CallInfoReceived(CallInfo info)
        {
            // The service event may fire off the UI thread; Invoke runs the handler synchronously
            // on the UI thread, so the raising thread waits until the row is added.
            if (InvokeRequired)
            {
                if (_processCallReceived == null)
                {
                    _processCallReceived = ProcessCallReceived;
                }

                Invoke(_processCallReceived, info);
            }
            else
            {
                ProcessCallReceived(info);
            }
        }

        private void ProcessCallReceived(CallInfo info)
        {
            // 짧은 번호 기본 데이터 생성.
            SetControlFirst(info);

            // 내역 갯수 표기.
            SetHistoryCountLabel();
        }

        #endregion DB에서 전달되는 통화 이력 처리

        #region 컨트롤 UI 이벤트

        /// <summary>
        /// 통화 상대방 번호 Control 선택 시 번호정보를 PhoneNumberSelected로 전달
        /// </summary>
        private void CallControlFocused(object sender, EventArgs e)
        {
            // Assumes the sender is a CtrlCallSimple placed directly inside a row panel built by
            // SetControl or SetControlFirst; any other sender makes the cast throw.
            var panel = (PanelControl)((CtrlCallSimple)sender).Parent;

            // Refocusing the highlighted row neither redraws nor raises PhoneNumberSelected again.
            if (panel == _selectedPanel)
            {
                return;
            }

            panel.BorderStyle = BorderStyles.Flat;
            panel.BackColor = Color.NavajoWhite;

            // The previous row loses its highlight so only one row is marked at a time.
            if (_selectedPanel != null)
            {
                _selectedPanel.BorderStyle = BorderStyles.NoBorder;
                _selectedPanel.BackColor = Color.Transparent;
            }
            _selectedPanel = panel;

            var callInfo = (CallInfo)panel.Tag;
            var phoneNumber = new PhoneNumber();
            // Only the remote party's number is passed on, placed in LocalNumber of a fresh
            // PhoneNumber.
            phoneNumber.LocalNumber = callInfo.Remote.Number;
            PhoneNumberSelected?.Invoke(this, new PhoneNumberSelectEventArgs(phoneNumber));
        }

        #endregion 컨트롤 UI 이벤트

        #region 언어변경 이벤트

        /// <summary>
        /// 선택한 언어에 따라 UI 언어를 변경한다.
        /// </summary>
        private void LanguageService_LanguageChanged(object sender, string languageCode)
        {
            if (InvokeRequired)
            {
                // BeginInvoke queues the label update and returns without waiting for the UI
                // thread.
                BeginInvoke((Action)LanguageChanged);
            }
            else
            {
                LanguageChanged();
            }
        }

        /// <summary>
        /// 언어변경이 변경되었을 경우 컨트롤 text 변경
        /// </summary>
        private void LanguageChanged()
        {
            SetHistoryCountLabel();
        }

        #endregion 언어변경 이벤트

        #region 리소스 해제 (Release Resource)
        /// <summary>
        /// 컨트롤 종료 시 이벤트 해제
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                LanguageService.LanguageChanged -= LanguageService_LanguageChanged;
                // A non-null list means LoadData ran, so _callLogService is set and the same
                // branch choice as LoadData undoes its subscription; Missed had none.
                if (_callInfos != null)
                {
                    if (_callHistoryType == CallHistoryType.Dialed)
                    {
                        _callLogService.NewDialedCallEvent -= CallInfoReceived;
                    }
                    else if (_callHistoryType == CallHistoryType.Received) // 부재중은 미리 받아 오기 때문에 계산하지 않음
                    {
                        _callLogService.NewReceivedCallInfoEvent -= CallInfoReceived;
                    }
                }
                // components is initialized to null and never reassigned, so this call is skipped.
                components?.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion 리소스 해제 (Release Resource)
    }
}
