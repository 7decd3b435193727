/*
 * Shows a dialer's address-book panel: the entity a call is for, and a list of that entity's phone
 * numbers to choose from. Callers fill it through loadDialer. loadDialer puts any preselected
 * number first, then adds the entity's stored numbers read from the server, then selects the first
 * entry. Every selection raises PhoneNumberSelected with the chosen PhoneNumber. The "More..."
 * link opens a search dialog whose result reloads the panel, and the entity link asks the business
 * panel to select that entity. UI texts follow LanguageService changes until the control is
 * disposed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.Client.Language;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Property;
using PhoneNumber = PELDEBEX.ServerCluster.Property.PhoneNumber;
using log4net;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Framework;

namespace PELDEBEX.Client.Phone.Dialer
{
	/// <summary>
	/// Summary description for ctrlAddressBook2.
	/// </summary>
	public class ctrlAddressBook : DevExpress.XtraEditors.XtraUserControl
	{
		/// <summary>
		/// Logger shared by all instances and named after this class; it is used only when reading
		/// numbers fails.
		/// </summary>
		private static readonly ILog		m_logger = LogManager.GetLogger
			(MethodBase.GetCurrentMethod().DeclaringType);

		private DevExpress.XtraEditors.PanelControl m_pnlMain;
		private System.Windows.Forms.LinkLabel m_lnkEntity;
		private System.Windows.Forms.PictureBox m_picNumbers;
		private System.Windows.Forms.Label m_lblEntity;
		private System.Windows.Forms.Label m_lblChooseNumber;
		private DevExpress.XtraEditors.ListBoxControl m_lstPhoneNumbers;
		private System.Windows.Forms.PictureBox m_picEntity;
		private System.Windows.Forms.LinkLabel m_lnkMore;

		private System.ComponentModel.Container components = null;

		/// <summary>
		/// Server proxy taken when the control is constructed; loadDialer reads phone numbers
		/// through it.
		/// </summary>
		private IClientImpl				m_server = ServerProvider.Server;

		/// <summary>
		/// Raised with the selected number both when loadDialer picks the first entry and when the
		/// user changes the selection.
		/// </summary>
		public event PhoneNumberSelectedDelegate	PhoneNumberSelected;

		#region Object Initialization
		public ctrlAddressBook()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Must run after InitializeComponent because it touches the designer-created labels.
			initControls();
			initEvents();
		}

		private void initControls()
		{
			// Until loadDialer receives an entity, the plain label shows and the link stays
			// hidden, so the link's click handler never sees an empty Tag.
			m_lblEntity.Visible			= true;
			m_lnkEntity.Visible			= false;
			changeUILanguage();
		}

		private void initEvents()
		{
			m_lstPhoneNumbers.SelectedIndexChanged	+= new EventHandler(m_lstPhoneNumbers_SelectedIndexChanged);
			m_lnkMore.LinkClicked					+= new LinkLabelLinkClickedEventHandler(m_lnkMore_LinkClicked);
			m_lnkEntity.LinkClicked					+= new LinkLabelLinkClickedEventHandler(m_lnkEntity_LinkClicked);

			// This is a static event subscription, so it keeps the control reachable until Dispose
			// removes it.
			LanguageService.OnLanguageChanged		+= 
				new LanguageChangedDlg(LanguageService_OnLanguageChanged);
		}
		#endregion

		#region Public methods - API
		/// <summary>
		/// Rebuilds the header and the list for a new entity and number. Stored numbers are skipped
		/// when their label contains "fax" or their text equals an entry already listed. Example:
		/// selected number X, plus stored Home (same text as X), Fax and Work, gives two items: X,
		/// then Work.
		/// </summary>
		public void loadDialer(DialerLoadArgs args)
		{
			NumberHelper number;

			if (args.Entity != null)
			{
				m_picEntity.Image = Entity.GetCurrentEntityImage(args.Entity.EntityType);
				m_lnkEntity.Text = args.Entity.ToString();
				m_lnkEntity.Tag = args.Entity;
				m_lblEntity.Visible = false;
				m_lnkEntity.Visible = true;
			}
			else
			{
				// Without an entity the header shows the localized unknown text in brackets.
				m_lblEntity.Text = string.Format("[{0}]", LanguageService.GetString("Common.Entity.Unknown"));
				m_lblEntity.Visible = true;
				m_lnkEntity.Visible = false;
			}

			// Cleared first so that repeated loads do not accumulate entries.
			m_lstPhoneNumbers.Items.Clear();

			if (args.SelectedNumber != null)
			{
				number = new NumberHelper(args.SelectedNumber);
				m_lstPhoneNumbers.Items.Add(number);
			}

			if (args.Entity != null)
			{
				IList<PhoneNumber>	numbers;
				try
				{
					// Reads by the wrapper's Entity property, not by the wrapper itself.
					numbers = m_server.PhoneNumberDB.ReadAll(args.Entity.Entity);
				}

				// Display an error message if reading the phone numbers failed
				catch (Exception exc)
				{
					// On failure the method returns before anything is selected, so the list keeps
					// only the preselected number, if any, and no event is raised.
					m_logger.Error("Failed to retrieve phone numbers from database!", exc);
					string text = LanguageService.GetString("Common.Dialog.16");
					PELDEBEXMessageBox.Show(exc.Message, text);
					return;
				}


				for (int i = 0; i < numbers.Count; i++) 
				{
					// The label is lowered before matching, so "Fax" and "HomeFax" are both
					// skipped.
					if (numbers[i].Label.ToLower().IndexOf("fax") != -1)
						continue;

					bool	alreadyExist = false;
					// Linear scan of the current items, comparing string forms; this catches the
					// preselected number as well as earlier stored ones.
					foreach (NumberHelper n in m_lstPhoneNumbers.Items)
					{
						if (n.PhoneNumber.ToString() == numbers[i].ToString())
						{
							alreadyExist = true; 
							break;
						}
					}
					
					if (alreadyExist)
						continue;

					number = new NumberHelper(numbers[i]);
					m_lstPhoneNumbers.Items.Add(number);
				}
			}

			// Select the first number in the list
			if (m_lstPhoneNumbers.Items.Count != 0)
			{
				// The explicit raise below makes sure subscribers hear of the first entry,
				// whatever the selection handler has already done.
				m_lstPhoneNumbers.SelectedItem = m_lstPhoneNumbers.Items[0];
				if (PhoneNumberSelected != null)
					PhoneNumberSelected(this, this.SelectedPhoneNumber); 
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Null when nothing is selected; otherwise the PhoneNumber wrapped by the selected
		/// NumberHelper.
		/// </summary>
		private PhoneNumber SelectedPhoneNumber
		{
			get
			{
				NumberHelper numHelper = (NumberHelper) m_lstPhoneNumbers.SelectedItem;
				return numHelper == null ? null : numHelper.PhoneNumber;
			}
		}
		#endregion

		#region Member dispose
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				// Detaches from the static language service so it stops calling into a disposed
				// control.
				LanguageService.OnLanguageChanged	-= 
					new LanguageChangedDlg(LanguageService_OnLanguageChanged);
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		#endregion

		#region Component Designer generated code
		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ctrlAddressBook));
			this.m_pnlMain = new DevExpress.XtraEditors.PanelControl();
			this.m_lnkEntity = new System.Windows.Forms.LinkLabel();
			this.m_picNumbers = new System.Windows.Forms.PictureBox();
			this.m_lblEntity = new System.Windows.Forms.Label();
			this.m_lblChooseNumber = new System.Windows.Forms.Label();
			this.m_lstPhoneNumbers = new DevExpress.XtraEditors.ListBoxControl();
			this.m_picEntity = new System.Windows.Forms.PictureBox();
			this.m_lnkMore = new System.Windows.Forms.LinkLabel();
			((System.ComponentModel.ISupportInitialize)(this.m_pnlMain)).BeginInit();
			this.m_pnlMain.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.m_lstPhoneNumbers)).BeginInit();
			this.SuspendLayout();
			// 
			// m_pnlMain
			// 
			this.m_pnlMain.Controls.Add(this.m_lnkEntity);
			this.m_pnlMain.Controls.Add(this.m_picNumbers);
			this.m_pnlMain.Controls.Add(this.m_lblEntity);
			this.m_pnlMain.Controls.Add(this.m_lblChooseNumber);
			this.m_pnlMain.Controls.Add(this.m_lstPhoneNumbers);
			this.m_pnlMain.Controls.Add(this.m_picEntity);
			this.m_pnlMain.Controls.Add(this.m_lnkMore);
			this.m_pnlMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_pnlMain.Location = new System.Drawing.Point(0, 0);
			this.m_pnlMain.Name = "m_pnlMain";
			this.m_pnlMain.Size = new System.Drawing.Size(216, 176);
			this.m_pnlMain.TabIndex = 42;
			// 
			// m_lnkEntity
			// 
			this.m_lnkEntity.Location = new System.Drawing.Point(36, 20);
			this.m_lnkEntity.Name = "m_lnkEntity";
			this.m_lnkEntity.Size = new System.Drawing.Size(164, 16);
			this.m_lnkEntity.TabIndex = 41;
			this.m_lnkEntity.TabStop = true;
			this.m_lnkEntity.Text = "Jane Doe";
			// 
			// m_picNumbers
			// 
			this.m_picNumbers.Image = ((System.Drawing.Image)(resources.GetObject("m_picNumbers.Image")));
			this.m_picNumbers.Location = new System.Drawing.Point(16, 38);
			this.m_picNumbers.Name = "m_picNumbers";
			this.m_picNumbers.Size = new System.Drawing.Size(16, 16);
			this.m_picNumbers.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.m_picNumbers.TabIndex = 38;
			this.m_picNumbers.TabStop = false;
			// 
			// m_lblEntity
			// 
			this.m_lblEntity.Location = new System.Drawing.Point(36, 20);
			this.m_lblEntity.Name = "m_lblEntity";
			this.m_lblEntity.Size = new System.Drawing.Size(164, 16);
			this.m_lblEntity.TabIndex = 40;
			this.m_lblEntity.Text = "[unknown]";
			// 
			// m_lblChooseNumber
			// 
			this.m_lblChooseNumber.AutoSize = true;
			this.m_lblChooseNumber.BackColor = System.Drawing.Color.Transparent;
			this.m_lblChooseNumber.Font = new System.Drawing.Font("Tahoma", 8F);
			this.m_lblChooseNumber.Location = new System.Drawing.Point(36, 40);
			this.m_lblChooseNumber.Name = "m_lblChooseNumber";
			this.m_lblChooseNumber.Size = new System.Drawing.Size(120, 16);
			this.m_lblChooseNumber.TabIndex = 9;
			this.m_lblChooseNumber.Text = "Select a number to dial:";
			// 
			// m_lstPhoneNumbers
			// 
			this.m_lstPhoneNumbers.Location = new System.Drawing.Point(16, 56);
			this.m_lstPhoneNumbers.Name = "m_lstPhoneNumbers";
			this.m_lstPhoneNumbers.Size = new System.Drawing.Size(184, 92);
			this.m_lstPhoneNumbers.TabIndex = 10;
			// 
			// m_picEntity
			// 
			this.m_picEntity.Image = ((System.Drawing.Image)(resources.GetObject("m_picEntity.Image")));
			this.m_picEntity.Location = new System.Drawing.Point(16, 20);
			this.m_picEntity.Name = "m_picEntity";
			this.m_picEntity.Size = new System.Drawing.Size(16, 16);
			this.m_picEntity.SizeMode = System.Windows.Forms.PictureBoxSizeMode.AutoSize;
			this.m_picEntity.TabIndex = 37;
			this.m_picEntity.TabStop = false;
			// 
			// m_lnkMore
			// 
			this.m_lnkMore.AutoSize = true;
			this.m_lnkMore.BackColor = System.Drawing.Color.Transparent;
			this.m_lnkMore.Location = new System.Drawing.Point(16, 152);
			this.m_lnkMore.Name = "m_lnkMore";
			this.m_lnkMore.Size = new System.Drawing.Size(39, 16);
			this.m_lnkMore.TabIndex = 39;
			this.m_lnkMore.TabStop = true;
			this.m_lnkMore.Text = "More...";
			// 
			// ctrlAddressBook2
			// 
			this.Controls.Add(this.m_pnlMain);
			this.Name = "ctrlAddressBook2";
			this.Size = new System.Drawing.Size(216, 176);
			((System.ComponentModel.ISupportInitialize)(this.m_pnlMain)).EndInit();
			this.m_pnlMain.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.m_lstPhoneNumbers)).EndInit();
			this.ResumeLayout(false);

		}
		#endregion
		#region UI Events
		private void m_lstPhoneNumbers_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores changes that leave no selection, such as the Items.Clear in loadDialer.
			if (m_lstPhoneNumbers.SelectedItem != null)
			{
				if (PhoneNumberSelected != null)
					PhoneNumberSelected(this, this.SelectedPhoneNumber); 
			}
		}

		/// <summary>
		/// Opens frmAddressBook modally; on OK it reloads this panel with the chosen entity and
		/// number, and the form is disposed in every case.
		/// </summary>
		private void m_lnkMore_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Show the callerid search dialog
			using (frmAddressBook	form = new frmAddressBook())
			{
				// Get the selected caller id and display it
				if (form.ShowDialog(this) == DialogResult.OK)
				{
					DialerLoadArgs	args = new DialerLoadArgs(form.SelectedEntity, form.PhoneNumberSelected);
					loadDialer(args);
				}
			}
		}

		private void m_lnkEntity_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// Tag was set by loadDialer to the entity the link shows.
			PELDEBEX.Client.Framework.Business.IEntityItem entity = (PELDEBEX.Client.Framework.Business.IEntityItem)m_lnkEntity.Tag;
			EntityType entityType;

			// Only Communicator, Entity, Reply and Sponsor are forwarded; any other type makes the
			// click do nothing.
			if (entity.EntityType == EntityType.Communicator)
				entityType = EntityType.Communicator;
			else if (entity.EntityType == EntityType.Entity)
				entityType = EntityType.Entity;
			else if (entity.EntityType == EntityType.Reply)
				entityType = EntityType.Reply;
			else if (entity.EntityType == EntityType.Sponsor)
				entityType = EntityType.Sponsor;
			else
				return;

			SelectItemsArgs args = new SelectItemsArgs(
				entityType, new PELDEBEX.Client.Framework.Business.IEntityItem[] {entity});

			// Sends a SelectItems request, addressed by string names, to the business panel
			// module, carrying the single clicked entity.
			Actions.PerformAction("Main.BusinessPanel.Modules.ctrlBusinessPanel", "Main.BusinessPanel.SupportedKeys.SelectItems", this, args);
		}
		#endregion

		#region Handling language changed event
		private void LanguageService_OnLanguageChanged(object sender, string newLanguage)
		{
			// Language events may arrive off the UI thread; BeginInvoke queues the update without
			// blocking the sender.
			if (this.InvokeRequired)
				this.BeginInvoke(
					new changeUILanguageDlg(changeUILanguage));
			else
				changeUILanguage();
		}

		private void changeUILanguage()
		{
			// While the language service is disabled, the designer texts stay.
			if (!LanguageService.Enabled)
				return;

			m_lblChooseNumber.Text	= 
				LanguageService.GetString("Form.Phone.Dialer.ctrlAddressBook.m_lblChooseNumber");
			m_lnkMore.Text = 
				LanguageService.GetString("Form.Phone.Dialer.ctrlAddressBook.m_lnkMore");
		}

		private delegate void changeUILanguageDlg();
		#endregion
	}
}
