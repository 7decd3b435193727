namespace PELDEBEX.Client.Phone.Dialer;

partial class CtrlAddressBook
{
    private readonly System.ComponentModel.Container? components = null;

    private void InitializeComponent()
    {
        System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CtrlAddressBook));
        this.panelControl = new DevExpress.XtraEditors.PanelControl();
        this.linkContact = new System.Windows.Forms.LinkLabel();
        this.picturePhone = new System.Windows.Forms.PictureBox();
        this.labelContact = new System.Windows.Forms.Label();
        this.labelPhoneNumbers = new System.Windows.Forms.Label();
        this.listPhoneNumbers = new DevExpress.XtraEditors.ListBoxControl();
        this.pictureContact = new System.Windows.Forms.PictureBox();
        ((System.ComponentModel.ISupportInitialize)(this.panelControl)).BeginInit();
        this.panelControl.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.picturePhone)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.listPhoneNumbers)).BeginInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureContact)).BeginInit();
        this.SuspendLayout();
        // 
        // panelControl
        // 
        this.panelControl.Controls.Add(this.linkContact);
        this.panelControl.Controls.Add(this.picturePhone);
        this.panelControl.Controls.Add(this.labelContact);
        this.panelControl.Controls.Add(this.labelPhoneNumbers);
        this.panelControl.Controls.Add(this.listPhoneNumbers);
        this.panelControl.Controls.Add(this.pictureContact);
        this.panelControl.Dock = System.Windows.Forms.DockStyle.Fill;
        this.panelControl.Location = new System.Drawing.Point(0, 0);
        this.panelControl.Name = "panelControl";
        this.panelControl.Size = new System.Drawing.Size(300, 209);
        this.panelControl.TabIndex = 42;
        // 
        // linkContact
        // 
        this.linkContact.Location = new System.Drawing.Point(30, 10);
        this.linkContact.Name = "linkContact";
        this.linkContact.Size = new System.Drawing.Size(164, 16);
        this.linkContact.TabIndex = 41;
        this.linkContact.TabStop = true;
        this.linkContact.Text = "Contact";
        // 
        // picturePhone
        // 
        this.picturePhone.Image = ((System.Drawing.Image)(resources.GetObject("picturePhone.Image")));
        this.picturePhone.Location = new System.Drawing.Point(10, 31);
        this.picturePhone.Name = "picturePhone";
        this.picturePhone.Size = new System.Drawing.Size(16, 16);
        this.picturePhone.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.picturePhone.TabIndex = 38;
        this.picturePhone.TabStop = false;
        // 
        // labelContact
        // 
        this.labelContact.Location = new System.Drawing.Point(30, 10);
        this.labelContact.Name = "labelContact";
        this.labelContact.Size = new System.Drawing.Size(164, 16);
        this.labelContact.TabIndex = 40;
        this.labelContact.Text = "No contact";
        // 
        // labelPhoneNumbers
        // 
        this.labelPhoneNumbers.AutoSize = true;
        this.labelPhoneNumbers.BackColor = System.Drawing.Color.Transparent;
        this.labelPhoneNumbers.Font = new System.Drawing.Font("Tahoma", 8F);
        this.labelPhoneNumbers.Location = new System.Drawing.Point(30, 33);
        this.labelPhoneNumbers.Name = "labelPhoneNumbers";
        this.labelPhoneNumbers.Size = new System.Drawing.Size(120, 13);
        this.labelPhoneNumbers.TabIndex = 9;
        this.labelPhoneNumbers.Text = "Phone numbers";
        // 
        // listPhoneNumbers
        // 
        this.listPhoneNumbers.Cursor = System.Windows.Forms.Cursors.Default;
        this.listPhoneNumbers.Location = new System.Drawing.Point(10, 52);
        this.listPhoneNumbers.Name = "listPhoneNumbers";
        this.listPhoneNumbers.Size = new System.Drawing.Size(280, 147);
        this.listPhoneNumbers.TabIndex = 10;
        // 
        // pictureContact
        // 
        this.pictureContact.Image = ((System.Drawing.Image)(resources.GetObject("pictureContact.Image")));
        this.pictureContact.Location = new System.Drawing.Point(10, 10);
        this.pictureContact.Name = "pictureContact";
        this.pictureContact.Size = new System.Drawing.Size(16, 16);
        this.pictureContact.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
        this.pictureContact.TabIndex = 37;
        this.pictureContact.TabStop = false;
        // 
        // CtrlAddressBook
        // 
        this.Controls.Add(this.panelControl);
        this.Name = "CtrlAddressBook";
        this.Size = new System.Drawing.Size(300, 209);
        ((System.ComponentModel.ISupportInitialize)(this.panelControl)).EndInit();
        this.panelControl.ResumeLayout(false);
        this.panelControl.PerformLayout();
        ((System.ComponentModel.ISupportInitialize)(this.picturePhone)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.listPhoneNumbers)).EndInit();
        ((System.ComponentModel.ISupportInitialize)(this.pictureContact)).EndInit();
        this.ResumeLayout(false);
    }

    private DevExpress.XtraEditors.PanelControl panelControl = null!;
    private System.Windows.Forms.LinkLabel linkContact = null!;
    private System.Windows.Forms.PictureBox picturePhone = null!;
    private System.Windows.Forms.Label labelContact = null!;
    private System.Windows.Forms.Label labelPhoneNumbers = null!;
    private DevExpress.XtraEditors.ListBoxControl listPhoneNumbers = null!;
    private System.Windows.Forms.PictureBox pictureContact = null!;
}
