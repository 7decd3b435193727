namespace PELDEBEX.Client.Phone.Dialer
{
    partial class CtrlHistory
    {
        private readonly System.ComponentModel.Container components = null;

        private void InitializeComponent()
        {
            this._panelControl = new DevExpress.XtraEditors.PanelControl();
            this._historyCntLabel = new System.Windows.Forms.Label();
            this._flowContainerCallInfo = new System.Windows.Forms.FlowLayoutPanel();
            ((System.ComponentModel.ISupportInitialize)(this._panelControl)).BeginInit();
            this._panelControl.SuspendLayout();
            this.SuspendLayout();
            // 
            // _panelControl
            // 
            this._panelControl.Controls.Add(this._flowContainerCallInfo);
            this._panelControl.Controls.Add(this._historyCntLabel);
            this._panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this._panelControl.Location = new System.Drawing.Point(0, 0);
            this._panelControl.Name = "_panelControl";
            this._panelControl.Size = new System.Drawing.Size(300, 209);
            this._panelControl.TabIndex = 44;
            // 
            // _historyCntLabel
            // 
            this._historyCntLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._historyCntLabel.AutoSize = true;
            this._historyCntLabel.Font = new System.Drawing.Font("Tahoma", 8F, System.Drawing.FontStyle.Bold);
            this._historyCntLabel.Location = new System.Drawing.Point(106, 8);
            this._historyCntLabel.Name = "_historyCntLabel";
            this._historyCntLabel.Size = new System.Drawing.Size(71, 13);
            this._historyCntLabel.TabIndex = 1;
            this._historyCntLabel.Text = "";
            this._historyCntLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // _flowContainerCallInfo
            // 
            this._flowContainerCallInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right)));
            this._flowContainerCallInfo.AutoScroll = true;
            this._flowContainerCallInfo.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._flowContainerCallInfo.Location = new System.Drawing.Point(5, 28);
            this._flowContainerCallInfo.Name = "_flowContainerCallInfo";
            this._flowContainerCallInfo.Size = new System.Drawing.Size(290, 176);
            this._flowContainerCallInfo.TabIndex = 2;
            // 
            // CtrlHistory
            // 
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            this.Appearance.Options.UseFont = true;
            this.Controls.Add(this._panelControl);
            this.Name = "CtrlHistory";
            this.Size = new System.Drawing.Size(300, 209);
            ((System.ComponentModel.ISupportInitialize)(this._panelControl)).EndInit();
            this._panelControl.ResumeLayout(false);
            this._panelControl.PerformLayout();
            this.ResumeLayout(false);
        }

        private DevExpress.XtraEditors.PanelControl _panelControl;
        private System.Windows.Forms.FlowLayoutPanel _flowContainerCallInfo;
        private System.Windows.Forms.Label _historyCntLabel;
    }
}
