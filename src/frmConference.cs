/*
 * A dialog that lets the user sort the device's calls into an "available" list (on hold or
 * connected) and a "conference" list, then pushes the result to the device. Both lists are filled
 * from FindCalls when the form is built and kept in step with the device's add, update and remove
 * events, which are moved onto the UI thread before they touch the lists. Join and Leave buttons
 * only move items between the lists. The device is changed only on OK, where updateConference
 * compares the conference list with fresh call states and issues JoinConference and
 * LeaveConference. Cancel drops any moves, and Dispose undoes the event subscriptions.
 */
#region using directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Phone.DeviceState;

using PELDEBEX.Client.Language;

using log4net;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Property;

#endregion using directives




namespace PELDEBEX.Client.Phone.Dialer
{
	/// <summary>
	/// Summary description for frmConference.
	/// </summary>
	public class frmConference : DevExpress.XtraEditors.XtraForm
	{
		#region IDisposable Support

		#region Private Properties
		private DevExpress.XtraEditors.PanelControl m_pnlMain;
		/// <summary>
		/// InitializeComponent never assigns this container, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.Container components = null;

		#endregion Private Properties

		#region dispose
		/// <summary>
		/// Unhooks the three device handlers and the language handler before base disposal. The
		/// language event is static, so a handler left attached would keep this closed form
		/// reachable and would still run on later language changes.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				m_device.OnStateCallAdded -= this.m_device_OnStateCallAdded;
				m_device.OnStateCallUpdated -= this.m_device_OnStateCallUpdated;
				m_device.OnStateCallRemoved -= this.m_device_OnStateCallRemoved;
				LanguageService.OnLanguageChanged -= LanguageService_OnLanguageChanged;
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#endregion IDisposable Support

		#region Private Properties
		private static readonly ILog m_logger = LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);
		private IDeviceState m_device;
		/// <summary>
		/// Marshalling delegates for the three device events. Each is created on the first event
		/// that arrives off the UI thread and reused for every later BeginInvoke.
		/// </summary>
		private PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler m_onStateCallAdded = null;
		private PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler m_onStateCallUpdated = null;
		private PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler m_onStateCallRemoved = null;
		/// <summary>
		/// Laid out one pixel high and wider than the panel, just above the OK and Cancel buttons.
		/// </summary>
		private TextEdit textEdit1;
		#endregion Private Properties

		#region Constructor
		/// <summary>
		/// InitializeComponent must run first because initControls and initEvents use the controls
		/// it creates. The device is stored before initControls, which reads its calls.
		/// </summary>
		public frmConference(IDeviceState device)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			m_device = device;

