/*
 * A modal picker that shows a business panel module on the left and lists the phone numbers of the
 * entity selected there on the right. The constructor builds the controls and creates the panel
 * module inside m_pnlBusinessPanel. It then hooks the button and language events and subscribes to
 * the panel's selection-changed event. Each selection change clears the list and disables OK, then
 * reads the entity's numbers from the server, drops fax-labelled ones and selects the first. After
 * OK, callers read PhoneNumberSelected and SelectedEntity.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using PELDEBEX.ServerCluster.Common;
using PELDEBEX.ServerCluster.Property;
using log4net;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Access.Cache;
using PELDEBEX.Library.WindowsAPI;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Client.Language;

namespace PELDEBEX.Client.Phone.Dialer {
	public class frmAddressBook : XtraForm {
		#region Member variables
        private static readonly ILog m_logger = log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType);

		private IContainer components;
		private Panel m_pnlBusinessPanel;
		private Label m_lblInfo1;
		private GroupBox m_grpLineBottom;
		private SimpleButton m_cmdCancel;
		private SimpleButton m_cmdOK;
		private ImageList m_ilsMain;         
		private PELDEBEX.Client.Framework.IModule m_modBusinessPanel;
		private PELDEBEX.Client.Framework.Business.IEntityItem   m_selectedEntity;
		/// <summary>
		/// Taken from ServerProvider.Server once, when the form is constructed.
		/// </summary>
		private IClientImpl m_server = ServerProvider.Server;
        private Label m_lblChooseNumber;
        private ListBoxControl m_lstPhoneNumbers;
		#endregion

		public frmAddressBook()
		{
			InitializeComponent();
			
			initControls();
			initEvents();
			// Must run after initControls, which creates m_modBusinessPanel.
			registerActions();
		}

		#region initialization stuff
		private void initControls () {
			SuspendLayout();

			// Only the fourth flag varies, following whether the AdvancedSearch license feature is
			// enabled.
			LoadOptionsArgs args = new LoadOptionsArgs(true,true,true,
				Client.Global.Global.IsEnabled(ServerCluster.License.ClientFeatureType.AdvancedSearch),true);

			m_modBusinessPanel = ModuleInfoCollection.InstanceOf()["Main.BusinessPanel.Modules.ctrlBusinessPanel"].
				CreateModule(args, false);
			m_modBusinessPanel.ShowUI(false, m_pnlBusinessPanel);

			// Closing the form by any route other than OK therefore reports Cancel.
			DialogResult = DialogResult.Cancel;
            changeUILanguage(); 
			ResumeLayout(false);
		}

		private void initEvents () {
			m_cmdOK.Click									+= new System.EventHandler(this.m_cmdOK_Click);
            m_cmdCancel.Click								+= new System.EventHandler(this.m_cmdCancel_Click);
            LanguageService.OnLanguageChanged              += new LanguageChangedDlg(LanguageService_OnLanguageChanged);
		}
        
		private void registerActions () {
            m_modBusinessPanel.AddSupportedEvent("Main.BusinessPanel.EventKeys.SelectedEntitiesChanged", new EventModuleHandler(onLoadPhoneNumber));
        }

		#endregion

		#region event handling

        private EventArgs onLoadPhoneNumber(string key, object sender, EventArgs e) {
            // Runs before the sender check, so any selection event clears the list, disables OK
            // and forgets the previous entity.
            reset();
            if (sender != this.m_modBusinessPanel)
                return null;
            MultiEntityArgs args = (MultiEntityArgs)e;
            if (args.Entities.Length == 0)
                return null;
            // Only Individual or Organization selections load numbers; other types leave the list
            // empty and OK disabled.
            if (args.Type != EntityType.Individual && args.Type != EntityType.Organization)
                return null;

            // With several entities selected, only the first is used.
            m_selectedEntity = args.Entities[0];

            loadPhoneNumbers(m_selectedEntity.Entity);
            return null;
        }

        private void reset() {
            this.m_lstPhoneNumbers.Items.Clear();
            this.m_cmdOK.Enabled = false;
            m_selectedEntity = null;
        }

        private void loadPhoneNumbers(EntityBase entity) {
            IList<PhoneNumber> numbers;
            try {
                numbers = m_server.PhoneNumberDB.ReadAll(entity);
            } catch (Exception ex) {
                m_logger.Error("Failed to load phone numbers from database!", ex);
                string strTitle = LanguageService.GetString("Common.Dialog.16");
                PELDEBEXMessageBox.Show(ex.Message, strTitle);
                return;
            }

            for (int i = 0; i < numbers.Count; i++) {
                // A case-insensitive substring match, so a label such as "Home Fax" is skipped.
                if (numbers[i].Label.ToLower().IndexOf("fax") > -1)
                    continue; // Skip any fax numbers, for our purposes they are useless.

                NumberHelper numHelper = new NumberHelper(numbers[i]);
                m_lstPhoneNumbers.Items.Add(numHelper);
            }

            // OK becomes enabled only when at least one non-fax number was added.
            if (m_lstPhoneNumbers.Items.Count != 0) {
                m_lstPhoneNumbers.SelectedIndex = 0;
                this.m_cmdOK.Enabled = true;
            }
        }

        public PhoneNumber PhoneNumberSelected {
            get {
                // Null when the list is empty or nothing is selected.
                if (this.m_lstPhoneNumbers.SelectedItem != null) {
                    NumberHelper numHelper = (NumberHelper)this.m_lstPhoneNumbers.SelectedItem;
                    return numHelper.PhoneNumber;
                }
               
                return null;
            }
        }

        public IEntityItem SelectedEntity {
            get {
                 return m_selectedEntity;
            }
        }   

        #endregion
		#region declarations

		protected override void Dispose( bool disposing ) {
			if( disposing ) {
                // Removing a new delegate instance works because delegates compare equal by target
                // and method. This detaches the form from the static language event.
                LanguageService.OnLanguageChanged -= new LanguageChangedDlg(LanguageService_OnLanguageChanged);

				if(components != null) {
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmAddressBook));
            this.m_pnlBusinessPanel = new System.Windows.Forms.Panel();
            this.m_lblInfo1 = new System.Windows.Forms.Label();
            this.m_grpLineBottom = new System.Windows.Forms.GroupBox();
            this.m_cmdCancel = new DevExpress.XtraEditors.SimpleButton();
            this.m_cmdOK = new DevExpress.XtraEditors.SimpleButton();
            this.m_ilsMain = new System.Windows.Forms.ImageList(this.components);
            this.m_lstPhoneNumbers = new DevExpress.XtraEditors.ListBoxControl();
            this.m_lblChooseNumber = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.m_lstPhoneNumbers)).BeginInit();
            this.SuspendLayout();
            // 
            // m_pnlBusinessPanel
            // 
            this.m_pnlBusinessPanel.Location = new System.Drawing.Point(12, 28);
            this.m_pnlBusinessPanel.Name = "m_pnlBusinessPanel";
            this.m_pnlBusinessPanel.Size = new System.Drawing.Size(360, 320);
            this.m_pnlBusinessPanel.TabIndex = 1;
            // 
            // m_lblInfo1
            // 
            this.m_lblInfo1.AutoSize = true;
            this.m_lblInfo1.Location = new System.Drawing.Point(12, 12);
            this.m_lblInfo1.Name = "m_lblInfo1";
            this.m_lblInfo1.Size = new System.Drawing.Size(253, 16);
            this.m_lblInfo1.TabIndex = 0;
            this.m_lblInfo1.Text = "Select an entity from the Business Relations below:";
            // 
            // m_grpLineBottom
            // 
            this.m_grpLineBottom.Location = new System.Drawing.Point(-24, 364);
            this.m_grpLineBottom.Name = "m_grpLineBottom";
            this.m_grpLineBottom.Size = new System.Drawing.Size(736, 3);
            this.m_grpLineBottom.TabIndex = 4;
            this.m_grpLineBottom.TabStop = false;
            // 
            // m_cmdCancel
            // 
            this.m_cmdCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_cmdCancel.Location = new System.Drawing.Point(296, 376);
            this.m_cmdCancel.Name = "m_cmdCancel";
            this.m_cmdCancel.Size = new System.Drawing.Size(80, 28);
            this.m_cmdCancel.TabIndex = 6;
            this.m_cmdCancel.Text = "&Cancel";
            // 
            // m_cmdOK
            // 
            this.m_cmdOK.Enabled = false;
            this.m_cmdOK.Location = new System.Drawing.Point(208, 376);
            this.m_cmdOK.Name = "m_cmdOK";
            this.m_cmdOK.Size = new System.Drawing.Size(80, 28);
            this.m_cmdOK.TabIndex = 5;
            this.m_cmdOK.Text = "&OK";
            // 
            // m_ilsMain
            // 
            this.m_ilsMain.ImageSize = new System.Drawing.Size(16, 16);
            this.m_ilsMain.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("m_ilsMain.ImageStream")));
            this.m_ilsMain.TransparentColor = System.Drawing.Color.Transparent;
            // 
            // m_lstPhoneNumbers
            // 
            this.m_lstPhoneNumbers.Location = new System.Drawing.Point(380, 28);
            this.m_lstPhoneNumbers.Name = "m_lstPhoneNumbers";
            this.m_lstPhoneNumbers.Size = new System.Drawing.Size(196, 320);
            this.m_lstPhoneNumbers.TabIndex = 3;
            // 
            // m_lblChooseNumber
            // 
            this.m_lblChooseNumber.AutoSize = true;
            this.m_lblChooseNumber.Font = new System.Drawing.Font("Tahoma", 8F);
            this.m_lblChooseNumber.Location = new System.Drawing.Point(380, 12);
            this.m_lblChooseNumber.Name = "m_lblChooseNumber";
            this.m_lblChooseNumber.Size = new System.Drawing.Size(196, 16);
            this.m_lblChooseNumber.TabIndex = 2;
            this.m_lblChooseNumber.Text = "Select a number from the following list:";
            // 
            // frmAddressBook
            // 
            this.AcceptButton = this.m_cmdOK;
            this.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
            this.Appearance.Options.UseFont = true;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.CancelButton = this.m_cmdCancel;
            this.ClientSize = new System.Drawing.Size(586, 416);
            this.Controls.Add(this.m_lstPhoneNumbers);
            this.Controls.Add(this.m_lblChooseNumber);
            this.Controls.Add(this.m_lblInfo1);
            this.Controls.Add(this.m_cmdOK);
            this.Controls.Add(this.m_cmdCancel);
            this.Controls.Add(this.m_grpLineBottom);
            this.Controls.Add(this.m_pnlBusinessPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmAddressBook";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select a number";
            this.TopMost = true;
            ((System.ComponentModel.ISupportInitialize)(this.m_lstPhoneNumbers)).EndInit();
            this.ResumeLayout(false);

        }

		/// <summary>
		/// Also reached by Enter, because m_cmdOK is the form's AcceptButton.
		/// </summary>
		private void m_cmdOK_Click(object sender, EventArgs e) {
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Nothing to do here, since the button's DialogResult of Cancel already closes the modal
		/// form with that result.
		/// </summary>
		private void m_cmdCancel_Click(object sender, EventArgs e)  {
		}

        private void LanguageService_OnLanguageChanged(object sender, string newLanguage) {
            // The language event may arrive on another thread, so the update is queued to the UI
            // thread without blocking the caller.
            if (this.InvokeRequired)
                this.BeginInvoke(new changeUILanguageDlg(changeUILanguage));
            else
                changeUILanguage();
        }

        private delegate void changeUILanguageDlg();
        private void changeUILanguage() {
            // When the service is disabled, the English designer texts remain.
            if (!LanguageService.Enabled)
                return;

            this.Text = LanguageService.GetString("Form.Phone.Dialer.frmAddressBook.Title");
            m_lblInfo1.Text = LanguageService.GetString("Form.Phone.Dialer.frmAddressBook.m_lblInfo1");
            m_lblChooseNumber.Text = LanguageService.GetString("Form.Phone.Dialer.frmAddressBook.m_lblChooseNumber");

            m_cmdCancel.Text = LanguageService.GetString("Common.Button.Cancel");
            m_cmdOK.Text = LanguageService.GetString("Common.Button.Ok");
        }

	
	#endregion
   } 
}
