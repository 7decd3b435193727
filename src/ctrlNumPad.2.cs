/*
 * A user control of twelve dialing buttons (digits 0 to 9, star and pound) that turns each button
 * click into a character event. The constructor builds the buttons and then routes every button's
 * click to one shared handler. That handler maps the clicked button to its character and raises
 * NumPadKeyPressed with a KeyPressEventArgs carrying it. Subscribers get the control itself as
 * sender, not the button.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using System.ComponentModel;

namespace PELDEBEX.Client.Phone.Dialer
{
	/// <summary>
	/// Buttons sit in a telephone grid of four rows by three columns (1-2-3, 4-5-6, 7-8-9,
	/// star-0-pound), each 65 by 38 pixels, at x 4, 76, 148 and y 3, 47, 91, 135.
	/// </summary>
	public class ctrlNumPad : DevExpress.XtraEditors.XtraUserControl
	{
		private DevExpress.XtraEditors.SimpleButton m_cmdNum8;
		private DevExpress.XtraEditors.SimpleButton m_cmdNum5;
		private DevExpress.XtraEditors.SimpleButton m_cmdNum4;
		private DevExpress.XtraEditors.SimpleButton m_cmdNum7;
		private DevExpress.XtraEditors.SimpleButton m_cmdNum1;
		private DevExpress.XtraEditors.SimpleButton m_cmdNumPound;
		private DevExpress.XtraEditors.SimpleButton m_cmdNum9;
		private DevExpress.XtraEditors.SimpleButton m_cmdNum6;
		private DevExpress.XtraEditors.SimpleButton m_cmdNum3;
		private DevExpress.XtraEditors.SimpleButton m_cmdNum0;
		private DevExpress.XtraEditors.SimpleButton m_cmdNum2;
		private DevExpress.XtraEditors.SimpleButton m_cmdNumStar;

		/// <summary>
		/// Same shape as KeyPressEventHandler; KeyChar carries the pressed button's character.
		/// </summary>
		public delegate void NumPadEventDelegate(object sender, KeyPressEventArgs e );
		public event NumPadEventDelegate NumPadKeyPressed;

		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

		public ctrlNumPad()
		{
			//
			// Required for Windows.Forms Class Composition Designer support
			//
			InitializeComponent();
			initControls();
			// Must follow InitializeComponent, because the buttons it subscribes to are created
			// there and are still null before it.
			initEvents();
		}

		#region Member Methods

		private void initControls()
		{

		}

		/// <summary>
		/// Adding a button needs both a subscription here and a matching branch in numPad_Click.
		/// </summary>
		private void initEvents()
		{
			m_cmdNum0.Click += new EventHandler(numPad_Click);
			m_cmdNum1.Click += new EventHandler(numPad_Click);
			m_cmdNum2.Click += new EventHandler(numPad_Click);
			m_cmdNum3.Click += new EventHandler(numPad_Click);
			m_cmdNum4.Click += new EventHandler(numPad_Click);
			m_cmdNum5.Click += new EventHandler(numPad_Click);
			m_cmdNum6.Click += new EventHandler(numPad_Click);
			m_cmdNum7.Click += new EventHandler(numPad_Click);
			m_cmdNum8.Click += new EventHandler(numPad_Click);
			m_cmdNum9.Click += new EventHandler(numPad_Click);
			m_cmdNumStar.Click += new EventHandler(numPad_Click);
			m_cmdNumPound.Click += new EventHandler(numPad_Click);
		}
		#endregion

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ctrlNumPad));
			this.m_cmdNum8 = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNum5 = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNum4 = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNum7 = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNum1 = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNumPound = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNum9 = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNum6 = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNum3 = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNum0 = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNum2 = new DevExpress.XtraEditors.SimpleButton();
			this.m_cmdNumStar = new DevExpress.XtraEditors.SimpleButton();
			this.SuspendLayout();
			// 
			// m_cmdNum8
			// 
			this.m_cmdNum8.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNum8.Appearance.Options.UseFont = true;
			this.m_cmdNum8.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNum8.Image")));
			this.m_cmdNum8.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNum8.Location = new System.Drawing.Point(76, 91);
			this.m_cmdNum8.Name = "m_cmdNum8";
			this.m_cmdNum8.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNum8.TabIndex = 31;
			// 
			// m_cmdNum5
			// 
			this.m_cmdNum5.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNum5.Appearance.Options.UseFont = true;
			this.m_cmdNum5.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNum5.Image")));
			this.m_cmdNum5.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNum5.Location = new System.Drawing.Point(76, 47);
			this.m_cmdNum5.Name = "m_cmdNum5";
			this.m_cmdNum5.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNum5.TabIndex = 28;
			// 
			// m_cmdNum4
			// 
			this.m_cmdNum4.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNum4.Appearance.Options.UseFont = true;
			this.m_cmdNum4.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNum4.Image")));
			this.m_cmdNum4.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNum4.Location = new System.Drawing.Point(4, 47);
			this.m_cmdNum4.Name = "m_cmdNum4";
			this.m_cmdNum4.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNum4.TabIndex = 27;
			// 
			// m_cmdNum7
			// 
			this.m_cmdNum7.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNum7.Appearance.Options.UseFont = true;
			this.m_cmdNum7.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNum7.Image")));
			this.m_cmdNum7.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNum7.Location = new System.Drawing.Point(4, 91);
			this.m_cmdNum7.Name = "m_cmdNum7";
			this.m_cmdNum7.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNum7.TabIndex = 30;
			// 
			// m_cmdNum1
			// 
			this.m_cmdNum1.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNum1.Appearance.Options.UseFont = true;
			this.m_cmdNum1.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNum1.Image")));
			this.m_cmdNum1.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNum1.Location = new System.Drawing.Point(4, 3);
			this.m_cmdNum1.Name = "m_cmdNum1";
			this.m_cmdNum1.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNum1.TabIndex = 24;
			// 
			// m_cmdNumPound
			// 
			this.m_cmdNumPound.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNumPound.Appearance.Options.UseFont = true;
			this.m_cmdNumPound.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNumPound.Image")));
			this.m_cmdNumPound.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNumPound.Location = new System.Drawing.Point(148, 135);
			this.m_cmdNumPound.Name = "m_cmdNumPound";
			this.m_cmdNumPound.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNumPound.TabIndex = 35;
			// 
			// m_cmdNum9
			// 
			this.m_cmdNum9.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNum9.Appearance.Options.UseFont = true;
			this.m_cmdNum9.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNum9.Image")));
			this.m_cmdNum9.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNum9.Location = new System.Drawing.Point(148, 91);
			this.m_cmdNum9.Name = "m_cmdNum9";
			this.m_cmdNum9.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNum9.TabIndex = 32;
			// 
			// m_cmdNum6
			// 
			this.m_cmdNum6.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNum6.Appearance.Options.UseFont = true;
			this.m_cmdNum6.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNum6.Image")));
			this.m_cmdNum6.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNum6.Location = new System.Drawing.Point(148, 47);
			this.m_cmdNum6.Name = "m_cmdNum6";
			this.m_cmdNum6.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNum6.TabIndex = 29;
			// 
			// m_cmdNum3
			// 
			this.m_cmdNum3.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNum3.Appearance.Options.UseFont = true;
			this.m_cmdNum3.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNum3.Image")));
			this.m_cmdNum3.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNum3.Location = new System.Drawing.Point(148, 3);
			this.m_cmdNum3.Name = "m_cmdNum3";
			this.m_cmdNum3.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNum3.TabIndex = 26;
			// 
			// m_cmdNum0
			// 
			this.m_cmdNum0.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNum0.Appearance.Options.UseFont = true;
			this.m_cmdNum0.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNum0.Image")));
			this.m_cmdNum0.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNum0.Location = new System.Drawing.Point(76, 135);
			this.m_cmdNum0.Name = "m_cmdNum0";
			this.m_cmdNum0.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNum0.TabIndex = 34;
			// 
			// m_cmdNum2
			// 
			this.m_cmdNum2.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNum2.Appearance.Options.UseFont = true;
			this.m_cmdNum2.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNum2.Image")));
			this.m_cmdNum2.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNum2.Location = new System.Drawing.Point(76, 3);
			this.m_cmdNum2.Name = "m_cmdNum2";
			this.m_cmdNum2.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNum2.TabIndex = 25;
			// 
			// m_cmdNumStar
			// 
			this.m_cmdNumStar.Appearance.Font = new System.Drawing.Font("Tahoma", 12F, System.Drawing.FontStyle.Bold);
			this.m_cmdNumStar.Appearance.Options.UseFont = true;
			this.m_cmdNumStar.Image = ((System.Drawing.Image)(resources.GetObject("m_cmdNumStar.Image")));
			this.m_cmdNumStar.ImageLocation = DevExpress.XtraEditors.ImageLocation.MiddleCenter;
			this.m_cmdNumStar.Location = new System.Drawing.Point(4, 135);
			this.m_cmdNumStar.Name = "m_cmdNumStar";
			this.m_cmdNumStar.Size = new System.Drawing.Size(65, 38);
			this.m_cmdNumStar.TabIndex = 33;
			// 
			// ctrlNumPad
			// 
			this.Controls.Add(this.m_cmdNum8);
			this.Controls.Add(this.m_cmdNum5);
			this.Controls.Add(this.m_cmdNum4);
			this.Controls.Add(this.m_cmdNum7);
			this.Controls.Add(this.m_cmdNum1);
			this.Controls.Add(this.m_cmdNumPound);
			this.Controls.Add(this.m_cmdNum9);
			this.Controls.Add(this.m_cmdNum6);
			this.Controls.Add(this.m_cmdNum3);
			this.Controls.Add(this.m_cmdNum0);
			this.Controls.Add(this.m_cmdNum2);
			this.Controls.Add(this.m_cmdNumStar);
			this.Name = "ctrlNumPad";
			this.Size = new System.Drawing.Size(216, 176);
			this.ResumeLayout(false);

		}
		#endregion

		/// <summary>
		/// Matches the sender by reference against each button field, so clicking m_cmdNumStar
		/// yields '*'. A sender matching no button leaves args null, and the event is still raised.
		/// </summary>
		private void numPad_Click(object sender, EventArgs e)
		{
			KeyPressEventArgs args = null;
			
			if (sender == m_cmdNum0)
			{
				args = new KeyPressEventArgs('0');
			}
			else if (sender == m_cmdNum1)
			{
				args = new KeyPressEventArgs('1');
			}
			else if (sender == m_cmdNum2)
			{
				args = new KeyPressEventArgs('2');
			}
			else if (sender == m_cmdNum3)
			{
				args = new KeyPressEventArgs('3');
			}
			else if (sender == m_cmdNum4)
			{
				args = new KeyPressEventArgs('4');
			}
			else if (sender == m_cmdNum5)
			{
				args = new KeyPressEventArgs('5');
			}
			else if (sender == m_cmdNum6)
			{
				args = new KeyPressEventArgs('6');
			}
			else if (sender == m_cmdNum7)
			{
				args = new KeyPressEventArgs('7');
			}
			else if (sender == m_cmdNum8)
			{
				args = new KeyPressEventArgs('8');
			}
			else if (sender == m_cmdNum9)
			{
				args = new KeyPressEventArgs('9');
			}
			else if (sender == m_cmdNumStar)
			{
				args = new KeyPressEventArgs('*');
			}
			else if (sender == m_cmdNumPound)
			{
				args = new KeyPressEventArgs('#');
			}
			// With no subscribers the event field is null, so this check keeps the raise from
			// throwing.
			if (NumPadKeyPressed != null)
				NumPadKeyPressed(this ,args);
		}
	}
}
