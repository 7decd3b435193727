// Stand-in for the host's form library (PELDEBEX.Library.FormLibrary): its message box.
using System.Windows.Forms;

namespace PELDEBEX.Library.FormLibrary
{
    public static class PELDEBEXMessageBox
    {
        /// <summary>The text of the message box shown last (for tests; the box itself is modal).</summary>
        public static string LastMessage;

        public static DialogResult Show(string text) => MessageBox.Show(LastMessage = text);
        public static DialogResult Show(string text, string caption) => MessageBox.Show(LastMessage = text, caption);
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            MessageBox.Show(LastMessage = text, caption, buttons, icon);
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon) =>
            MessageBox.Show(owner, LastMessage = text, caption, buttons, icon);
    }
}
