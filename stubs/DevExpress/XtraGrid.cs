// Stand-in for DevExpress.XtraGrid (GridControl, GridView, GridColumn, hit info): the grid control is a
// WinForms DataGridView whose columns come from the main view; bound cells read the row object's
// property named by FieldName, unbound cells are asked from GridView.CustomUnboundColumnData.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DevExpress.Data;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Views.Base;
using DevExpress.XtraGrid.Views.Grid;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace DevExpress.XtraGrid
{
    public enum ColumnSortMode { Default, Value }

    public class GridControl : DataGridView, ISupportInitialize
    {
        private ToolTipController toolTipController;

        public GridControl()
        {
            AutoGenerateColumns = false;
            ShowCellToolTips = false;
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            MultiSelect = false;
            AllowUserToResizeRows = false;
            AllowUserToDeleteRows = false;
            AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            BorderStyle = BorderStyle.None;
        }

        public BaseView MainView { get; set; }
        public List<RepositoryItem> RepositoryItems { get; } = new List<RepositoryItem>();
        public List<BaseView> ViewCollection { get; } = new List<BaseView>();

        public ToolTipController ToolTipController
        {
            get => toolTipController;
            set { toolTipController = value; value?.Attach(this); }
        }

        void ISupportInitialize.BeginInit() { }
        /// <summary>
        /// Columns and grid options go onto the DataGridView only when EndInit runs, and only
        /// Caption follows later changes; later changes to a column's Visible, Width or order, or
        /// to the view's options, are not shown, unlike DevExpress, which updates the grid at once.
        /// </summary>
        void ISupportInitialize.EndInit() => (MainView as GridView)?.Apply();

        protected override void OnCellFormatting(DataGridViewCellFormattingEventArgs e)
        {
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && Columns[e.ColumnIndex].Tag is GridColumn column && MainView is GridView view)
            {
                object value = view.GetRowCellValue(e.RowIndex, column);
                e.Value = Columns[e.ColumnIndex] is DataGridViewImageColumn ? value : Convert.ToString(value);
                e.FormattingApplied = true;
            }
            base.OnCellFormatting(e);
        }
    }
}

namespace DevExpress.XtraGrid.Columns
{
    public class OptionsColumn
    {
        public bool ReadOnly { get; set; }
        public bool FixedWidth { get; set; }
    }

    public class GridColumn
    {
        private string caption;
        internal DataGridViewColumn Shown;

        public string Caption { get => caption; set { caption = value; if (Shown != null) Shown.HeaderText = value; } }
        public int MaxWidth { get; set; }
        public int MinWidth { get; set; }
        public string Name { get; set; }
        public bool Visible { get; set; }
        public int VisibleIndex { get; set; } = -1;
        public int Width { get; set; } = 75;
        public string FieldName { get; set; }
        public OptionsColumn OptionsColumn { get; } = new OptionsColumn();
        public RepositoryItem ColumnEdit { get; set; }
        public ColumnSortMode SortMode { get; set; }
        public UnboundColumnType UnboundType { get; set; }

