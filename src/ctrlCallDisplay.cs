/*
 * Shows one phone call in a DevExpress user control: the other party's name and number, the
 * matched entity and company links, the call state, the line and a running duration. UpdateCall is
 * the entry point: it copies a CallInfo into the labels and starts or stops a one-second timer.
 * The timer handler moves back to the UI thread and redraws the duration from the stored call's
 * start time. A mouse press on the control or on any direct child raises OnFocused, so a container
 * can highlight it with SetStyle. Clicking a match link sends the linked entity to the business
 * panel as a selection; language changes reload the label texts.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Phone.Device;
using PELDEBEX.Client.Phone.DeviceState;
using PELDEBEX.Client.Phone.DeviceState.Enum;
using PELDEBEX.Client.Phone.DeviceState.EventArgs;
using PELDEBEX.Client.Phone.Dialer.Enum;
using PELDEBEX.Client.Property.Item;
using PELDEBEX.Client.Property.Listener;
using PELDEBEX.Client.Property.Service;
using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Client.Access.CommAuto;
using PELDEBEX.Client.Access.DataSet;
using PELDEBEX.Client.Access.Entity;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Access.Cache.CacheObject;
using PELDEBEX.Client.Common.Tools;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Container;
using PELDEBEX.Client.Framework.Keys;
using PELDEBEX.Client.Framework.Main.BusinessPanel.Modules;
using PELDEBEX.Client.Framework.Main.BusinessPanel.Utilities;
using PELDEBEX.Client.Library.FormLibrary;
using PELDEBEX.Client.License;
using PELDEBEX.Library.CommonLibrary;
using PELDEBEX.Library.WindowsAPI;
using PELDEBEX.Library.WindowsAPI.API;
using PELDEBEX.Library.WindowsAPI.Utility;
using PELDEBEX.ServerCluster.Common;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraBars;
using DevExpress.XtraBars.Ribbon;
using DevExpress.XtraEditors;
using System.Windows.Forms;
using System.Drawing;

namespace PELDEBEX.Client.Phone.Dialer
{
    public partial class ctrlCallDisplay : XtraUserControl
    {
        /// <summary>
        /// The order matters: InitializeComponent must create the labels before ChangeUiLanguage
        /// writes to them, and it must fill this.Controls before InitEvents walks that collection.
        /// At this point m_callInfo is still null, so the name caption takes the generic From text.
        /// </summary>
        public ctrlCallDisplay()
        {
            InitializeComponent();
            ChangeUiLanguage();
            InitEvents();
        }

        /// <summary>
        /// Only direct children of the control are hooked. The links and labels inside m_pnlMatch
        /// are children of the panel, not of this control, so a press on them does not reach
        /// ctrlCallDisplay_MouseDown.
        /// </summary>
        private void InitEvents()
        {
            this.MouseDown += new MouseEventHandler(ctrlCallDisplay_MouseDown);
            foreach (Control control in this.Controls)
                control.MouseDown += new MouseEventHandler(ctrlCallDisplay_MouseDown);

            m_lnkCallEntity.LinkClicked += new LinkLabelLinkClickedEventHandler(CallEntity_LinkClicked);
            m_lnkCompany.LinkClicked += new LinkLabelLinkClickedEventHandler(CallEntity_LinkClicked);
            // The language service outlives this control, so Dispose removes this subscription
            // again.
            Language.LanguageService.OnLanguageChanged += LanguageService_OnLanguageChanged;
        }

        /// <summary>
        /// Raised on a mouse press with the MouseEventArgs passed as plain EventArgs and this
        /// control as sender.
        /// </summary>
        public event EventHandler OnFocused;
        /// <summary>
        /// A selected control gets a light yellow background and a single border; an unselected one
        /// is transparent with no border.
        /// </summary>
        public void SetStyle(bool ifSelected)
        {
            this.BackColor = ifSelected ? Color.LightYellow : Color.Transparent;
            this.BorderStyle = ifSelected ? BorderStyle.FixedSingle : BorderStyle.None;
        }

        /// <summary>
        /// callInfo must not be null, because its members are read directly. Incoming calls take
        /// every displayed value from CallerId and outgoing calls take them from DialerId. Each
        /// label is written on every call, so no text from a previous call survives.
        /// </summary>
        public void UpdateCall(DeviceState.CallInfo callInfo)
        {
            // The duration label is hidden only when a different call arrives, so the old call's
            // time is not shown. A later Connected update shows it again. Updates for the same
            // CallId leave it as it is.
            bool ifSameCall = m_callInfo != null && m_callInfo.CallId == callInfo.CallId;
            if (!ifSameCall) m_lblCallDuration.Visible = false;
            m_callInfo = callInfo;

            if (callInfo.IfIncoming)
            {
                m_lblCallNameHelp.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.From");
                // The name falls back in this order: Name, then EntityName when an Entity is
                // linked, then the Unknown text. For example, a Name of "  " counts as blank and
                // moves on to EntityName.
                if (callInfo.CallerId != null && !String.IsNullOrWhiteSpace(callInfo.CallerId.Name))
                    m_lblCallName.Text = callInfo.CallerId.Name;
                else if (callInfo.CallerId != null && callInfo.CallerId.Entity != null)
                    m_lblCallName.Text = callInfo.CallerId.EntityName;
                else
                    m_lblCallName.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.Unknown");
            }
            else
            {
                m_lblCallNameHelp.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.To");
                if (callInfo.DialerId != null && !String.IsNullOrWhiteSpace(callInfo.DialerId.Name))
                    m_lblCallName.Text = callInfo.DialerId.Name;
                else if (callInfo.DialerId != null && callInfo.DialerId.Entity != null)
                    m_lblCallName.Text = callInfo.DialerId.EntityName;
                else
                    m_lblCallName.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.Unknown");
            }

            if (callInfo.IfIncoming)
            {
                // A missing or blank number shows the blocked-number text rather than an empty
                // label.
                if (callInfo.CallerId != null && !String.IsNullOrWhiteSpace(callInfo.CallerId.Number))
                    m_lblCallNumber.Text = callInfo.CallerId.Number;
                else
                    m_lblCallNumber.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.BlockedNumber");
            }
            else
            {
                if (callInfo.DialerId != null && !String.IsNullOrWhiteSpace(callInfo.DialerId.Number))
                    m_lblCallNumber.Text = callInfo.DialerId.Number;
                else
                    m_lblCallNumber.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.BlockedNumber");
            }

            if (callInfo.IfIncoming)
            {
                // Either the entity link or the no-match label is visible, never both. Tag holds
                // the matched entity for CallEntity_LinkClicked; a null Tag makes that handler do
                // nothing.
                if (callInfo.CallerId != null && callInfo.CallerId.Entity != null)
                {
                    m_lblNoMatch.Visible = false;
                    m_lnkCallEntity.Visible = true;
                    m_lnkCallEntity.Text = callInfo.CallerId.EntityName;
                    m_lnkCallEntity.Tag = callInfo.CallerId.Entity;
                }
                else
                {
                    m_lblNoMatch.Visible = true;
                    m_lnkCallEntity.Visible = false;
                    m_lnkCallEntity.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.Unknown");
                    m_lnkCallEntity.Tag = null;
                }

                // The "at" label and the company link appear or hide together, so "at" never shows
                // without a company after it.
                if (callInfo.CallerId != null && callInfo.CallerId.Company != null)
                {
                    m_lblAt.Visible = true;
                    m_lnkCompany.Visible = true;
                    m_lnkCompany.Text = callInfo.CallerId.CompanyName;
                    m_lnkCompany.Tag = callInfo.CallerId.Company;
                }
                else
                {
                    m_lblAt.Visible = false;
                    m_lnkCompany.Visible = false;
                    m_lnkCompany.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.Unknown");
                    m_lnkCompany.Tag = null;
                }
            }
            else
            {
                if (callInfo.DialerId != null && callInfo.DialerId.Entity != null)
                {
                    m_lblNoMatch.Visible = false;
                    m_lnkCallEntity.Visible = true;
                    m_lnkCallEntity.Text = callInfo.DialerId.EntityName;
                    m_lnkCallEntity.Tag = callInfo.DialerId.Entity;
                }
                else
                {
                    m_lblNoMatch.Visible = true;
                    m_lnkCallEntity.Visible = false;
                    m_lnkCallEntity.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.Unknown");
                    m_lnkCallEntity.Tag = null;
                }

                if (callInfo.DialerId != null && callInfo.DialerId.Company != null)
                {
                    m_lblAt.Visible = true;
                    m_lnkCompany.Visible = true;
                    m_lnkCompany.Text = callInfo.DialerId.CompanyName;
                    m_lnkCompany.Tag = callInfo.DialerId.Company;
                }
                else
                {
                    m_lblAt.Visible = false;
                    m_lnkCompany.Visible = false;
                    m_lnkCompany.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.Unknown");
                    m_lnkCompany.Tag = null;
                }
            }
            // Format.getDescription turns the state value into display text.
            m_lblCallStatus.Text = Format.getDescription(callInfo.CallState);
            m_lblCallLine.Text = callInfo.LineName;

            // Only Idle and Connected change the timer. Any other state leaves the timer and the
            // duration label as the last of these two set them.
            if (callInfo.CallState == CallState.Idle)
            {
                m_lblCallDuration.Visible = false;
                if (m_timerDuration != null)
                {
                    m_timerDuration.Enabled = false;
                    // The handler is detached so a stopped timer no longer updates the label;
                    // Connected attaches it again.
                    m_timerDuration.Elapsed -= m_timerDuration_Elapsed;
                }
            }
            else if (callInfo.CallState == CallState.Connected)
            {
                // Resets the display to zero for the new connection; the first real value appears
                // on the first tick, about a second later.
                m_lblCallDuration.Text = String.Format("{0} 00:00", Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.Duration"));
                m_lblCallDuration.Visible = true;
                // The timer is created once and reused for later calls shown in this control; only
                // Dispose releases it.
                if (m_timerDuration == null) m_timerDuration = new System.Timers.Timer(1000);
                m_timerDuration.Elapsed += new System.Timers.ElapsedEventHandler(m_timerDuration_Elapsed);
                m_timerDuration.Enabled = true;
            }
        }

        /// <summary>
        /// The timer is not part of components, so it is disposed here explicitly. The static
        /// language event is unsubscribed first so it no longer holds a reference to a disposed
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Language.LanguageService.OnLanguageChanged -= LanguageService_OnLanguageChanged;
                if (m_timerDuration != null) m_timerDuration.Dispose();
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_lnkCallEntity = new System.Windows.Forms.LinkLabel();
            this.m_lblCallDuration = new System.Windows.Forms.Label();
            this.m_lblCallLine = new System.Windows.Forms.Label();
            this.m_lblCallStatus = new System.Windows.Forms.Label();
            this.m_lblCallNumberHelp = new System.Windows.Forms.Label();
            this.m_lblCallNameHelp = new System.Windows.Forms.Label();
            this.m_lblCallName = new System.Windows.Forms.Label();
            this.m_lblCallNumber = new System.Windows.Forms.Label();
            this.m_lblCallEntityHelp = new System.Windows.Forms.Label();
            this.m_lnkCompany = new System.Windows.Forms.LinkLabel();
            this.m_pnlMatch = new System.Windows.Forms.FlowLayoutPanel();
            this.m_lblAt = new System.Windows.Forms.Label();
            this.m_lblCallLineInfo = new System.Windows.Forms.Label();
            this.m_lblNoMatch = new System.Windows.Forms.Label();
            this.m_pnlMatch.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_lnkCallEntity
            // 
            this.m_lnkCallEntity.AutoSize = true;
            this.m_lnkCallEntity.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lnkCallEntity.Location = new System.Drawing.Point(0, 0);
            this.m_lnkCallEntity.Margin = new System.Windows.Forms.Padding(0);
            this.m_lnkCallEntity.Name = "m_lnkCallEntity";
            this.m_lnkCallEntity.Size = new System.Drawing.Size(48, 13);
            this.m_lnkCallEntity.TabIndex = 5;
            this.m_lnkCallEntity.TabStop = true;
            this.m_lnkCallEntity.Text = "John Sample";
            // 
            // m_lblCallDuration
            // 
            this.m_lblCallDuration.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblCallDuration.AutoSize = true;
            this.m_lblCallDuration.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblCallDuration.Location = new System.Drawing.Point(185, 25);
            this.m_lblCallDuration.Name = "m_lblCallDuration";
            this.m_lblCallDuration.Size = new System.Drawing.Size(99, 13);
            this.m_lblCallDuration.TabIndex = 8;
            this.m_lblCallDuration.Text = "Duration: 00:00:00";
            // 
            // m_lblCallLine
            // 
            this.m_lblCallLine.AutoSize = true;
            this.m_lblCallLine.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblCallLine.Location = new System.Drawing.Point(52, 42);
            this.m_lblCallLine.Name = "m_lblCallLine";
            this.m_lblCallLine.Size = new System.Drawing.Size(31, 13);
            this.m_lblCallLine.TabIndex = 7;
            this.m_lblCallLine.Text = "1304";
            // 
            // m_lblCallStatus
            // 
            this.m_lblCallStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.m_lblCallStatus.AutoSize = true;
            this.m_lblCallStatus.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblCallStatus.Location = new System.Drawing.Point(185, 8);
            this.m_lblCallStatus.Name = "m_lblCallStatus";
            this.m_lblCallStatus.Size = new System.Drawing.Size(59, 13);
            this.m_lblCallStatus.TabIndex = 6;
            this.m_lblCallStatus.Text = "Connected";
            // 
            // m_lblCallNumberHelp
            // 
            this.m_lblCallNumberHelp.AutoSize = true;
            this.m_lblCallNumberHelp.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblCallNumberHelp.Location = new System.Drawing.Point(4, 25);
            this.m_lblCallNumberHelp.Name = "m_lblCallNumberHelp";
            this.m_lblCallNumberHelp.Size = new System.Drawing.Size(36, 13);
            this.m_lblCallNumberHelp.TabIndex = 2;
            this.m_lblCallNumberHelp.Text = "Tel #:";
            // 
            // m_lblCallNameHelp
            // 
            this.m_lblCallNameHelp.AutoSize = true;
            this.m_lblCallNameHelp.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblCallNameHelp.Location = new System.Drawing.Point(4, 8);
            this.m_lblCallNameHelp.Name = "m_lblCallNameHelp";
            this.m_lblCallNameHelp.Size = new System.Drawing.Size(35, 13);
            this.m_lblCallNameHelp.TabIndex = 0;
            this.m_lblCallNameHelp.Text = "From:";
            // 
            // m_lblCallName
            // 
            this.m_lblCallName.AutoSize = true;
            this.m_lblCallName.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblCallName.Location = new System.Drawing.Point(52, 8);
            this.m_lblCallName.Name = "m_lblCallName";
            this.m_lblCallName.Size = new System.Drawing.Size(48, 13);
            this.m_lblCallName.TabIndex = 1;
            this.m_lblCallName.Text = "John Sample";
            // 
            // m_lblCallNumber
            // 
            this.m_lblCallNumber.AutoSize = true;
            this.m_lblCallNumber.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblCallNumber.Location = new System.Drawing.Point(52, 25);
            this.m_lblCallNumber.Name = "m_lblCallNumber";
            this.m_lblCallNumber.Size = new System.Drawing.Size(82, 13);
            this.m_lblCallNumber.TabIndex = 3;
            this.m_lblCallNumber.Text = "(555) 010-0199";
            // 
            // m_lblCallEntityHelp
            // 
            this.m_lblCallEntityHelp.AutoSize = true;
            this.m_lblCallEntityHelp.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblCallEntityHelp.Location = new System.Drawing.Point(4, 59);
            this.m_lblCallEntityHelp.Margin = new System.Windows.Forms.Padding(0);
            this.m_lblCallEntityHelp.Name = "m_lblCallEntityHelp";
            this.m_lblCallEntityHelp.Size = new System.Drawing.Size(40, 13);
            this.m_lblCallEntityHelp.TabIndex = 4;
            this.m_lblCallEntityHelp.Text = "Match:";
            // 
            // m_lnkCompany
            // 
            this.m_lnkCompany.AutoSize = true;
            this.m_lnkCompany.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lnkCompany.Location = new System.Drawing.Point(65, 0);
            this.m_lnkCompany.Margin = new System.Windows.Forms.Padding(0);
            this.m_lnkCompany.Name = "m_lnkCompany";
            this.m_lnkCompany.Size = new System.Drawing.Size(70, 13);
            this.m_lnkCompany.TabIndex = 5;
            this.m_lnkCompany.TabStop = true;
            this.m_lnkCompany.Text = "Sample Company";
            // 
            // m_pnlMatch
            // 
            this.m_pnlMatch.Controls.Add(this.m_lnkCallEntity);
            this.m_pnlMatch.Controls.Add(this.m_lblAt);
            this.m_pnlMatch.Controls.Add(this.m_lnkCompany);
            this.m_pnlMatch.Controls.Add(this.m_lblNoMatch);
            this.m_pnlMatch.Location = new System.Drawing.Point(55, 59);
            this.m_pnlMatch.Margin = new System.Windows.Forms.Padding(0);
            this.m_pnlMatch.Name = "m_pnlMatch";
            this.m_pnlMatch.Size = new System.Drawing.Size(232, 13);
            this.m_pnlMatch.TabIndex = 9;
            // 
            // m_lblAt
            // 
            this.m_lblAt.AutoSize = true;
            this.m_lblAt.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblAt.Location = new System.Drawing.Point(48, 0);
            this.m_lblAt.Margin = new System.Windows.Forms.Padding(0);
            this.m_lblAt.Name = "m_lblAt";
            this.m_lblAt.Size = new System.Drawing.Size(17, 13);
            this.m_lblAt.TabIndex = 4;
            this.m_lblAt.Text = "at";
            // 
            // m_lblCallLineInfo
            // 
            this.m_lblCallLineInfo.AutoSize = true;
            this.m_lblCallLineInfo.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblCallLineInfo.Location = new System.Drawing.Point(4, 42);
            this.m_lblCallLineInfo.Name = "m_lblCallLineInfo";
            this.m_lblCallLineInfo.Size = new System.Drawing.Size(30, 13);
            this.m_lblCallLineInfo.TabIndex = 10;
            this.m_lblCallLineInfo.Text = "Line:";
            // 
            // m_lblNoMatch
            // 
            this.m_lblNoMatch.AutoSize = true;
            this.m_lblNoMatch.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblNoMatch.Location = new System.Drawing.Point(135, 0);
            this.m_lblNoMatch.Margin = new System.Windows.Forms.Padding(0);
            this.m_lblNoMatch.Name = "m_lblNoMatch";
            this.m_lblNoMatch.Size = new System.Drawing.Size(68, 13);
            this.m_lblNoMatch.TabIndex = 4;
            this.m_lblNoMatch.Text = "<No Match>";
            // 
            // Appearance
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.Controls.Add(this.m_lblCallLineInfo);
            this.Controls.Add(this.m_lblCallEntityHelp);
            this.Controls.Add(this.m_pnlMatch);
            this.Controls.Add(this.m_lblCallNumber);
            this.Controls.Add(this.m_lblCallName);
            this.Controls.Add(this.m_lblCallDuration);
            this.Controls.Add(this.m_lblCallLine);
            this.Controls.Add(this.m_lblCallStatus);
            this.Controls.Add(this.m_lblCallNumberHelp);
            this.Controls.Add(this.m_lblCallNameHelp);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "ctrlCallDisplay";
            this.Size = new System.Drawing.Size(296, 82);
            this.m_pnlMatch.ResumeLayout(false);
            this.m_pnlMatch.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.LinkLabel m_lnkCallEntity;
        private System.Windows.Forms.Label m_lblCallDuration;
        private System.Windows.Forms.Label m_lblCallLine;
        /// <summary>
        /// Nothing in InitializeComponent adds to this container, so it stays null and the check in
        /// Dispose skips it.
        /// </summary>
        private System.ComponentModel.Container components = null;
        private System.Windows.Forms.Label m_lblCallStatus;
        private System.Windows.Forms.Label m_lblCallNumberHelp;
        private System.Windows.Forms.Label m_lblCallNameHelp;
        private System.Windows.Forms.Label m_lblCallName;
        private System.Windows.Forms.Label m_lblCallNumber;
        private System.Windows.Forms.Label m_lblCallEntityHelp;
        /// <summary>
        /// The last call passed to UpdateCall; null until then. UpdateDuration reads its StartTime,
        /// and ChangeUiLanguage reads its direction.
        /// </summary>
        private DeviceState.CallInfo m_callInfo;
        private System.Windows.Forms.LinkLabel m_lnkCompany;
        private System.Windows.Forms.FlowLayoutPanel m_pnlMatch;
        private System.Windows.Forms.Label m_lblAt;
        private System.Windows.Forms.Label m_lblCallLineInfo;
        private System.Windows.Forms.Label m_lblNoMatch;

        #region Duration

        /// <summary>
        /// System.Timers.Timer raises Elapsed on a thread-pool thread, not the UI thread, which is
        /// why the handler below marshals its work.
        /// </summary>
        System.Timers.Timer m_timerDuration;

        void m_timerDuration_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            // BeginInvoke queues UpdateDuration on the UI thread without blocking the timer
            // thread. The delegate is built once and cached in m_updateDuration, so no new one is
            // allocated on each tick.
            if (InvokeRequired)
            {
                if (m_updateDuration == null) m_updateDuration = new Action(UpdateDuration);
                this.BeginInvoke(m_updateDuration);
            }
            else
                UpdateDuration();
        }

        private Action m_updateDuration;
        private void UpdateDuration()
        {
            // The elapsed time is measured against DateTime.UtcNow, so StartTime has to be in UTC.
            // For example, a start of 10:00:00 UTC with a current time of 10:01:05 UTC gives 1
            // minute 5 seconds, which formatDurationShort then formats.
            TimeSpan ts = DateTime.UtcNow.Subtract(m_callInfo.StartTime);
            m_lblCallDuration.Text = String.Format("{0} {1}", Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.Duration"), Format.formatDurationShort(ts));
        }

        #endregion

        #region Mouse

        void ctrlCallDisplay_MouseDown(object sender, MouseEventArgs e)
        {
            if (OnFocused != null) OnFocused(this, e);
        }

        /// <summary>
        /// Tag was set by UpdateCall and holds the entity, or null when there was no match or
        /// company; in the null case nothing happens.
        /// </summary>
        private void CallEntity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Control control = (Control)sender;
            if (control == null) return;

            EntityBase entity = (EntityBase)control.Tag;
            if (entity == null) return;

            // Active contact, enterprise, call, diary only
            EntityType type;
            // Only contacts, enterprises, calls and diary entries are passed on, each under its
            // own type; any other entity type ends the click here.
            if (entity.EntityType == EntityType.Contact)
                type = EntityType.Contact;
            else if (entity.EntityType == EntityType.Enterprise)
                type = EntityType.Enterprise;
            else if (entity.EntityType == EntityType.Call)
                type = EntityType.Call;
            else if (entity.EntityType == EntityType.Diary)
                type = EntityType.Diary;
            else
                return;

            // The shared cache turns the entity into the item form the business panel selects. The
            // SelectItems action is then sent to the panel with this control as sender.
            IEntityItem entityItem = Access.Cache.Shared.CommonDB.GetEntityItem(entity);
            SelectItemsArgs args = new SelectItemsArgs(type, new IEntityItem[] { entityItem });
            Framework.Actions.PerformAction("Main.BusinessPanel.Modules.ctrlBusinessPanel", "Main.BusinessPanel.SupportedKeys.SelectItems", this, args);
        }

        #endregion

        #region Language

        private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
        {
            // The language service may raise this event from another thread, so the label update
            // is queued on the UI thread when needed.
            if (InvokeRequired)
                BeginInvoke(new Action(ChangeUiLanguage));
            else
                ChangeUiLanguage();
        }
        private void ChangeUiLanguage()
        {
            // When the language service is disabled, the texts set by the designer remain
            // unchanged.
            if (!Language.LanguageService.Enabled) return;
            m_lblCallNumberHelp.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.m_lblCallNumberHelp");
            m_lblCallEntityHelp.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.m_lblCallEntityHelp");
            // UpdateCall overwrites this label with the From or To text on every call update; an
            // outgoing call shown already keeps To.
            m_lblCallNameHelp.Text = Language.LanguageService.GetString(m_callInfo != null && !m_callInfo.IfIncoming ? "Form.Phone.Dailer.ctrlCallDisplay.To" : "Common.Label.From");
            m_lblNoMatch.Text = Language.LanguageService.GetString("Form.Phone.Dailer.ctrlCallDisplay.NoMatch");
        }
        #endregion
    }

    /// <summary>
    /// Groups a panel type with its panel control and button; the constructor sets these three
    /// fields.
    /// </summary>
    public class PanelHelper
    {
        public PanelType Type;
        public PanelControl Panel;
        public SimpleButton Button;
        /// <summary>
        /// The constructor does not set this field, so it stays null until a caller assigns it.
        /// </summary>
        public XtraUserControl Control;

        public PanelHelper(PanelType type, PanelControl panel, SimpleButton button)
        {
            Type = type;
            Panel = panel;
            Button = button;
        }
    }
}
