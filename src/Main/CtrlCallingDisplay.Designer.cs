using PELDEBEX.Client.Icon;

namespace PELDEBEX.Client.Phone.Dialer.Main
{
	partial class CtrlCallingDisplay
	{
		/// <summary> 
		/// Erforderliche Designervariable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Vom Komponenten-Designer generierter Code

		/// <summary> 
		/// Erforderliche Methode für die Designerunterstützung. 
		/// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlCallingDisplay));
			this.PictureBox = new System.Windows.Forms.PictureBox();
			this.LabelRemote = new System.Windows.Forms.Label();
			this.LinkEntity = new System.Windows.Forms.LinkLabel();
			this.LinkCompany = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.PictureBox)).BeginInit();
			this.SuspendLayout();
			// 
			// PictureBox
			// 
			this.PictureBox.Image = ((System.Drawing.Image)(resources.GetObject("PictureBox.Image")));
			this.PictureBox.Location = new System.Drawing.Point(3, 3);
			this.PictureBox.Name = "PictureBox";
			this.PictureBox.Size = new System.Drawing.Size(28, 25);
			this.PictureBox.TabIndex = 11;
			this.PictureBox.TabStop = false;
			// 
			// LabelRemote
			// 
			this.LabelRemote.AutoSize = true;
			this.LabelRemote.BackColor = System.Drawing.Color.Transparent;
			this.LabelRemote.Font = new System.Drawing.Font("Segoe UI", 12F);
			this.LabelRemote.Location = new System.Drawing.Point(37, 3);
			this.LabelRemote.Name = "LabelRemote";
			this.LabelRemote.Size = new System.Drawing.Size(87, 19);
			this.LabelRemote.TabIndex = 12;
			this.LabelRemote.Text = "Rufnummer";
			// 
			// LinkEntity
			// 
			this.LinkEntity.Location = new System.Drawing.Point(3, 32);
			this.LinkEntity.Name = "LinkEntity";
			this.LinkEntity.Size = new System.Drawing.Size(250, 19);
			this.LinkEntity.TabIndex = 42;
			this.LinkEntity.TabStop = true;
			this.LinkEntity.Text = "Name Kunde";
			// 
			// LinkCompany
			// 
			this.LinkCompany.Location = new System.Drawing.Point(3, 56);
			this.LinkCompany.Name = "LinkCompany";
			this.LinkCompany.Size = new System.Drawing.Size(250, 19);
			this.LinkCompany.TabIndex = 43;
			this.LinkCompany.TabStop = true;
			this.LinkCompany.Text = "Name Kunde";
			// 
			// CtrlCallingDisplay
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.Color.Transparent;
			this.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.Controls.Add(this.LinkCompany);
			this.Controls.Add(this.LinkEntity);
			this.Controls.Add(this.LabelRemote);
			this.Controls.Add(this.PictureBox);
			this.Name = "CtrlCallingDisplay";
			this.Size = new System.Drawing.Size(272, 88);
			((System.ComponentModel.ISupportInitialize)(this.PictureBox)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		#endregion
		private System.Windows.Forms.PictureBox PictureBox;
		private System.Windows.Forms.Label LabelRemote;
		private System.Windows.Forms.LinkLabel LinkEntity;
		private System.Windows.Forms.LinkLabel LinkCompany;
	}
}
