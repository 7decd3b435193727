/*
 * A borderless, top-most softphone window that mirrors one phone device's lines and calls and lets
 * the user dial, answer, hang up, hold, transfer, conference, record and send DTMF. Device events
 * may arrive on other threads, so each handler posts itself to the UI thread with BeginInvoke
 * before AddCall, UpdateCall or RemoveCall touch m_callTable (keyed by call id) and the stack of
 * call panels in m_pnlCalls. The SelectedCall property drives the highlight and calls SetButtons,
 * which derives every button's state from the selected call's CallState and the dial text. The
 * lower area switches among a num pad, an address book and three history views, each created the
 * first time it is shown. A 3-second timer closes the form after the last call ends, and new
 * calls, clicks on the window frame and key presses stop it.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Data;
using System.Text;
using System.Windows.Forms;
using System.Reflection;
using System.Globalization;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Phone.Device;
using PELDEBEX.Client.Phone.DeviceState;
using PELDEBEX.Client.Phone.Dialer.Enum;
using PELDEBEX.Library.MixerControls;
using PELDEBEX.Library.DirectSound;
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Library.WindowsAPI;
using Enum = PELDEBEX.Client.Phone.Dialer.Enum;

using log4net;
using System.Linq;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.Library.CommonLibrary;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.Client.Phone.Dialer
{
	/// <summary>
	/// State for one device: the call table, the selected and previously selected call, the redial
	/// number, an extension-dialing flag and three timers.
	/// </summary>
	public class frmDialer : DevExpress.XtraEditors.XtraForm
	{
		#region Constants

		/// <summary>
		/// Milliseconds between meter refreshes, so levels are read five times a second while a
		/// call is selected.
		/// </summary>
		private const int VolumeRefreshPeriod = 200;

		/// <summary>
		/// Right and middle button presses on the window frame; WndProc treats them like left
		/// presses and key presses and stops the auto-close timer.
		/// </summary>
		private const int WM_NCRBUTTONDOWN = 0xA4;
		private const int WM_NCMBUTTONDOWN = 0xA7;

		#endregion

		#region Controls

		private DevExpress.XtraEditors.PanelControl m_pnlMain;
		private DevExpress.XtraEditors.PanelControl m_pnlDisplay;
		/// <summary>
		/// Template panel: InitControls removes it from m_pnlCalls, and AddCall copies its size and
		/// location to place each call panel.
		/// </summary>
		private DevExpress.XtraEditors.PanelControl m_pnlCall;
		/// <summary>
		/// Its Tag holds an extension chosen from the address book or history until the text next
		/// changes.
		/// </summary>
		private ctrlDialEdit m_txtDialNumber;
		private DevExpress.XtraEditors.PanelControl m_pnlNumPad;
		private DevExpress.XtraEditors.PanelControl m_pnlAddressBook;
		private DevExpress.XtraEditors.PanelControl m_pnlDialed;
		private DevExpress.XtraEditors.PanelControl m_pnlReceived;
		private DevExpress.XtraEditors.PanelControl m_pnlSwitch;
		private DevExpress.XtraEditors.PanelControl m_pnlMissed;
		private DevExpress.XtraEditors.SimpleButton m_cmdMissed;
		private DevExpress.XtraEditors.SimpleButton m_cmdReceived;
		private DevExpress.XtraEditors.SimpleButton m_cmdDialed;
		private DevExpress.XtraEditors.SimpleButton m_cmdAddressBook;
		private DevExpress.XtraEditors.SimpleButton m_cmdNumPad;
		private System.ComponentModel.IContainer components;
		private ctrlInputVolume m_ctrlMicVolume;
		private ctrlInputVolume m_ctrlSpeakerVolume;
		private DevExpress.XtraEditors.SimpleButton m_cmdClose;
		private DevExpress.XtraEditors.SimpleButton m_cmdMinimize;
		private Label m_lblTitle;
		private DevExpress.XtraEditors.SimpleButton m_cmdRedial;
		private DevExpress.XtraEditors.SimpleButton m_cmdClear;
		private Label m_lblStatus;
		private DevExpress.XtraEditors.SimpleButton m_cmdTransfer;
		/// <summary>
		/// Hold toggles by caption: m_cmdHold_Click holds when the text is the localized Hold, with
		/// or without &amp;, and unholds otherwise.
		/// </summary>
		private DevExpress.XtraEditors.SimpleButton m_cmdHold;
		private DevExpress.XtraEditors.SimpleButton m_cmdConference;
		private DevExpress.XtraEditors.SimpleButton m_cmdHangUp;
		/// <summary>
		/// Its Tag is a bool: true means Dial and false means Answer; SetButtons sets it, and
		/// m_cmdDial_Click and ChangeUiLanguage read it.
		/// </summary>
		private DevExpress.XtraEditors.SimpleButton m_cmdDial;
		private DevExpress.XtraEditors.SimpleButton m_cmdNewCall;
		private DevExpress.Utils.ToolTipController m_toolTipController;
		private Panel m_pnlCalls;
		private ctrlVolumeMeter m_ctrlSpeakerMeter;
		private ctrlVolumeMeter m_ctrlMicMeter;
		/// <summary>
		/// Mute state lives in ImageIndex: the speaker is 0 when on and 1 when muted, and the mic
		/// is 2 when on and 3 when muted.
		/// </summary>
		private DevExpress.XtraEditors.SimpleButton m_cmdSpeakerMute;
		private DevExpress.XtraEditors.SimpleButton m_cmdMicMute;
		private DevExpress.XtraEditors.CheckButton m_chkTopMost;
		/// <summary>
		/// ImageIndex 4 or 5 shows the selected call's IfRecord flag in SetButtons and flips on
		/// each record press.
		/// </summary>
		private DevExpress.XtraEditors.SimpleButton m_cmdRecord;
		private System.Windows.Forms.ImageList m_ilsMain;

		#endregion

		#region Members

		
		/// <summary>
		/// May be null; then no device events are hooked and SetButtons leaves only minimize and
		/// close enabled.
		/// </summary>
		private PELDEBEX.Client.Phone.DeviceState.IDeviceState m_device;
		/// <summary>
		/// Starts as an empty array so the Length check in SetButtons works when the device is null
		/// or not Ready at construction.
		/// </summary>
		private LineInfo[] m_lines = new LineInfo[0];
		private static readonly ILog m_logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
		private ICallHistory	m_callHistory;
		/// <summary>
		/// Maps each PanelType to the PanelHelper that joins the lower panel, its switch button and
		/// its lazily created control.
		/// </summary>
		private Hashtable		m_ctrlSwitchTable;

		// table storing all calls
		private Hashtable	m_callTable;

		// current selected call
		private CallHelper	m_selectedCall;

		// last selected call
		private CallHelper	m_lastSelectedCall;

		// re-dial number
		private string m_redialNumber;
		/// <summary>
		/// Set after dialing a number that has an extension; the next Dial on the selected call
		/// sends the text as DTMF through DialExtension instead of Dial, and then the flag is
		/// cleared.
		/// </summary>
		private bool m_ifDialExtension = false;

		// timers
		private System.Timers.Timer m_timerVolume;
		/// <summary>
		/// Auto-close timer, started when RemoveCall leaves no calls; its Elapsed handler disables
		/// it, so it fires once per start.
		/// </summary>
		private System.Timers.Timer m_timerClose;
		/// <summary>
		/// Created on a record press when the recording code has more than one key; it sends the
		/// second key 500 ms after the first.
		/// </summary>
		private System.Timers.Timer m_timerSendDtmf;

		/// <summary>
		/// Cached delegate for posting AutoClose to the UI thread.
		/// </summary>
		private AutoCloseDlg m_autoClose;

		#endregion

		/// <summary>
		/// Lines are read only when the device is Ready; otherwise m_lines stays empty and the form
		/// opens disabled. InitControls must come before InitEvents, which wires switch buttons
		/// from m_ctrlSwitchTable and the volume timer that InitControls creates.
		/// </summary>
		public frmDialer(PELDEBEX.Client.Phone.DeviceState.IDeviceState device, ICallHistory callHistory)
		{
			InitializeComponent();

			m_device = device;
			if(m_device != null && m_device.DeviceStatus == DeviceStatus.Ready)
				m_lines = device.GetLines();

			m_callHistory = callHistory;

			InitControls();
			InitEvents();
		}

		/// <summary>
		/// Builds the timers, the panel table, the mixer controls and the initial call panels while
		/// layout is suspended, and resumes layout even if a step throws.
		/// </summary>
		private void InitControls()
		{
			SuspendLayout();
			try
			{
				// Close timer
				m_timerClose = new System.Timers.Timer(3000.0);
				// No SynchronizingObject is set, so Elapsed runs on a pool thread, and the handler
				// posts AutoClose with BeginInvoke.
				m_timerClose.Elapsed += new System.Timers.ElapsedEventHandler(m_timerClose_Elapsed);

				// volume timer
				m_timerVolume = new System.Timers.Timer(VolumeRefreshPeriod);
				// Elapsed is raised on the UI thread, so the handler can set meter levels
				// directly.
				m_timerVolume.SynchronizingObject = this;

				// speaker meter
				m_ctrlSpeakerMeter.Minimum = 0;
				m_ctrlSpeakerMeter.Maximum = 100;
				m_ctrlSpeakerMeter.Level = 0;
				m_ctrlSpeakerMeter.Enabled = false;

				// mic meter
				m_ctrlMicMeter.Minimum = 0;
				m_ctrlMicMeter.Maximum = 100;
				m_ctrlMicMeter.Level = 0;
				m_ctrlMicMeter.Enabled = false;

				// panel types
				m_ctrlSwitchTable = new Hashtable();

				// numpad panel
				m_pnlNumPad.Tag = PanelType.NumPad;
				m_cmdNumPad.Tag = PanelType.NumPad;
				// A panel and its button share the PanelType in Tag; panelButton_Click casts the
				// button's Tag back to find this helper.
				m_ctrlSwitchTable[PanelType.NumPad] = new PanelHelper(PanelType.NumPad, m_pnlNumPad, m_cmdNumPad);

				// address book panel
				m_pnlAddressBook.Tag = PanelType.AddressBook;
				m_cmdAddressBook.Tag = PanelType.AddressBook;
				m_ctrlSwitchTable[PanelType.AddressBook] = new PanelHelper(PanelType.AddressBook, m_pnlAddressBook, m_cmdAddressBook);

				// dialed panel
				m_pnlDialed.Tag = PanelType.Dialed;
				m_cmdDialed.Tag = PanelType.Dialed;
				m_ctrlSwitchTable[PanelType.Dialed] = new PanelHelper(PanelType.Dialed, m_pnlDialed, m_cmdDialed);

				// received panel
				m_pnlReceived.Tag = PanelType.Received;
				m_cmdReceived.Tag = PanelType.Received;
				m_ctrlSwitchTable[PanelType.Received] = new PanelHelper(PanelType.Received, m_pnlReceived, m_cmdReceived);

				// missed panel
				m_pnlMissed.Tag = PanelType.Missed;
				m_cmdMissed.Tag = PanelType.Missed;
				m_ctrlSwitchTable[PanelType.Missed] = new PanelHelper(PanelType.Missed, m_pnlMissed, m_cmdMissed);

				// display num pad at first
				panelButton_Click(m_cmdNumPad, null);

				// initialize user controls
				string recorderName;
				// An empty configured name falls back to the default capture device; if that is
				// also null the mic control is disabled and no mixer is initialized.
				if (string.IsNullOrEmpty(Telephony.RecordingDevice))
					recorderName = AudioCapture.GetDefaultCaptureDevice();
				else
					recorderName = Telephony.RecordingDevice;

				if (recorderName != null)
					m_ctrlMicVolume.initMixer(recorderName, MixerType.Recording);
				else
					m_ctrlMicVolume.Enabled = false;

				string playbackName;
				// Same fallback for playback: the configured device, then the default, else the
				// speaker control is disabled.
				if (string.IsNullOrEmpty(Telephony.PlaybackDevice))
					playbackName = AudioPlayback.getDefaultPlaybackDevice();
				else
					playbackName = Telephony.PlaybackDevice;

				if (playbackName != null)
					m_ctrlSpeakerVolume.initMixer(playbackName, MixerType.Playback);
				else
					m_ctrlSpeakerVolume.Enabled = false;

				// initialize calls
				m_callTable = new Hashtable();

				// The template leaves the visible list but keeps its size and location for
				// AddCall.
				m_pnlCalls.Controls.Remove(m_pnlCall);

				// Loads the calls that already exist on the lines, each getting its own panel.
				if(m_lines != null)
					SetCalls();

				// Runs after SetCalls so the buttons reflect the call AddCall selected last.
				SetButtons();

				// The check button's CheckedChanged handler is not wired until InitEvents, so
				// TopMost is set here as well.
				m_chkTopMost.Checked = TopMost = true;
				ChangeUiLanguage();
			}
			finally
			{
				ResumeLayout(true);
			}
		}

		/// <summary>
		/// Wires UI and device events; Dispose later removes the device and language handlers.
		/// </summary>
		private void InitEvents()
		{
			// load
			Load += new EventHandler(frmDialer_Load);
			Activated += new EventHandler(frmDialer_Activated);

			// move the form
			m_pnlMain.MouseDown += new MouseEventHandler(frmDialer_MouseDown);
			// Pressing on the main panel or title drags the borderless form.
			m_lblTitle.MouseDown += new MouseEventHandler(frmDialer_MouseDown);

			// new call
			m_pnlCalls.MouseDown += new MouseEventHandler(m_pnlCalls_MouseDown);

			// switch panels
			foreach(PanelHelper panelHelper in m_ctrlSwitchTable.Values)
				panelHelper.Button.Click += new EventHandler(panelButton_Click);

			// minimize the form
			m_cmdMinimize.Click += new EventHandler(m_cmdMinimize_Click);

			// close the form
			m_cmdClose.Click += new EventHandler(m_cmdClose_Click);

			// top most
			m_chkTopMost.CheckedChanged += new EventHandler(m_chkTopMost_CheckedChanged);

			// re-dial
			m_cmdRedial.Click += new EventHandler(m_cmdRedial_Click);

			// clear
			m_cmdClear.Click += new EventHandler(m_cmdClear_Click);

			// mute
			m_cmdSpeakerMute.Click +=new EventHandler(m_cmdSpeakerMute_Click);
			m_cmdMicMute.Click+=new EventHandler(m_cmdMicMute_Click);

			// dial number edit
			m_txtDialNumber.TextChanged += new EventHandler(m_txtDialNumber_TextChanged);
			m_txtDialNumber.KeyDown +=new KeyEventHandler(m_txtDialNumber_KeyDown);

			// Device handlers are hooked only when a device exists; each posts its work to the UI
			// thread.
			if(m_device != null)
			{
				m_device.OnStateCallAdded += new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(m_device_OnStateCallAdded);
				m_device.OnStateCallUpdated += new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(m_device_OnStateCallUpdated);
				m_device.OnStateCallRemoved += new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(m_device_OnStateCallRemoved);
				m_device.OnStateCallerId += new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(m_device_OnStateCallerId);
				m_device.OnStateDeviceUpdated += new PELDEBEX.Client.Phone.DeviceState.DeviceStateEventHandler(m_device_OnStateDeviceUpdated);
			}

			// dial or answer
			m_cmdDial.Click += new EventHandler(m_cmdDial_Click);
			m_cmdHangUp.Click += new EventHandler(m_cmdHangUp_Click);
			m_cmdConference.Click += new EventHandler(m_cmdConference_Click);
			m_cmdTransfer.Click += new EventHandler(m_cmdTransfer_Click);
			m_cmdRecord.Click += new EventHandler(m_cmdRecord_Click);
			m_cmdHold.Click += new EventHandler(m_cmdHold_Click);
			m_cmdNewCall.Click += new EventHandler(m_cmdNewCall_Click);

			// volume timer
			m_timerVolume.Elapsed += new System.Timers.ElapsedEventHandler(m_timerVolume_Elapsed);

            // Static language event; Dispose unhooks it.
            LanguageService.OnLanguageChanged += new LanguageChangedDlg(LanguageService_OnLanguageChanged);

		}

		/// <summary>
		/// Rebuilds the table from the device's lines: removes every panel and focus handler,
		/// clears the selection, then calls AddCall for each call. AddCall stacks panels by table
		/// count, so clearing first puts the first call at the template's Y.
		/// </summary>
		private void SetCalls()
		{
			// clear calls and area
			foreach(CallHelper call in m_callTable.Values)
			{
				m_pnlCalls.Controls.Remove(call.Panel);
                call.CallDisplay.OnFocused -= new EventHandler(panel_Focused);
			}
			m_callTable.Clear();
            m_logger.DebugFormat("in frmDialer: remove all call in setCalls");
			// Setting null removes the old highlight and reruns SetButtons.
			SelectedCall = null;

			// add all calls
			foreach(LineInfo line in m_lines)
			{
				DeviceState.CallInfo[] calls = line.getCalls();
				foreach(DeviceState.CallInfo call in calls)
					AddCall(call.CallId, call);
			}
		}

		/// <summary>
		/// Ignores an id already in the table. Otherwise adds a borderless panel holding a
		/// ctrlCallDisplay, records a CallHelper, selects the new call and refreshes the status
		/// line.
		/// </summary>
		private void AddCall(int callId, DeviceState.CallInfo callInfo)
		{
			if(FindCall(callId) != null) return;

			// new panel
			DevExpress.XtraEditors.PanelControl panel = new DevExpress.XtraEditors.PanelControl();
			panel.LookAndFeel.UseDefaultLookAndFeel = false;
			panel.BackColor = Color.Transparent;
			panel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			// The call id in Tag is how panel_Focused and FirstCall map a panel back to its
			// CallHelper.
			panel.Tag = callId;
			panel.Size = m_pnlCall.Size;
			// Stacks below existing panels: with two calls already present, a template at Y 0 and
			// a height of 82, the new panel lands at Y 164.
			panel.Location = new Point(m_pnlCall.Location.X, m_pnlCall.Location.Y + m_pnlCall.Height*m_callTable.Count);

			// call display
			ctrlCallDisplay callDisplay = new ctrlCallDisplay();
			callDisplay.UpdateCall(callInfo);
			callDisplay.Dock = System.Windows.Forms.DockStyle.Fill;

			// add call display
			panel.Controls.Add(callDisplay);

			// add panel
			m_pnlCalls.Controls.Add(panel);

			// add help object
			callDisplay.OnFocused += new EventHandler(panel_Focused);
			// Subscribed before the helper is stored; RemoveCall and SetCalls unsubscribe when the
			// panel goes.
			CallHelper callHelper = new CallHelper(panel, callInfo, callDisplay);
			m_callTable[callId] = callHelper;

            m_logger.DebugFormat("in frmDialer: add call {0} in addCall", callId);

			// focus new call by default
			panel_Focused(callDisplay, null);

			// The status line shows the new call count.
			UpdateStatus();
		}

		/// <summary>
		/// Ignores unknown ids. Stores the new info and refreshes the display; for an incoming
		/// Ringing call it also copies the caller's number into the dial box, and that change
		/// clears any extension Tag through TextChanged.
		/// </summary>
		private void UpdateCall(int callId, DeviceState.CallInfo callInfo)
		{
			CallHelper callHelper = FindCall(callId);
			if(callHelper == null) return;

			// Replaced before the ringing check, so the check reads the new caller id.
			callHelper.CallInfo = callInfo;
			callHelper.Panel.Tag = callId;
			callHelper.CallDisplay.UpdateCall(callInfo);

			// update current dial number
			if(callInfo.IfIncoming && callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Ringing && callHelper.CallInfo != null && callHelper.CallInfo.CallerId != null)
				m_txtDialNumber.Text = callHelper.CallInfo.CallerId.Number;

			// update buttons
			SetButtons();
		}

		/// <summary>
		/// Removes the call's panel and handler, shifts later panels up, drops the entry and picks
		/// a new selection if needed. Returns true when the removed call was outgoing, still
		/// Dialing and to a number IsExternalCall accepts.
		/// </summary>
		private bool RemoveCall(int callId)
		{
			CallHelper callHelper = FindCall(callId);
			if(callHelper == null) return false;

			//remove call
			foreach(CallHelper call in m_callTable.Values)
				if(call == callHelper)
				{
					m_pnlCalls.Controls.Remove(call.Panel);
                    call.CallDisplay.OnFocused -= new EventHandler(panel_Focused);
				}
				else
				{
					// Only panels below the removed one move up by one slot: with panels at 0, 82
					// and 164 and the one at 82 removed, the one at 164 moves to 82.
					if(call.Panel.Location.Y > callHelper.Panel.Location.Y)
						call.Panel.Location = new Point(call.Panel.Location.X, call.Panel.Location.Y - call.Panel.Height);
				}

			// if below condition, it means current and redirect from a External call.
			Boolean isRedirectedFromExternalCall = callHelper.CallInfo.IfOutgoing && 
													callHelper.CallInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Dialing && 
													PELDEBEX.Library.ClientLibrary.PhoneNumber.IsExternalCall(callHelper.CallInfo.DialerId.Number);

			m_callTable.Remove(callId);

			// FirstCall returns the call now in the top slot, or null when none is left.
			if(SelectedCall == callHelper)
				SelectedCall = FirstCall();

			SetButtons();
			UpdateStatus();

			return isRedirectedFromExternalCall;
		}

		/// <summary>
		/// With no calls it shows the ready text; otherwise a count, e.g. 1 gives "1 call in
		/// progress..." and 3 gives "3 calls in progress...".
		/// </summary>
		private void UpdateStatus()
		{
			if(m_callTable.Count == 0)
				m_lblStatus.Text = "Ready to call";
			else
				m_lblStatus.Text = string.Format("{0} {1} in progress...", m_callTable.Count, m_callTable.Count > 1 ? "calls" : "call");
		}

		/// <summary>
		/// With no selection, the next Dial places a fresh call on a free line instead of sending
		/// digits into an existing one.
		/// </summary>
		private void NewCall()
		{
			SelectedCall = null;
			panelButton_Click(m_cmdNumPad, null);
			m_txtDialNumber.Focus();
		}

		/// <summary>
		/// Recomputes the enabled state and captions of the call buttons from the device, the
		/// selected call's CallState and the dial text; it runs after each change to any of these.
		/// </summary>
		private void SetButtons()
		{
			SuspendLayout();
			try
			{
				// disable all controls
				if(m_device == null || m_lines.Length == 0)
				{
					// With no device or no lines, every child of the main panel is disabled and
					// only minimize and close are turned back on.
					foreach(Control control in m_pnlMain.Controls)
						control.Enabled = false;

					// enable
					m_cmdMinimize.Enabled = true;
					m_cmdClose.Enabled = true;

					m_cmdDial.Tag = true;
					// The finally block still resumes layout after this early return.
					return;
				}

				DeviceState.CallInfo callInfo = SelectedCall == null ? null : SelectedCall.CallInfo;

				// With no selected call, Dial starts a new call and needs text; the call-only
				// buttons are off and the meters stop at zero.
				if(callInfo == null)
				{
					m_cmdDial.Enabled = m_txtDialNumber.Text.Length != 0;
					m_cmdDial.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdDial");
					m_cmdDial.Tag = true;
					m_cmdRecord.Enabled = false;
					m_cmdHangUp.Enabled = false;
					m_cmdTransfer.Enabled = false;
					m_cmdHold.Enabled = false;
					m_cmdHold.Text = "&" + LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdHold");
					m_cmdNewCall.Enabled = false;

					m_timerVolume.Enabled = false;
					m_ctrlSpeakerMeter.Enabled = false;
					m_ctrlSpeakerMeter.Level = 0;
					m_ctrlMicMeter.Enabled = false;
					m_ctrlMicMeter.Level = 0;
				}
				else
				{
					// dial or answer
					if(callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Ringing)
					{
						// A Ringing selected call turns Dial into Answer, enabled even when the
						// dial box is empty.
						m_cmdDial.Enabled = true;
						m_cmdDial.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdDial.Answer");
						m_cmdDial.Tag = false;
					}
					else
					{
						// Otherwise Dial sends digits into the selected call: it needs text and a
						// Connected or Initiated call, so it stays disabled for a Dialing or
						// Holding call.
						m_cmdDial.Enabled = m_txtDialNumber.Text.Length != 0 && (callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Connected || 
																		callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Initiated);
						m_cmdDial.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdDial");
						m_cmdDial.Tag = true;
					}

					// hang up
					m_cmdHangUp.Enabled = callInfo.CallState != PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Idle;
					
					// hold
					if(callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Connected)
					{
						m_cmdHold.Text = "&" + LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdHold");
						m_cmdHold.Enabled = true;
						if(string.IsNullOrEmpty(m_txtDialNumber.Text))
							m_cmdDial.Enabled = false;
					}
					else if(callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Holding)
					{
						// The Unhold caption is a literal; any caption other than the localized
						// Hold makes m_cmdHold_Click unhold.
						m_cmdHold.Text = "Un&hold";
						m_cmdHold.Enabled = true;
					}
					else
						m_cmdHold.Enabled = false;

					// transfer
					m_cmdTransfer.Enabled = callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Connected || callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Holding;

					// new call
					m_cmdNewCall.Enabled = true;

					// timer meter
					m_timerVolume.Enabled = true;
					m_ctrlSpeakerMeter.Enabled = true;
					m_ctrlMicMeter.Enabled = true;
				}

				// Conference is enabled whenever a device with lines exists, with or without a
				// selected call.
				m_cmdConference.Enabled = true;

				m_cmdClear.Enabled = m_txtDialNumber.Text.Length != 0;

				// Redial becomes enabled after the first Dial press, because m_cmdDial_Click
				// stores the number before its checks.
				m_cmdRedial.Enabled = m_redialNumber != null;

				// record
				if (m_selectedCall == null || 
					m_selectedCall.CallInfo == null || 
					!(m_selectedCall.CallInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Connected))
				{
					// Recording applies only to a Connected selected call; when enabled, the image
					// is 4 if the call records and 5 if not.
					m_cmdRecord.Enabled = false;
				}
				else
				{
					m_cmdRecord.Enabled = true;
					if (m_selectedCall.CallInfo.IfRecord)
						m_cmdRecord.ImageIndex = 4;
					else
						m_cmdRecord.ImageIndex = 5;
				}
			}
			finally
			{
				ResumeLayout(true);
			}
		}

		/// <summary>
		/// The Hashtable indexer returns null for a missing key, so callers test for null.
		/// </summary>
		private CallHelper FindCall(int callId)
		{
			return (CallHelper)m_callTable[callId];
		}

		/// <summary>
		/// Returns the call whose panel sits at the template's top Y, which RemoveCall's shifting
		/// keeps as the first slot; returns null if no call panel is there.
		/// </summary>
		private CallHelper FirstCall()
		{
			foreach(Control control in m_pnlCalls.Controls)
				if(control.GetType() == typeof(DevExpress.XtraEditors.PanelControl) && control.Location.Y == m_pnlCall.Location.Y)
				{
					int callId = (int)control.Tag;
					return FindCall(callId);
				}

			return null;
		}

		/// <summary>
		/// Setting a call gives it a flat border, scrolls it into view and removes the previous
		/// call's border, then reruns SetButtons. Setting the same non-null call again returns at
		/// once without touching the buttons.
		/// </summary>
		private CallHelper SelectedCall
		{
			get{ return m_selectedCall; }
			set
			{
				m_selectedCall = value;

				// not change
				if(m_selectedCall != null && m_selectedCall == m_lastSelectedCall) return;

				// suspend layouts
				SuspendLayout();

				if(m_selectedCall != null && m_selectedCall != m_lastSelectedCall)
				{
					m_selectedCall.Panel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
					m_selectedCall.CallDisplay.BackColor = Color.Transparent;
					m_pnlCalls.ScrollControlIntoView(m_selectedCall.Panel);
				}

				if(m_lastSelectedCall != null && m_selectedCall != m_lastSelectedCall)
				{
					m_lastSelectedCall.Panel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
					m_lastSelectedCall.CallDisplay.BackColor = Color.Transparent;
				}

				ResumeLayout(true);

				// update
				m_lastSelectedCall = m_selectedCall;

				// set buttons
				SetButtons();
			}
		}

		/// <summary>
		/// Shows the address book first, which creates its control on first use, so the cast finds
		/// a ctrlAddressBook to load.
		/// </summary>
		public void LoadAddressBook(DialerLoadArgs args)
		{
			panelButton_Click(m_cmdAddressBook, null);
			PanelHelper helper = (PanelHelper)m_ctrlSwitchTable[PanelType.AddressBook];
			((ctrlAddressBook)helper.Control).loadDialer(args);
		}

		/// <summary>
		/// Removes the device and language handlers so those events no longer call into a disposed
		/// form; a new delegate for the same method removes the one added earlier.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
                LanguageService.OnLanguageChanged -= new LanguageChangedDlg(LanguageService_OnLanguageChanged);

				if(m_device != null)
				{
					m_device.OnStateCallAdded -= new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(m_device_OnStateCallAdded);
					m_device.OnStateCallUpdated -= new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(m_device_OnStateCallUpdated);
					m_device.OnStateCallRemoved -= new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(m_device_OnStateCallRemoved);
					m_device.OnStateCallerId -= new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(m_device_OnStateCallerId);
					m_device.OnStateDeviceUpdated -= new PELDEBEX.Client.Phone.DeviceState.DeviceStateEventHandler(m_device_OnStateDeviceUpdated);
				}

				m_timerVolume.Dispose();
				m_timerClose.Dispose();
				// The DTMF timer exists only after a record press with a code of more than one
				// key.
				if(m_timerSendDtmf != null)
					m_timerSendDtmf.Dispose();

				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Designer generated code

		/// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmDialer));
            this.m_pnlMain = new DevExpress.XtraEditors.PanelControl();
            this.m_chkTopMost = new DevExpress.XtraEditors.CheckButton();
            this.m_cmdMicMute = new DevExpress.XtraEditors.SimpleButton();
            this.m_ilsMain = new System.Windows.Forms.ImageList(this.components);
            this.m_toolTipController = new DevExpress.Utils.ToolTipController(this.components);
            this.m_ctrlMicVolume = new PELDEBEX.Library.MixerControls.ctrlInputVolume();
            this.m_ctrlSpeakerVolume = new PELDEBEX.Library.MixerControls.ctrlInputVolume();
            this.m_cmdSpeakerMute = new DevExpress.XtraEditors.SimpleButton();
            this.m_ctrlMicMeter = new PELDEBEX.Library.MixerControls.ctrlVolumeMeter();
            this.m_ctrlSpeakerMeter = new PELDEBEX.Library.MixerControls.ctrlVolumeMeter();
            this.m_cmdNewCall = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdClose = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdMinimize = new DevExpress.XtraEditors.SimpleButton();
            this.m_lblTitle = new System.Windows.Forms.Label();
            this.m_pnlSwitch = new DevExpress.XtraEditors.PanelControl();
            this.m_cmdMissed = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdReceived = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdDialed = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdAddressBook = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdNumPad = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdTransfer = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdRecord = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdHold = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdConference = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdRedial = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdHangUp = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdDial = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdClear = new DevExpress.XtraEditors.SimpleButton();
            this.m_txtDialNumber = new ctrlDialEdit();
            this.m_pnlDisplay = new DevExpress.XtraEditors.PanelControl();
            this.m_pnlCalls = new System.Windows.Forms.Panel();
            this.m_pnlCall = new DevExpress.XtraEditors.PanelControl();
            this.m_lblStatus = new System.Windows.Forms.Label();
            this.m_pnlAddressBook = new DevExpress.XtraEditors.PanelControl();
            this.m_pnlDialed = new DevExpress.XtraEditors.PanelControl();
            this.m_pnlReceived = new DevExpress.XtraEditors.PanelControl();
            this.m_pnlNumPad = new DevExpress.XtraEditors.PanelControl();
            this.m_pnlMissed = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlMain)).BeginInit();
            this.m_pnlMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlSwitch)).BeginInit();
            this.m_pnlSwitch.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_txtDialNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlDisplay)).BeginInit();
            this.m_pnlDisplay.SuspendLayout();
            this.m_pnlCalls.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlCall)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlAddressBook)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlDialed)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlReceived)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlNumPad)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlMissed)).BeginInit();
            this.SuspendLayout();
            // 
            // m_pnlMain
            // 
            this.m_pnlMain.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.m_pnlMain.Appearance.Options.UseBackColor = true;
            this.m_pnlMain.Controls.Add(this.m_chkTopMost);
            this.m_pnlMain.Controls.Add(this.m_cmdMicMute);
            this.m_pnlMain.Controls.Add(this.m_cmdSpeakerMute);
            this.m_pnlMain.Controls.Add(this.m_ctrlMicMeter);
            this.m_pnlMain.Controls.Add(this.m_ctrlSpeakerMeter);
            this.m_pnlMain.Controls.Add(this.m_cmdNewCall);
            this.m_pnlMain.Controls.Add(this.m_cmdClose);
            this.m_pnlMain.Controls.Add(this.m_cmdMinimize);
            this.m_pnlMain.Controls.Add(this.m_lblTitle);
            this.m_pnlMain.Controls.Add(this.m_pnlSwitch);
            this.m_pnlMain.Controls.Add(this.m_ctrlMicVolume);
            this.m_pnlMain.Controls.Add(this.m_ctrlSpeakerVolume);
            this.m_pnlMain.Controls.Add(this.m_cmdTransfer);
            this.m_pnlMain.Controls.Add(this.m_cmdRecord);
            this.m_pnlMain.Controls.Add(this.m_cmdHold);
            this.m_pnlMain.Controls.Add(this.m_cmdConference);
            this.m_pnlMain.Controls.Add(this.m_cmdRedial);
            this.m_pnlMain.Controls.Add(this.m_cmdHangUp);
            this.m_pnlMain.Controls.Add(this.m_cmdDial);
            this.m_pnlMain.Controls.Add(this.m_cmdClear);
            this.m_pnlMain.Controls.Add(this.m_txtDialNumber);
            this.m_pnlMain.Controls.Add(this.m_pnlDisplay);
            this.m_pnlMain.Controls.Add(this.m_pnlAddressBook);
            this.m_pnlMain.Controls.Add(this.m_pnlDialed);
            this.m_pnlMain.Controls.Add(this.m_pnlReceived);
            this.m_pnlMain.Controls.Add(this.m_pnlNumPad);
            this.m_pnlMain.Controls.Add(this.m_pnlMissed);
            this.m_pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_pnlMain.Location = new System.Drawing.Point(0, 0);
            this.m_pnlMain.Name = "m_pnlMain";
            this.m_pnlMain.Size = new System.Drawing.Size(368, 512);
            this.m_pnlMain.TabIndex = 0;
            // 
            // m_chkTopMost
            // 
            this.m_chkTopMost.Image = ((System.Drawing.Image)(resources.GetObject("m_chkTopMost.Image")));
            this.m_chkTopMost.Location = new System.Drawing.Point(280, 8);
            this.m_chkTopMost.Name = "m_chkTopMost";
            this.m_chkTopMost.Size = new System.Drawing.Size(24, 20);
            this.m_chkTopMost.TabIndex = 28;
            // 
            // m_cmdMicMute
            // 
            this.m_cmdMicMute.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.m_cmdMicMute.ImageIndex = 2;
            this.m_cmdMicMute.ImageList = this.m_ilsMain;
            this.m_cmdMicMute.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.m_cmdMicMute.Location = new System.Drawing.Point(316, 443);
            this.m_cmdMicMute.Name = "m_cmdMicMute";
            this.m_cmdMicMute.Size = new System.Drawing.Size(18, 18);
            this.m_cmdMicMute.TabIndex = 20;
            this.m_cmdMicMute.ToolTipController = this.m_toolTipController;
            // 
            // m_ilsMain
            // 
            this.m_ilsMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilsMain.ImageStream")));
            this.m_ilsMain.TransparentColor = System.Drawing.Color.Transparent;
            this.m_ilsMain.Images.SetKeyName(0, "");
            this.m_ilsMain.Images.SetKeyName(1, "");
            this.m_ilsMain.Images.SetKeyName(2, "");
            this.m_ilsMain.Images.SetKeyName(3, "");
            this.m_ilsMain.Images.SetKeyName(4, "");
            this.m_ilsMain.Images.SetKeyName(5, "");
            // 
            // m_ctrlMicVolume
            // 
            this.m_ctrlMicVolume.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.m_ctrlMicVolume.Appearance.Options.UseBackColor = true;
            this.m_ctrlMicVolume.Location = new System.Drawing.Point(304, 352);
            this.m_ctrlMicVolume.Name = "m_ctrlMicVolume";
            this.m_ctrlMicVolume.Size = new System.Drawing.Size(40, 96);
            this.m_ctrlMicVolume.TabIndex = 19;
            this.m_toolTipController.SetToolTip(this.m_ctrlMicVolume, "Adjust microphone volume");
            // 
            // m_ctrlSpeakerVolume
            // 
            this.m_ctrlSpeakerVolume.Location = new System.Drawing.Point(24, 352);
            this.m_ctrlSpeakerVolume.Name = "m_ctrlSpeakerVolume";
            this.m_ctrlSpeakerVolume.Size = new System.Drawing.Size(40, 96);
            this.m_ctrlSpeakerVolume.TabIndex = 15;
            this.m_toolTipController.SetToolTip(this.m_ctrlSpeakerVolume, "Adjust speaker volume");
            // 
            // m_cmdSpeakerMute
            // 
            this.m_cmdSpeakerMute.ButtonStyle = DevExpress.XtraEditors.Controls.BorderStyles.Simple;
            this.m_cmdSpeakerMute.ImageIndex = 0;
            this.m_cmdSpeakerMute.ImageList = this.m_ilsMain;
            this.m_cmdSpeakerMute.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleLeft;
            this.m_cmdSpeakerMute.Location = new System.Drawing.Point(36, 443);
            this.m_cmdSpeakerMute.Name = "m_cmdSpeakerMute";
            this.m_cmdSpeakerMute.Size = new System.Drawing.Size(18, 18);
            this.m_cmdSpeakerMute.TabIndex = 16;
            this.m_cmdSpeakerMute.ToolTipController = this.m_toolTipController;
            // 
            // m_ctrlMicMeter
            // 
            this.m_ctrlMicMeter.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_ctrlMicMeter.Appearance.Options.UseFont = true;
            this.m_ctrlMicMeter.Level = 0;
            this.m_ctrlMicMeter.Location = new System.Drawing.Point(316, 288);
            this.m_ctrlMicMeter.Maximum = 100;
            this.m_ctrlMicMeter.MeterBackColor = System.Drawing.SystemColors.Window;
            this.m_ctrlMicMeter.MeterBorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.m_ctrlMicMeter.MeterEndColor = System.Drawing.Color.Yellow;
            this.m_ctrlMicMeter.MeterStartColor = System.Drawing.Color.Lime;
            this.m_ctrlMicMeter.Minimum = 0;
            this.m_ctrlMicMeter.Name = "m_ctrlMicMeter";
            this.m_ctrlMicMeter.Size = new System.Drawing.Size(16, 64);
            this.m_ctrlMicMeter.TabIndex = 18;
            // 
            // m_ctrlSpeakerMeter
            // 
            this.m_ctrlSpeakerMeter.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_ctrlSpeakerMeter.Appearance.Options.UseFont = true;
            this.m_ctrlSpeakerMeter.Level = 0;
            this.m_ctrlSpeakerMeter.Location = new System.Drawing.Point(36, 288);
            this.m_ctrlSpeakerMeter.Maximum = 100;
            this.m_ctrlSpeakerMeter.MeterBackColor = System.Drawing.SystemColors.Window;
            this.m_ctrlSpeakerMeter.MeterBorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.HotFlat;
            this.m_ctrlSpeakerMeter.MeterEndColor = System.Drawing.Color.Yellow;
            this.m_ctrlSpeakerMeter.MeterStartColor = System.Drawing.Color.Lime;
            this.m_ctrlSpeakerMeter.Minimum = 0;
            this.m_ctrlSpeakerMeter.Name = "m_ctrlSpeakerMeter";
            this.m_ctrlSpeakerMeter.Size = new System.Drawing.Size(16, 64);
            this.m_ctrlSpeakerMeter.TabIndex = 14;
            // 
            // m_cmdNewCall
            // 
            this.m_cmdNewCall.Appearance.Font = new System.Drawing.Font("Tahoma", 7.25F);
            this.m_cmdNewCall.Appearance.Options.UseFont = true;
            this.m_cmdNewCall.Location = new System.Drawing.Point(200, 252);
            this.m_cmdNewCall.Name = "m_cmdNewCall";
            this.m_cmdNewCall.Size = new System.Drawing.Size(60, 23);
            this.m_cmdNewCall.TabIndex = 12;
            this.m_cmdNewCall.Text = "New Call";
            this.m_cmdNewCall.ToolTip = "Make a new call";
            this.m_cmdNewCall.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdClose
            // 
            this.m_cmdClose.Location = new System.Drawing.Point(328, 8);
            this.m_cmdClose.Name = "m_cmdClose";
            this.m_cmdClose.Size = new System.Drawing.Size(24, 20);
            this.m_cmdClose.TabIndex = 2;
            this.m_cmdClose.Text = "x";
            // 
            // m_cmdMinimize
            // 
            this.m_cmdMinimize.Location = new System.Drawing.Point(304, 8);
            this.m_cmdMinimize.Name = "m_cmdMinimize";
            this.m_cmdMinimize.Size = new System.Drawing.Size(24, 20);
            this.m_cmdMinimize.TabIndex = 1;
            this.m_cmdMinimize.Text = "-";
            // 
            // m_lblTitle
            // 
            this.m_lblTitle.BackColor = System.Drawing.Color.White;
            this.m_lblTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.m_lblTitle.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.m_lblTitle.Location = new System.Drawing.Point(128, 8);
            this.m_lblTitle.Name = "m_lblTitle";
            this.m_lblTitle.Size = new System.Drawing.Size(112, 23);
            this.m_lblTitle.TabIndex = 0;
            this.m_lblTitle.Text = "VoIP Phone";
            this.m_lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_pnlSwitch
            // 
            this.m_pnlSwitch.Controls.Add(this.m_cmdMissed);
            this.m_pnlSwitch.Controls.Add(this.m_cmdReceived);
            this.m_pnlSwitch.Controls.Add(this.m_cmdDialed);
            this.m_pnlSwitch.Controls.Add(this.m_cmdAddressBook);
            this.m_pnlSwitch.Controls.Add(this.m_cmdNumPad);
            this.m_pnlSwitch.Location = new System.Drawing.Point(16, 464);
            this.m_pnlSwitch.Name = "m_pnlSwitch";
            this.m_pnlSwitch.Size = new System.Drawing.Size(336, 36);
            this.m_pnlSwitch.TabIndex = 21;
            // 
            // m_cmdMissed
            // 
            this.m_cmdMissed.Location = new System.Drawing.Point(272, 4);
            this.m_cmdMissed.Name = "m_cmdMissed";
            this.m_cmdMissed.Size = new System.Drawing.Size(60, 28);
            this.m_cmdMissed.TabIndex = 4;
            this.m_cmdMissed.Text = "Missed";
            this.m_cmdMissed.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdReceived
            // 
            this.m_cmdReceived.Location = new System.Drawing.Point(208, 4);
            this.m_cmdReceived.Name = "m_cmdReceived";
            this.m_cmdReceived.Size = new System.Drawing.Size(60, 28);
            this.m_cmdReceived.TabIndex = 3;
            this.m_cmdReceived.Text = "Received";
            this.m_cmdReceived.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdDialed
            // 
            this.m_cmdDialed.Location = new System.Drawing.Point(156, 4);
            this.m_cmdDialed.Name = "m_cmdDialed";
            this.m_cmdDialed.Size = new System.Drawing.Size(48, 28);
            this.m_cmdDialed.TabIndex = 2;
            this.m_cmdDialed.Text = "Dialed";
            this.m_cmdDialed.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdAddressBook
            // 
            this.m_cmdAddressBook.Location = new System.Drawing.Point(68, 4);
            this.m_cmdAddressBook.Name = "m_cmdAddressBook";
            this.m_cmdAddressBook.Size = new System.Drawing.Size(84, 28);
            this.m_cmdAddressBook.TabIndex = 1;
            this.m_cmdAddressBook.Text = "Address Book";
            this.m_cmdAddressBook.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdNumPad
            // 
            this.m_cmdNumPad.Location = new System.Drawing.Point(4, 4);
            this.m_cmdNumPad.Name = "m_cmdNumPad";
            this.m_cmdNumPad.Size = new System.Drawing.Size(60, 28);
            this.m_cmdNumPad.TabIndex = 0;
            this.m_cmdNumPad.Text = "Num Pad";
            this.m_cmdNumPad.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdTransfer
            // 
            this.m_cmdTransfer.Appearance.Font = new System.Drawing.Font("Tahoma", 7F);
            this.m_cmdTransfer.Appearance.Options.UseFont = true;
            this.m_cmdTransfer.Location = new System.Drawing.Point(108, 252);
            this.m_cmdTransfer.Name = "m_cmdTransfer";
            this.m_cmdTransfer.Size = new System.Drawing.Size(60, 23);
            this.m_cmdTransfer.TabIndex = 9;
            this.m_cmdTransfer.Text = "Transfer";
            this.m_cmdTransfer.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdRecord
            // 
            this.m_cmdRecord.Appearance.Font = new System.Drawing.Font("Tahoma", 7F);
            this.m_cmdRecord.Appearance.Options.UseFont = true;
            this.m_cmdRecord.ImageIndex = 4;
            this.m_cmdRecord.ImageList = this.m_ilsMain;
            this.m_cmdRecord.Location = new System.Drawing.Point(172, 240);
            this.m_cmdRecord.Name = "m_cmdRecord";
            this.m_cmdRecord.Size = new System.Drawing.Size(24, 23);
            this.m_cmdRecord.TabIndex = 10;
            this.m_cmdRecord.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdHold
            // 
            this.m_cmdHold.Appearance.Font = new System.Drawing.Font("Tahoma", 7F);
            this.m_cmdHold.Appearance.Options.UseFont = true;
            this.m_cmdHold.Location = new System.Drawing.Point(200, 228);
            this.m_cmdHold.Name = "m_cmdHold";
            this.m_cmdHold.Size = new System.Drawing.Size(60, 23);
            this.m_cmdHold.TabIndex = 11;
            this.m_cmdHold.Text = "Hold";
            this.m_cmdHold.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdConference
            // 
            this.m_cmdConference.Appearance.Font = new System.Drawing.Font("Tahoma", 7F);
            this.m_cmdConference.Appearance.Options.UseFont = true;
            this.m_cmdConference.Location = new System.Drawing.Point(108, 228);
            this.m_cmdConference.Name = "m_cmdConference";
            this.m_cmdConference.Size = new System.Drawing.Size(60, 23);
            this.m_cmdConference.TabIndex = 8;
            this.m_cmdConference.Text = "Conf";
            this.m_cmdConference.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdRedial
            // 
            this.m_cmdRedial.Location = new System.Drawing.Point(16, 196);
            this.m_cmdRedial.Name = "m_cmdRedial";
            this.m_cmdRedial.Size = new System.Drawing.Size(48, 26);
            this.m_cmdRedial.TabIndex = 4;
            this.m_cmdRedial.Text = "Redial";
            this.m_cmdRedial.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdHangUp
            // 
            this.m_cmdHangUp.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdHangUp.Image")));
            this.m_cmdHangUp.Location = new System.Drawing.Point(280, 228);
            this.m_cmdHangUp.Name = "m_cmdHangUp";
            this.m_cmdHangUp.Size = new System.Drawing.Size(72, 36);
            this.m_cmdHangUp.TabIndex = 13;
            this.m_cmdHangUp.Text = "&Hang Up";
            this.m_cmdHangUp.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdDial
            // 
            this.m_cmdDial.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdDial.Image")));
            this.m_cmdDial.Location = new System.Drawing.Point(16, 228);
            this.m_cmdDial.Name = "m_cmdDial";
            this.m_cmdDial.Size = new System.Drawing.Size(72, 36);
            this.m_cmdDial.TabIndex = 7;
            this.m_cmdDial.Tag = true;
            this.m_cmdDial.Text = "&Dial";
            this.m_cmdDial.ToolTipController = this.m_toolTipController;
            // 
            // m_cmdClear
            // 
            this.m_cmdClear.Location = new System.Drawing.Point(304, 196);
            this.m_cmdClear.Name = "m_cmdClear";
            this.m_cmdClear.Size = new System.Drawing.Size(48, 26);
            this.m_cmdClear.TabIndex = 6;
            this.m_cmdClear.Text = "Clear";
            this.m_cmdClear.ToolTipController = this.m_toolTipController;
            // 
            // m_txtDialNumber
            // 
            this.m_txtDialNumber.EditValue = "";
            this.m_txtDialNumber.Location = new System.Drawing.Point(68, 196);
            this.m_txtDialNumber.Name = "m_txtDialNumber";
            this.m_txtDialNumber.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.m_txtDialNumber.Properties.Appearance.Options.UseFont = true;
            this.m_txtDialNumber.Properties.Appearance.Options.UseTextOptions = true;
            this.m_txtDialNumber.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_txtDialNumber.Properties.AppearanceDisabled.Options.UseTextOptions = true;
            this.m_txtDialNumber.Properties.AppearanceDisabled.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_txtDialNumber.Properties.AppearanceFocused.Options.UseTextOptions = true;
            this.m_txtDialNumber.Properties.AppearanceFocused.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.m_txtDialNumber.Size = new System.Drawing.Size(232, 26);
            this.m_txtDialNumber.TabIndex = 5;
            this.m_txtDialNumber.ToolTipController = this.m_toolTipController;
            // 
            // m_pnlDisplay
            // 
            this.m_pnlDisplay.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.m_pnlDisplay.Appearance.Options.UseBackColor = true;
            this.m_pnlDisplay.Controls.Add(this.m_pnlCalls);
            this.m_pnlDisplay.Controls.Add(this.m_lblStatus);
            this.m_pnlDisplay.Location = new System.Drawing.Point(16, 36);
            this.m_pnlDisplay.Name = "m_pnlDisplay";
            this.m_pnlDisplay.Size = new System.Drawing.Size(336, 152);
            this.m_pnlDisplay.TabIndex = 3;
            // 
            // m_pnlCalls
            // 
            this.m_pnlCalls.AutoScroll = true;
            this.m_pnlCalls.Controls.Add(this.m_pnlCall);
            this.m_pnlCalls.Location = new System.Drawing.Point(0, 24);
            this.m_pnlCalls.Name = "m_pnlCalls";
            this.m_pnlCalls.Size = new System.Drawing.Size(336, 120);
            this.m_pnlCalls.TabIndex = 3;
            // 
            // m_pnlCall
            // 
            this.m_pnlCall.Appearance.BackColor = System.Drawing.Color.NavajoWhite;
            this.m_pnlCall.Appearance.Options.UseBackColor = true;
            this.m_pnlCall.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
            this.m_pnlCall.Location = new System.Drawing.Point(20, 0);
            this.m_pnlCall.LookAndFeel.UseDefaultLookAndFeel = false;
            this.m_pnlCall.Name = "m_pnlCall";
            this.m_pnlCall.Size = new System.Drawing.Size(296, 82);
            this.m_pnlCall.TabIndex = 1;
            // 
            // m_lblStatus
            // 
            this.m_lblStatus.BackColor = System.Drawing.Color.Transparent;
            this.m_lblStatus.Location = new System.Drawing.Point(0, 4);
            this.m_lblStatus.Name = "m_lblStatus";
            this.m_lblStatus.Size = new System.Drawing.Size(336, 16);
            this.m_lblStatus.TabIndex = 0;
            this.m_lblStatus.Text = "Ready to call";
            this.m_lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // m_pnlAddressBook
            // 
            this.m_pnlAddressBook.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlAddressBook.Location = new System.Drawing.Point(76, 284);
            this.m_pnlAddressBook.Name = "m_pnlAddressBook";
            this.m_pnlAddressBook.Size = new System.Drawing.Size(216, 176);
            this.m_pnlAddressBook.TabIndex = 17;
            // 
            // m_pnlDialed
            // 
            this.m_pnlDialed.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlDialed.Location = new System.Drawing.Point(76, 284);
            this.m_pnlDialed.Name = "m_pnlDialed";
            this.m_pnlDialed.Size = new System.Drawing.Size(216, 176);
            this.m_pnlDialed.TabIndex = 26;
            // 
            // m_pnlReceived
            // 
            this.m_pnlReceived.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlReceived.Location = new System.Drawing.Point(76, 284);
            this.m_pnlReceived.Name = "m_pnlReceived";
            this.m_pnlReceived.Size = new System.Drawing.Size(216, 176);
            this.m_pnlReceived.TabIndex = 25;
            // 
            // m_pnlNumPad
            // 
            this.m_pnlNumPad.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlNumPad.Location = new System.Drawing.Point(76, 284);
            this.m_pnlNumPad.Name = "m_pnlNumPad";
            this.m_pnlNumPad.Size = new System.Drawing.Size(216, 176);
            this.m_pnlNumPad.TabIndex = 15;
            // 
            // m_pnlMissed
            // 
            this.m_pnlMissed.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            this.m_pnlMissed.Location = new System.Drawing.Point(76, 284);
            this.m_pnlMissed.Name = "m_pnlMissed";
            this.m_pnlMissed.Size = new System.Drawing.Size(216, 176);
            this.m_pnlMissed.TabIndex = 24;
            // 
            // frmDialer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(368, 512);
            this.ControlBox = false;
            this.Controls.Add(this.m_pnlMain);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "frmDialer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Phone Dialer";
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlMain)).EndInit();
            this.m_pnlMain.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlSwitch)).EndInit();
            this.m_pnlSwitch.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_txtDialNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlDisplay)).EndInit();
            this.m_pnlDisplay.ResumeLayout(false);
            this.m_pnlCalls.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlCall)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlAddressBook)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlDialed)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlReceived)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlNumPad)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.m_pnlMissed)).EndInit();
            this.ResumeLayout(false);

		}

		#endregion

		#region Event Handlers

		/// <summary>
		/// Releasing capture and sending a caption hit with a left press makes Windows start a move
		/// drag, since the form has no border.
		/// </summary>
		private void frmDialer_MouseDown(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				WindowsAPI.ReleaseCapture();
				WindowsAPI.SendMessage(this.Handle, WindowsAPI.WM_NCLBUTTONDOWN, WindowsAPI.HT_CAPTION, 0);
			}

		}

		/// <summary>
		/// Places the form in the bottom-right corner of its screen's working area: on a 1920x1040
		/// area at the origin, a 368x512 form goes to (1552, 528).
		/// </summary>
		private void frmDialer_Load(object sender, System.EventArgs e)
		{
			Rectangle rectangle = System.Windows.Forms.Screen.GetWorkingArea(this);
			System.Drawing.Point desktopLocation = new System.Drawing.Point(rectangle.Left + rectangle.Width - this.Width, rectangle.Top + rectangle.Height - this.Height);
			this.Location = desktopLocation;
		}

		private void frmDialer_Activated(object sender, System.EventArgs e)
		{
			m_txtDialNumber.Focus();
		}

		/// <summary>
		/// Clicking empty space in the call list clears the selection and prepares a new call.
		/// </summary>
		private void m_pnlCalls_MouseDown(object sender, MouseEventArgs e)
		{
			NewCall();
		}

		/// <summary>
		/// Stops auto-close, creates the panel's control on first use (num pad, address book, or a
		/// history view for Dialed, Missed or Received), brings its panel to the front and disables
		/// only the matching button. The sender must be a SimpleButton whose Tag is a PanelType;
		/// InitControls, NewCall and m_cmdDial_Click call it directly with a button.
		/// </summary>
		private void panelButton_Click(object sender, System.EventArgs e)
		{
			m_timerClose.Enabled = false;

			// get the panel type
			DevExpress.XtraEditors.SimpleButton button = (DevExpress.XtraEditors.SimpleButton)sender;
			PanelType panelType = (PanelType)button.Tag;
			PanelHelper panelHelper = (PanelHelper)m_ctrlSwitchTable[panelType];

			// add to controls
			if(panelHelper.Control == null)
			{
				// for numpad
				if(panelType == PanelType.NumPad)
				{
					ctrlNumPad numPad = new ctrlNumPad();
					panelHelper.Control = numPad;
					numPad.NumPadKeyPressed += new ctrlNumPad.NumPadEventDelegate(frmDialer_NumPadKeyPressed);
				}
					// for address book
				else if(panelType == PanelType.AddressBook)
				{
					ctrlAddressBook addrBook = new ctrlAddressBook();
					panelHelper.Control = addrBook;
					addrBook.PhoneNumberSelected += new PhoneNumberSelectedDelegate(frmDialer_PhoneNumberSelected);
				}
					// for History
				else if(panelType == PanelType.Dialed)
				{
					ctrlHistory history = new ctrlHistory(m_callHistory, CallHistoryType.Dialed);
					panelHelper.Control = history;
					history.PhoneNumberSelected += new PhoneNumberSelectedDelegate(frmDialer_PhoneNumberSelected);
				}
				else if(panelType == PanelType.Missed)
				{
					ctrlHistory history = new ctrlHistory(m_callHistory, CallHistoryType.Missed);
					panelHelper.Control = history;
					history.PhoneNumberSelected += new PhoneNumberSelectedDelegate(frmDialer_PhoneNumberSelected);
				}
				else if(panelType == PanelType.Received)
				{
					ctrlHistory history = new ctrlHistory(m_callHistory, CallHistoryType.Received);
					panelHelper.Control = history;
					history.PhoneNumberSelected += new PhoneNumberSelectedDelegate(frmDialer_PhoneNumberSelected);
				}

				// dock
				if(panelHelper.Control != null)
				{
					// The control fills its host panel and is added only once, since it is created
					// only while Control is null.
					panelHelper.Control.Dock = System.Windows.Forms.DockStyle.Fill;
					panelHelper.Panel.Controls.Add(panelHelper.Control);
				}
			}

			// display this panel
			panelHelper.Panel.BringToFront();

			// enable other buttons
			foreach(PanelHelper helper in m_ctrlSwitchTable.Values)
				if(helper.Button == sender)
					helper.Button.Enabled = false;
				else
					helper.Button.Enabled = true;
		}

		/// <summary>
		/// The sender must be a ctrlCallDisplay hosted directly in a call panel whose Tag is the
		/// call id; selects that call and gives only it the focused style.
		/// </summary>
		private void panel_Focused(object sender, EventArgs e)
		{
			ctrlCallDisplay callDisplay = (ctrlCallDisplay)sender;
			DevExpress.XtraEditors.PanelControl panel = (DevExpress.XtraEditors.PanelControl)callDisplay.Parent;
			int callId = (int)panel.Tag;
			CallHelper callHelper = FindCall(callId);

			SelectedCall = callHelper;

			foreach(CallHelper helper in m_callTable.Values)
				if(helper == callHelper)
					helper.CallDisplay.SetStyle(true);
				else
					helper.CallDisplay.SetStyle(false);
		}

		/// <summary>
		/// Enter acts as a Dial or Answer press, but only when that button is enabled.
		/// </summary>
		private void m_txtDialNumber_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.KeyCode == Keys.Return)
			{
				if(m_cmdDial.Enabled)
					m_cmdDial_Click(m_cmdDial, null);
			}
		}

		/// <summary>
		/// Every edit, including one made in code, drops the extension Tag, stops auto-close and
		/// recomputes the buttons.
		/// </summary>
		private void m_txtDialNumber_TextChanged(object sender, EventArgs e)
		{
			m_timerClose.Enabled = false;
			m_txtDialNumber.Tag = null;

			SetButtons();
		}

		private void m_cmdMinimize_Click(object sender, EventArgs e)
		{
			WindowState = FormWindowState.Minimized;
		}

		private void m_cmdClose_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void m_chkTopMost_CheckedChanged(object sender, EventArgs e)
		{
			TopMost = m_chkTopMost.Checked;
		}

		/// <summary>
		/// Puts the last dialed number back and moves the caret to its end without dialing.
		/// </summary>
		private void m_cmdRedial_Click(object sender, EventArgs e)
		{
			// redial
			m_txtDialNumber.EditValue = m_redialNumber;

			// focus
			m_txtDialNumber.Focus();
			m_txtDialNumber.SelectionStart = m_txtDialNumber.Text.Length;
			m_txtDialNumber.SelectionLength = 0;
		}

		private void m_cmdClear_Click(object sender, EventArgs e)
		{
			// Clearing the text also fires TextChanged, which disables Dial and Clear when no call
			// is selected.
			m_txtDialNumber.EditValue = "";
			m_txtDialNumber.Focus();
		}

		#region Volume meter and mute/unmute

		/// <summary>
		/// Only unmuted directions are polled, so a muted meter keeps the zero its mute handler
		/// set.
		/// </summary>
		private void m_timerVolume_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			//out Speaker = "0" , out Mic = "2"
			if(m_cmdSpeakerMute.ImageIndex == 0)
				m_ctrlSpeakerMeter.Level = m_device.GetReceiveLevel();

			if(m_cmdMicMute.ImageIndex == 2)
				m_ctrlMicMeter.Level = m_device.GetSendLevel();
		}

		/// <summary>
		/// Toggles the received audio and keeps the state in the image index; muting zeroes the
		/// meter at once.
		/// </summary>
		private void m_cmdSpeakerMute_Click(object sender, System.EventArgs e)
		{
			if(m_cmdSpeakerMute.ImageIndex == 0)
			{
				m_device.MuteReceive(true);
				m_ctrlSpeakerMeter.Level = 0;
				m_cmdSpeakerMute.ImageIndex = 1;
			}
			else
			{
				m_device.MuteReceive(false);
				m_cmdSpeakerMute.ImageIndex = 0;
			}
		}

		/// <summary>
		/// Toggles the sent audio in the same way using images 2 and 3.
		/// </summary>
		private void m_cmdMicMute_Click(object sender, System.EventArgs e)
		{
			if(m_cmdMicMute.ImageIndex == 2)
			{
				m_device.MuteSend(true);
				m_ctrlMicMeter.Level = 0;
				m_cmdMicMute.ImageIndex = 3;
			}
			else
			{
				m_device.MuteSend(false);
				m_cmdMicMute.ImageIndex = 2;
			}
		}

		#endregion

		#region Call Events

		/// <summary>
		/// The call event wrappers each cache one delegate and post it with BeginInvoke when called
		/// off the UI thread; on the UI thread they run the handler directly.
		/// </summary>
		private PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler m_onStateCallAdded;
		private void m_device_OnStateCallAdded(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			if(InvokeRequired)
			{
				if(m_onStateCallAdded == null) m_onStateCallAdded = new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(OnStateCallAdded);
				BeginInvoke(m_onStateCallAdded, new object[]{sender, addressId, callId, callInfo});
			}
			else
				OnStateCallAdded(sender, addressId, callId, callInfo);
		}

		/// <summary>
		/// A new call stops auto-close before its panel is added.
		/// </summary>
		private void OnStateCallAdded(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			// stop timer
			ResetTimer();
			m_timerClose.Enabled = false;

			// add to call table
			AddCall(callId, callInfo);
		}

		private PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler m_onStateCallUpdated;
		private void m_device_OnStateCallUpdated(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			if(InvokeRequired)
			{
				if(m_onStateCallUpdated == null) m_onStateCallUpdated = new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(OnStateCallUpdated);
				BeginInvoke(m_onStateCallUpdated, new object[]{sender, addressId, callId, callInfo});
			}
			else
				OnStateCallUpdated(sender, addressId, callId, callInfo);
		}

		/// <summary>
		/// Any update to a call also stops auto-close.
		/// </summary>
		private void OnStateCallUpdated(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			// stop timer
			ResetTimer();

			// update
			UpdateCall(callId, callInfo);
		}

		private PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler m_onStateCallerId;
		private void m_device_OnStateCallerId(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			if(InvokeRequired)
			{
				if(m_onStateCallerId == null) m_onStateCallerId = new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(OnStateCallerId);
				BeginInvoke(m_onStateCallerId, new object[]{sender, addressId, callId, callInfo});
			}
			else
				OnStateCallerId(sender, addressId, callId, callInfo);
		}

		/// <summary>
		/// Caller id updates refresh the display without touching the close timer.
		/// </summary>
		private void OnStateCallerId(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			// update
			UpdateCall(callId, callInfo);
		}

		private PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler m_onStateCallRemoved;
		private void m_device_OnStateCallRemoved(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			if(InvokeRequired)
			{
				if(m_onStateCallRemoved == null) m_onStateCallRemoved = new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(OnStateCallRemoved);
				BeginInvoke(m_onStateCallRemoved, new object[]{sender, addressId, callId, callInfo});
			}
			else
				OnStateCallRemoved(sender, addressId, callId, callInfo);
		}

		/// <summary>
		/// When RemoveCall reports an external redirect, a message is shown and auto-close is not
		/// started, so the dialer stays open even with no calls.
		/// </summary>
		private void OnStateCallRemoved(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			bool redirectFromExternalCall = RemoveCall(callId);

			if (redirectFromExternalCall)
			{
				// Prompt the message box that says external number calling
				PELDEBEXMessageBox.Show(LanguageService.GetString("Message.Phone.14"));
			}
			else
			{
				// if no call in progress, close dialer
				if(m_callTable.Count == 0)
					m_timerClose.Enabled = true;
			}
		}
		#endregion

		#region Lines/Calls Events
		private void m_device_OnStateDeviceUpdated(object sender, DeviceStatus newStatus)
		{
			// Any device status other than Ready makes the dialer unusable, so the user is told
			// and the form closes, on the UI thread.
			if(InvokeRequired)
				BeginInvoke(new PELDEBEX.Client.Phone.DeviceState.DeviceStateEventHandler(m_device_OnStateDeviceUpdated), new object[]{sender, newStatus});
			else if(newStatus != DeviceStatus.Ready)
			{
				PELDEBEXMessageBox.Show(this, LanguageService.GetString("Message.Phone.05"), LanguageService.GetString("Message.Phone.06"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
				this.Close();
			}
		}
		#endregion

		#region Call Operations

		/// <summary>
		/// Tag false answers the selected call. Tag true dials: it builds a Caller from the text
		/// plus any extension Tag, saves the redial number, refuses a number already held by a call
		/// in the table, then places a new call on the next free line when nothing is selected or
		/// sends digits into the selected call.
		/// </summary>
		private void m_cmdDial_Click(object sender, System.EventArgs e)
		{
			// answer
			if(!(bool)m_cmdDial.Tag)
			{
				if(SelectedCall == null) return;

				try
				{
					m_device.Answer(SelectedCall.CallInfo.CallId);
					m_txtDialNumber.ResetText();
				}
				catch(Exception ex)
				{
					m_logger.Error("Failed to answer a call!", ex);
					string caption = LanguageService.GetString("Common.Dialog.30");
					PELDEBEXMessageBox.Show("Failed to answer the incoming call!", caption);
				}
			}

				// dial
			else
			{
				DeviceState.Caller caller = DeviceState.DeviceState.GetCallerFromNumber(null, m_txtDialNumber.Text, false, false);
                // The Tag holds an extension set by frmDialer_PhoneNumberSelected. A change of the
                // number clears it (m_txtDialNumber_TextChanged), so a typed number has none.
                caller.Extension = (string)m_txtDialNumber.Tag;
                DeviceState.DeviceState.FindCallerEntity(caller);

				// save redial number
				m_redialNumber = m_txtDialNumber.Text;

				// check if call already in progress
				if(IsCallInProgress(caller))
				{
					PELDEBEXMessageBox.Show(LanguageService.GetString("Message.Phone.15"));
					return;
				}

				// use intelligent dial mode
				if(SelectedCall == null)
				{
					// No free line stops the dial with a message and leaves the text in place.
					LineInfo availableLine = m_device.GetNextAvailableLine();
					if(availableLine == null)
					{
						PELDEBEXMessageBox.Show(LanguageService.GetString("Message.Phone.13"));
						return;
					}

					// call
					try
					{
						m_device.Dial(availableLine.AddressId, caller);
					}
					catch(Exception ex)
					{
						m_logger.Error("Failed to dial!", ex);
						string caption = LanguageService.GetString("Common.Dialog.30");
						PELDEBEXMessageBox.Show("Failed to make the outgoing call!", caption);
						return;
					}

					if (!string.IsNullOrEmpty(caller.Extension))
					{
						// Setting the text to the extension (e.g. 123) clears the Tag through
						// TextChanged; once the device reports the new call and it is selected,
						// Dial or Enter sends 123 by DialExtension.
						m_ifDialExtension = true;
						// use text box to trigger KeyDown event for dial extension number
						m_txtDialNumber.Text = caller.Extension;
					}
					else
						m_txtDialNumber.ResetText();
				}

					// use normal dial mode
				else
				{
					// The flag chooses DTMF into the live call over Dial for text left after an
					// extension was staged.
					if (m_ifDialExtension)
					{
						m_ifDialExtension = false;
						m_device.DialExtension(SelectedCall.CallInfo.AddressId, SelectedCall.CallInfo.CallId, m_txtDialNumber.Text);
					} 
					else 
						m_device.Dial(SelectedCall.CallInfo.AddressId, SelectedCall.CallInfo.CallId, m_txtDialNumber.Text);
					
					m_txtDialNumber.ResetText();
				}

				// display numpad
				panelButton_Click(m_cmdNumPad, null);
			}
		}

		/// <summary>
		/// Compares the dialer numbers as exact strings, so a differently formatted copy of a
		/// number counts as another number.
		/// </summary>
		bool IsCallInProgress(DeviceState.Caller caller)
		{
			foreach(DictionaryEntry entry in m_callTable)
			{
				CallHelper callHelper = (CallHelper) entry.Value;
                if (callHelper.CallInfo != null && callHelper.CallInfo.DialerId != null && callHelper.CallInfo.DialerId.Number == caller.Number)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Hangs up the selected call; the table is updated later, when the device raises its
		/// removal event.
		/// </summary>
		private void m_cmdHangUp_Click(object sender, System.EventArgs e)
		{
			if(SelectedCall == null) return;

			try
			{
				m_device.HangUp(SelectedCall.CallInfo.CallId);
			}
			catch(Exception ex)
			{
				m_logger.Error("Failed to hangup a call!", ex);
				string caption = LanguageService.GetString("Common.Dialog.30");
				PELDEBEXMessageBox.Show("Failed to hangup the call!", caption);
			}
		}

		/// <summary>
		/// The conference dialog is modal and is disposed when it closes.
		/// </summary>
		private void m_cmdConference_Click(object sender, System.EventArgs e)
		{
			using(frmConference form = new frmConference(m_device))
				form.ShowDialog(this);
		}

		private void m_cmdTransfer_Click(object sender, System.EventArgs e)
		{
			using(frmTransfer form = new frmTransfer(m_device, SelectedCall.CallInfo))
				form.ShowDialog(this);
		}

		/// <summary>
		/// Recording needs a configured key code; without one a warning is shown. Otherwise the
		/// first key goes into the selected call as DTMF at once, and if the code has more keys the
		/// second follows 500 ms later through m_timerSendDtmf. The button is disabled during that
		/// delay.
		/// </summary>
		private void m_cmdRecord_Click(object sender, System.EventArgs e)
		{
			// check call record configuration
			var recordingKey = ServerProvider.Server.PhoneDB.GetRecordingKey();
			if (recordingKey == null || recordingKey.Length == 0)
			{
			// no configuration, display warning message
				string message = LanguageService.GetString("Form.Phone.Dialer.frmDialer.Recording.Message");
				string caption = LanguageService.GetString("Form.Phone.Dialer.frmDialer.Recording.Caption");
				PELDEBEXMessageBox.Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

				return;
			}

			// change image index
			m_cmdRecord.ImageIndex = m_cmdRecord.ImageIndex == 4 ? 5 : 4;

			// Reset timer
			if(m_timerSendDtmf != null)
				m_timerSendDtmf.Stop();

			// send the first key
			m_device.DialExtension(SelectedCall.CallInfo.AddressId, SelectedCall.CallInfo.CallId, recordingKey[0].ToString());

			// disable button
			m_cmdRecord.Enabled = false;

			// ready to send second key
			if (recordingKey.Length > 1)
			{
				// timer for sending second key
				m_timerSendDtmf = new System.Timers.Timer(500.0);
				// Elapsed runs on the UI thread, so the handler can re-enable the button directly.
				m_timerSendDtmf.SynchronizingObject = this;
				m_timerSendDtmf.Elapsed += new System.Timers.ElapsedEventHandler(m_timerSendDtmf_Elapsed);
			}

			// Restart timer
			if(m_timerSendDtmf != null)
				m_timerSendDtmf.Start();
		}

		/// <summary>
		/// Rereads the key code and checks the selection again, since the call may have ended
		/// during the delay.
		/// </summary>
		private System.Action m_sendSecondDtmfKey;
		private void SendSecondDtmfKey()
		{
			// check call record configuration
             char[] recordingKey = ServerProvider.Server.PhoneDB.GetRecordingKey();
             if (recordingKey == null || recordingKey.Length == 0) return;

			// send the second key
             if (SelectedCall != null && SelectedCall.CallInfo != null)
				m_device.DialExtension(SelectedCall.CallInfo.AddressId, SelectedCall.CallInfo.CallId, recordingKey[1].ToString(CultureInfo.InvariantCulture));
		}

		/// <summary>
		/// Stopping first means the second key is sent once per press, although AutoReset would
		/// otherwise repeat it.
		/// </summary>
		private void m_timerSendDtmf_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			// Stop timer
			m_timerSendDtmf.Stop();

			// send seconde key,
			if(m_sendSecondDtmfKey == null) m_sendSecondDtmfKey = new System.Action(SendSecondDtmfKey);
			// The timer fires on the UI thread (its SynchronizingObject); the device call is
			// queued after this handler.
			BeginInvoke(m_sendSecondDtmfKey);

			// enable button
			m_cmdRecord.Enabled = true;
		}

		/// <summary>
		/// Chooses hold or unhold from the caption SetButtons set: Hold for a Connected call and
		/// Unhold for a Holding one.
		/// </summary>
		private void m_cmdHold_Click(object sender, System.EventArgs e)
		{
			if(SelectedCall == null) return;

			string strHold = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdHold");
			if(m_cmdHold.Text == strHold || m_cmdHold.Text == ("&" + strHold))
			{
				try
				{
					m_device.Hold(SelectedCall.CallInfo.CallId);
				}
				catch(Exception ex)
				{
					m_logger.Error("Failed to hold a call!", ex);
					string caption = LanguageService.GetString("Common.Dialog.30");
					PELDEBEXMessageBox.Show("Failed to hold the call!", caption);
				}
			}
			else
			{
				try
				{
					m_device.Unhold(SelectedCall.CallInfo.CallId);
				}
				catch(Exception ex)
				{
					m_logger.Error("Failed to unhold a call!", ex);
					string caption = LanguageService.GetString("Common.Dialog.30");
					PELDEBEXMessageBox.Show("Failed to unhold the call!", caption);
				}
			}
		}

		private void m_cmdNewCall_Click(object sender, EventArgs e)
		{
			NewCall();
		}

		#endregion
		
		/// <summary>
		/// During a Connected or Initiated call a key plays its tone and goes out as DTMF into that
		/// call; otherwise it is typed into the dial box.
		/// </summary>
		private void frmDialer_NumPadKeyPressed(object sender, KeyPressEventArgs e)
		{
			if (SelectedCall != null && (SelectedCall.CallInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Connected || SelectedCall.CallInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Initiated))
			{
				m_txtDialNumber.playSound(e.KeyChar);
				m_device.DialExtension(SelectedCall.CallInfo.AddressId, SelectedCall.CallInfo.CallId, e.KeyChar.ToString());				
			}
			else
			{
				m_txtDialNumber.Focus();
				m_txtDialNumber.SendKey(null, e);
			}
		}

		/// <summary>
		/// Clearing the selection makes the next Dial place a new call. Tag is set after Text
		/// because the Text change clears Tag through TextChanged.
		/// </summary>
		private void frmDialer_PhoneNumberSelected(object sender, PELDEBEX.ServerCluster.Property.PhoneNumber number)
		{
			SelectedCall = null;
			m_txtDialNumber.Text = Format.FormatPhoneNumber(number.CountryCode, number.AreaCode, number.Number, null);
			m_txtDialNumber.Tag = number.Extension;
			m_txtDialNumber.Focus();
			m_txtDialNumber.SelectionStart = m_txtDialNumber.Text.Length;
			m_txtDialNumber.SelectionLength = 0;
		}

		private delegate void AutoCloseDlg();
		/// <summary>
		/// Runs on a pool thread, so it disables the timer and posts AutoClose to the UI thread.
		/// </summary>
		private void m_timerClose_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
		{
			m_timerClose.Enabled = false;

			if(m_autoClose == null) m_autoClose = new AutoCloseDlg(AutoClose);
			BeginInvoke(m_autoClose);
		}

		/// <summary>
		/// Checks the count again on the UI thread, because a call may have arrived after the timer
		/// fired.
		/// </summary>
		private void AutoClose()
		{
			if(m_callTable.Count == 0)
				Close();
		}

		/// <summary>
		/// Public so other code can stop the pending auto-close.
		/// </summary>
		public void ResetTimer()
		{
			m_timerClose.Enabled = false;
		}

		/// <summary>
		/// A button press on the window frame or a key press stops auto-close before normal message
		/// handling.
		/// </summary>
		protected override void WndProc(ref System.Windows.Forms.Message msg)
		{
			if(msg.Msg == WindowsAPI.WM_NCLBUTTONDOWN||
			   msg.Msg == WM_NCRBUTTONDOWN||
			   msg.Msg == WM_NCMBUTTONDOWN||
			   msg.Msg == WindowsAPI.WM_KEYDOWN)
				ResetTimer();

			base.WndProc(ref msg);
		}

        #region Change UI Language
        /// <summary>
        /// Marshals the language change to the UI thread.
        /// </summary>
        private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
        {
            if (this.InvokeRequired)
                this.BeginInvoke(new ChangeUiLanguageDlg(ChangeUiLanguage));
            else
                ChangeUiLanguage();
        }
        /// <summary>
        /// Does nothing when the language service is disabled, so the designer captions stay.
        /// </summary>
        private void ChangeUiLanguage()
        {
            if (!LanguageService.Enabled) return;

            this.m_lblTitle.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_lblTitle");
            this.m_cmdNewCall.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdNewCall");
            this.m_cmdMissed.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdMissed");
            this.m_cmdReceived.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdReceived");
            this.m_cmdDialed.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdDialed");
            this.m_cmdAddressBook.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdAddressBook");
            this.m_cmdNumPad.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdNumPad");
            this.m_cmdTransfer.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdTransfer");
            // A held call keeps Unhold, so the next press still unholds it.
            if (SelectedCall == null || SelectedCall.CallInfo.CallState != PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Holding)
                this.m_cmdHold.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdHold");
            this.m_cmdConference.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdConference");
            this.m_cmdRedial.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdRedial");
            this.m_cmdHangUp.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdHangUp");
            // The Dial caption follows its Tag, so a button in Answer mode keeps its Answer text.
            if ((bool)m_cmdDial.Tag)
                this.m_cmdDial.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdDial");
		    else
                this.m_cmdDial.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdDial.Answer");
            this.m_cmdClear.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_cmdClear");
            this.m_lblStatus.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.m_lblStatus");

            this.Text = LanguageService.GetString("Form.Phone.Dialer.frmDialer.Title");
        }
        /// <summary>
        /// Delegate for posting ChangeUiLanguage with BeginInvoke.
        /// </summary>
        private delegate void ChangeUiLanguageDlg();
        #endregion
        #endregion
	}
}
