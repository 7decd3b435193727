/*
 * A dialog that transfers the call it was opened with to a number typed or picked from the address
 * book, either directly or after a consultation call. Out of consult mode both buttons need a
 * non-empty number: Direct blind-transfers and closes, while Consult dials the number on the next
 * free line and switches the buttons to Cancel and Complete. Complete joins the two calls and
 * closes; Cancel hangs up the consult call. Device events, moved onto the form's thread, keep the
 * consult call's state current, end consult mode when that call is removed and close the form when
 * the transferred call is removed. Dispose removes every device and language handler added in
 * initEvents.
 */
using System;
using System.Data;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Phone.DeviceState;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;
using PELDEBEX.Library.ClientLibrary;

namespace PELDEBEX.Client.Phone.Dialer
{
	public class frmTransfer : DevExpress.XtraEditors.XtraForm
	{
		private static readonly log4net.ILog m_logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private DevExpress.XtraEditors.PanelControl m_pnlMain;
		private ctrlDialEdit m_txtDialNumber;
		private System.Windows.Forms.Label m_lblNumber;
		private System.Windows.Forms.LinkLabel m_lnkAddressBook;
		private DevExpress.XtraEditors.SimpleButton m_cmdConsultTransfer;
		private DevExpress.XtraEditors.SimpleButton m_cmdTransfer;

		private IDeviceState		m_device = null;
		private DeviceState.CallInfo			m_callInfo = null;

		/// <summary>
		/// Selects which branch both button handlers and setButtons take: false means
		/// Consult/Direct, true means Cancel/Complete.
		/// </summary>
		private bool				m_ifConsulting;
		/// <summary>
		/// Call id returned by Dial for the consult call; it is not reset when consulting ends, so
		/// later device events for that id still match it.
		/// </summary>
		private int					m_consultCallId;
		private DeviceState.CallInfo			m_consultCall;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Created on the first cross-thread event and reused for every later BeginInvoke.
		/// </summary>
		private CallStateEventHandler m_onStateCallUpdated = null;
		private CallStateEventHandler m_onStateCallRemoved = null;

		/// <summary>
		/// device and callInfo must not be null: initEvents subscribes to device events and the
		/// removal handler reads callInfo.CallId.
		/// </summary>
		public frmTransfer(IDeviceState device, DeviceState.CallInfo callInfo)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_device = device;
			m_callInfo = callInfo;

			initControls();
			initEvents();
		}

		#region Intialize
		/// <summary>
		/// Both buttons start disabled until the number box has text; changeUILanguage may then
		/// replace the designer captions.
		/// </summary>
		private void initControls()
		{
			m_ifConsulting = false;
			m_cmdConsultTransfer.Enabled = false;
			m_cmdTransfer.Enabled = false;

			changeUILanguage();
		}

		/// <summary>
		/// Dispose removes these handlers with new delegate instances, which match these because
		/// delegate equality compares target and method.
		/// </summary>
		private void initEvents()
		{
			m_lnkAddressBook.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(m_lnkAddressBook_LinkClicked);
			m_txtDialNumber.EditValueChanged += new EventHandler(m_txtDialNumber_EditValueChanged);
			this.Activated += new EventHandler(frmTransfer_Activated);

			m_device.OnStateCallUpdated += new CallStateEventHandler(m_device_OnStateCallUpdated);
			m_device.OnStateCallRemoved += new CallStateEventHandler(m_device_OnStateCallRemoved);

			m_cmdConsultTransfer.Click += new EventHandler(m_cmdConsultTransfer_Click);
			m_cmdTransfer.Click += new EventHandler(m_cmdTransfer_Click);

			LanguageService.OnLanguageChanged += new LanguageChangedDlg(LanguageService_OnLanguageChanged);
		}

		/// <summary>
		/// Sets all the buttons appropriately.
		/// </summary>
		private void setButtons()
		{
			// In consult mode Cancel is enabled only while a consult call is known and not
			// Disconnected, and Complete stays enabled. Otherwise both buttons follow the number
			// box: empty disables both, any text enables both.
			if (m_ifConsulting)
			{
				//The transfer is already in consult mode.
				m_cmdConsultTransfer.Text = "&Cancel";
				m_cmdConsultTransfer.Enabled = (m_consultCall != null) && (m_consultCall.CallState != PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Disconnected);

				m_cmdTransfer.Text = "Comp&lete";
				m_cmdTransfer.Enabled = true;
			}
			else
			{
				//Not in consult transfer mode yet.
				m_cmdConsultTransfer.Text = LanguageService.GetString(@"Form.Phone.Dailer.frmTransfer.m_cmdConsultTransfer");
				m_cmdConsultTransfer.Enabled = m_txtDialNumber.Text.Length != 0;

				m_cmdTransfer.Text = LanguageService.GetString(@"Form.Phone.Dailer.frmTransfer.m_cmdTransfer");
				m_cmdTransfer.Enabled = m_txtDialNumber.Text.Length != 0;
			}
		}
		#endregion

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Unsubscribing stops the device and the language service from calling into this
				// disposed form.
				LanguageService.OnLanguageChanged -= new LanguageChangedDlg(LanguageService_OnLanguageChanged);

