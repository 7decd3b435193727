// Stand-in for DevExpress.XtraBars (and the imported-only DevExpress.XtraBars.Ribbon): the bar manager
// builds a WinForms MenuStrip from its bars when initialization ends; items are ToolStripMenuItems.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.XtraBars
{
    public enum BarCanDockStyle { Top }
    public enum BarDockStyle { None, Top }

    public class ItemClickEventArgs : EventArgs
    {
        public ItemClickEventArgs(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public delegate void ItemClickEventHandler(object sender, ItemClickEventArgs e);

    public class LinkPersistInfo
    {
        public LinkPersistInfo(BarItem item) { Item = item; }
        public BarItem Item { get; }
    }

    public class BarItem : Component
    {
        internal readonly ToolStripMenuItem MenuItem = new ToolStripMenuItem();

        public string Caption { get => MenuItem.Text; set => MenuItem.Text = value; }
        public int Id { get; set; }
        public string Name { get => MenuItem.Name; set => MenuItem.Name = value; }

        internal virtual void Build() { }
    }

    public class BarSubItem : BarItem
    {
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();

        internal override void Build()
        {
            MenuItem.DropDownItems.Clear();
            foreach (LinkPersistInfo link in LinksPersistInfo)
            {
                link.Item.Build();
                MenuItem.DropDownItems.Add(link.Item.MenuItem);
            }
        }
    }

    /// <summary>A menu item that toggles its check mark on click and raises CheckedChanged.</summary>
    public class BarCheckItem : BarItem
    {
        public BarCheckItem()
        {
            MenuItem.CheckOnClick = true;
            MenuItem.CheckedChanged += (s, e) => CheckedChanged?.Invoke(this, new ItemClickEventArgs(this));
        }

        public bool Checked { get => MenuItem.Checked; set => MenuItem.Checked = value; }
        public event ItemClickEventHandler CheckedChanged;
    }

    public class BarOptions
    {
        public bool AllowQuickCustomization { get; set; } = true;
        public bool UseWholeRow { get; set; }
    }

    public class Bar
    {
        public string BarName { get; set; }
        public BarCanDockStyle CanDockStyle { get; set; }
        /// <summary>
        /// DockRow and DockCol are only stored, and strips go on in list order, unlike DevExpress,
        /// which places bars by them.
        /// </summary>
        public int DockCol { get; set; }
        public int DockRow { get; set; }
        public BarDockStyle DockStyle { get; set; }
        public List<LinkPersistInfo> LinksPersistInfo { get; } = new List<LinkPersistInfo>();
        public BarOptions OptionsBar { get; } = new BarOptions();
        public string Text { get; set; }
    }

    /// <summary>The strip along a form edge that holds the bars docked there.</summary>
    public class BarDockControl : Control
    {
        public BarManager Manager { get; set; }
    }

    public class BarManager : Component, ISupportInitialize
    {
        public BarManager() { }
        public BarManager(IContainer container) { container?.Add(this); }

        public List<Bar> Bars { get; } = new List<Bar>();
        public List<BarDockControl> DockControls { get; } = new List<BarDockControl>();
        public List<BarItem> Items { get; } = new List<BarItem>();
        public Control Form { get; set; }
        public Bar MainMenu { get; set; }
        public int MaxItemId { get; set; }

        public void BeginInit() { }

        /// <summary>Puts each bar as a MenuStrip into the dock control on its edge, or else onto the form.</summary>
        public void EndInit()
        {
            // Strips are built only when EndInit runs, so bars, items or links added afterwards
            // never appear, whereas a DevExpress BarManager shows such changes at once.
            foreach (Bar bar in Bars)
            {
                var strip = new MenuStrip { Text = bar.Text, Dock = DockStyle.Fill };
                foreach (LinkPersistInfo link in bar.LinksPersistInfo)
                {
                    link.Item.Build();
                    strip.Items.Add(link.Item.MenuItem);
                }
                BarDockControl dock = bar.DockStyle == BarDockStyle.Top ? DockControls.Find(d => d.Dock == DockStyle.Top) : null;
                if (dock != null)
                {
                    dock.Controls.Add(strip);
                }
                else if (Form != null)
                {
                    strip.Dock = DockStyle.Top;
                    Form.Controls.Add(strip);
                }
                if (bar == MainMenu && Form is Form form) form.MainMenuStrip = strip;
            }
        }
    }
}

namespace DevExpress.XtraBars.Ribbon
{
    // Only imported by the files; a namespace needs a type to exist.
    internal static class NamespaceMarker { }
}
