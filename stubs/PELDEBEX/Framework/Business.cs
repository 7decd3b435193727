// Stand-in for the host framework's business items (PELDEBEX.Client.Framework.Business): the list item
// of a CRM record, and the taskbar alert popup base class.
using System;
using System.Drawing;
using System.Windows.Forms;
using PELDEBEX.Client.Icon;
using CrmEntity = PELDEBEX.ServerCluster.Object.Entity;
using CrmEntityType = PELDEBEX.ServerCluster.Object.EntityType;

namespace PELDEBEX.Client.Framework.Business
{
    public interface IEntityItem
    {
        CrmEntityType EntityType { get; }
        CrmEntity Entity { get; }
    }

    internal sealed class EntityItem : IEntityItem
    {
        public EntityItem(CrmEntity entity) { Entity = entity; }
        public CrmEntity Entity { get; }
        public CrmEntityType EntityType => Entity.EntityType;
        public override string ToString() => Entity.Name;
    }

    /// <summary>
    /// A small popup over the bottom-right of the given form showing caption, text and image, shown on
    /// that form's thread; clicking it calls Open() and closes it.
    /// </summary>
    public abstract class Alerter<T>
    {
        protected T m_args;
        protected string m_text;
        protected string m_caption;
        protected ImageList m_imageList = Control32IconList.ImageList;
        private readonly Form m_form;

        /// <summary>The popup shown last (for tests).</summary>
        public static Form LastPopup { get; private set; }

        protected Alerter(Form form, T args, string caption, string text)
        {
            m_form = form;
            m_args = args;
            m_caption = caption;
            m_text = text;
        }

        protected abstract void Open();
        protected virtual string Text => m_text;
        protected virtual string Caption => m_caption;
        protected virtual System.Drawing.Image Image => null;

        public void Show()
        {
            if (m_form != null && m_form.InvokeRequired)
                m_form.BeginInvoke(new Action(ShowPopup));
            else
                ShowPopup();
        }

        private void ShowPopup()
        {
            var popup = new Form
            {
                FormBorderStyle = FormBorderStyle.None,
                StartPosition = FormStartPosition.Manual,
                ShowInTaskbar = false,
                TopMost = true,
                BackColor = SystemColors.Info,
                Size = new Size(320, 90),
                Text = Caption,
            };
            var picture = new PictureBox { Image = Image, Location = new Point(10, 10), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.Zoom };
            var caption = new System.Windows.Forms.Label { Text = Caption, Location = new Point(52, 8), Size = new Size(260, 20), Font = new Font(popup.Font, FontStyle.Bold) };
            var text = new System.Windows.Forms.Label { Text = Text, Location = new Point(52, 30), Size = new Size(260, 54) };
            popup.Controls.AddRange(new Control[] { picture, caption, text });

            EventHandler click = (s, e) =>
            {
                try { Open(); }
                finally { popup.Close(); }
            };
            popup.Click += click;
            foreach (Control c in popup.Controls) c.Click += click;

            var area = m_form != null && m_form.Visible ? m_form.RectangleToScreen(m_form.ClientRectangle) : Screen.PrimaryScreen.WorkingArea;
            popup.Location = new Point(area.Right - popup.Width - 8, area.Bottom - popup.Height - 8);
            LastPopup = popup;
            popup.Show();
        }
    }
}
