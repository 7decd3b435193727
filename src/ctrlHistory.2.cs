/*
 * Lists one kind of call history (dialed, missed or received, chosen by CallHistoryType) as a
 * vertical stack of panels, each holding a ctrlCallSimple for one call. At construction the
 * existing calls are laid out in reverse list order. After that, the matching new-call event
 * inserts each later call at the top and shifts the others down one slot. m_calls counts the calls
 * shown and feeds the title. Focusing a call highlights its panel and raises PhoneNumberSelected
 * with that call's number.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Phone.Dialer.Enum;
using DeviceState = PELDEBEX.Client.Phone.DeviceState;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.Client.Phone.Dialer
{
	public class ctrlHistory : DevExpress.XtraEditors.XtraUserControl
	{
		/// <summary>
		/// Designer template panel; only its size and position are used, and it is removed from the
		/// display in InitControls.
		/// </summary>
		private DevExpress.XtraEditors.PanelControl m_pnlCaller;
		private System.Windows.Forms.Label m_lblTitle;
		private System.Windows.Forms.Panel m_pnlDisplay;

		private readonly ICallHistory					m_callHistory;
		private readonly CallHistoryType				m_type;
		/// <summary>
		/// Calls shown so far; its Count sets each appended panel's offset and the number in the
		/// title.
		/// </summary>
		private readonly IList<DeviceState.CallInfo>	m_calls;
		/// <summary>
		/// The panel currently highlighted; null until the first focus.
		/// </summary>
		private DevExpress.XtraEditors.PanelControl m_lastFocusedPanel;
		/// <summary>
		/// Marshalling delegate, created on the first cross-thread call and then reused.
		/// </summary>
		private NewCallDelegate							m_newCall;

		private System.ComponentModel.Container components = null;

		public event PhoneNumberSelectedDelegate PhoneNumberSelected;

		public ctrlHistory(ICallHistory callHistory, CallHistoryType type)
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();
			
			m_callHistory		= callHistory;
			m_type				= type;

			m_calls = new List<DeviceState.CallInfo>();

			InitControls();
			InitEvents();
		}

		private void InitControls()
		{
			this.SuspendLayout();
			// The template is removed before panels are added, so m_pnlDisplay holds only call
			// panels; InsertCall depends on this when it casts every child to PanelControl.
			m_pnlDisplay.Controls.Remove(m_pnlCaller);

			// A type that matches no branch leaves this list empty, so no calls are shown and no
			// title text is set.
			IList<DeviceState.CallInfo> calls = new List<DeviceState.CallInfo>();
			if (m_type == CallHistoryType.Dialed)
				calls = m_callHistory.DialedCalls;
			else if (m_type == CallHistoryType.Missed)
				calls = m_callHistory.MissedCalls;
			else if (m_type == CallHistoryType.Received)
				calls = m_callHistory.ReceivedCalls;

			// Walks backwards so the list's last call ends up on top. Example with height 40 at Y
			// 0: calls A, B, C place C at 0, B at 40 and A at 80.
			for (int i = calls.Count-1; i >= 0; i--)
				AddCall(calls[i]);

			UpdateTitle();
			ChangeUILanguage();

			this.ResumeLayout(false);
		}

		private void UpdateTitle()
		{
			// Each title resource is a format string that receives the shown-call count as {0}.
			if (m_type == CallHistoryType.Dialed)
				m_lblTitle.Text = string.Format(
					LanguageService.GetString("Form.Phone.Dialer.ctrlCallHistory.m_lblTitle.Dialed"), m_calls.Count);
			else if (m_type == CallHistoryType.Missed)
				m_lblTitle.Text = string.Format(
					LanguageService.GetString("Form.Phone.Dialer.ctrlCallHistory.m_lblTitle.Missed"), m_calls.Count);
			else if (m_type == CallHistoryType.Received)
				m_lblTitle.Text = string.Format(
					LanguageService.GetString("Form.Phone.Dialer.ctrlCallHistory.m_lblTitle.Received"), m_calls.Count);
		}

		private void AddCall(DeviceState.CallInfo call)
		{
			DevExpress.XtraEditors.PanelControl pnlCall = new DevExpress.XtraEditors.PanelControl();
			pnlCall.LookAndFeel.UseDefaultLookAndFeel = false;
			pnlCall.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			pnlCall.BackColor	= Color.Transparent;
			pnlCall.Tag			= call;
			pnlCall.Size		= m_pnlCaller.Size;
			// Appends below the existing panels: Y = template Y + template height × calls already
			// shown, e.g. 0 + 40×2 = 80 for the third call.
			pnlCall.Location	= new Point(m_pnlCaller.Location.X, m_pnlCaller.Location.Y+m_pnlCaller.Height*m_calls.Count);

			ctrlCallSimple callControl = new ctrlCallSimple();
			callControl.updateCall(call);

			callControl.Dock				= System.Windows.Forms.DockStyle.Fill;
			pnlCall.Controls.Add(callControl);

			m_pnlDisplay.Controls.Add(pnlCall);
			callControl.OnFocused += new EventHandler(Panel_Focused);
			m_calls.Add(call);
		}

		private void InsertCall(DeviceState.CallInfo call)
		{
			SuspendLayout();

			// Pushes every existing panel down one slot, which frees the top slot.
			foreach(DevExpress.XtraEditors.PanelControl p in m_pnlDisplay.Controls)
				p.Location = new Point(p.Location.X, p.Location.Y + p.Height);

			DevExpress.XtraEditors.PanelControl pnlCall = new DevExpress.XtraEditors.PanelControl();
			pnlCall.LookAndFeel.UseDefaultLookAndFeel = false;
			pnlCall.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
			pnlCall.BackColor	= Color.Transparent;
			pnlCall.Tag			= call;
			pnlCall.Size		= m_pnlCaller.Size;
			// The new panel takes the top slot that the shift emptied.
			pnlCall.Location	= new Point(m_pnlCaller.Location.X, m_pnlCaller.Location.Y);

			ctrlCallSimple callControl = new ctrlCallSimple();
			callControl.updateCall(call);

			callControl.Dock				= System.Windows.Forms.DockStyle.Fill;
			pnlCall.Controls.Add(callControl);

			m_pnlDisplay.Controls.Add(pnlCall);
			callControl.OnFocused += new EventHandler(Panel_Focused);
			// The call is appended to m_calls although it is shown on top; only m_calls.Count is
			// read later.
			m_calls.Add(call);
			ResumeLayout(true);
		}
		
		private void InitEvents()
		{
			// Only the event that matches this control's type is subscribed, all through one
			// shared handler.
			if (m_type == CallHistoryType.Dialed)
				m_callHistory.NewDialedCall += m_callHistory_NewCall;
			else if (m_type == CallHistoryType.Received)
				m_callHistory.NewReceivedCall += m_callHistory_NewCall;
			else if (m_type == CallHistoryType.Missed)
				m_callHistory.NewMissedCall += m_callHistory_NewCall;

			// This handler and the history events subscribed above are removed in Dispose.
			LanguageService.OnLanguageChanged += 
				new PELDEBEX.Client.Language.LanguageChangedDlg(LanguageService_OnLanguageChanged);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				LanguageService.OnLanguageChanged -= 
					new LanguageChangedDlg(LanguageService_OnLanguageChanged);
				// Removes the handler from all three events; only the one matching m_type was
				// subscribed in InitEvents.
				m_callHistory.NewDialedCall -= m_callHistory_NewCall;
				m_callHistory.NewReceivedCall -= m_callHistory_NewCall;
				m_callHistory.NewMissedCall -= m_callHistory_NewCall;
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.m_pnlCaller = new DevExpress.XtraEditors.PanelControl();
			this.m_lblTitle = new System.Windows.Forms.Label();
			this.m_pnlDisplay = new System.Windows.Forms.Panel();
			((System.ComponentModel.ISupportInitialize)(this.m_pnlCaller)).BeginInit();
			this.m_pnlDisplay.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_pnlCaller
			// 
			this.m_pnlCaller.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.UltraFlat;
			this.m_pnlCaller.Location = new System.Drawing.Point(0, 0);
			this.m_pnlCaller.LookAndFeel.UseDefaultLookAndFeel = false;
			this.m_pnlCaller.Name = "m_pnlCaller";
			this.m_pnlCaller.Size = new System.Drawing.Size(196, 40);
			this.m_pnlCaller.TabIndex = 0;
			// 
			// m_lblTitle
			// 
			this.m_lblTitle.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
			this.m_lblTitle.Location = new System.Drawing.Point(28, 6);
			this.m_lblTitle.Name = "m_lblTitle";
			this.m_lblTitle.Size = new System.Drawing.Size(140, 16);
			this.m_lblTitle.TabIndex = 1;
			this.m_lblTitle.Text = "Dialed Calls";
			this.m_lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// m_pnlDisplay
			// 
			this.m_pnlDisplay.AutoScroll = true;
			this.m_pnlDisplay.Controls.Add(this.m_pnlCaller);
			this.m_pnlDisplay.Location = new System.Drawing.Point(0, 24);
			this.m_pnlDisplay.Name = "m_pnlDisplay";
			this.m_pnlDisplay.Size = new System.Drawing.Size(216, 152);
			this.m_pnlDisplay.TabIndex = 2;
			// 
			// ctrlHistory
			// 
			this.Controls.Add(this.m_pnlDisplay);
			this.Controls.Add(this.m_lblTitle);
			this.Font = new System.Drawing.Font("Tahoma", 8F);
			this.Name = "ctrlHistory";
			this.Size = new System.Drawing.Size(216, 176);
			((System.ComponentModel.ISupportInitialize)(this.m_pnlCaller)).EndInit();
			this.m_pnlDisplay.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion

		private void m_callHistory_NewCall(DeviceState.CallInfo call)
		{
			// History events can come from another thread; Invoke blocks until the UI thread has
			// inserted the call.
			if (this.InvokeRequired)
			{
				if (m_newCall == null)
					m_newCall = new NewCallDelegate(NewCall);

				Invoke(m_newCall, new object[] { call });
			}
			else
				NewCall(call);
		}
		private void NewCall(DeviceState.CallInfo call)
		{
			// The insert runs first, so m_calls.Count already includes the new call when the title
			// is rebuilt.
			InsertCall(call);
			UpdateTitle();
		}
		
		private void Panel_Focused(object sender, EventArgs e)
		{
			ctrlCallSimple callControl = (ctrlCallSimple)sender;
			DevExpress.XtraEditors.PanelControl pnl = (DevExpress.XtraEditors.PanelControl)callControl.Parent;
			// Refocusing the highlighted panel does nothing and raises no event.
			if (pnl == m_lastFocusedPanel)
				return;

			// Highlights the new panel, then resets the previous one to the default look.
			pnl.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Flat;
			pnl.BackColor = Color.NavajoWhite;
			if (m_lastFocusedPanel != null)
			{
				m_lastFocusedPanel.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.Default;
				m_lastFocusedPanel.BackColor = Color.Transparent;
			}
			m_lastFocusedPanel = pnl;

			DeviceState.CallInfo call = (DeviceState.CallInfo)pnl.Tag;

			PhoneNumber number = new PhoneNumber();

			// Outgoing calls report the dialed number, incoming ones the caller ID, with the
			// literal "unknown" turned into an empty number.
			if (call.IfOutgoing)
				number.Number = call.DialerId.Number;
			else
				number.Number = 
					call.CallerId.Number == "unknown" ? "" : call.CallerId.Number;
			
			if (PhoneNumberSelected != null)
				PhoneNumberSelected(this, number); 
		}

		private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
		{
			// Queued to the UI thread without blocking the sender.
			if (this.InvokeRequired)
				this.BeginInvoke(
					new ChangeUILanguageDlg(ChangeUILanguage));
			else
				ChangeUILanguage();
		}

		private void ChangeUILanguage()
		{
			if (!LanguageService.Enabled)
				return;

			// Only the title depends on the language here.
			UpdateTitle();
		}
		private delegate void ChangeUILanguageDlg();
	}
}
