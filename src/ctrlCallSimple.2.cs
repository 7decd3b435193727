/*
 * Shows one call as an icon, a caller line and the date and time. updateCall refreshes every part,
 * reading the caller id for incoming calls and the dialer id otherwise. The caller line is either
 * a plain label or a link whose Tag holds the caller's entity; clicking the link asks the business
 * panel to select that entity. A mouse press on the control or on a direct child raises OnFocused.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Phone.DeviceState;
using PELDEBEX.Client.Phone.DeviceState.Enum;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Icon;
using PELDEBEX.Library.FormLibrary;

namespace PELDEBEX.Client.Phone.Dialer
{
	public class ctrlCallSimple : DevExpress.XtraEditors.XtraUserControl
	{
		private System.Windows.Forms.Label m_lblTime;
		private System.Windows.Forms.Label m_lblDate;
		private System.Windows.Forms.LinkLabel m_lnkName;
		private System.Windows.Forms.Label m_lblName;
		private System.Windows.Forms.PictureBox m_picIcon;

		private DeviceState.CallInfo				m_callInfo = null;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Raised with the original mouse arguments; with no subscribers the press is ignored.
		/// </summary>
		public event System.EventHandler OnFocused = null;

		public ctrlCallSimple()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			initControls();
			initEvents();
		}

		/// <summary>
		/// The label and the link share one position and size, so each branch shows exactly one;
		/// this is the same state a null caller produces.
		/// </summary>
		private void initControls()
		{
			SuspendLayout();
		
			m_lblName.Text = "<unknown>";
			m_lblName.Visible = true;
			m_lnkName.Visible = false;

			ResumeLayout(false);
		}

		private void initEvents()
		{
			this.MouseDown += new MouseEventHandler(ctrlCallSimple_MouseDown);

			// Only direct children present after InitializeComponent are hooked; controls added
			// later or nested deeper do not raise OnFocused.
			foreach (Control control in Controls)
				control.MouseDown += new MouseEventHandler(ctrlCallSimple_MouseDown);

			m_lnkName.LinkClicked +=new System.Windows.Forms.LinkLabelLinkClickedEventHandler(m_lnkName_LinkClicked);
		}

		/// <summary>
		/// Three cases: null gives "&lt;unknown&gt;"; an unblocked caller with a number gives the
		/// link when an entity name exists, else the label; anything else gives "&lt;blocked&gt;".
		/// For Name "Pat" and Number "555" the label reads "Pat: 555"; an empty Name leaves "555".
		/// </summary>
		private void setCallerString(DeviceState.Caller caller)
		{
			if (caller == null)
			{
				m_lblName.Visible = true;
				m_lnkName.Visible = false;

				m_lblName.Text = "<unknown>";
			}
			else if ((!caller.IfBlocked) && (caller.Number != null))
			{
				if (caller.EntityName != null)
				{
					m_lblName.Visible = false;
					m_lnkName.Visible = true;

					m_lnkName.Text = caller.EntityName;
					m_lnkName.Tag = caller.Entity;
				}
				else
				{
					m_lblName.Visible = true;
					m_lnkName.Visible = false;

					m_lblName.Text = string.Format("{0}{1}",
						string.IsNullOrEmpty(caller.Name) ? "" : caller.Name + ": ",
						caller.Number);
					m_lnkName.Tag = null;
				}
			}
			else
			{
				m_lblName.Visible = true;
				m_lnkName.Visible = false;

				m_lblName.Text = "<blocked>";
			}

			// Appended with no space to whichever control is visible, blocked text included, so a
			// blocked out-of-area caller reads "<blocked><out of area>".
			if ((caller != null) && caller.IfOutOfArea)
			{
				if (m_lnkName.Visible)
					m_lnkName.Text += "<out of area>";
				else if (m_lblName.Visible)
					m_lblName.Text += "<out of area>";
			}
		}

		/// <summary>
		/// callInfo must not be null. Incoming calls use the caller id, the incoming icon and
		/// OfferTime; outgoing calls use the dialer id, the outgoing icon and StartTime, formatted
		/// by the current culture.
		/// </summary>
		public void updateCall(DeviceState.CallInfo callInfo)
		{
			m_callInfo = callInfo;

			if (callInfo.IfIncoming)
				setCallerString(callInfo.CallerId);
			else
				setCallerString(callInfo.DialerId);

			if (callInfo.IfIncoming)
				m_picIcon.Image = ControlIconList.ImageList.Images[ControlIconList.CallIncoming];
			else
				m_picIcon.Image = ControlIconList.ImageList.Images[ControlIconList.CallOutgoing];

			if (callInfo.IfIncoming)
			{
				m_lblDate.Text = callInfo.OfferTime.ToShortDateString();
				m_lblTime.Text = callInfo.OfferTime.ToShortTimeString();
			}
			else
			{
				m_lblDate.Text = callInfo.StartTime.ToShortDateString();
				m_lblTime.Text = callInfo.StartTime.ToShortTimeString();
			}
		}

		#region Component Designer generated code
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ctrlCallSimple));
			this.m_lblTime = new System.Windows.Forms.Label();
			this.m_lblName = new System.Windows.Forms.Label();
			this.m_lblDate = new System.Windows.Forms.Label();
			this.m_picIcon = new System.Windows.Forms.PictureBox();
			this.m_lnkName = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// m_lblTime
			// 
			this.m_lblTime.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.m_lblTime.Location = new System.Drawing.Point(160, 20);
			this.m_lblTime.Name = "m_lblTime";
			this.m_lblTime.Size = new System.Drawing.Size(52, 12);
			this.m_lblTime.TabIndex = 8;
			this.m_lblTime.Text = "6:41 pm";
			this.m_lblTime.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// m_lblName
			// 
			this.m_lblName.BackColor = System.Drawing.Color.Transparent;
			this.m_lblName.Font = new System.Drawing.Font("Tahoma", 8F);
			this.m_lblName.Location = new System.Drawing.Point(28, 4);
			this.m_lblName.Name = "m_lblName";
			this.m_lblName.Size = new System.Drawing.Size(176, 16);
			this.m_lblName.TabIndex = 1;
			this.m_lblName.Text = "Alex Sample";
			this.m_lblName.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// m_lblDate
			// 
			this.m_lblDate.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Right));
			this.m_lblDate.Location = new System.Drawing.Point(96, 20);
			this.m_lblDate.Name = "m_lblDate";
			this.m_lblDate.Size = new System.Drawing.Size(60, 12);
			this.m_lblDate.TabIndex = 9;
			this.m_lblDate.Text = "3/6/2007";
			this.m_lblDate.TextAlign = ContentAlignment.MiddleRight;
			// 
			// m_picIcon
			// 
			this.m_picIcon.Image = ((Image)(resources.GetObject("m_picIcon.Image")));
			this.m_picIcon.Location = new System.Drawing.Point(4, 4);
			this.m_picIcon.Name = "m_picIcon";
			this.m_picIcon.Size = new System.Drawing.Size(16, 16);
			this.m_picIcon.TabIndex = 10;
			this.m_picIcon.TabStop = false;
			// 
			// m_lnkName
			// 
			this.m_lnkName.Anchor = ((AnchorStyles)(AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right));
			this.m_lnkName.Location = new System.Drawing.Point(28, 4);
			this.m_lnkName.Name = "m_lnkName";
			this.m_lnkName.Size = new System.Drawing.Size(176, 16);
			this.m_lnkName.TabIndex = 11;
			this.m_lnkName.TabStop = true;
			this.m_lnkName.Text = "Alex Sample";
			this.m_lnkName.TextAlign = ContentAlignment.MiddleLeft;
			// 
			// ctrlCallSimple
			// 
			this.Appearance.BackColor = System.Drawing.Color.Transparent;
			this.Appearance.Options.UseBackColor = true;
			this.Controls.Add(this.m_picIcon);
			this.Controls.Add(this.m_lblDate);
			this.Controls.Add(this.m_lblTime);
			this.Controls.Add(this.m_lnkName);
			this.Controls.Add(this.m_lblName);
			this.Font = new System.Drawing.Font("Tahoma", 8F);
			LookAndFeel.UseDefaultLookAndFeel = false;
			this.Name = "ctrlCallSimple";
			this.Size = new System.Drawing.Size(216, 36);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Shared by the control and its children, so OnFocused reports this control whichever one
		/// was pressed.
		/// </summary>
		private void ctrlCallSimple_MouseDown(object sender, MouseEventArgs e)
		{
			if (OnFocused != null)
				OnFocused(this, e);
		}

		/// <summary>
		/// Only the four entity types below are forwarded; any other type returns without action,
		/// after the CommonDB lookup has already run.
		/// </summary>
		private void m_lnkName_LinkClicked(object sender, System.Windows.Forms.LinkLabelLinkClickedEventArgs e)
		{
			if (m_lnkName.Tag == null)
				return;

			EntityBase entity = (EntityBase)m_lnkName.Tag;
			if (entity != null)
			{
				IEntityItem entityItem = CommonDB.GetEntityItem(entity);
				ServerCluster.Common.EntityType eType;

				if (entity.EntityType == ServerCluster.Common.EntityType.Agent)
				{
					eType = ServerCluster.Common.EntityType.Agent;
				}
				else if (entity.EntityType == ServerCluster.Common.EntityType.Consumer)
				{
					eType = ServerCluster.Common.EntityType.Consumer;
				}
				else if (entity.EntityType == ServerCluster.Common.EntityType.Supporter)
				{
					eType = ServerCluster.Common.EntityType.Supporter;
				}
				else if (entity.EntityType == ServerCluster.Common.EntityType.Vendor)
				{
					eType = ServerCluster.Common.EntityType.Vendor;
				}
				else
				{
					return;
				}

				SelectItemsArgs args = new SelectItemsArgs(eType, new IEntityItem[] {entityItem});
				Framework.Actions.PerformAction("Main.BusinessPanel.Modules.ctrlBusinessPanel", 
					"Main.BusinessPanel.SupportedKeys.SelectItems", this, args);
			}
		}
	}
}
