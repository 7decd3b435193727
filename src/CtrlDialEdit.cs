/*
 * A DevExpress text box that turns letters typed into it into the digits that share their key on a
 * phone keypad, so a number spelled with letters is entered as digits. Other keys take the normal
 * path, and the control disposes the Container it creates when built.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// CtrlDialEdit
    /// </summary>
    public class CtrlDialEdit : TextEdit
    {
        private Container _components;

        /// <summary>
        /// CtrlDialEdit
        /// </summary>
        public CtrlDialEdit()
        {
            InitializeComponent();
        }

        /// <summary>
        /// OnKeyPress
        /// </summary>
        /// <param name="e">e</param>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            var c = e.KeyChar;
            if (char.IsLetter(c))
            {
                // Each range matches one keypad key; for example 'k' lies in J–L and becomes '5',
                // while P–S and W–Z hold four letters each for keys 7 and 9.
                if (c is (>= 'A' and <= 'C') or (>= 'a' and <= 'c'))
                {
                    c = '2';
                }
                else if (c is (>= 'D' and <= 'F') or (>= 'd' and <= 'f'))
                {
                    c = '3';
                }
                else if (c is (>= 'G' and <= 'I') or (>= 'g' and <= 'i'))
                {
                    c = '4';
                }
                else if (c is (>= 'J' and <= 'L') or (>= 'j' and <= 'l'))
                {
                    c = '5';
                }
                else if (c is (>= 'M' and <= 'O') or (>= 'm' and <= 'o'))
                {
                    c = '6';
                }
                else if (c is (>= 'P' and <= 'S') or (>= 'p' and <= 's'))
                {
                    c = '7';
                }
                else if (c is (>= 'T' and <= 'V') or (>= 't' and <= 'v'))
                {
                    c = '8';
                }
                else if (c is (>= 'W' and <= 'Z') or (>= 'w' and <= 'z'))
                {
                    c = '9';
                }
                else
                {
                    // Letters outside plain A–Z, such as 'é', leave here without reaching the base
                    // handler and without being marked handled.
                    return;
                }

                // The digit is sent as a key press so it is typed into the box in place of the
                // letter; base listeners see it there, rather than the letter typed.
                SendKey(null, new KeyPressEventArgs(c));
                // Marking the original press handled stops the letter itself from being inserted
                // next to its digit.
                e.Handled = true;
            }
            else
            {
                // Digits, symbols and control keys such as backspace reach the base handler
                // unchanged.
                base.OnKeyPress(e);
            }
        }

        protected override void Dispose(bool disposing)
        {
            // Owned components are released only on an explicit dispose, not from finalization.
            if (disposing && _components != null)
            {
                _components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            _components = new Container();
        }
    }
}