				m_device.OnStateCallUpdated -= new CallStateEventHandler(m_device_OnStateCallUpdated);
				m_device.OnStateCallRemoved -= new CallStateEventHandler(m_device_OnStateCallRemoved);

				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer Code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmTransfer));
			this.m_pnlMain = new DevExpress.XtraEditors.PanelControl();
			this.m_cmdTransfer = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdConsultTransfer = new DevExpress.XtraEditors.SimpleButton();
			this.m_lnkAddressBook = new System.Windows.Forms.LinkLabel();
			this.m_lblNumber = new System.Windows.Forms.Label();
			this.m_txtDialNumber = new PELDEBEX.Client.Phone.Dialer.ctrlDialEdit();
			((System.ComponentModel.ISupportInitialize)(this.m_pnlMain)).BeginInit();
			this.m_pnlMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_txtDialNumber.Properties)).BeginInit();
			this.SuspendLayout();
			// 
			// m_pnlMain
			// 
			this.m_pnlMain.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_pnlMain.Controls.Add(this.m_txtDialNumber);
			this.m_pnlMain.Controls.Add(this.m_cmdTransfer);
			this.m_pnlMain.Controls.Add(this.m_cmdConsultTransfer);
			this.m_pnlMain.Controls.Add(this.m_lnkAddressBook);
			this.m_pnlMain.Controls.Add(this.m_lblNumber);
			this.m_pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_pnlMain.Location = new System.Drawing.Point(0, 0);
			this.m_pnlMain.Name = "m_pnlMain";
			this.m_pnlMain.Size = new System.Drawing.Size(220, 112);
			this.m_pnlMain.TabIndex = 0;
			// 
			// m_cmdTransfer
			// 
			this.m_cmdTransfer.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdTransfer.Image")));
			this.m_cmdTransfer.Location = new System.Drawing.Point(112, 68);
			this.m_cmdTransfer.Name = "m_cmdTransfer";
			this.m_cmdTransfer.Size = new System.Drawing.Size(80, 32);
			this.m_cmdTransfer.TabIndex = 4;
			this.m_cmdTransfer.Text = "&Direct";
			// 
			// m_cmdConsultTransfer
			// 
			this.m_cmdConsultTransfer.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdConsultTransfer.Image")));
			this.m_cmdConsultTransfer.Location = new System.Drawing.Point(24, 68);
			this.m_cmdConsultTransfer.Name = "m_cmdConsultTransfer";
			this.m_cmdConsultTransfer.Size = new System.Drawing.Size(80, 32);
			this.m_cmdConsultTransfer.TabIndex = 3;
			this.m_cmdConsultTransfer.Text = "&Consult";
			// 
			// m_lnkAddressBook
			// 
			this.m_lnkAddressBook.AutoSize = true;
			this.m_lnkAddressBook.Location = new System.Drawing.Point(132, 16);
			this.m_lnkAddressBook.Name = "m_lnkAddressBook";
			this.m_lnkAddressBook.Size = new System.Drawing.Size(72, 16);
			this.m_lnkAddressBook.TabIndex = 2;
			this.m_lnkAddressBook.TabStop = true;
			this.m_lnkAddressBook.Text = "Address Book";
			// 
			// m_lblNumber
			// 
			this.m_lblNumber.AutoSize = true;
			this.m_lblNumber.Location = new System.Drawing.Point(16, 16);
			this.m_lblNumber.Name = "m_lblNumber";
			this.m_lblNumber.Size = new System.Drawing.Size(77, 16);
			this.m_lblNumber.TabIndex = 0;
			this.m_lblNumber.Text = "Enter number:";
			// 
			// m_txtDialNumber
			// 
			this.m_txtDialNumber.EditValue = "";
			this.m_txtDialNumber.Location = new System.Drawing.Point(16, 32);
			this.m_txtDialNumber.Name = "m_txtDialNumber";
			this.m_txtDialNumber.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 10F);
			this.m_txtDialNumber.Properties.Appearance.Options.UseFont = true;
			this.m_txtDialNumber.Properties.Appearance.Options.UseTextOptions = true;
			this.m_txtDialNumber.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_txtDialNumber.Properties.Appearance.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.m_txtDialNumber.Properties.AppearanceFocused.Options.UseTextOptions = true;
			this.m_txtDialNumber.Properties.AppearanceFocused.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
			this.m_txtDialNumber.Properties.AppearanceFocused.TextOptions.VAlignment = DevExpress.Utils.VertAlignment.Center;
			this.m_txtDialNumber.Size = new System.Drawing.Size(188, 23);
			this.m_txtDialNumber.TabIndex = 1;
			// 
			// frmTransfer
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.ClientSize = new System.Drawing.Size(220, 112);
			this.Controls.Add(this.m_pnlMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmTransfer";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Transfer";
			((System.ComponentModel.ISupportInitialize)(this.m_pnlMain)).EndInit();
			this.m_pnlMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_txtDialNumber.Properties)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Opens the address book modally and copies the chosen number, formatted, into the dial
		/// box only on OK; the book form is disposed either way.
		/// </summary>
		private void m_lnkAddressBook_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			frmAddressBook frmBook = new frmAddressBook();

			try
			{
				if (frmBook.ShowDialog(this) == DialogResult.OK)
				{
					DialerLoadArgs args = new DialerLoadArgs(frmBook.SelectedEntity, frmBook.PhoneNumberSelected);
					m_txtDialNumber.Text = PhoneNumber.FormatPhoneNumber(args.SelectedNumber);
				}
			}
			finally
			{
				if (frmBook != null)
					frmBook.Dispose();
			}
		}

		private void m_txtDialNumber_EditValueChanged(object sender, EventArgs e)
		{
			setButtons();
		}

		private void frmTransfer_Activated(object sender, EventArgs e)
		{
			m_txtDialNumber.Focus();
		}

		/// <summary>
		/// Device events may arrive on another thread; BeginInvoke queues the work on the form's
		/// thread and returns without waiting.
		/// </summary>
		private void m_device_OnStateCallUpdated(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			//Make sure this function operates in the form's thread.
			if (this.InvokeRequired)
			{
				if (m_onStateCallUpdated == null)
					m_onStateCallUpdated = new CallStateEventHandler(onStateCallUpdated);
				BeginInvoke(m_onStateCallUpdated, new object[] {sender, addressId, callId, callInfo});
			}
			else
				onStateCallUpdated(sender, addressId, callId, callInfo);
		}

		/// <summary>
		/// Stores the fresh call info so setButtons enables Cancel by the consult call's current
		/// state.
		/// </summary>
		private void onStateCallUpdated(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			//Make sure the call is the one being consulted for transfer.
			if (m_consultCallId != callId)
				return;

			m_consultCall = callInfo;

			setButtons();
		}

		private void m_device_OnStateCallRemoved(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			//Make sure this function operates in the form's thread.
			if (this.InvokeRequired)
			{
				if (m_onStateCallRemoved == null)
					m_onStateCallRemoved = new CallStateEventHandler(onStateCallRemoved);
				BeginInvoke(m_onStateCallRemoved, new object[] {sender, addressId, callId, callInfo});
			}
			else
				onStateCallRemoved(sender, addressId, callId, callInfo);
		}

		/// <summary>
		/// The consult id is checked first: losing the consult call returns the form to
		/// Consult/Direct mode, while losing the call being transferred closes the form.
		/// </summary>
		private void onStateCallRemoved(object sender, int addressId, int callId, DeviceState.CallInfo callInfo)
		{
			if (callId == m_consultCallId)
			{
				m_ifConsulting = false;
				setButtons();
			}
			else if (callId == m_callInfo.CallId)
			{
				//The current call has been removed. Time to close.
				Close();
			}
		}

		/// <summary>
		/// Starting a consult needs a caller parsed from the typed text and a free line; otherwise
		/// a message is shown and nothing changes. A failed Dial is logged and shown and leaves the
		/// form out of consult mode.
		/// </summary>
		private void m_cmdConsultTransfer_Click(object sender, EventArgs e)
		{
			if (!m_ifConsulting)
			{
				//Not currently consulting with anyone thus far.
				DeviceState.Caller caller = DeviceState.DeviceState.GetCallerFromNumber(null, m_txtDialNumber.Text, false, false);
				if (caller == null)
				{
					PELDEBEXMessageBox.Show(LanguageService.GetString("Message.Phone.12"));
					return;
				}

				LineInfo lineInfo = m_device.GetNextAvailableLine();
				if (lineInfo == null)
				{
					PELDEBEXMessageBox.Show(LanguageService.GetString("Message.Phone.13"));
					return;
				}

				//Dial the number.
				try
				{
					m_consultCallId = m_device.Dial(lineInfo.AddressId, caller);
				}
				catch (Exception exp)
				{
					m_logger.Error("Failed to dial!", exp);
					string cap = LanguageService.GetString("Common.Dialog.30");
					PELDEBEXMessageBox.Show(exp.Message, cap);
					return;
				}

                // Gives setButtons the consult call's first state; update events replace it later.
                m_consultCall = m_device.FindCall(m_consultCallId);
				m_ifConsulting = true;

				setButtons();
			}
			else
			{
				//We are consulting right now. So the user must want to abort.
				try
				{
					// If HangUp throws, the form stays in consult mode and Cancel can be pressed
					// again.
					m_device.HangUp(m_consultCallId);
				}
				catch (Exception exp)
				{
					m_logger.Error("Failed to hangup!", exp);
					string cap = LanguageService.GetString("Common.Dialog.30");
					PELDEBEXMessageBox.Show(exp.Message, cap);
					return;
				}

				m_ifConsulting = false;
				setButtons();
			}
		}

		/// <summary>
		/// Direct mode blind-transfers the form's call to the typed number; consult mode joins it
		/// with the consult call. The form closes only when the device call succeeds; a failure is
		/// logged, shown and leaves it open.
		/// </summary>
		private void m_cmdTransfer_Click(object sender, EventArgs e)
		{
			if (!m_ifConsulting)
			{
				//Not currently consulting with anyone thus far.
				DeviceState.Caller caller = DeviceState.DeviceState.GetCallerFromNumber(null, m_txtDialNumber.Text, false, false);
				if (caller == null)
				{
					PELDEBEXMessageBox.Show(LanguageService.GetString("Message.Phone.12"));
					return;
				}

				//Complete the transfer.
				try
				{
					m_device.BlindTransfer(m_callInfo.CallId, caller);
				}
				catch (Exception exp)
				{
					m_logger.Error("Failed to blind transfer!", exp);
					string cap = LanguageService.GetString("Common.Dialog.30");
					PELDEBEXMessageBox.Show(exp.Message, cap);
					return;
				}

				//And close this dialog.
				this.Close();
			}
			else
			{
				//Complete the transfer.
				try
				{
					m_device.CompleteTransfer(m_callInfo.CallId, m_consultCallId);
				}
				catch (Exception exp)
				{
					m_logger.Error("Failed to complete transfer a call!", exp);
					string cap = LanguageService.GetString("Common.Dialog.30");
					PELDEBEXMessageBox.Show(exp.Message, cap);
					return;
				}

				//And close this dialog.
				this.Close();
			}
		}

		/// <summary>
		/// Parameterless delegate so BeginInvoke can run changeUILanguage on the form's thread.
		/// </summary>
		private delegate void changeUILanguageDlg();
		private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
		{
			if (InvokeRequired)
				BeginInvoke(new changeUILanguageDlg(changeUILanguage));
			else
				changeUILanguage();
		}

		private void changeUILanguage()
		{
			// With the service disabled, the designer captions and the fixed consult-mode captions
			// remain.
			if (!LanguageService.Enabled)
				return;

			// These keys are spelled "Dailer" while the next ones use "Dialer"; they are passed to
			// the service exactly as written.
			// While consulting, the buttons keep their Cancel and Complete captions.
			if (!m_ifConsulting)
			{
				m_cmdTransfer.Text = LanguageService.GetString(@"Form.Phone.Dailer.frmTransfer.m_cmdTransfer");
				m_cmdConsultTransfer.Text = LanguageService.GetString(@"Form.Phone.Dailer.frmTransfer.m_cmdConsultTransfer");
			}
			m_lnkAddressBook.Text = LanguageService.GetString(@"Form.Phone.Dialer.frmTransfer.m_lnkAddressBook");
			m_lblNumber.Text = LanguageService.GetString(@"Form.Phone.Dialer.frmTransfer.m_lblNumber");
			this.Text = LanguageService.GetString(@"Form.Phone.Dialer.frmTransfer.Title");
		}
	}
}
