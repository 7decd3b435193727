/*
 * Hosts a CtrlExtension panel in a top-most tool window whose menu has three check items that
 * filter extensions by status: OK, Busy and Unknown. Load restores the checked items from a
 * per-user server setting that holds a JSON list of statuses. Every check change rebuilds that
 * list from all three items, hands it to CtrlExtension.StatusFilters and saves it back to the
 * server. The window layout is loaded during construction and saved when the form closes. Captions
 * are localized and refreshed when the language changes, and Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Config;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Phone.Dialer.Panels;
using PELDEBEX.Utils.Common;
using PELDEBEX.Utils.Json;
using DevExpress.XtraBars;

namespace PELDEBEX.Client.Phone.Dialer
{
    public class FrmExtension : DevExpress.XtraEditors.XtraForm
    {
        /// <summary>
        /// Assigned once by the static constructor and shared by all instances.
        /// </summary>
        private static readonly ILogger Logger;
        private IContainer components = null;

        private BarManager barManager1;
        private Bar bar2;
        private BarSubItem ToolbarMenuItem;
        private BarCheckItem mnuToolbarFilterOK;
        private BarCheckItem mnuToolbarFilterBusy;
        private BarCheckItem mnuToolbarFilterUnknown;
        private BarDockControl barDockControlTop;
        private BarDockControl barDockControlBottom;
        private BarDockControl barDockControlLeft;
        private BarDockControl barDockControlRight;
        private CtrlExtension CtrlExtension;

        public FrmExtension()
        {
            InitializeComponent();
            InitializeUI();
            InitializeEvents();
        }

        private void InitializeUI()
        {
            SuspendLayout();
            UpdateUI();
            // Loading inside SuspendLayout lets the restored size and position take effect in one
            // layout pass.
            PELDEBEX.Client.Config.Layout.InstanceOf().LoadLayout("FormExtension", Name, this);
            ResumeLayout();
            PerformLayout();
        }

        private void InitializeEvents()
        {
            Closing += FrmExtension_Closing;
            // LanguageService.LanguageChanged is a static event, so it is detached in Dispose to
            // keep the service from holding on to a disposed form.
            LanguageService.LanguageChanged += LanguageService_LanguageChanged;

            // All three items share one handler, because it rebuilds the whole filter list rather
            // than applying a single change.
            mnuToolbarFilterOK.CheckedChanged += mnu_Status_CheckedChanged;
            mnuToolbarFilterBusy.CheckedChanged += mnu_Status_CheckedChanged;
            mnuToolbarFilterUnknown.CheckedChanged += mnu_Status_CheckedChanged;
        }

        private void FrmExtension_Closing(object sender, CancelEventArgs e)
        {
            PELDEBEX.Client.Config.Layout.InstanceOf().SaveLayout("FormExtension", Name, this);
        }

        private void FrmExtension_Load(object sender, EventArgs e)
        {
            try
            {
                // CheckedChanged is already wired when Load runs, so each Checked change below
                // also applies the filter and saves it. With no saved setting, checking OK saves
                // [OK] and checking Busy then saves [OK, Busy].
                var setting = ServerProvider.Server.UserSettingDB.Get("FrmExtension_StatusFilters");
                if (setting != null)
                {
                    // Saved statuses only turn items on; a status missing from the list leaves its
                    // item at its current state.
                    var savedStatuses = JsonUtils.FromJson<List<SoftPhoneExtensionStatus>>(setting.Value, null);
                    if (savedStatuses.Contains(SoftPhoneExtensionStatus.OK)) mnuToolbarFilterOK.Checked = true;
                    if (savedStatuses.Contains(SoftPhoneExtensionStatus.Busy)) mnuToolbarFilterBusy.Checked = true;
                    if (savedStatuses.Contains(SoftPhoneExtensionStatus.Unknown)) mnuToolbarFilterUnknown.Checked = true;
                }
                else
                {
                    mnuToolbarFilterOK.Checked = true;
                    mnuToolbarFilterBusy.Checked = true;
                    mnuToolbarFilterUnknown.Checked = false;
                }
            }
            catch (Exception ex)
            {
                // A read or parse failure is logged, and the filters stay as they were.
                Logger.LogError(ex, "Failed to load filter settings");
            }
        }

        private void mnu_Status_CheckedChanged(object sender, ItemClickEventArgs e)
        {
            // The list is always in the order OK, Busy, Unknown. When nothing is checked, an empty
            // list is still applied and saved.
            IList<SoftPhoneExtensionStatus> newSetting = new List<SoftPhoneExtensionStatus>();
            if (mnuToolbarFilterOK.Checked) newSetting.Add(SoftPhoneExtensionStatus.OK);
            if (mnuToolbarFilterBusy.Checked) newSetting.Add(SoftPhoneExtensionStatus.Busy);
            if (mnuToolbarFilterUnknown.Checked) newSetting.Add(SoftPhoneExtensionStatus.Unknown);

            // The filter is applied before the save, so the panel stays filtered even if saving
            // fails.
            CtrlExtension.StatusFilters = newSetting;

            try
            {
                var userSetting = new ServerCluster.Server.UserSetting
                {
                    UserId = Global.Global.LoginUserId,
                    Key = "FrmExtension_StatusFilters",
                    Value = JsonUtils.ToJson(newSetting, null)
                };
                ServerProvider.Server.UserSettingDB.SaveOrUpdate(userSetting);
            }
            catch (Exception ex)
            {
                Logger.LogError(ex, "Failed to save filter settings");
            }
        }

        private void LanguageService_LanguageChanged(object sender, string name)
        {
            // The event may be raised off the UI thread, so the caption update is queued onto the
            // form's thread with BeginInvoke, which does not block the caller.
            if (InvokeRequired)
            {
                BeginInvoke(new Action(UpdateUI));
                return;
            }
            UpdateUI();
        }

        private void UpdateUI()
        {
            Text = LanguageService.GetString("DIALER_EXTENSION");
            ToolbarMenuItem.Caption = LanguageService.GetString("DIALER_EXTENSION_FILTER_STATUS");
            mnuToolbarFilterOK.Caption = LanguageService.GetString("DIALER_EXTENSION_FILTER_OK");
            mnuToolbarFilterBusy.Caption = LanguageService.GetString("DIALER_EXTENSION_FILTER_BUSY");
            mnuToolbarFilterUnknown.Caption = LanguageService.GetString("DIALER_EXTENSION_FILTER_UNKNOWN");
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                LanguageService.LanguageChanged -= LanguageService_LanguageChanged;
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FrmExtension));
            this.barManager1 = new DevExpress.XtraBars.BarManager(this.components);
            this.bar2 = new DevExpress.XtraBars.Bar();
            this.ToolbarMenuItem = new DevExpress.XtraBars.BarSubItem();
            this.mnuToolbarFilterOK = new DevExpress.XtraBars.BarCheckItem();
            this.mnuToolbarFilterBusy = new DevExpress.XtraBars.BarCheckItem();
            this.mnuToolbarFilterUnknown = new DevExpress.XtraBars.BarCheckItem();
            this.barDockControlTop = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlBottom = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlLeft = new DevExpress.XtraBars.BarDockControl();
            this.barDockControlRight = new DevExpress.XtraBars.BarDockControl();
            this.CtrlExtension = new PELDEBEX.Client.Phone.Dialer.Panels.CtrlExtension();
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).BeginInit();
            this.SuspendLayout();
            // 
            // barManager1
            // 
            this.barManager1.Bars.AddRange(new DevExpress.XtraBars.Bar[] {
            this.bar2});
            this.barManager1.DockControls.Add(this.barDockControlTop);
            this.barManager1.DockControls.Add(this.barDockControlBottom);
            this.barManager1.DockControls.Add(this.barDockControlLeft);
            this.barManager1.DockControls.Add(this.barDockControlRight);
            this.barManager1.Form = this;
            this.barManager1.Items.AddRange(new DevExpress.XtraBars.BarItem[] {
            this.ToolbarMenuItem,
            this.mnuToolbarFilterOK,
            this.mnuToolbarFilterBusy,
            this.mnuToolbarFilterUnknown});
            this.barManager1.MainMenu = this.bar2;
            this.barManager1.MaxItemId = 4;
            // 
            // bar2
            // 
            this.bar2.BarName = "菜单";
            this.bar2.CanDockStyle = DevExpress.XtraBars.BarCanDockStyle.Top;
            this.bar2.DockCol = 0;
            this.bar2.DockRow = 0;
            this.bar2.DockStyle = DevExpress.XtraBars.BarDockStyle.Top;
            this.bar2.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.ToolbarMenuItem)});
            this.bar2.OptionsBar.AllowQuickCustomization = false;
            this.bar2.OptionsBar.UseWholeRow = true;
            this.bar2.Text = "菜单";
            // 
            // ToolbarMenuItem
            // 
            this.ToolbarMenuItem.Caption = "过滤";
            this.ToolbarMenuItem.Id = 0;
            this.ToolbarMenuItem.LinksPersistInfo.AddRange(new DevExpress.XtraBars.LinkPersistInfo[] {
            new DevExpress.XtraBars.LinkPersistInfo(this.mnuToolbarFilterOK),
            new DevExpress.XtraBars.LinkPersistInfo(this.mnuToolbarFilterBusy),
            new DevExpress.XtraBars.LinkPersistInfo(this.mnuToolbarFilterUnknown)});
            this.ToolbarMenuItem.Name = "ToolbarMenuItem";
            // 
            // mnuToolbarFilterOK
            // 
            this.mnuToolbarFilterOK.Caption = "空闲";
            this.mnuToolbarFilterOK.Id = 1;
            this.mnuToolbarFilterOK.Name = "mnuToolbarFilterOK";
            // 
            // mnuToolbarFilterBusy
            // 
            this.mnuToolbarFilterBusy.Caption = "忙";
            this.mnuToolbarFilterBusy.Id = 2;
            this.mnuToolbarFilterBusy.Name = "mnuToolbarFilterBusy";
            // 
            // mnuToolbarFilterUnknown
            // 
            this.mnuToolbarFilterUnknown.Caption = "未知";
            this.mnuToolbarFilterUnknown.Id = 3;
            this.mnuToolbarFilterUnknown.Name = "mnuToolbarFilterUnknown";
            // 
            // barDockControlTop
            // 
            this.barDockControlTop.CausesValidation = false;
            this.barDockControlTop.Dock = System.Windows.Forms.DockStyle.Top;
            this.barDockControlTop.Location = new System.Drawing.Point(0, 0);
            this.barDockControlTop.Manager = this.barManager1;
            this.barDockControlTop.Size = new System.Drawing.Size(334, 22);
            // 
            // barDockControlBottom
            // 
            this.barDockControlBottom.CausesValidation = false;
            this.barDockControlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.barDockControlBottom.Location = new System.Drawing.Point(0, 281);
            this.barDockControlBottom.Manager = this.barManager1;
            this.barDockControlBottom.Size = new System.Drawing.Size(334, 0);
            // 
            // barDockControlLeft
            // 
            this.barDockControlLeft.CausesValidation = false;
            this.barDockControlLeft.Dock = System.Windows.Forms.DockStyle.Left;
            this.barDockControlLeft.Location = new System.Drawing.Point(0, 22);
            this.barDockControlLeft.Manager = this.barManager1;
            this.barDockControlLeft.Size = new System.Drawing.Size(0, 259);
            // 
            // barDockControlRight
            // 
            this.barDockControlRight.CausesValidation = false;
            this.barDockControlRight.Dock = System.Windows.Forms.DockStyle.Right;
            this.barDockControlRight.Location = new System.Drawing.Point(334, 22);
            this.barDockControlRight.Manager = this.barManager1;
            this.barDockControlRight.Size = new System.Drawing.Size(0, 259);
            // 
            // CtrlExtension
            // 
            this.CtrlExtension.Dock = System.Windows.Forms.DockStyle.Fill;
            this.CtrlExtension.Location = new System.Drawing.Point(0, 22);
            this.CtrlExtension.Name = "CtrlExtension";
            this.CtrlExtension.Size = new System.Drawing.Size(334, 259);
            this.CtrlExtension.TabIndex = 14;
            // 
            // FrmExtension
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(334, 281);
            this.Controls.Add(this.CtrlExtension);
            this.Controls.Add(this.barDockControlLeft);
            this.Controls.Add(this.barDockControlRight);
            this.Controls.Add(this.barDockControlBottom);
            this.Controls.Add(this.barDockControlTop);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmExtension";
            this.Text = "分机";
            this.TopMost = true;
            this.Load += new System.EventHandler(this.FrmExtension_Load);
            ((System.ComponentModel.ISupportInitialize)(this.barManager1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        /// <summary>
        /// The logger is named after the type that declares this static constructor, found through
        /// reflection.
        /// </summary>
        static FrmExtension() { Logger = PELDEBEX.Utils.Common.AppLogger.CreateLogger(MethodBase.GetCurrentMethod()?.DeclaringType); }
    }
}
