/*
 * Shows a telephone keypad of twelve buttons in a 3x4 grid and reports each press to the host as a
 * character. The constructor builds the layout, then routes every button's Click to one shared
 * handler. That handler matches the clicked button by reference to '0'-'9', '*' or '#' and raises
 * NumPadKeyPressed with that character in a KeyPressEventArgs. The buttons sit at fixed
 * coordinates inside an anchored inner panel, which sits inside an outer panel that fills the
 * control.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using DevExpress.XtraEditors;

namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    ///     Telephone number pad user control.
    /// </summary>
    public class CtrlNumPad : XtraUserControl
    {
        /// <summary>
        /// This has the same parameters as KeyPressEventHandler, so a method written for a KeyPress
        /// handler can also be subscribed here.
        /// </summary>
        public delegate void NumPadEventDelegate(object sender, KeyPressEventArgs e);

        private readonly Container       components = null;
        /// <summary>
        /// The designer Name strings and image resource keys (SimpleButton1 to SimpleButton12) do
        /// not follow the digit in each field name; for example, btn8 uses "SimpleButton9".
        /// </summary>
        private SimpleButton btn8;
        private SimpleButton btn5;
        private SimpleButton btn4;
        private SimpleButton btn7;
        private SimpleButton btn1;
        private SimpleButton btnHash;
        private SimpleButton btn9;
        private SimpleButton btn6;
        private SimpleButton btn3;
        private SimpleButton btn0;
        private SimpleButton btn2;
        private SimpleButton btnStar;
        private PanelControl panelOuter;
        private PanelControl panelButtons;

        /// <summary>
        ///     Number Pad key pressed event
        /// </summary>
        public event NumPadEventDelegate NumPadKeyPressed;

        public CtrlNumPad()
        {
            // InitializeComponent must run before AttachEvents, because AttachEvents dereferences
            // the button fields that InitializeComponent creates.
            InitializeComponent();
            InitializeControls();
            AttachEvents();
        }

        private void InitializeControls()
        {
        }

        /// <summary>
        /// Called once, from the constructor; each extra call would add another subscription, and
        /// every click would then raise NumPadKeyPressed once more.
        /// </summary>
        private void AttachEvents()
        {
            btn0.Click += new EventHandler(OnButtonClick);
            btn1.Click += new EventHandler(OnButtonClick);
            btn2.Click += new EventHandler(OnButtonClick);
            btn3.Click += new EventHandler(OnButtonClick);
            btn4.Click += new EventHandler(OnButtonClick);
            btn5.Click += new EventHandler(OnButtonClick);
            btn6.Click += new EventHandler(OnButtonClick);
            btn7.Click += new EventHandler(OnButtonClick);
            btn8.Click += new EventHandler(OnButtonClick);
            btn9.Click += new EventHandler(OnButtonClick);
            btnStar.Click += new EventHandler(OnButtonClick);
            btnHash.Click += new EventHandler(OnButtonClick);
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            // If sender matches none of the twelve buttons, keyArgs stays null and subscribers
            // receive null; for example, clicking btnHash yields KeyChar '#'.
            KeyPressEventArgs keyArgs = null;
            if (sender == btn0) {
                keyArgs = new KeyPressEventArgs('0');
            }
            else if (sender == btn1) {
                keyArgs = new KeyPressEventArgs('1');
            }
            else if (sender == btn2) {
                keyArgs = new KeyPressEventArgs('2');
            }
            else if (sender == btn3) {
                keyArgs = new KeyPressEventArgs('3');
            }
            else if (sender == btn4) {
                keyArgs = new KeyPressEventArgs('4');
            }
            else if (sender == btn5) {
                keyArgs = new KeyPressEventArgs('5');
            }
            else if (sender == btn6) {
                keyArgs = new KeyPressEventArgs('6');
            }
            else if (sender == btn7) {
                keyArgs = new KeyPressEventArgs('7');
            }
            else if (sender == btn8) {
                keyArgs = new KeyPressEventArgs('8');
            }
            else if (sender == btn9) {
                keyArgs = new KeyPressEventArgs('9');
            }
            else if (sender == btnStar) {
                keyArgs = new KeyPressEventArgs('*');
            }
            else if (sender == btnHash) {
                keyArgs = new KeyPressEventArgs('#');
            }

            // With no subscribers, the click is ignored; the sender passed on is this control, not
            // the button that was clicked.
            NumPadKeyPressed?.Invoke(this, keyArgs);
        }

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null) {
                components.Dispose();
            }

            // Always called, so the base control also releases its child controls.
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        [SuppressMessage("ReSharper", "ConvertToUsingDeclaration")]
        [SuppressMessage("ReSharper", "JoinDeclarationAndInitializer")]
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlNumPad));
            btn8 = new DevExpress.XtraEditors.SimpleButton();
            btn5 = new DevExpress.XtraEditors.SimpleButton();
            btn4 = new DevExpress.XtraEditors.SimpleButton();
            btn7 = new DevExpress.XtraEditors.SimpleButton();
            btn1 = new DevExpress.XtraEditors.SimpleButton();
            btnHash = new DevExpress.XtraEditors.SimpleButton();
            btn9 = new DevExpress.XtraEditors.SimpleButton();
            btn6 = new DevExpress.XtraEditors.SimpleButton();
            btn3 = new DevExpress.XtraEditors.SimpleButton();
            btn0 = new DevExpress.XtraEditors.SimpleButton();
            btn2 = new DevExpress.XtraEditors.SimpleButton();
            btnStar = new DevExpress.XtraEditors.SimpleButton();
            panelOuter = new DevExpress.XtraEditors.PanelControl();
            panelButtons = new DevExpress.XtraEditors.PanelControl();
            ((System.ComponentModel.ISupportInitialize)(panelOuter)).BeginInit();
            panelOuter.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(panelButtons)).BeginInit();
            panelButtons.SuspendLayout();
            SuspendLayout();
            // 
            // SimpleButton9
            // 
            btn8.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btn8.Appearance.Options.UseFont = true;
            btn8.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton9.Image")));
            btn8.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btn8.Location = new System.Drawing.Point(79, 93);
            btn8.Name = "SimpleButton9";
            btn8.Size = new System.Drawing.Size(65, 38);
            btn8.TabIndex = 31;
            // 
            // SimpleButton6
            // 
            btn5.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btn5.Appearance.Options.UseFont = true;
            btn5.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton6.Image")));
            btn5.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btn5.Location = new System.Drawing.Point(79, 49);
            btn5.Name = "SimpleButton6";
            btn5.Size = new System.Drawing.Size(65, 38);
            btn5.TabIndex = 28;
            // 
            // SimpleButton5
            // 
            btn4.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btn4.Appearance.Options.UseFont = true;
            btn4.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton5.Image")));
            btn4.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btn4.Location = new System.Drawing.Point(7, 49);
            btn4.Name = "SimpleButton5";
            btn4.Size = new System.Drawing.Size(65, 38);
            btn4.TabIndex = 27;
            // 
            // SimpleButton7
            // 
            btn7.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btn7.Appearance.Options.UseFont = true;
            btn7.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton7.Image")));
            btn7.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btn7.Location = new System.Drawing.Point(7, 93);
            btn7.Name = "SimpleButton7";
            btn7.Size = new System.Drawing.Size(65, 38);
            btn7.TabIndex = 30;
            // 
            // SimpleButton4
            // 
            btn1.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btn1.Appearance.Options.UseFont = true;
            btn1.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton4.Image")));
            btn1.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btn1.Location = new System.Drawing.Point(7, 5);
            btn1.Name = "SimpleButton4";
            btn1.Size = new System.Drawing.Size(65, 38);
            btn1.TabIndex = 24;
            // 
            // SimpleButton12
            // 
            btnHash.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btnHash.Appearance.Options.UseFont = true;
            btnHash.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton12.Image")));
            btnHash.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btnHash.Location = new System.Drawing.Point(151, 137);
            btnHash.Name = "SimpleButton12";
            btnHash.Size = new System.Drawing.Size(65, 38);
            btnHash.TabIndex = 35;
            // 
            // SimpleButton11
            // 
            btn9.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btn9.Appearance.Options.UseFont = true;
            btn9.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton11.Image")));
            btn9.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btn9.Location = new System.Drawing.Point(151, 93);
            btn9.Name = "SimpleButton11";
            btn9.Size = new System.Drawing.Size(65, 38);
            btn9.TabIndex = 32;
            // 
            // SimpleButton8
            // 
            btn6.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btn6.Appearance.Options.UseFont = true;
            btn6.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton8.Image")));
            btn6.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btn6.Location = new System.Drawing.Point(151, 49);
            btn6.Name = "SimpleButton8";
            btn6.Size = new System.Drawing.Size(65, 38);
            btn6.TabIndex = 29;
            // 
            // SimpleButton3
            // 
            btn3.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btn3.Appearance.Options.UseFont = true;
            btn3.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton3.Image")));
            btn3.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btn3.Location = new System.Drawing.Point(151, 5);
            btn3.Name = "SimpleButton3";
            btn3.Size = new System.Drawing.Size(65, 38);
            btn3.TabIndex = 26;
            // 
            // SimpleButton2
            // 
            btn0.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btn0.Appearance.Options.UseFont = true;
            btn0.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton2.Image")));
            btn0.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btn0.Location = new System.Drawing.Point(79, 137);
            btn0.Name = "SimpleButton2";
            btn0.Size = new System.Drawing.Size(65, 38);
            btn0.TabIndex = 34;
            // 
            // SimpleButton1
            // 
            btn2.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btn2.Appearance.Options.UseFont = true;
            btn2.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton1.Image")));
            btn2.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btn2.Location = new System.Drawing.Point(79, 5);
            btn2.Name = "SimpleButton1";
            btn2.Size = new System.Drawing.Size(65, 38);
            btn2.TabIndex = 25;
            // 
            // SimpleButton10
            // 
            btnStar.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
            btnStar.Appearance.Options.UseFont = true;
            btnStar.Image = ((System.Drawing.Image)(resources.GetObject("SimpleButton10.Image")));
            btnStar.ImageLocation = DevExpress.XtraEditors.ImageLocation.BottomCenter;
            btnStar.Location = new System.Drawing.Point(7, 137);
            btnStar.Name = "SimpleButton10";
            btnStar.Size = new System.Drawing.Size(65, 38);
            btnStar.TabIndex = 33;
            // 
            // PanelControl1
            // 
            panelOuter.Controls.Add(panelButtons);
            panelOuter.Dock = System.Windows.Forms.DockStyle.Fill;
            panelOuter.Location = new System.Drawing.Point(0, 0);
            panelOuter.Name = "PanelControl1";
            panelOuter.Size = new System.Drawing.Size(300, 209);
            panelOuter.TabIndex = 43;
            // 
            // PanelControl2
            // 
            panelButtons.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            panelButtons.AutoSize = true;
            panelButtons.BorderStyle = DevExpress.XtraEditors.Controls.BorderStyles.NoBorder;
            panelButtons.Controls.Add(btn1);
            panelButtons.Controls.Add(btn8);
            panelButtons.Controls.Add(btn9);
            panelButtons.Controls.Add(btn5);
            panelButtons.Controls.Add(btn6);
            panelButtons.Controls.Add(btnStar);
            panelButtons.Controls.Add(btnHash);
            panelButtons.Controls.Add(btn4);
            panelButtons.Controls.Add(btn3);
            panelButtons.Controls.Add(btn2);
            panelButtons.Controls.Add(btn0);
            panelButtons.Controls.Add(btn7);
            panelButtons.Location = new System.Drawing.Point(38, 13);
            panelButtons.Name = "PanelControl2";
            panelButtons.Size = new System.Drawing.Size(223, 182);
            panelButtons.TabIndex = 44;
            // 
            // WCtrlNumPad
            // 
            Appearance.BackColor = System.Drawing.Color.FromArgb(235, 236, 239);
            Appearance.Options.UseBackColor = true;
            Controls.Add(panelOuter);
            Name = "WCtrlNumPad";
            Size = new System.Drawing.Size(300, 209);
            ((System.ComponentModel.ISupportInitialize)(panelOuter)).EndInit();
            panelOuter.ResumeLayout(false);
            panelOuter.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(panelButtons)).EndInit();
            panelButtons.ResumeLayout(false);
            ResumeLayout(false);

        }
        #endregion
    }
}