			initControls();
			initEvents();
		}
		#endregion Constructor

		#region private helper class definition
		/// <summary>
		/// List item that wraps one call. The list boxes show its ToString text, and the helper
		/// methods find items by CallInfo.CallId.
		/// </summary>
		private class CallHelper
		{
			public PELDEBEX.Client.Phone.DeviceState.CallInfo CallInfo;
			public CallHelper(PELDEBEX.Client.Phone.DeviceState.CallInfo callInfo)
			{
				CallInfo = callInfo;
			}

			public override String ToString()
			{
				// Incoming calls are labelled with the caller's identity and outgoing calls with
				// the dialer's.
				String type = CallInfo.IfIncoming ? "From: " : "To: ";

				PELDEBEX.Client.Phone.DeviceState.Caller caller = CallInfo.IfIncoming ? CallInfo.CallerId : CallInfo.DialerId;
				if (caller == null) return type + "<unknown>";

				// After the null check the order is: blocked or numberless, then entity name, then
				// non-empty name, then the raw number. An EntityName that is empty but not null
				// still wins and gives just the prefix. An incoming caller with null EntityName
				// and empty Name gives "From: " followed by the number.
				if (caller.IfBlocked || caller.Number == null) return type + "<blocked>";

				if (caller.EntityName != null) return type + caller.EntityName;

				if (caller.Name != null && caller.Name.Length > 0) return type + caller.Name;

				return type + caller.Number;
			}

		}
		#endregion private helper class definition

		#region private methods
		/// <summary>
		/// Sorts the device's current calls into the two lists by state; calls in any other state
		/// are left out. Layout is suspended while items are added, and the button states and
		/// localized texts are set before it resumes.
		/// </summary>
		private void initControls()
		{
			this.SuspendLayout();

			PELDEBEX.Client.Phone.DeviceState.CallInfo[] calls = m_device.FindCalls();
			foreach (PELDEBEX.Client.Phone.DeviceState.CallInfo call in calls)
			{
				if (call.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Conference)
					addCall(m_lstConferenceCalls, call);
				else if (call.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.OnHold ||
						 call.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Connected)
					addCall(m_lstAvailableCalls, call);
			}

			setButtons();
			changeUILanguage();

			this.ResumeLayout(false);
		}

		/// <summary>
		/// The device and language subscriptions made here are undone in Dispose; the control
		/// handlers are not.
		/// </summary>
		private void initEvents()
		{
			m_lstAvailableCalls.SelectedIndexChanged += new EventHandler(this.m_lstAvailableCalls_SelectedIndexChanged);
			m_lstConferenceCalls.SelectedIndexChanged += new EventHandler(this.m_lstConferenceCalls_SelectedIndexChanged);
			m_cmdOK.Click += new EventHandler(this.m_cmdOK_Click);
			m_cmdCancel.Click += new EventHandler(this.m_cmdCancel_Click);
			m_cmdJoinConference.Click += new EventHandler(this.m_cmdJoinConference_Click);
			m_cmdLeaveConference.Click += new EventHandler(this.m_cmdLeaveConference_Click);

			m_device.OnStateCallAdded += new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(this.m_device_OnStateCallAdded);
			m_device.OnStateCallUpdated += new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(this.m_device_OnStateCallUpdated);
			m_device.OnStateCallRemoved += new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(this.m_device_OnStateCallRemoved);

			LanguageService.OnLanguageChanged += LanguageService_OnLanguageChanged;


		}

		private void addCall(ListBoxControl ctrl, PELDEBEX.Client.Phone.DeviceState.CallInfo call)
		{
			ctrl.Items.Add(new CallHelper(call));
		}

		/// <summary>
		/// Puts a new wrapper at the same index for the first item with a matching CallId, so the
		/// list shows text built from the new CallInfo. Does nothing if no item matches.
		/// </summary>
		private void updateCall(ListBoxControl ctrl, PELDEBEX.Client.Phone.DeviceState.CallInfo call)
		{
			for (int i = 0; i < ctrl.Items.Count; i++)
			{
				CallHelper helper = (CallHelper) ctrl.Items[i];
				if (helper.CallInfo.CallId == call.CallId)
				{
					ctrl.Items[i] = new CallHelper(call);
					return;
				}
			}
		}

		/// <summary>
		/// Removes only the first item with the given CallId. Returning right after Remove keeps
		/// the loop from running on over the changed collection.
		/// </summary>
		private void removeCall(ListBoxControl ctrl, Int32 callId)
		{
			for (int i = 0; i < ctrl.Items.Count; i++)
			{
				CallHelper helper = (CallHelper) ctrl.Items[i];
				if (helper.CallInfo.CallId == callId)
				{
					ctrl.Items.Remove(helper);
					return;
				}
			}
		}

		/// <summary>
		/// Linear search by CallId; an empty list gives false.
		/// </summary>
		private bool ifExists(ListBoxControl ctrl, Int32 callId)
		{
			foreach (CallHelper helper in ctrl.Items)
			{
				if (helper.CallInfo.CallId == callId)
					return true;
			}

			return false;
		}

		private void setButtons()
		{
			// Each move button is enabled only while its source list has at least one selected
			// row.
			m_cmdJoinConference.Enabled = (m_lstAvailableCalls.SelectedIndices.Count != 0);
			m_cmdLeaveConference.Enabled = (m_lstConferenceCalls.SelectedIndices.Count != 0);
		}

		/// <summary>
		/// Moves the selected calls to the conference list on screen only; the device is not told
		/// until OK. Items are collected first and removed afterwards, because removing inside the
		/// SelectedIndices loop would shift the indices still to be read.
		/// </summary>
		private void joinConference()
		{
			var movedItems = new ArrayList();
			foreach (int index in m_lstAvailableCalls.SelectedIndices)
			{
				CallHelper helper = (CallHelper) m_lstAvailableCalls.Items[index];
				addCall(m_lstConferenceCalls, helper.CallInfo);
				movedItems.Add(helper);
			}

			foreach (CallHelper helper in movedItems)
			{
				m_lstAvailableCalls.Items.Remove(helper);
			}

			setButtons();
		}

		/// <summary>
		/// Mirror of joinConference: moves the selected calls from the conference list back to the
		/// available list.
		/// </summary>
		private void leaveConference()
		{
			var movedItems = new ArrayList();
			foreach (int index in m_lstConferenceCalls.SelectedIndices)
			{
				CallHelper helper = (CallHelper) m_lstConferenceCalls.Items[index];
				addCall(m_lstAvailableCalls, helper.CallInfo);
				movedItems.Add(helper);
			}

			foreach (CallHelper helper in movedItems)
			{
				m_lstConferenceCalls.Items.Remove(helper);
			}

			setButtons();
		}

		/// <summary>
		/// Matches the device to the conference list using fresh device states. A call in the list
		/// but not in Conference state is joined, and a call in Conference state but not in the
		/// list is made to leave. If the list holds ids 3 and 5 and the device reports 3
		/// Conference, 5 OnHold and 7 Conference, the result is join [5] and leave [7].
		/// </summary>
		private void updateConference()
		{
			var toJoin = new ArrayList();
			var toLeave = new ArrayList();

			var callids = new ArrayList();
			foreach (CallHelper helper in m_lstConferenceCalls.Items)
			{
				callids.Add(helper.CallInfo.CallId);
			}

			PELDEBEX.Client.Phone.DeviceState.CallInfo[] calls = m_device.FindCalls();
			foreach (PELDEBEX.Client.Phone.DeviceState.CallInfo call in calls)
			{
				if (call.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Conference)
				{
					// if found in the conference list then do nothing
					// if not found in the conference list then it must be removed from conference
					if (!callids.Contains(call.CallId)) toLeave.Add(call.CallId);
				}
				else
				{
					if (callids.Contains(call.CallId)) toJoin.Add(call.CallId);
				}
			}

			// A device call is skipped when its id array would be empty, and joins are sent before
			// leaves.
			if (toJoin.Count != 0) m_device.JoinConference((Int32[]) toJoin.ToArray(typeof (Int32)));
			if (toLeave.Count != 0) m_device.LeaveConference((Int32[]) toLeave.ToArray(typeof (Int32)));
		}
		#endregion



		#region Private Windows Forms Controls

		private DevExpress.XtraEditors.ListBoxControl m_lstConferenceCalls;
		private DevExpress.XtraEditors.ListBoxControl m_lstAvailableCalls;
		private DevExpress.XtraEditors.SimpleButton m_cmdLeaveConference;
		private DevExpress.XtraEditors.SimpleButton m_cmdJoinConference;
		private DevExpress.XtraEditors.SimpleButton m_cmdCancel;
		private DevExpress.XtraEditors.SimpleButton m_cmdOK;
		private System.Windows.Forms.Label m_lblTitle;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label label2;
		#endregion Private Windows Forms Controls


		#region Class Constructor
		/// <summary>
		/// Desc:Called from the Class Constructor, initializes all of the Windows Forms Controls and properties.
		/// This method initializes all of the Windows Forms controls and the control properties on this form.
		/// /// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmConference));
			this.m_pnlMain = new DevExpress.XtraEditors.PanelControl();
			this.textEdit1 = new DevExpress.XtraEditors.TextEdit();
			this.m_lblTitle = new System.Windows.Forms.Label();
			this.m_lstConferenceCalls = new DevExpress.XtraEditors.ListBoxControl();
			this.m_lstAvailableCalls = new DevExpress.XtraEditors.ListBoxControl();
			this.label2 = new System.Windows.Forms.Label();
			this.label1 = new System.Windows.Forms.Label();
			this.m_cmdCancel = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdOK = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdLeaveConference = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdJoinConference = new DevExpress.XtraEditors.SimpleButton();
			((System.ComponentModel.ISupportInitialize)(this.m_pnlMain)).BeginInit();
			this.m_pnlMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lstConferenceCalls)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lstAvailableCalls)).BeginInit();
			this.SuspendLayout();
			// 
			// m_pnlMain
			// 
			this.m_pnlMain.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
			this.m_pnlMain.Controls.Add(this.textEdit1);
			this.m_pnlMain.Controls.Add(this.m_lblTitle);
			this.m_pnlMain.Controls.Add(this.m_lstConferenceCalls);
			this.m_pnlMain.Controls.Add(this.m_lstAvailableCalls);
			this.m_pnlMain.Controls.Add(this.label2);
			this.m_pnlMain.Controls.Add(this.label1);
			this.m_pnlMain.Controls.Add(this.m_cmdCancel);
			this.m_pnlMain.Controls.Add(this.m_cmdOK);
			this.m_pnlMain.Controls.Add(this.m_cmdLeaveConference);
			this.m_pnlMain.Controls.Add(this.m_cmdJoinConference);
			this.m_pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_pnlMain.Location = new System.Drawing.Point(0, 0);
			this.m_pnlMain.Name = "m_pnlMain";
			this.m_pnlMain.Size = new System.Drawing.Size(526, 380);
			this.m_pnlMain.TabIndex = 0;
			// 
			// textEdit1
			// 
			this.textEdit1.EditValue = "";
			this.textEdit1.Location = new System.Drawing.Point(-24, 324);
			this.textEdit1.Name = "textEdit1";
			this.textEdit1.Properties.AutoHeight = false;
			this.textEdit1.Size = new System.Drawing.Size(620, 1);
			this.textEdit1.TabIndex = 7;
			// 
			// m_lblTitle
			// 
			this.m_lblTitle.Location = new System.Drawing.Point(20, 20);
			this.m_lblTitle.Name = "m_lblTitle";
			this.m_lblTitle.Size = new System.Drawing.Size(476, 40);
			this.m_lblTitle.TabIndex = 0;
			this.m_lblTitle.Text = "To join multiple calls to conference, select them from the list on the left panel" +
					" and click \"Join Conference\".  To remove existing calls from conference, select" +
					" them from the list on the right panel and click \"Leave Conference\".";
			// 
			// m_lstConferenceCalls
			// 
			this.m_lstConferenceCalls.Location = new System.Drawing.Point(336, 92);
			this.m_lstConferenceCalls.Name = "m_lstConferenceCalls";
			this.m_lstConferenceCalls.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.m_lstConferenceCalls.Size = new System.Drawing.Size(172, 220);
			this.m_lstConferenceCalls.TabIndex = 6;
			// 
			// m_lstAvailableCalls
			// 
			this.m_lstAvailableCalls.Location = new System.Drawing.Point(20, 92);
			this.m_lstAvailableCalls.Name = "m_lstAvailableCalls";
			this.m_lstAvailableCalls.SelectionMode = System.Windows.Forms.SelectionMode.MultiExtended;
			this.m_lstAvailableCalls.Size = new System.Drawing.Size(172, 220);
			this.m_lstAvailableCalls.TabIndex = 2;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(336, 76);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(90, 16);
			this.label2.TabIndex = 5;
			this.label2.Text = "Conference calls:";
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(20, 76);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(77, 16);
			this.label1.TabIndex = 1;
			this.label1.Text = "Available calls:";
			// 
			// m_cmdCancel
			// 
			this.m_cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_cmdCancel.Location = new System.Drawing.Point(264, 340);
			this.m_cmdCancel.Name = "m_cmdCancel";
			this.m_cmdCancel.Size = new System.Drawing.Size(84, 28);
			this.m_cmdCancel.TabIndex = 9;
			this.m_cmdCancel.Text = "&Cancel";
			// 
			// m_cmdOK
			// 
			this.m_cmdOK.Location = new System.Drawing.Point(176, 340);
			this.m_cmdOK.Name = "m_cmdOK";
			this.m_cmdOK.Size = new System.Drawing.Size(84, 28);
			this.m_cmdOK.TabIndex = 8;
			this.m_cmdOK.Text = "&OK";
			// 
			// m_cmdLeaveConference
			// 
			this.m_cmdLeaveConference.Location = new System.Drawing.Point(204, 200);
			this.m_cmdLeaveConference.Name = "m_cmdLeaveConference";
			this.m_cmdLeaveConference.Size = new System.Drawing.Size(120, 32);
			this.m_cmdLeaveConference.TabIndex = 4;
			this.m_cmdLeaveConference.Text = "<< &Leave Conference";
			// 
			// m_cmdJoinConference
			// 
			this.m_cmdJoinConference.Location = new System.Drawing.Point(204, 160);
			this.m_cmdJoinConference.Name = "m_cmdJoinConference";
			this.m_cmdJoinConference.Size = new System.Drawing.Size(120, 32);
			this.m_cmdJoinConference.TabIndex = 3;
			this.m_cmdJoinConference.Text = "&Join Conference >>";
			// 
			// frmConference
			// 
			this.AcceptButton = this.m_cmdOK;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
			this.CancelButton = this.m_cmdCancel;
			this.ClientSize = new System.Drawing.Size(526, 380);
			this.Controls.Add(this.m_pnlMain);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "frmConference";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Conference";
			((System.ComponentModel.ISupportInitialize)(this.m_pnlMain)).EndInit();
			this.m_pnlMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.textEdit1.Properties)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lstConferenceCalls)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.m_lstAvailableCalls)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion Class Constructor


		#region Control Event Handlers

		private void m_lstAvailableCalls_SelectedIndexChanged(object sender, EventArgs e)
		{
			setButtons();
		}

		private void m_lstConferenceCalls_SelectedIndexChanged(object sender, EventArgs e)
		{
			setButtons();
		}

		private void m_cmdJoinConference_Click(object sender, EventArgs e)
		{
			joinConference();
		}

		private void m_cmdLeaveConference_Click(object sender, EventArgs e)
		{
			leaveConference();
		}

		/// <summary>
		/// On success the dialog closes. If updateConference throws, the error is logged and shown
		/// and the dialog stays open.
		/// </summary>
		private void m_cmdOK_Click(object sender, EventArgs e)
		{
			try
			{
				updateConference();
				Close();
			}
			catch (Exception ex)
			{
				m_logger.Error("Failed to update conference!", ex);
                string title = LanguageService.GetString("Common.Dialog.30");
                PELDEBEXMessageBox.Show(ex.Message, title);
			}
		}

		/// <summary>
		/// Closes without contacting the device, so moves made in the lists are dropped.
		/// </summary>
		private void m_cmdCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// Device events may arrive on another thread. They are queued to the UI thread with
		/// BeginInvoke, which returns without waiting for the handler.
		/// </summary>
		private void m_device_OnStateCallAdded(object sender, Int32 addressId, Int32 callId, PELDEBEX.Client.Phone.DeviceState.CallInfo callInfo)
		{
			if (InvokeRequired)
			{
				if (m_onStateCallAdded == null) m_onStateCallAdded = new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(onStateCallAdded);
				BeginInvoke(m_onStateCallAdded, new Object[] {sender, addressId, callId, callInfo});
			}
			else onStateCallAdded(sender, addressId, callId, callInfo);
		}

		/// <summary>
		/// A new call goes to the list for its state; a call in any other state is not shown.
		/// </summary>
		private void onStateCallAdded(object sender, Int32 addressId, Int32 callId, PELDEBEX.Client.Phone.DeviceState.CallInfo callInfo)
		{
			if (callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Conference)
				addCall(m_lstConferenceCalls, callInfo);
			else if (callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.OnHold ||
					 callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Connected)
				addCall(m_lstAvailableCalls, callInfo);

			setButtons();
		}

		private void m_device_OnStateCallUpdated(object sender, Int32 addressId, Int32 callId, PELDEBEX.Client.Phone.DeviceState.CallInfo callInfo)
		{
			if (InvokeRequired)
			{
				if (m_onStateCallUpdated == null) m_onStateCallUpdated = new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(onStateCallUpdated);
				BeginInvoke(m_onStateCallUpdated, new Object[] {sender, addressId, callId, callInfo});
			}
			else onStateCallUpdated(sender, addressId, callId, callInfo);
		}

		/// <summary>
		/// Moves a call to the list for its new state, updating it in place if it is already there.
		/// Any state other than Conference, OnHold or Connected leaves both lists unchanged, so the
		/// call keeps showing its earlier entry.
		/// </summary>
		private void onStateCallUpdated(object sender, Int32 addressId, Int32 callId, PELDEBEX.Client.Phone.DeviceState.CallInfo callInfo)
		{
			if (callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Conference)
			{
				if (ifExists(m_lstAvailableCalls, callId))
					removeCall(m_lstAvailableCalls, callId);

				if (ifExists(m_lstConferenceCalls, callId))
					updateCall(m_lstConferenceCalls, callInfo);
				else
					addCall(m_lstConferenceCalls, callInfo);
			}
			else if (callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.OnHold ||
					 callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Connected)
			{
				if (ifExists(m_lstConferenceCalls, callId))
					removeCall(m_lstConferenceCalls, callId);

				if (ifExists(m_lstAvailableCalls, callId))
					updateCall(m_lstAvailableCalls, callInfo);
				else
					addCall(m_lstAvailableCalls, callInfo);
			}

			setButtons();
		}

		private void m_device_OnStateCallRemoved(object sender, Int32 addressId, Int32 callId, PELDEBEX.Client.Phone.DeviceState.CallInfo callInfo)
		{
			if (InvokeRequired)
			{
				if (m_onStateCallRemoved == null) m_onStateCallRemoved = new PELDEBEX.Client.Phone.DeviceState.CallStateEventHandler(onStateCallRemoved);
				BeginInvoke(m_onStateCallRemoved, new Object[] {sender, addressId, callId, callInfo});
			}
			else onStateCallRemoved(sender, addressId, callId, callInfo);
		}

		/// <summary>
		/// The list to clear is chosen by the state in callInfo. A call whose reported state is
		/// none of the three stays in whichever list holds it.
		/// </summary>
		private void onStateCallRemoved(object sender, Int32 addressId, Int32 callId, PELDEBEX.Client.Phone.DeviceState.CallInfo callInfo)
		{
			if (callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Conference)
				removeCall(m_lstConferenceCalls, callId);
			else if (callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.OnHold ||
					 callInfo.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Connected)
				removeCall(m_lstAvailableCalls, callId);

			setButtons();
		}

		/// <summary>
		/// newLanguage is not used, because changeUILanguage reads every string from
		/// LanguageService again on the UI thread.
		/// </summary>
		private void LanguageService_OnLanguageChanged(object sender, String newLanguage)
		{
			if (InvokeRequired)
			{
				BeginInvoke(new changeUILanguageDlg(changeUILanguage));
			}
			else
				changeUILanguage();
		}

		private void changeUILanguage()
		{
			// When the service is disabled, the designer's texts stay in place.
			if (!LanguageService.Enabled) return;

			this.Text = LanguageService.GetString("Form.Phone.Dialer.frmConference.Title");
			m_lblTitle.Text = LanguageService.GetString("Form.Phone.Dialer.frmConference.m_lblTitle");
			label2.Text = LanguageService.GetString("Form.Phone.Dialer.frmConference.label2");
			label1.Text = LanguageService.GetString("Form.Phone.Dialer.frmConference.label1");
			m_cmdCancel.Text = LanguageService.GetString("Common.Button.Cancel");
			m_cmdOK.Text = LanguageService.GetString("Common.Button.Ok");
			m_cmdLeaveConference.Text = LanguageService.GetString("Form.Phone.Dialer.frmConference.m_cmdLeaveConference");
			m_cmdJoinConference.Text = LanguageService.GetString("Form.Phone.Dialer.frmConference.m_cmdJoinConference");
		}
		private delegate void changeUILanguageDlg();
		#endregion Control Event Handlers

	}
}
