/*
 * Shows one call as a compact row: the remote party's name and number, an incoming or outgoing
 * icon, and the call's local date and time. The constructor builds the designer controls first. It
 * then puts the row into the offline state. Last, it hooks mouse-down on the row and its child
 * controls, so a click anywhere raises OnFocused. Owners push data in through UpdateCall. The link
 * label opens its Tag's entity in the business panel through an ITEM_SELECT action, but only when
 * the Tag holds an Entity.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Framework.Main;
using PELDEBEX.Client.Icon;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary; // 使用 PELDEBEXMessageBox
using PELDEBEX.ServerCluster.Object;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// 语音弹窗显示电话的主叫，被叫，通话时间
    /// </summary>
    public class CtrlCallSimple : DevExpress.XtraEditors.XtraUserControl
    {
        /// <summary>
        /// Raised on mouse-down over the control or any child hooked at construction, with the
        /// original MouseEventArgs passed on as the event args.
        /// </summary>
        public event EventHandler OnFocused;

        private readonly IContainer components = null;
        private Label timeLabel;
        private Label infoLabel;
        private LinkLabel LabelPhoneNumber;
        private Label dateLabel;
        private PictureBox phoneDirectionPictureBox;

        public CtrlCallSimple()
        {
            InitializeComponent();

            // Must run after InitializeComponent, because the labels it touches are created there.
            InitializeUI();
            InitializeEvents();
        }

        private void InitializeUI()
        {
            SuspendLayout();
            infoLabel.Text = "离线";
            infoLabel.Visible = true;
            LabelPhoneNumber.Visible = false;
            ResumeLayout(false);
        }

        private void InitializeEvents()
        {
            MouseDown += CtrlCallSimple_MouseDown;
            // Only direct children that exist at this point are hooked; controls added later or
            // nested deeper do not raise OnFocused.
            foreach (Control item in Controls) item.MouseDown += CtrlCallSimple_MouseDown;
            LabelPhoneNumber.LinkClicked += LabelPhoneNumber_LinkClicked;
        }

        /// <summary>
        /// A null caller shows the offline text. Otherwise the text is "Name:Number", or just the
        /// number when the name is null or empty; for example, Name "Li" and Number "8001" give
        /// "Li:8001". The link label stays hidden in both branches.
        /// </summary>
        private void RefreshExtensionName(Caller caller)
        {
            if (caller == null)
            {
                infoLabel.Visible = true;
                LabelPhoneNumber.Visible = false;
                infoLabel.Text = "离线";
                return;
            }

            infoLabel.Visible = true;
            LabelPhoneNumber.Visible = false;
            infoLabel.Text = (string.IsNullOrEmpty(caller.Name) ? "" : (caller.Name + ":")) + caller.Number;

            LabelPhoneNumber.Tag = null;
        }

        /// <summary>
        /// callInfo must not be null, because it is dereferenced. A null Remote puts the row into
        /// the offline state.
        /// </summary>
        public void UpdateCall(CallInfo callInfo)
        {
            RefreshExtensionName(callInfo.Remote);

            if (callInfo.IsIncoming)
                phoneDirectionPictureBox.Image = ControlIconList.ImageList.Images[ControlIconList.CallIncoming];
            else
                phoneDirectionPictureBox.Image = ControlIconList.ImageList.Images[ControlIconList.CallOutgoing];

            // ToLocalTime treats a DateTime of Unspecified kind as UTC. The date and time shown
            // use the current culture's short formats.
            dateLabel.Text = callInfo.DateTime.ToLocalTime().ToShortDateString();
            timeLabel.Text = callInfo.DateTime.ToLocalTime().ToShortTimeString();
        }

        private void CtrlCallSimple_MouseDown(object sender, MouseEventArgs e)
        {
            // The null check lets the control run with no subscribers.
            if (OnFocused != null) OnFocused(this, e);
        }

        private void LabelPhoneNumber_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // With no Tag, clicking the link does nothing.
            if (LabelPhoneNumber.Tag == null) return;

            var entity = (Entity)LabelPhoneNumber.Tag;
            if (entity != null)
            {
                IEntityItem item = CommonDB.GetEntityItem(entity);
                // Shows a localized warning and stops if the entity cannot be resolved to an item.
                if (item == null) { PELDEBEXMessageBox.Show(LanguageService.GetString("DIALER_CANNOT_OPEN"), LanguageService.GetString("DIALER_WARNING"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation); return; }

                EntityType? type = null;
                // Only Customer, Employee, Reseller and Order are forwarded, each mapped to
                // itself; any other entity type returns without a message.
                if (entity.EntityType == EntityType.Customer)
                    type = EntityType.Customer;
                else if (entity.EntityType == EntityType.Employee)
                    type = EntityType.Employee;
                else if (entity.EntityType == EntityType.Reseller)
                    type = EntityType.Reseller;
                else if (entity.EntityType == EntityType.Order)
                    type = EntityType.Order;
                else return;

                // Sends a one-item selection to the business panel module through the action
                // dispatcher, with this control as the sender.
                var args = new SelectItemsArgs((EntityType)type, new[] { item });
                Actions.PerformAction(ActionConsts.ITEM_SELECT, ModuleConsts.CORE_PANEL_BUSINESS, this, args);
            }
        }

        #region 资源释放

        protected override void Dispose(bool disposing)
        {
            // Releases the designer container only on explicit disposal; the base class then
            // disposes the child controls.
            if (disposing && (components != null)) components.Dispose();
            base.Dispose(disposing);
        }


        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlCallSimple));
            this.timeLabel = new Label();
            this.infoLabel = new Label();
            this.dateLabel = new Label();
            this.phoneDirectionPictureBox = new PictureBox();
            this.LabelPhoneNumber = new LinkLabel();
            ((System.ComponentModel.ISupportInitialize)(this.phoneDirectionPictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // timeLabel
            // 
            this.timeLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.timeLabel.Location = new System.Drawing.Point(210, 20);
            this.timeLabel.Name = "timeLabel";
            this.timeLabel.Size = new System.Drawing.Size(58, 12);
            this.timeLabel.TabIndex = 8;
            this.timeLabel.Text = "2000-10-10";
            this.timeLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // infoLabel
            // 
            this.infoLabel.BackColor = System.Drawing.Color.Transparent;
            this.infoLabel.Font = new Font("微软雅黑", 8F);
            this.infoLabel.Location = new System.Drawing.Point(28, 4);
            this.infoLabel.Name = "infoLabel";
            this.infoLabel.Size = new System.Drawing.Size(176, 16);
            this.infoLabel.TabIndex = 1;
            this.infoLabel.Text = "-";
            this.infoLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // dateLabel
            // 
            this.dateLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.dateLabel.Location = new System.Drawing.Point(126, 20);
            this.dateLabel.Name = "dateLabel";
            this.dateLabel.Size = new System.Drawing.Size(78, 12);
            this.dateLabel.TabIndex = 9;
            this.dateLabel.Text = "14:56";
            this.dateLabel.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // phoneDirectionPictureBox
            // 
            this.phoneDirectionPictureBox.Image = ((System.Drawing.Image)(resources.GetObject("phoneDirectionPictureBox.Image")));
            this.phoneDirectionPictureBox.Location = new System.Drawing.Point(4, 4);
            this.phoneDirectionPictureBox.Name = "phoneDirectionPictureBox";
            this.phoneDirectionPictureBox.Size = new System.Drawing.Size(16, 16);
            this.phoneDirectionPictureBox.TabIndex = 10;
            this.phoneDirectionPictureBox.TabStop = false;
            // 
            // LabelPhoneNumber
            // 
            this.LabelPhoneNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                | System.Windows.Forms.AnchorStyles.Right)));
            this.LabelPhoneNumber.Location = new System.Drawing.Point(28, 4);
            this.LabelPhoneNumber.Name = "LabelPhoneNumber";
            this.LabelPhoneNumber.Size = new System.Drawing.Size(228, 16);
            this.LabelPhoneNumber.TabIndex = 11;
            this.LabelPhoneNumber.TabStop = true;
            this.LabelPhoneNumber.Text = "-";
            this.LabelPhoneNumber.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // CtrlCallSimple
            // 
            this.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.Appearance.Font = new Font("微软雅黑", 8F);
            this.Appearance.Options.UseBackColor = true;
            this.Appearance.Options.UseFont = true;
            this.Controls.Add(this.phoneDirectionPictureBox);
            this.Controls.Add(this.dateLabel);
            this.Controls.Add(this.timeLabel);
            this.Controls.Add(this.LabelPhoneNumber);
            this.Controls.Add(this.infoLabel);
            this.LookAndFeel.UseDefaultLookAndFeel = false;
            this.Name = "CtrlCallSimple";
            this.Size = new System.Drawing.Size(268, 36);
            ((System.ComponentModel.ISupportInitialize)(this.phoneDirectionPictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
