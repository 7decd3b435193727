// Stand-in for DevExpress.XtraTab: a WinForms TabControl with pages and a SelectedPageChanged event.
using System;
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.Utils;

namespace DevExpress.XtraTab
{
    /// <summary>
    /// DevExpress's TabHeaderLocation also has Left and Right. This stub has only Top and Bottom,
    /// which HeaderLocation maps onto the WinForms tab alignment.
    /// </summary>
    public enum TabHeaderLocation { Top, Bottom }

    public class TabPageChangedEventArgs : EventArgs
    {
        public TabPageChangedEventArgs(XtraTabPage prevPage, XtraTabPage page) { PrevPage = prevPage; Page = page; }
        public XtraTabPage PrevPage { get; }
        public XtraTabPage Page { get; }
    }

    public delegate void TabPageChangedEventHandler(object sender, TabPageChangedEventArgs e);

    public class PageAppearance
    {
        internal PageAppearance(AppearanceObject pageClient) { PageClient = pageClient; }
        public AppearanceObject PageClient { get; }
        public AppearanceObject HeaderActive { get; } = new AppearanceObject();
    }

    public class XtraTabPage : TabPage
    {
        public XtraTabPage()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Appearance = new PageAppearance(new AppearanceObject(a => a.ApplyTo(this, true)));
        }

        public PageAppearance Appearance { get; }
    }

    public class XtraTabControl : TabControl, ISupportInitialize
    {
        private TabHeaderLocation headerLocation;
        private XtraTabPage selectedPage;

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public PageAppearance AppearancePage { get; } = new PageAppearance(new AppearanceObject());

        public TabHeaderLocation HeaderLocation
        {
            get => headerLocation;
            set { headerLocation = value; Alignment = value == TabHeaderLocation.Bottom ? TabAlignment.Bottom : TabAlignment.Top; }
        }

        public XtraTabPage SelectedTabPage
        {
            get => SelectedTab as XtraTabPage;
            set { if (value != null && TabPages.Contains(value)) SelectedTab = value; }
        }

        /// <summary>
        /// DevExpress's XtraTabControl also raises a SelectedPageChanging event before this one.
        /// This stub has no such event, so a page change cannot be cancelled.
        /// </summary>
        public event TabPageChangedEventHandler SelectedPageChanged;

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            XtraTabPage prev = selectedPage;
            selectedPage = SelectedTabPage;
            if (prev != selectedPage) SelectedPageChanged?.Invoke(this, new TabPageChangedEventArgs(prev, selectedPage));
        }

        public void BeginInit() { }
        public void EndInit() { selectedPage = SelectedTabPage; }
    }
}
