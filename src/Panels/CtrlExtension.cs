/*
 * Shows a read-only grid of soft-phone extensions whose status is in a filter set by the caller,
 * with a status icon and a tooltip on each row. The constructor builds the controls, sets the
 * captions and wires up the grid and tooltip handlers. Load then takes the status service from the
 * application's service provider, fills the grid and subscribes to status changes. Each status
 * change or filter change reloads the whole list through UpdateExtensionsStatus, switching to the
 * UI thread when needed, and each language change rewrites the column captions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;
using Microsoft.Extensions.DependencyInjection;
using PELDEBEX.Client.Icon;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Phone.Dialer.Properties;
using PELDEBEX.Utils.DependencyInjection;

namespace PELDEBEX.Client.Phone.Dialer.Panels
{
    public partial class CtrlExtension : XtraUserControl
    {
        #region Field(s)

        /// <summary>
        /// Stays null until Load finds a service provider; until then UpdateExtensionsStatus does
        /// nothing.
        /// </summary>
        private ISoftPhoneExtensionStatusService SoftPhoneExtensionStatusService;

        /// <summary>
        /// Statuses whose extensions are shown. It starts empty, and an empty list shows no rows,
        /// so a caller must set StatusFilters to see anything.
        /// </summary>
        private IList<SoftPhoneExtensionStatus> filterStatuses;

        /// <summary>
        /// Delegate passed to Invoke, created on the first status change and reused after that.
        /// </summary>
        private Action EvaluateStatusChange;

        #endregion

        #region Constructor(s)

        public CtrlExtension()
        {
            this.filterStatuses = new List<SoftPhoneExtensionStatus>();
            this.InitializeComponent();
            // Layout is suspended while the captions change, so the grid lays out once when
            // ResumeLayout and PerformLayout run.
            this.SuspendLayout();
            this.InitializeLanguage();
            this.ResumeLayout();
            this.PerformLayout();
            this.InitialControlEvents();
            this.InitialDataBindings();
        }

        private void InitialControlEvents()
        {
            LanguageService.LanguageChanged += OnLanguageChanged;
            this.gvwStatuses.CustomUnboundColumnData += OnCustomUnboundColumnData;
            this.tcDynamicTip.GetActiveObjectInfo += OnGetActiveObjectInfo;
        }

        private void InitialDataBindings()
        {
            // Giving the type rather than a list exposes the row schema, so the columns can bind
            // before any data exists.
            this.softPhoneExtensionStatusInfoBindingSource.DataSource = typeof(SoftPhoneExtensionStatusInfo);
            this.grdStatuses.DataSource = this.softPhoneExtensionStatusInfoBindingSource;
            this.clmAvailable.FieldName = nameof(SoftPhoneExtensionStatusInfo.ExtensionName);
            this.clmName.FieldName = nameof(SoftPhoneExtensionStatusInfo.Extension);
        }

        #endregion

        #region Propert(ies)

        public IList<SoftPhoneExtensionStatus> StatusFilters
        {
            set
            {
                // A null value becomes an empty list, which hides every row. The reload runs at
                // once and has no effect before Load has set the service.
                this.filterStatuses = value ?? new List<SoftPhoneExtensionStatus>();
                this.UpdateExtensionsStatus();
            }
        }

        #endregion

        #region Method(s)


        private void OnGetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
        {
            // Tooltips appear only over a data cell in the status column that holds a status row.
            // Any other spot leaves e.Info unset, so no tooltip is shown.
            GridHitInfo info = this.gvwStatuses.CalcHitInfo(e.ControlMousePosition);
            if (info.HitTest != GridHitTest.RowCell)
            {
                return;
            }

            if (info.Column != this.clmStatus)
            {
                return;
            }

            SoftPhoneExtensionStatusInfo extension = this.gvwStatuses.GetRow(info.RowHandle) as SoftPhoneExtensionStatusInfo;
            if (extension == null)
            {
                return;
            }

            // Each case passes its own identifying object, so the controller treats moving between
            // cells with different statuses as a change of object. Any other status value gets no
            // tooltip.
            switch (extension.Status)
            {
                case SoftPhoneExtensionStatus.OK:
                    e.Info = new ToolTipControlInfo("测试", LanguageService.GetString(LanguageItems.ExtensionStatusOKToolTip));
                    break;
                case SoftPhoneExtensionStatus.Busy:
                    e.Info = new ToolTipControlInfo("测试2", LanguageService.GetString(LanguageItems.ExtensionStatusBusyToolTip));
                    break;
                case SoftPhoneExtensionStatus.Unknown:
                    e.Info = new ToolTipControlInfo("测试3", LanguageService.GetString(LanguageItems.ExtensionStatusUnknownToolTip));
                    break;
                default:
                    break;
            }

            return;
        }

        private bool FilterForStatus(SoftPhoneExtensionStatusInfo statusInfo)
        {
            return this.filterStatuses.Contains(statusInfo.Status);
        }

        private void CtrlExtension_Load(object sender, EventArgs e)
        {
            // With no provider, as in the designer, the grid stays empty and no status events
            // arrive. The list is loaded before subscribing, so later changes reload it.
            if (ApplicationDependencyInjection.ServiceProvider != null)
            {
                this.SoftPhoneExtensionStatusService = ApplicationDependencyInjection.ServiceProvider.GetService<ISoftPhoneExtensionStatusService>();
                this.UpdateExtensionsStatus();
                this.SoftPhoneExtensionStatusService.SoftPhoneExtensionStatusChangedEvent += OnStatusChanged;
            }
        }

        private void OnCustomUnboundColumnData(object sender, CustomColumnDataEventArgs e)
        {
            // The status column is unbound, so the grid asks for its value row by row. The image
            // chosen here is what the picture editor draws.
            if (e.Column == this.clmStatus && e.IsGetData)
            {
                SoftPhoneExtensionStatusInfo info = e.Row as SoftPhoneExtensionStatusInfo;
                if (info == null)
                {
                    return;
                }
                switch (info.Status)
                {
                    case SoftPhoneExtensionStatus.OK:
                        e.Value = Resources.Connected;
                        break;
                    case SoftPhoneExtensionStatus.Unknown:
                        e.Value = Resources.Gray;
                        break;
                    case SoftPhoneExtensionStatus.Busy:
                        e.Value = Resources.Disconnected;
                        break;
                    default:
                        // Status values other than the three named ones fall back to a generic
                        // icon.
                        e.Value = ControlIconList.ImageList.Images[ControlIconList.MoveDown];
                        break;
                }
            }
        }

        private void UpdateExtensionsStatus()
        {
            if (this.SoftPhoneExtensionStatusService != null)
            {
                // The rows are sorted by Extension and then filtered. ToList snapshots the result
                // so the grid does not enumerate the query again. Example: with filter {OK} and
                // entries 102 OK, 101 Busy and 100 OK, the grid shows 100 and then 102.
                IEnumerable<SoftPhoneExtensionStatusInfo> allExtensionStatusInfos
                    = this.SoftPhoneExtensionStatusService.GetSoftPhoneExtensionStatusInfos()
                                                        .Values
                                                        .OrderBy(m => m.Extension)
                                                        .Where(FilterForStatus)
                                                        .ToList();
                this.softPhoneExtensionStatusInfoBindingSource.DataSource = allExtensionStatusInfos;
            }
        }

        private void OnStatusChanged(SoftPhoneExtensionStatusInfo statusInfo)
        {
            // The changed entry itself is ignored, because the whole filtered list is reloaded.
            if (this.EvaluateStatusChange == null)
            {
                this.EvaluateStatusChange = this.UpdateExtensionsStatus;
            }

            if (this.InvokeRequired)
            {
                // Invoke blocks the service's thread until the grid has been rebound.
                this.Invoke(this.EvaluateStatusChange);
            }
            else
            {
                this.UpdateExtensionsStatus();
            }
        }

        private void OnLanguageChanged(object sender, string e)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke returns at once; the captions update later on the UI thread.
                this.BeginInvoke(new Action(this.InitializeLanguage));
            }
            else
            {
                this.InitializeLanguage();
            }
        }

        private void InitializeLanguage()
        {
            this.clmAvailable.Caption = LanguageService.GetString(LanguageItems.Extension);
            this.clmName.Caption = LanguageService.GetString(LanguageItems.ExtensionNumber);
            this.clmStatus.Caption = LanguageService.GetString(LanguageItems.Status);
        }

        #endregion
    }
}
