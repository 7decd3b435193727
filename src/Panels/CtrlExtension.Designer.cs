namespace PELDEBEX.Client.Phone.Dialer.Panels
{
    partial class CtrlExtension
    {
        /// <summary> 
        /// 設計工具所需的變數。
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// 清除任何使用中的資源。
        /// </summary>
        /// <param name="disposing">如果應該處置 Managed 資源則為 true，否則為 false。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                PELDEBEX.Client.Language.LanguageService.LanguageChanged -= OnLanguageChanged;
                if (SoftPhoneExtensionStatusService != null)
                {
                    SoftPhoneExtensionStatusService.SoftPhoneExtensionStatusChangedEvent -= OnStatusChanged;
                }
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 元件設計工具產生的程式碼

        /// <summary> 
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器
        /// 修改這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.pnlScreen = new DevExpress.XtraEditors.PanelControl();
            this.grdStatuses = new DevExpress.XtraGrid.GridControl();
            this.gvwStatuses = new DevExpress.XtraGrid.Views.Grid.GridView();
            this.clmAvailable = new DevExpress.XtraGrid.Columns.GridColumn();
            this.clmName = new DevExpress.XtraGrid.Columns.GridColumn();
            this.clmStatus = new DevExpress.XtraGrid.Columns.GridColumn();
            this.ricpeStatus = new DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit();
            this.tcDynamicTip = new DevExpress.Utils.ToolTipController(this.components);
            this.softPhoneExtensionStatusInfoBindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.pnlScreen)).BeginInit();
            this.pnlScreen.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.grdStatuses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvwStatuses)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricpeStatus)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.softPhoneExtensionStatusInfoBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // pnlScreen
            // 
            this.pnlScreen.Controls.Add(this.grdStatuses);
            this.pnlScreen.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pnlScreen.Location = new System.Drawing.Point(0, 0);
            this.pnlScreen.Name = "pnlScreen";
            this.pnlScreen.Size = new System.Drawing.Size(300, 209);
            this.pnlScreen.TabIndex = 0;
            // 
            // grdStatuses
            // 
            this.grdStatuses.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grdStatuses.Location = new System.Drawing.Point(2, 2);
            this.grdStatuses.MainView = this.gvwStatuses;
            this.grdStatuses.Name = "grdStatuses";
            this.grdStatuses.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.ricpeStatus});
            this.grdStatuses.Size = new System.Drawing.Size(296, 205);
            this.grdStatuses.TabIndex = 0;
            this.grdStatuses.ToolTipController = this.tcDynamicTip;
            this.grdStatuses.ViewCollection.AddRange(new DevExpress.XtraGrid.Views.Base.BaseView[] {
            this.gvwStatuses});
            // 
            // gvwStatuses
            // 
            this.gvwStatuses.Appearance.Empty.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(246)))), ((int)(((byte)(255)))));
            this.gvwStatuses.Appearance.Empty.Options.UseBackColor = true;
            this.gvwStatuses.Appearance.EvenRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(236)))), ((int)(((byte)(246)))), ((int)(((byte)(255)))));
            this.gvwStatuses.Appearance.EvenRow.Options.UseBackColor = true;
            this.gvwStatuses.Appearance.FocusedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(38)))), ((int)(((byte)(109)))), ((int)(((byte)(189)))));
            this.gvwStatuses.Appearance.FocusedRow.ForeColor = System.Drawing.Color.White;
            this.gvwStatuses.Appearance.FocusedRow.Options.UseBackColor = true;
            this.gvwStatuses.Appearance.FocusedRow.Options.UseFont = true;
            this.gvwStatuses.Appearance.FocusedRow.Options.UseForeColor = true;
            this.gvwStatuses.Appearance.HideSelectionRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(105)))), ((int)(((byte)(170)))), ((int)(((byte)(225)))));
            this.gvwStatuses.Appearance.HideSelectionRow.Options.UseBackColor = true;
            this.gvwStatuses.Appearance.HorzLine.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(104)))), ((int)(((byte)(184)))), ((int)(((byte)(251)))));
            this.gvwStatuses.Appearance.HorzLine.Options.UseBackColor = true;
            this.gvwStatuses.Appearance.OddRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(247)))), ((int)(((byte)(251)))), ((int)(((byte)(255)))));
            this.gvwStatuses.Appearance.OddRow.Options.UseBackColor = true;
            this.gvwStatuses.Appearance.SelectedRow.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(83)))), ((int)(((byte)(155)))), ((int)(((byte)(215)))));
            this.gvwStatuses.Appearance.SelectedRow.Options.UseBackColor = true;
            this.gvwStatuses.Columns.AddRange(new DevExpress.XtraGrid.Columns.GridColumn[] {
            this.clmAvailable,
            this.clmName,
            this.clmStatus});
            this.gvwStatuses.GridControl = this.grdStatuses;
            this.gvwStatuses.Name = "gvwStatuses";
            this.gvwStatuses.OptionsBehavior.AllowAddRows = DevExpress.Utils.DefaultBoolean.False;
            this.gvwStatuses.OptionsBehavior.Editable = false;
            this.gvwStatuses.OptionsBehavior.ReadOnly = true;
            this.gvwStatuses.OptionsCustomization.AllowFilter = false;
            this.gvwStatuses.OptionsCustomization.AllowGroup = false;
            this.gvwStatuses.OptionsCustomization.AllowQuickHideColumns = false;
            this.gvwStatuses.OptionsDetail.AllowZoomDetail = false;
            this.gvwStatuses.OptionsDetail.EnableMasterViewMode = false;
            this.gvwStatuses.OptionsDetail.ShowDetailTabs = false;
            this.gvwStatuses.OptionsDetail.SmartDetailExpand = false;
            this.gvwStatuses.OptionsFilter.AllowColumnMRUFilterList = false;
            this.gvwStatuses.OptionsFilter.AllowFilterEditor = false;
            this.gvwStatuses.OptionsFilter.AllowFilterIncrementalSearch = false;
            this.gvwStatuses.OptionsFilter.AllowMRUFilterList = false;
            this.gvwStatuses.OptionsFilter.AllowMultiSelectInCheckedFilterPopup = false;
            this.gvwStatuses.OptionsFind.AllowFindPanel = false;
            this.gvwStatuses.OptionsLayout.StoreDataSettings = false;
            this.gvwStatuses.OptionsMenu.EnableColumnMenu = false;
            this.gvwStatuses.OptionsMenu.EnableFooterMenu = false;
            this.gvwStatuses.OptionsMenu.EnableGroupPanelMenu = false;
            this.gvwStatuses.OptionsSelection.EnableAppearanceFocusedCell = false;
            this.gvwStatuses.OptionsSelection.ShowCheckBoxSelectorInColumnHeader = DevExpress.Utils.DefaultBoolean.False;
            this.gvwStatuses.OptionsSelection.UseIndicatorForSelection = false;
            this.gvwStatuses.OptionsView.EnableAppearanceEvenRow = true;
            this.gvwStatuses.OptionsView.EnableAppearanceOddRow = true;
            this.gvwStatuses.OptionsView.ShowDetailButtons = false;
            this.gvwStatuses.OptionsView.ShowGroupExpandCollapseButtons = false;
            this.gvwStatuses.OptionsView.ShowGroupPanel = false;
            this.gvwStatuses.OptionsView.ShowIndicator = false;
            this.gvwStatuses.OptionsView.ShowVerticalLines = DevExpress.Utils.DefaultBoolean.False;
            // 
            // clmAvailable
            // 
            this.clmAvailable.Caption = "Selected";
            this.clmAvailable.MaxWidth = 60;
            this.clmAvailable.MinWidth = 60;
            this.clmAvailable.Name = "clmAvailable";
            this.clmAvailable.Visible = true;
            this.clmAvailable.VisibleIndex = 0;
            this.clmAvailable.Width = 60;
            // 
            // clmName
            // 
            this.clmName.Caption = "Extension";
            this.clmName.Name = "clmName";
            this.clmName.OptionsColumn.ReadOnly = true;
            this.clmName.Visible = true;
            this.clmName.VisibleIndex = 1;
            this.clmName.Width = 184;
            // 
            // clmStatus
            // 
            this.clmStatus.Caption = "Status";
            this.clmStatus.ColumnEdit = this.ricpeStatus;
            this.clmStatus.FieldName = "UnboundStatus";
            this.clmStatus.MaxWidth = 50;
            this.clmStatus.MinWidth = 50;
            this.clmStatus.Name = "clmStatus";
            this.clmStatus.OptionsColumn.FixedWidth = true;
            this.clmStatus.SortMode = DevExpress.XtraGrid.ColumnSortMode.Value;
            this.clmStatus.UnboundType = DevExpress.Data.UnboundColumnType.Object;
            this.clmStatus.Visible = true;
            this.clmStatus.VisibleIndex = 2;
            this.clmStatus.Width = 50;
            // 
            // ricpeStatus
            // 
            this.ricpeStatus.Name = "ricpeStatus";
            this.ricpeStatus.SizeMode = DevExpress.XtraEditors.Controls.PictureSizeMode.Squeeze;
            this.ricpeStatus.ZoomAccelerationFactor = 1D;
            // 
            // CtrlExtension
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.pnlScreen);
            this.Name = "CtrlExtension";
            this.Size = new System.Drawing.Size(300, 209);
            this.Load += new System.EventHandler(this.CtrlExtension_Load);
            ((System.ComponentModel.ISupportInitialize)(this.pnlScreen)).EndInit();
            this.pnlScreen.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.grdStatuses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gvwStatuses)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.ricpeStatus)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.softPhoneExtensionStatusInfoBindingSource)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private DevExpress.XtraEditors.PanelControl pnlScreen;
        private DevExpress.XtraGrid.GridControl grdStatuses;
        private DevExpress.XtraGrid.Views.Grid.GridView gvwStatuses;
        private DevExpress.XtraGrid.Columns.GridColumn clmAvailable;
        private DevExpress.XtraGrid.Columns.GridColumn clmStatus;
        private System.Windows.Forms.BindingSource softPhoneExtensionStatusInfoBindingSource;
        private DevExpress.XtraEditors.Repository.RepositoryItemPictureEdit ricpeStatus;
        private DevExpress.XtraGrid.Columns.GridColumn clmName;
        private DevExpress.Utils.ToolTipController tcDynamicTip;
    }
}
