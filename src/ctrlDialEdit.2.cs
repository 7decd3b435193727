/*
 * A text editor for a phone dialer that turns typed letters into keypad digits and plays a
 * keypress tone. The constructor opens a playback device from the telephony settings and copies
 * three embedded wave resources into memory. OnKeyPress maps letters to digits, passes keys on,
 * then calls playSound. playSound picks one of the three tones by keypad column, and Dispose
 * closes the buffered tones.
 */
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

using DevExpress.XtraEditors;

using PELDEBEX.Library.DirectSound;
using PELDEBEX.Client.Config;

namespace PELDEBEX.Client.Phone.Dialer
{
	/// <summary>
	/// ctrlDialEdit
	/// </summary>
	public class ctrlDialEdit : DevExpress.XtraEditors.TextEdit
    {
        /// <summary>
        /// Created once in initControls and shared by every playSound call; playSound relies on it
        /// being set, so initControls must run first.
        /// </summary>
        AudioPlayback m_audioPlayback;

        /// <summary>
        /// The three tones are held as in-memory copies for the control's lifetime, one per keypad
        /// column: left, middle and right.
        /// </summary>
        MemoryStream m_streamWav1;
        MemoryStream m_streamWav2;
        MemoryStream m_streamWav3;

        private System.ComponentModel.Container components = null;

		/// <summary>
        /// ctrlDialEdit 的類別建構函式
		/// </summary>
        public ctrlDialEdit()
		{
			// This call is required by the Windows.Forms Designer.
            InitializeComponent();
            initControls();
        }

        /// <summary>
        /// 初始化播放裝置並載入按鍵音效。
        /// </summary>
        private void initControls()
        {
            // Initial audio playback device
            m_audioPlayback = new AudioPlayback(PELDEBEX.Client.Config.Telephony.PlaybackDevice);
            // Each resource is read into a byte array and its stream closed at once, so only the
            // memory copy is kept.
            Stream streamWav1 = Assembly.GetExecutingAssembly().GetManifestResourceStream("PELDEBEX.Client.Phone.Dialer.Sounds.1.wav");
            byte[] bytes = new byte[streamWav1.Length];
            streamWav1.Read(bytes, 0, bytes.Length);
            streamWav1.Close();
            m_streamWav1 = new MemoryStream(bytes);

            Stream streamWav2 = Assembly.GetExecutingAssembly().GetManifestResourceStream("PELDEBEX.Client.Phone.Dialer.Sounds.2.wav");
            bytes = new byte[streamWav2.Length];
            streamWav2.Read(bytes, 0, bytes.Length);
            streamWav2.Close();
            m_streamWav2 = new MemoryStream(bytes);

            Stream streamWav3 = Assembly.GetExecutingAssembly().GetManifestResourceStream("PELDEBEX.Client.Phone.Dialer.Sounds.3.wav");
            bytes = new byte[streamWav3.Length];
            streamWav3.Read(bytes, 0, bytes.Length);
            streamWav3.Close();
            m_streamWav3 = new MemoryStream(bytes);
        }

        /// <summary>
        /// Any character outside the twelve keypad symbols matches no case and plays nothing. For
        /// example, '5' is in the middle column and plays the second tone, while a space is silent.
        /// </summary>
        public void playSound(char keyChar)
        {
            switch (keyChar)
            {
                case '*':
                case '1':
                case '4':
                case '7':
                    m_audioPlayback.play(m_streamWav1);
                    break;
                case '0':
                case '2':
                case '5':
                case '8':
                    m_audioPlayback.play(m_streamWav2);
                    break;
                case '#':
                case '3':
                case '6':
                case '9':
                    m_audioPlayback.play(m_streamWav3);
                    break;
            }
        }

        /// <summary>
        /// 清除任何使用中的資源。
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // The tone streams are closed only on the managed-disposal path, and only inside the
            // components check, which InitializeComponent always satisfies.
            if( disposing )
            {
                if(components != null)
                {
                    m_streamWav1.Close();
                    m_streamWav2.Close();
                    m_streamWav3.Close();
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        #region 元件設計工具產生的程式碼
        /// <summary>
        /// 此為設計工具支援所需的方法 - 請勿使用程式碼編輯器修改
        /// 這個方法的內容。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Letters are translated to keypad digits before any tone plays. All other keys go to the
        /// base handler unchanged.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            char keyChar = e.KeyChar;
            if (char.IsLetter(keyChar))
            {
                // Letters map by phone keypad groups in either case: 'k' falls in j–l and becomes
                // '5', and 'Q' falls in P–S and becomes '7'. A letter outside A–Z, such as an
                // accented one, returns here. It skips both the base handler and the tone.
                if (keyChar >= 'A' && keyChar <= 'C' || keyChar >= 'a' && keyChar <= 'c') keyChar = '2';
                else if (keyChar >= 'D' && keyChar <= 'F' || keyChar >= 'd' && keyChar <= 'f') keyChar = '3';
                else if (keyChar >= 'G' && keyChar <= 'I' || keyChar >= 'g' && keyChar <= 'i') keyChar = '4';
                else if (keyChar >= 'J' && keyChar <= 'L' || keyChar >= 'j' && keyChar <= 'l') keyChar = '5';
                else if (keyChar >= 'M' && keyChar <= 'O' || keyChar >= 'm' && keyChar <= 'o') keyChar = '6';
                else if (keyChar >= 'P' && keyChar <= 'S' || keyChar >= 'p' && keyChar <= 's') keyChar = '7';
                else if (keyChar >= 'T' && keyChar <= 'V' || keyChar >= 't' && keyChar <= 'v') keyChar = '8';
                else if (keyChar >= 'W' && keyChar <= 'Z' || keyChar >= 'w' && keyChar <= 'z') keyChar = '9';
                else return;
                // The mapped digit is sent in place of the letter. Marking the original event
                // handled keeps the letter itself out of the box. Handlers further down see the
                // digit, not the typed letter, when SendKey passes it back through here.
                this.SendKey(null, new KeyPressEventArgs(keyChar));
                e.Handled = true;
            }
            else
                base.OnKeyPress(e);
            // This runs with the mapped digit for letters and with the raw character otherwise, so
            // typing 'k' sounds the same as typing '5'.
            playSound(keyChar);
        }
    }
}
