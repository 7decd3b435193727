// Stand-in for DevExpress.Utils, DevExpress.Utils.Menu, DevExpress.LookAndFeel, DevExpress.Data and
// DevExpress.Data.Utils: appearance value holders, the tooltip controller (shown with a WinForms ToolTip)
// and the enums the dialer sets.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum HorzAlignment { Default, Center }
    public enum VertAlignment { Default, Center }
    public enum DefaultBoolean { True, False, Default }

    public class AppearanceOptions
    {
        /// <summary>
        /// The Use flags are plain stored values here: setting BackColor, ForeColor or Font does
        /// not turn on its flag, and ApplyTo never reads them, whereas in DevExpress setting a
        /// value turns its flag on and a value whose flag is off is not used.
        /// </summary>
        public bool UseBackColor { get; set; }
        public bool UseForeColor { get; set; }
        public bool UseFont { get; set; }
        public bool UseTextOptions { get; set; }
    }

    public class TextOptions
    {
        private readonly AppearanceObject owner;
        private HorzAlignment hAlignment;
        internal TextOptions(AppearanceObject owner) { this.owner = owner; }
        public HorzAlignment HAlignment { get => hAlignment; set { hAlignment = value; owner.OnChanged(); } }
        public VertAlignment VAlignment { get; set; }
    }

    /// <summary>Holds appearance values; the owning control applies them when they change.</summary>
    public class AppearanceObject
    {
        private readonly Action<AppearanceObject> changed;
        private Color backColor, foreColor;
        private Font font;

        public AppearanceObject() : this(null) { }
        internal AppearanceObject(Action<AppearanceObject> changed)
        {
            this.changed = changed;
            Options = new AppearanceOptions();
            TextOptions = new TextOptions(this);
        }

        public Color BackColor { get => backColor; set { backColor = value; OnChanged(); } }
        public Color ForeColor { get => foreColor; set { foreColor = value; OnChanged(); } }
        public Font Font { get => font; set { font = value; OnChanged(); } }
        public AppearanceOptions Options { get; }
        public TextOptions TextOptions { get; }

        internal void OnChanged() => changed?.Invoke(this);

        /// <summary>Puts the set font and colours on a control.</summary>
        internal void ApplyTo(Control control, bool applyBackColor)
        {
            if (Font != null) control.Font = Font;
            if (!ForeColor.IsEmpty) control.ForeColor = ForeColor;
            if (applyBackColor && !BackColor.IsEmpty) control.BackColor = BackColor;
        }
    }

    public class ToolTipControlInfo
    {
        public ToolTipControlInfo(object @object, string text) { Object = @object; Text = text; }
        public object Object { get; }
        public string Text { get; }
    }

    public class ToolTipControllerGetActiveObjectInfoEventArgs : EventArgs
    {
        public ToolTipControllerGetActiveObjectInfoEventArgs(Control selectedControl, Point controlMousePosition)
        {
            SelectedControl = selectedControl;
            ControlMousePosition = controlMousePosition;
        }
        public Control SelectedControl { get; }
        public Point ControlMousePosition { get; }
        public ToolTipControlInfo Info { get; set; }
    }

    public delegate void ToolTipControllerGetActiveObjectInfoEventHandler(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e);

    /// <summary>Shows tooltips through a WinForms ToolTip; for attached controls it asks GetActiveObjectInfo as the mouse moves.</summary>
    public class ToolTipController : Component
    {
        private readonly ToolTip toolTip = new ToolTip();
        private string shownText;

        public ToolTipController() { }
        public ToolTipController(IContainer container) { container?.Add(this); }

        public event ToolTipControllerGetActiveObjectInfoEventHandler GetActiveObjectInfo;

        public void SetToolTip(Control control, string text) => toolTip.SetToolTip(control, text);

        internal void Attach(Control control)
        {
            control.MouseMove += (s, e) => ShowActiveObjectInfo(control, e.Location);
            control.MouseLeave += (s, e) => { shownText = null; toolTip.Hide(control); };
        }

        private void ShowActiveObjectInfo(Control control, Point position)
        {
            if (GetActiveObjectInfo == null) return;
            var args = new ToolTipControllerGetActiveObjectInfoEventArgs(control, position);
            GetActiveObjectInfo(this, args);
            string text = args.Info?.Text;
            if (text == shownText) return;
            shownText = text;
            if (string.IsNullOrEmpty(text)) toolTip.Hide(control);
            else toolTip.Show(text, control, position.X + 12, position.Y + 20);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing) toolTip.Dispose();
            base.Dispose(disposing);
        }
    }
}

namespace DevExpress.Utils.Menu
{
    // Only imported by the files; a namespace needs a type to exist.
    internal static class NamespaceMarker { }
}

namespace DevExpress.LookAndFeel
{
    /// <summary>The type behind the controls' LookAndFeel property.</summary>
    public class UserLookAndFeel
    {
        /// <summary>
        /// Only stored here and never affects drawing; in DevExpress, true makes the control follow
        /// the application's default skin and style.
        /// </summary>
        public bool UseDefaultLookAndFeel { get; set; } = true;
    }
}

namespace DevExpress.Data
{
    public enum UnboundColumnType { Bound, Object }
}

namespace DevExpress.Data.Utils
{
    // Only imported by the files; a namespace needs a type to exist.
    internal static class NamespaceMarker { }
}