        internal DataGridViewColumn CreateShown()
        {
            DataGridViewColumn c;
            // Only a picture editor changes the cell; any other ColumnEdit gives a plain text
            // column, whereas DevExpress uses the assigned editor for the column's cells.
            if (ColumnEdit is RepositoryItemPictureEdit picture)
            {
                // Squeeze maps to Zoom, which also enlarges images smaller than the cell, whereas
                // DevExpress Squeeze shows such images at their own size and shrinks only larger
                // ones.
                c = new DataGridViewImageColumn
                {
                    ImageLayout = picture.SizeMode == XtraEditors.Controls.PictureSizeMode.Squeeze ? DataGridViewImageCellLayout.Zoom : DataGridViewImageCellLayout.Normal,
                };
                c.DefaultCellStyle.NullValue = null;
            }
            else
            {
                c = new DataGridViewTextBoxColumn();
            }
            c.Name = Name;
            c.HeaderText = Caption;
            c.Width = Width;
            c.MinimumWidth = Math.Max(2, MinWidth);
            c.ReadOnly = OptionsColumn.ReadOnly;
            // Columns cannot be sorted by clicking the header here, while a DevExpress column
            // sorts on a header click by default.
            c.SortMode = DataGridViewColumnSortMode.NotSortable;
            c.AutoSizeMode = OptionsColumn.FixedWidth || (MaxWidth > 0 && MaxWidth == MinWidth) ? DataGridViewAutoSizeColumnMode.None : DataGridViewAutoSizeColumnMode.Fill;
            c.Resizable = OptionsColumn.FixedWidth ? DataGridViewTriState.False : DataGridViewTriState.True;
            c.Tag = this;
            Shown = c;
            return c;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Base
{
    public class BaseView : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    public class CustomColumnDataEventArgs : EventArgs
    {
        public CustomColumnDataEventArgs(GridColumn column, int listSourceRowIndex, object row, bool isGetData)
        {
            Column = column;
            ListSourceRowIndex = listSourceRowIndex;
            Row = row;
            IsGetData = isGetData;
        }
        public GridColumn Column { get; }
        public int ListSourceRowIndex { get; }
        public object Row { get; }
        public bool IsGetData { get; }
        public object Value { get; set; }
    }

    public delegate void CustomColumnDataEventHandler(object sender, CustomColumnDataEventArgs e);
}

namespace DevExpress.XtraGrid.Views.Grid
{
    public class GridViewAppearances
    {
        public AppearanceObject Empty { get; } = new AppearanceObject();
        public AppearanceObject EvenRow { get; } = new AppearanceObject();
        public AppearanceObject FocusedRow { get; } = new AppearanceObject();
        public AppearanceObject HideSelectionRow { get; } = new AppearanceObject();
        public AppearanceObject HorzLine { get; } = new AppearanceObject();
        public AppearanceObject OddRow { get; } = new AppearanceObject();
        public AppearanceObject SelectedRow { get; } = new AppearanceObject();
    }

    public class GridOptionsBehavior
    {
        public DefaultBoolean AllowAddRows { get; set; } = DefaultBoolean.Default;
        public bool Editable { get; set; } = true;
        public bool ReadOnly { get; set; }
    }

    public class GridOptionsCustomization
    {
        public bool AllowFilter { get; set; } = true;
        public bool AllowGroup { get; set; } = true;
        public bool AllowQuickHideColumns { get; set; } = true;
    }

    public class GridOptionsDetail
    {
        public bool AllowZoomDetail { get; set; } = true;
        public bool EnableMasterViewMode { get; set; } = true;
        public bool ShowDetailTabs { get; set; } = true;
        public bool SmartDetailExpand { get; set; } = true;
    }

    public class GridOptionsFilter
    {
        public bool AllowColumnMRUFilterList { get; set; } = true;
        public bool AllowFilterEditor { get; set; } = true;
        public bool AllowFilterIncrementalSearch { get; set; } = true;
        public bool AllowMRUFilterList { get; set; } = true;
        public bool AllowMultiSelectInCheckedFilterPopup { get; set; } = true;
    }

    public class GridOptionsFind { public bool AllowFindPanel { get; set; } = true; }
    public class GridOptionsLayout { public bool StoreDataSettings { get; set; } = true; }

    public class GridOptionsMenu
    {
        public bool EnableColumnMenu { get; set; } = true;
        public bool EnableFooterMenu { get; set; } = true;
        public bool EnableGroupPanelMenu { get; set; } = true;
    }

    public class GridOptionsSelection
    {
        public bool EnableAppearanceFocusedCell { get; set; } = true;
        public DefaultBoolean ShowCheckBoxSelectorInColumnHeader { get; set; } = DefaultBoolean.Default;
        public bool UseIndicatorForSelection { get; set; } = true;
    }

    public class GridOptionsView
    {
        public bool EnableAppearanceEvenRow { get; set; }
        public bool EnableAppearanceOddRow { get; set; }
        public bool ShowDetailButtons { get; set; } = true;
        public bool ShowGroupExpandCollapseButtons { get; set; } = true;
        public bool ShowGroupPanel { get; set; } = true;
        public bool ShowIndicator { get; set; } = true;
        public DefaultBoolean ShowVerticalLines { get; set; } = DefaultBoolean.Default;
    }

    public class GridView : BaseView
    {
        public GridViewAppearances Appearance { get; } = new GridViewAppearances();
        public List<GridColumn> Columns { get; } = new List<GridColumn>();
        public GridControl GridControl { get; set; }
        public GridOptionsBehavior OptionsBehavior { get; } = new GridOptionsBehavior();
        public GridOptionsCustomization OptionsCustomization { get; } = new GridOptionsCustomization();
        public GridOptionsDetail OptionsDetail { get; } = new GridOptionsDetail();
        public GridOptionsFilter OptionsFilter { get; } = new GridOptionsFilter();
        public GridOptionsFind OptionsFind { get; } = new GridOptionsFind();
        public GridOptionsLayout OptionsLayout { get; } = new GridOptionsLayout();
        public GridOptionsMenu OptionsMenu { get; } = new GridOptionsMenu();
        public GridOptionsSelection OptionsSelection { get; } = new GridOptionsSelection();
        public GridOptionsView OptionsView { get; } = new GridOptionsView();

        public event CustomColumnDataEventHandler CustomUnboundColumnData;

        /// <summary>The row object behind a grid row (row handle = row index), or null.</summary>
        public object GetRow(int rowHandle)
        {
            if (GridControl == null || rowHandle < 0 || rowHandle >= GridControl.Rows.Count) return null;
            return GridControl.Rows[rowHandle].DataBoundItem;
        }

        internal object GetRowCellValue(int rowHandle, GridColumn column)
        {
            object row = GetRow(rowHandle);
            if (column.UnboundType != UnboundColumnType.Bound)
            {
                var e = new CustomColumnDataEventArgs(column, rowHandle, row, true);
                CustomUnboundColumnData?.Invoke(this, e);
                return e.Value;
            }
            if (row == null || string.IsNullOrEmpty(column.FieldName)) return null;
            return TypeDescriptor.GetProperties(row)[column.FieldName]?.GetValue(row);
        }

        public GridHitInfo CalcHitInfo(Point pt)
        {
            var info = new GridHitInfo();
            if (GridControl == null) return info;
            DataGridView.HitTestInfo hit = GridControl.HitTest(pt.X, pt.Y);
            info.RowHandle = hit.RowIndex;
            if (hit.ColumnIndex >= 0) info.Column = GridControl.Columns[hit.ColumnIndex].Tag as GridColumn;
            // Row headers, blank space and all other areas give None here, whereas DevExpress
            // tells many more areas apart.
            if (hit.Type == DataGridViewHitTestType.Cell) info.HitTest = GridHitTest.RowCell;
            else if (hit.Type == DataGridViewHitTestType.ColumnHeader) info.HitTest = GridHitTest.Column;
            return info;
        }

        /// <summary>Puts the visible columns, options and row colours on the grid control.</summary>
        internal void Apply()
        {
            GridControl grid = GridControl;
            if (grid == null) return;
            grid.Columns.Clear();
            // A column shows only when Visible is true and VisibleIndex is not negative; the two
            // are independent here, so a column made Visible with index -1 stays hidden, whereas
            // in DevExpress setting Visible gives the column an index.
            foreach (GridColumn column in Columns.Where(c => c.Visible && c.VisibleIndex >= 0).OrderBy(c => c.VisibleIndex))
                grid.Columns.Add(column.CreateShown());
            grid.ReadOnly = !OptionsBehavior.Editable || OptionsBehavior.ReadOnly;
            grid.AllowUserToAddRows = OptionsBehavior.AllowAddRows == DefaultBoolean.True;
            grid.RowHeadersVisible = OptionsView.ShowIndicator;
            grid.CellBorderStyle = OptionsView.ShowVerticalLines == DefaultBoolean.False ? DataGridViewCellBorderStyle.SingleHorizontal : DataGridViewCellBorderStyle.Single;
            if (!Appearance.Empty.BackColor.IsEmpty) grid.BackgroundColor = Appearance.Empty.BackColor;
            if (!Appearance.HorzLine.BackColor.IsEmpty) grid.GridColor = Appearance.HorzLine.BackColor;
            if (OptionsView.EnableAppearanceEvenRow) grid.RowsDefaultCellStyle.BackColor = Appearance.EvenRow.BackColor;
            if (OptionsView.EnableAppearanceOddRow) grid.AlternatingRowsDefaultCellStyle.BackColor = Appearance.OddRow.BackColor;
            grid.DefaultCellStyle.SelectionBackColor = Appearance.FocusedRow.BackColor;
            grid.DefaultCellStyle.SelectionForeColor = Appearance.FocusedRow.ForeColor;
        }
    }
}

namespace DevExpress.XtraGrid.Views.Grid.ViewInfo
{
    public enum GridHitTest { None, RowCell, Column }

    public class GridHitInfo
    {
        public GridHitTest HitTest { get; internal set; }
        public GridColumn Column { get; internal set; }
        public int RowHandle { get; internal set; } = -1;
    }
}
