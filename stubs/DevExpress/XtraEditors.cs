// Stand-in for DevExpress.XtraEditors (with .Controls and .Repository): each control derives from the
// WinForms control doing the same work.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.LookAndFeel;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles { Default, NoBorder, Simple, Flat, HotFlat, UltraFlat }
    public enum PictureSizeMode { Clip, Squeeze }
}

namespace DevExpress.XtraEditors.Repository
{
    public class RepositoryItem : Component, ISupportInitialize
    {
        public string Name { get; set; }
        public void BeginInit() { }
        public void EndInit() { }
    }

    /// <summary>The Properties of a TextEdit: its appearances go onto the owning box.</summary>
    public class RepositoryItemTextEdit : RepositoryItem
    {
        private readonly TextEdit owner;
        private bool autoHeight = true;

        public RepositoryItemTextEdit() : this(null) { }
        internal RepositoryItemTextEdit(TextEdit owner)
        {
            this.owner = owner;
            Appearance = new AppearanceObject(Apply);
            // AppearanceDisabled and AppearanceFocused are only held and never applied, whereas
            // DevExpress uses them while the editor is disabled or focused.
            AppearanceDisabled = new AppearanceObject();
            AppearanceFocused = new AppearanceObject();
        }

        public AppearanceObject Appearance { get; }
        public AppearanceObject AppearanceDisabled { get; }
        public AppearanceObject AppearanceFocused { get; }
        public bool AutoHeight { get => autoHeight; set { autoHeight = value; if (owner != null) owner.AutoSize = value; } }

        private void Apply(AppearanceObject appearance)
        {
            if (owner == null) return;
            appearance.ApplyTo(owner, false);
            owner.TextAlign = appearance.TextOptions.HAlignment == HorzAlignment.Center ? HorizontalAlignment.Center : HorizontalAlignment.Left;
        }
    }

    public class RepositoryItemPictureEdit : RepositoryItem
    {
        public PictureSizeMode SizeMode { get; set; }
        public double ZoomAccelerationFactor { get; set; }
    }
}

namespace DevExpress.XtraEditors
{
    public enum ImageLocation { Default, MiddleLeft, MiddleCenter, BottomCenter }

    public class XtraForm : Form
    {
        public XtraForm() { Appearance = new AppearanceObject(a => a.ApplyTo(this, false)); }
        public AppearanceObject Appearance { get; }
    }

    public class XtraUserControl : UserControl
    {
        public XtraUserControl() { Appearance = new AppearanceObject(a => a.ApplyTo(this, true)); }
        public AppearanceObject Appearance { get; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();
    }

    public class PanelControl : Panel, ISupportInitialize
    {
        private BorderStyles borderStyle;

        public PanelControl()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Appearance = new AppearanceObject(a => a.ApplyTo(this, true));
            BorderStyle = BorderStyles.Default;
        }

        public AppearanceObject Appearance { get; }
        public UserLookAndFeel LookAndFeel { get; } = new UserLookAndFeel();

        /// <summary>NoBorder draws no frame; every other style draws a single line.</summary>
        public new BorderStyles BorderStyle
        {
            get => borderStyle;
            set
            {
                borderStyle = value;
                base.BorderStyle = value == BorderStyles.NoBorder ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle;
            }
        }

        public void BeginInit() { }
        public void EndInit() { }
    }

    public class SimpleButton : Button
    {
        private ImageLocation imageLocation;
        private int imageIndex = -1;
        private string toolTip;
        private ToolTipController toolTipController;

        public SimpleButton() { Appearance = new AppearanceObject(a => a.ApplyTo(this, true)); }

        public AppearanceObject Appearance { get; }
        /// <summary>
        /// ButtonStyle is only stored and changes nothing that is drawn, unlike DevExpress, where
        /// it sets the button's border style.
        /// </summary>
        public BorderStyles ButtonStyle { get; set; }

        /// <summary>Keeps the index it was given, also when the image list holds fewer images.</summary>
        public new int ImageIndex { get => imageIndex; set { imageIndex = value; base.ImageIndex = value; } }

        public ImageLocation ImageLocation
        {
            get => imageLocation;
            set
            {
                imageLocation = value;
                switch (value)
                {
                    case ImageLocation.MiddleLeft: ImageAlign = ContentAlignment.MiddleLeft; TextImageRelation = TextImageRelation.ImageBeforeText; break;
                    case ImageLocation.BottomCenter: ImageAlign = ContentAlignment.BottomCenter; TextImageRelation = TextImageRelation.TextAboveImage; break;
                    default: ImageAlign = ContentAlignment.MiddleCenter; TextImageRelation = TextImageRelation.Overlay; break;
                }
            }
        }

        public string ToolTip { get => toolTip; set { toolTip = value; toolTipController?.SetToolTip(this, value); } }
        public ToolTipController ToolTipController
        {
            get => toolTipController;
            set { toolTipController = value; if (toolTip != null) value?.SetToolTip(this, toolTip); }
        }
    }

    /// <summary>A button that stays down: each click toggles Checked.</summary>
    public class CheckButton : SimpleButton
    {
        private bool isChecked;

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get => isChecked;
            set
            {
                if (isChecked == value) return;
                isChecked = value;
                FlatStyle = value ? FlatStyle.Flat : FlatStyle.Standard;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }
    }

    public class TextEdit : TextBox
    {
        public TextEdit() { Properties = new RepositoryItemTextEdit(this); }

        public RepositoryItemTextEdit Properties { get; }
        public ToolTipController ToolTipController { get; set; }

        /// <summary>
        /// EditValue is the text, so an object set here reads back as its string and null reads
        /// back as an empty string, whereas a DevExpress TextEdit returns the object it was given.
        /// </summary>
        public object EditValue { get => Text; set => Text = value?.ToString() ?? ""; }
        public event EventHandler EditValueChanged;

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            EditValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Types the key as a key press would: OnKeyPress sees it first, and unless it was handled the
        /// character replaces the selection at the caret.
        /// </summary>
        public virtual void SendKey(object message, KeyPressEventArgs e)
        {
            OnKeyPress(e);
            if (e.Handled || ReadOnly || char.IsControl(e.KeyChar)) return;
            SelectedText = e.KeyChar.ToString();
        }
    }

    public class ListBoxControl : ListBox, ISupportInitialize
    {
        public void BeginInit() { }
        public void EndInit() { }
    }
}
