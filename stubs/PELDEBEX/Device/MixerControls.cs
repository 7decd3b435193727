// Stand-in for the older sound mixer controls (PELDEBEX.Library.MixerControls): a volume slider
// bound to a named sound device and a level meter. There is no sound device here.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Controls;

namespace PELDEBEX.Library.MixerControls
{
    public enum MixerType { Recording, Playback }

    internal static class MixerLook
    {
        /// <summary>Puts the appearance's colour and font on the control where its options say so.</summary>
        internal static void ApplyAppearance(Control control, AppearanceObject appearance)
        {
            if (appearance.Options.UseBackColor) control.BackColor = appearance.BackColor;
            if (appearance.Options.UseFont && appearance.Font != null) control.Font = appearance.Font;
        }
    }

    /// <summary>A vertical volume slider for one sound device; disabled while it has no device.</summary>
    public class ctrlInputVolume : UserControl
    {
        private readonly TrackBar m_trackBar = new TrackBar
        {
            Orientation = Orientation.Vertical, Minimum = 0, Maximum = 100, TickFrequency = 10, Dock = DockStyle.Fill
        };

        public ctrlInputVolume()
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            Controls.Add(m_trackBar);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public string DeviceName { get; private set; }
        public MixerType MixerType { get; private set; }

        public void initMixer(string deviceName, MixerType type)
        {
            DeviceName = deviceName;
            MixerType = type;
            Enabled = !string.IsNullOrEmpty(deviceName);
        }

        protected override void OnCreateControl()
        {
            MixerLook.ApplyAppearance(this, Appearance);
            base.OnCreateControl();
        }
    }

    /// <summary>A vertical level meter: a bar from the bottom, proportional to Level between Minimum and Maximum.</summary>
    public class ctrlVolumeMeter : Control
    {
        private int m_level, m_minimum, m_maximum = 100;

        public ctrlVolumeMeter()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public AppearanceObject Appearance { get; } = new AppearanceObject();
        public Color MeterBackColor { get; set; } = SystemColors.Window;
        public Color MeterStartColor { get; set; } = Color.Lime;
        public Color MeterEndColor { get; set; } = Color.Yellow;
        public BorderStyles MeterBorderStyle { get; set; }

        public int Minimum { get => m_minimum; set { m_minimum = value; Redraw(); } }
        public int Maximum { get => m_maximum; set { m_maximum = value; Redraw(); } }

        /// <summary>Set from any thread (the dialer's level timer); the meter repaints on its own thread.</summary>
        public int Level { get => m_level; set { m_level = value; Redraw(); } }

        private void Redraw()
        {
            if (InvokeRequired) { if (IsHandleCreated) BeginInvoke((MethodInvoker)Invalidate); }
            else Invalidate();
        }

        protected override void OnCreateControl()
        {
            MixerLook.ApplyAppearance(this, Appearance);
            base.OnCreateControl();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            var area = ClientRectangle;
            using (var back = new SolidBrush(MeterBackColor)) e.Graphics.FillRectangle(back, area);
            int range = Maximum - Minimum;
            int height = range <= 0 ? 0 : area.Height * (Math.Min(Math.Max(Level, Minimum), Maximum) - Minimum) / range;
            if (Enabled && height > 0 && area.Width > 0)
            {
                // Start colour at the bottom, end colour at the top of the full scale.
                using (var bar = new LinearGradientBrush(area, MeterEndColor, MeterStartColor, LinearGradientMode.Vertical))
                    e.Graphics.FillRectangle(bar, area.Left, area.Bottom - height, area.Width, height);
            }
            if (MeterBorderStyle != BorderStyles.NoBorder)
                ControlPaint.DrawBorder(e.Graphics, area, SystemColors.ControlDark, ButtonBorderStyle.Solid);
            base.OnPaint(e);
        }
    }
}
