using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Phone.Dialer
{
    partial class FrmDialer
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
                LanguageService.LanguageChanged -= LanguageChanged;
                _callingService.CallingInfosChangedEvent -= OnCallingInfosChangedEvent;
                _timer?.Dispose();
                if (_softPhoneWrapper != null)
                {
                    _softPhoneWrapper.SoftPhoneDisposed -= SoftPhoneWrapper_SoftPhoneDisposed;
                }
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmDialer));
            this.pcTopBar = new DevExpress.XtraEditors.PanelControl();
            this.btnKeepTop = new DevExpress.XtraEditors.CheckButton();
            this.btnExit = new DevExpress.XtraEditors.SimpleButton();
            this.btnClose = new DevExpress.XtraEditors.SimpleButton();
            this.lblTitle = new System.Windows.Forms.Label();
            this.btnCall = new DevExpress.XtraEditors.SimpleButton();
            this.toolTipController1 = new DevExpress.Utils.ToolTipController(this.components);
            this.txtPhoneNumber = new CtrlDialEdit();
            this.pcCallDisplays = new DevExpress.XtraEditors.PanelControl();
            this.lsCallDisplays = new System.Windows.Forms.FlowLayoutPanel();
            this.xtabInputMode = new DevExpress.XtraTab.XtraTabControl();
            this.tpgNumPad = new DevExpress.XtraTab.XtraTabPage();
            this.ctrlNumPad1 = new CtrlNumPad();
            this.tbAddressBook = new DevExpress.XtraTab.XtraTabPage();
            this.ctrlAddressBook1 = new CtrlAddressBook();
            this.tbHistoryDialed = new DevExpress.XtraTab.XtraTabPage();
            this.ctrlCallHistoryDialed = new CtrlHistory();
            this.tbHistoryReceived = new DevExpress.XtraTab.XtraTabPage();
            this.ctrlCallHistoryReceived = new CtrlHistory();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pcTopBar)).BeginInit();
            this.pcTopBar.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.txtPhoneNumber.Properties)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcCallDisplays)).BeginInit();
            this.pcCallDisplays.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.xtabInputMode)).BeginInit();
            this.xtabInputMode.SuspendLayout();
            this.tpgNumPad.SuspendLayout();
            this.tbAddressBook.SuspendLayout();
            this.tbHistoryDialed.SuspendLayout();
            this.tbHistoryReceived.SuspendLayout();
            this.SuspendLayout();
            // 
            // pcTopBar
            // 
            this.pcTopBar.Appearance.BackColor = System.Drawing.SystemColors.Control;
            this.pcTopBar.Appearance.Options.UseBackColor = true;
            this.pcTopBar.Controls.Add(this.btnKeepTop);
            this.pcTopBar.Controls.Add(this.btnExit);
            this.pcTopBar.Controls.Add(this.btnClose);
            this.pcTopBar.Controls.Add(this.lblTitle);
            this.pcTopBar.Controls.Add(this.btnCall);
            this.pcTopBar.Controls.Add(this.txtPhoneNumber);
            this.pcTopBar.Controls.Add(this.pcCallDisplays);
            this.pcTopBar.Controls.Add(this.xtabInputMode);
            this.pcTopBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pcTopBar.Location = new System.Drawing.Point(0, 0);
            this.pcTopBar.Name = "pcTopBar";
            this.pcTopBar.Size = new System.Drawing.Size(334, 479);
            this.pcTopBar.TabIndex = 0;
            // 
            // btnKeepTop
            // 
            this.btnKeepTop.Image = ((System.Drawing.Image)(resources.GetObject("btnKeepTop.Image")));
            this.btnKeepTop.Location = new System.Drawing.Point(246, 5);
            this.btnKeepTop.Name = "btnKeepTop";
            this.btnKeepTop.Size = new System.Drawing.Size(24, 20);
            this.btnKeepTop.TabIndex = 28;
            // 
            // btnExit
            // 
            this.btnExit.Location = new System.Drawing.Point(294, 5);
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(24, 20);
            this.btnExit.TabIndex = 2;
            this.btnExit.Text = "X";
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(270, 5);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(24, 20);
            this.btnClose.TabIndex = 1;
            this.btnClose.Text = "_";
            // 
            // lblTitle
            // 
            this.lblTitle.BackColor = System.Drawing.Color.White;
            this.lblTitle.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblTitle.Font = new System.Drawing.Font("Tahoma", 10F, System.Drawing.FontStyle.Bold);
            this.lblTitle.Location = new System.Drawing.Point(106, 5);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(112, 23);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Text = "撥號器";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // btnCall
            // 
            this.btnCall.Image = ((System.Drawing.Image)(resources.GetObject("btnCall.Image")));
            this.btnCall.Location = new System.Drawing.Point(235, 199);
            this.btnCall.Name = "btnCall";
            this.btnCall.Size = new System.Drawing.Size(83, 26);
            this.btnCall.TabIndex = 7;
            this.btnCall.Tag = true;
            this.btnCall.Text = "撥出";
            this.btnCall.ToolTipController = this.toolTipController1;
            // 
            // txtPhoneNumber
            // 
            this.txtPhoneNumber.EditValue = "";
            this.txtPhoneNumber.Location = new System.Drawing.Point(16, 199);
            this.txtPhoneNumber.Name = "txtPhoneNumber";
            this.txtPhoneNumber.Properties.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            this.txtPhoneNumber.Properties.Appearance.Options.UseFont = true;
            this.txtPhoneNumber.Properties.Appearance.Options.UseTextOptions = true;
            this.txtPhoneNumber.Properties.Appearance.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtPhoneNumber.Properties.AppearanceDisabled.Options.UseTextOptions = true;
            this.txtPhoneNumber.Properties.AppearanceDisabled.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtPhoneNumber.Properties.AppearanceFocused.Options.UseTextOptions = true;
            this.txtPhoneNumber.Properties.AppearanceFocused.TextOptions.HAlignment = DevExpress.Utils.HorzAlignment.Center;
            this.txtPhoneNumber.Size = new System.Drawing.Size(202, 26);
            this.txtPhoneNumber.TabIndex = 5;
            this.txtPhoneNumber.ToolTipController = this.toolTipController1;
            // 
            // pcCallDisplays
            // 
            this.pcCallDisplays.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.pcCallDisplays.Appearance.Options.UseBackColor = true;
            this.pcCallDisplays.Controls.Add(this.lsCallDisplays);
            this.pcCallDisplays.Location = new System.Drawing.Point(16, 36);
            this.pcCallDisplays.Name = "pcCallDisplays";
            this.pcCallDisplays.Size = new System.Drawing.Size(302, 152);
            this.pcCallDisplays.TabIndex = 3;
            // 
            // lsCallDisplays
            // 
            this.lsCallDisplays.AutoScroll = true;
            this.lsCallDisplays.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lsCallDisplays.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.lsCallDisplays.Location = new System.Drawing.Point(2, 2);
            this.lsCallDisplays.Name = "lsCallDisplays";
            this.lsCallDisplays.Size = new System.Drawing.Size(298, 148);
            this.lsCallDisplays.TabIndex = 0;
            // 
            // xtabInputMode
            // 
            this.xtabInputMode.Appearance.BackColor = System.Drawing.Color.Transparent;
            this.xtabInputMode.Appearance.Options.UseBackColor = true;
            this.xtabInputMode.AppearancePage.HeaderActive.BackColor = System.Drawing.Color.Transparent;
            this.xtabInputMode.AppearancePage.HeaderActive.Options.UseBackColor = true;
            this.xtabInputMode.HeaderLocation = DevExpress.XtraTab.TabHeaderLocation.Bottom;
            this.xtabInputMode.Location = new System.Drawing.Point(16, 230);
            this.xtabInputMode.Name = "xtabInputMode";
            this.xtabInputMode.SelectedTabPage = this.tpgNumPad;
            this.xtabInputMode.Size = new System.Drawing.Size(306, 237);
            this.xtabInputMode.TabIndex = 29;
            this.xtabInputMode.TabPages.AddRange(new DevExpress.XtraTab.XtraTabPage[] {
            this.tpgNumPad,
            this.tbAddressBook,
            this.tbHistoryDialed,
            this.tbHistoryReceived});
            // 
            // tpgNumPad
            // 
            this.tpgNumPad.Appearance.PageClient.BackColor = System.Drawing.Color.Transparent;
            this.tpgNumPad.Appearance.PageClient.Options.UseBackColor = true;
            this.tpgNumPad.Controls.Add(this.ctrlNumPad1);
            this.tpgNumPad.Name = "tpgNumPad";
            this.tpgNumPad.Size = new System.Drawing.Size(300, 209);
            this.tpgNumPad.Text = "數字鍵盤";
            // 
            // ctrlNumPad1
            // 
            this.ctrlNumPad1.Appearance.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            this.ctrlNumPad1.Appearance.Options.UseBackColor = true;
            this.ctrlNumPad1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlNumPad1.Location = new System.Drawing.Point(0, 0);
            this.ctrlNumPad1.Name = "ctrlNumPad1";
            this.ctrlNumPad1.Size = new System.Drawing.Size(300, 209);
            this.ctrlNumPad1.TabIndex = 0;
            // 
            // tbAddressBook
            // 
            this.tbAddressBook.Controls.Add(this.ctrlAddressBook1);
            this.tbAddressBook.Name = "tbAddressBook";
            this.tbAddressBook.Size = new System.Drawing.Size(300, 209);
            this.tbAddressBook.Text = "通訊錄";
            // 
            // ctrlAddressBook1
            // 
            this.ctrlAddressBook1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlAddressBook1.Location = new System.Drawing.Point(0, 0);
            this.ctrlAddressBook1.Name = "ctrlAddressBook1";
            this.ctrlAddressBook1.Size = new System.Drawing.Size(300, 209);
            this.ctrlAddressBook1.TabIndex = 0;
            // 
            // tbHistoryDialed
            // 
            this.tbHistoryDialed.Controls.Add(this.ctrlCallHistoryDialed);
            this.tbHistoryDialed.Name = "tbHistoryDialed";
            this.tbHistoryDialed.Size = new System.Drawing.Size(300, 209);
            this.tbHistoryDialed.Text = "撥出紀錄";
            // 
            // ctrlCallHistoryDialed
            // 
            this.ctrlCallHistoryDialed.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            this.ctrlCallHistoryDialed.Appearance.Options.UseFont = true;
            this.ctrlCallHistoryDialed.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlCallHistoryDialed.Location = new System.Drawing.Point(0, 0);
            this.ctrlCallHistoryDialed.Name = "ctrlCallHistoryDialed";
            this.ctrlCallHistoryDialed.Size = new System.Drawing.Size(300, 209);
            this.ctrlCallHistoryDialed.TabIndex = 0;
            // 
            // tbHistoryReceived
            // 
            this.tbHistoryReceived.Appearance.PageClient.BackColor = System.Drawing.Color.Maroon;
            this.tbHistoryReceived.Appearance.PageClient.Options.UseBackColor = true;
            this.tbHistoryReceived.Controls.Add(this.ctrlCallHistoryReceived);
            this.tbHistoryReceived.Name = "tbHistoryReceived";
            this.tbHistoryReceived.Size = new System.Drawing.Size(300, 209);
            this.tbHistoryReceived.Text = "接聽紀錄";
            // 
            // ctrlCallHistoryReceived
            // 
            this.ctrlCallHistoryReceived.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            this.ctrlCallHistoryReceived.Appearance.Options.UseFont = true;
            this.ctrlCallHistoryReceived.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ctrlCallHistoryReceived.Location = new System.Drawing.Point(0, 0);
            this.ctrlCallHistoryReceived.Name = "ctrlCallHistoryReceived";
            this.ctrlCallHistoryReceived.Size = new System.Drawing.Size(300, 209);
            this.ctrlCallHistoryReceived.TabIndex = 0;
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "");
            this.imageList1.Images.SetKeyName(1, "");
            this.imageList1.Images.SetKeyName(2, "");
            this.imageList1.Images.SetKeyName(3, "");
            this.imageList1.Images.SetKeyName(4, "");
            this.imageList1.Images.SetKeyName(5, "");
            // 
            // FrmDialer
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.ClientSize = new System.Drawing.Size(334, 479);
            this.ControlBox = false;
            this.Controls.Add(this.pcTopBar);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FrmDialer";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "撥號器";
            ((System.ComponentModel.ISupportInitialize)(this.pcTopBar)).EndInit();
            this.pcTopBar.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.txtPhoneNumber.Properties)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pcCallDisplays)).EndInit();
            this.pcCallDisplays.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.xtabInputMode)).EndInit();
            this.xtabInputMode.ResumeLayout(false);
            this.tpgNumPad.ResumeLayout(false);
            this.tbAddressBook.ResumeLayout(false);
            this.tbHistoryDialed.ResumeLayout(false);
            this.tbHistoryReceived.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.PanelControl pcTopBar;
        private DevExpress.XtraEditors.PanelControl pcCallDisplays;
        private DevExpress.XtraEditors.SimpleButton btnExit;
        private DevExpress.XtraEditors.SimpleButton btnClose;
        private System.Windows.Forms.Label lblTitle;
        private DevExpress.XtraEditors.SimpleButton btnCall;
        private DevExpress.Utils.ToolTipController toolTipController1;
        private DevExpress.XtraEditors.CheckButton btnKeepTop;
        private System.Windows.Forms.ImageList imageList1;
        private System.Windows.Forms.FlowLayoutPanel lsCallDisplays;
        private DevExpress.XtraTab.XtraTabControl xtabInputMode;
        private DevExpress.XtraTab.XtraTabPage tpgNumPad;
        private DevExpress.XtraTab.XtraTabPage tbAddressBook;
        private DevExpress.XtraTab.XtraTabPage tbHistoryDialed;
        private DevExpress.XtraTab.XtraTabPage tbHistoryReceived;
        private CtrlHistory ctrlCallHistoryReceived;
        private CtrlHistory ctrlCallHistoryDialed;
        private CtrlAddressBook ctrlAddressBook1;
        private CtrlNumPad ctrlNumPad1;
        private CtrlDialEdit txtPhoneNumber;
    }
}
