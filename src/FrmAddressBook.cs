/*
 * Dialog that hosts a DLT module for choosing an entity and lists that entity's phone numbers so
 * one can be picked to dial. The constructor builds the controls, creates and shows the module
 * inside pnlModule, then subscribes to the module's SelectedEntityChange event. Each change clears
 * the list and, for a Companies or Deals selection, reads the first entity's numbers from the
 * server. Select sets DialogResult to OK and closes, after which callers read PhoneNumberSelected
 * and SelectedEntity. The form also follows LanguageService.LanguageChanged and detaches from it
 * in Dispose.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;

using Microsoft.Extensions.Logging;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Global;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Phone.Dialer {
	public class FrmAddressBook : XtraForm {
		#region Constructors
		public FrmAddressBook() {
			server
				= ServerProvider.Server;
			// Order matters: the controls must exist before the module is shown in pnlModule and
			// texts are applied, and the module must exist before its event is registered.
			InitializeComponent();
			InitializeModule();
			WireEvents();
			RegisterModuleEvents();
		}
		#endregion
		#region Methods
		private void InitializeModule() {
			SuspendLayout();
			this.module = ModuleInfoCollection.InstanceOf()[ModuleName.DLT]
				.CreateModule(new LoadOptionsArgs(true, true, true, Global.Global.IsEnabled(ServerCluster.License.ClientFeatureType.Client), true), false);
			this.module.ShowUI(false, pnlModule, true);
			// Cancel is the default result, so any close other than the Select button reports
			// Cancel.
			this.DialogResult = DialogResult.Cancel;
			ApplyLanguage();
			ResumeLayout(false);
		}

		private void WireEvents() {
			this.btnSelect.Click += btnSelect_Click;
			this.btnCancel.Click += btnCancel_Click;
			LanguageService.LanguageChanged += OnLanguageChanged;
		}

		private void RegisterModuleEvents() {
			module.AddSupportedEvent(EventName.DLT.SelectedEntityChange, OnSelectedEntityChange, false);
		}

		/// <summary>
		/// Clears once the event is the hosted module's, so any event of it that is rejected below
		/// leaves an empty list and a disabled Select button. Always returns null.
		/// </summary>
		private EventArgs OnSelectedEntityChange(string key, object sender, EventArgs e) {
			if (sender != this.module) {
				return null;
			}
			ClearSelection();

			MultiEntityArgs args = (MultiEntityArgs)e;
			if (args.Entities.Count == 0) {
				return null;
			}
			if (!((args.PanelEntityType == EntityType.Companies)
					|| (args.PanelEntityType == EntityType.Deals))) {
				return null;
			}
			// Only the first entity is used; with three entities selected, only the numbers of
			// Entities[0] are listed.
			selectedEntity = args.Entities[0];
			LoadPhoneNumbers(selectedEntity.Entity);
			return null;
		}

		private void ClearSelection() {
			this.lstPhoneNumbers.Items.Clear();
			this.btnSelect.Enabled = false;
			selectedEntity = null;
		}

		private void LoadPhoneNumbers(Entity entity) {
			IList<PhoneNumber> phoneNumbers;
			try {
				phoneNumbers = server.PhoneNumberDB.ReadAll(entity);
			}
			catch (Exception ex) {
				// ClearSelection has already run, so after this message the list stays empty and
				// Select stays disabled.
				logger.LogError(ex, "Retrieving the phone numbers for the newly selected entity in the group window.");
				PELDEBEXMessageBox.Show(LanguageService.GetString(LanguageService.LangKey.LNGN49, new object[] { LanguageService.GetString(LanguageService.LangKey.LNGN524).ToLower() }), LanguageService.GetString(LanguageService.LangKey.LNGN535), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);

				return;
			}

			for (int i = 0; i < phoneNumbers.Count; i++) {
				// Labels containing "INACTIVE" in any letter case are skipped; for example,
				// "Mobile (inactive)" never appears in the list.
				if (phoneNumbers[i].Label.IndexOf("INACTIVE", StringComparison.OrdinalIgnoreCase) == -1) {
					NumberHelper numberHelper = new NumberHelper(phoneNumbers[i]);
					lstPhoneNumbers.Items.Add(numberHelper);
				}
			}
			// The first item is preselected, so whenever Select is enabled, PhoneNumberSelected
			// returns a number rather than null.
			if (lstPhoneNumbers.Items.Count > 0) {
				lstPhoneNumbers.SelectedIndex = 0;
				btnSelect.Enabled = true;
			}
		}
		#endregion
		#region Properties
		public PhoneNumber PhoneNumberSelected {
			get {
				// The list holds NumberHelper wrappers, so the selection is unwrapped to its
				// PhoneNumber.
				if (lstPhoneNumbers.SelectedItem != null) {
					return ((NumberHelper)lstPhoneNumbers.SelectedItem).PhoneNumber;
				}
				return null;
			}
		}

		public IEntityItem SelectedEntity {
			get {
				return selectedEntity;
			}
		}
		#endregion
		#region Control Methods
		private void btnSelect_Click(object sender, System.EventArgs e) {
			DialogResult = DialogResult.OK;
			Close();
		}

		private void btnCancel_Click(object sender, System.EventArgs e) {
		}

		private void OnLanguageChanged(object sender, string e) {
			// When the event is raised off the UI thread, BeginInvoke queues ApplyLanguage on the
			// form's thread without waiting for it.
			if (InvokeRequired) {
				BeginInvoke(new System.Action(ApplyLanguage));
				return;
			}
			ApplyLanguage();
		}

		private void ApplyLanguage() {
			this.Text = LanguageService.GetString(LanguageService.LangKey.LNGN612);
			lblInstructions.Text = LanguageService.GetString(LanguageService.LangKey.LNGN613);
			lblSelect.Text = LanguageService.GetString(LanguageService.LangKey.LNGN712);
			btnCancel.Text = LanguageService.GetString(LanguageService.LangKey.LNGN98);
			btnSelect.Text = LanguageService.GetString(LanguageService.LangKey.LNGN686);
		}

		protected override void Dispose(bool disposing) {
			if (disposing) {
				components?.Dispose();
				// LanguageChanged is static, so without this the service would keep the disposed
				// form reachable and keep calling ApplyLanguage on it.
				LanguageService.LanguageChanged -= OnLanguageChanged;
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Windows Forms Designer Code
		private void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(FrmAddressBook));
			this.pnlModule = new System.Windows.Forms.Panel();
			this.lblInstructions = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnCancel = new DevExpress.XtraEditors.SimpleButton();
			this.btnSelect = new DevExpress.XtraEditors.SimpleButton();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.lstPhoneNumbers = new DevExpress.XtraEditors.ListBoxControl();
			this.lblSelect = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.lstPhoneNumbers)).BeginInit();
			this.SuspendLayout();
			// 
			// pnlModule
			// 
			this.pnlModule.Location = new System.Drawing.Point(12, 28);
			this.pnlModule.Name = "pnlModule";
			this.pnlModule.Size = new System.Drawing.Size(360, 320);
			this.pnlModule.TabIndex = 1;
			// 
			// lblInstructions
			// 
			this.lblInstructions.AutoSize = true;
			this.lblInstructions.Location = new System.Drawing.Point(12, 12);
			this.lblInstructions.Name = "lblInstructions";
			this.lblInstructions.Size = new System.Drawing.Size(253, 16);
			this.lblInstructions.TabIndex = 0;
			this.lblInstructions.Text = "Select a person from the search field (top)";
			// 
			// groupBox1
			// 
			this.groupBox1.Location = new System.Drawing.Point(-24, 364);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(736, 3);
			this.groupBox1.TabIndex = 4;
			this.groupBox1.TabStop = false;
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(296, 376);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(80, 28);
			this.btnCancel.TabIndex = 6;
			this.btnCancel.Text = "&Cancel";
			// 
			// btnSelect
			// 
			this.btnSelect.Enabled = false;
			this.btnSelect.Location = new System.Drawing.Point(208, 376);
			this.btnSelect.Name = "btnSelect";
			this.btnSelect.Size = new System.Drawing.Size(80, 28);
			this.btnSelect.TabIndex = 5;
			this.btnSelect.Text = "OK";
			// 
			// imageList1
			// 
			this.imageList1.ImageSize = new System.Drawing.Size(16, 16);
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			// 
			// lstPhoneNumbers
			// 
			this.lstPhoneNumbers.Location = new System.Drawing.Point(380, 28);
			this.lstPhoneNumbers.Name = "lstPhoneNumbers";
			this.lstPhoneNumbers.Size = new System.Drawing.Size(196, 320);
			this.lstPhoneNumbers.TabIndex = 3;
			// 
			// lblSelect
			// 
			this.lblSelect.AutoSize = true;
			this.lblSelect.Font = new System.Drawing.Font("Tahoma", 8F);
			this.lblSelect.Location = new System.Drawing.Point(380, 12);
			this.lblSelect.Name = "lblSelect";
			this.lblSelect.Size = new System.Drawing.Size(196, 16);
			this.lblSelect.TabIndex = 2;
			this.lblSelect.Text = "Please select the Phone number to dial";
			// 
			// FrmAddressBook
			// 
			this.AcceptButton = this.btnSelect;
			this.Appearance.Font = new System.Drawing.Font("Tahoma", 8F);
			this.Appearance.Options.UseFont = true;
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(586, 416);
			this.Controls.Add(this.lstPhoneNumbers);
			this.Controls.Add(this.lblSelect);
			this.Controls.Add(this.lblInstructions);
			this.Controls.Add(this.btnSelect);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.pnlModule);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "FrmAddressBook";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Select Address";
			this.TopMost = true;
			((System.ComponentModel.ISupportInitialize)(this.lstPhoneNumbers)).EndInit();
			this.ResumeLayout(false);
		}
		#endregion
		#region Class Constructors
		static FrmAddressBook() {
			logger = AppLogger.CreateLogger(System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);
		}
		#endregion
		#region Fields
		private readonly IClientImpl server;
		private PELDEBEX.Client.Framework.IModule module;
		/// <summary>
		/// Null until a Companies or Deals selection arrives, and reset on every module selection
		/// event.
		/// </summary>
		private IEntityItem selectedEntity;
		private IContainer components;
		private System.Windows.Forms.Panel pnlModule;
		private System.Windows.Forms.Label lblInstructions;
		private System.Windows.Forms.GroupBox groupBox1;
		private DevExpress.XtraEditors.SimpleButton btnCancel;
		private DevExpress.XtraEditors.SimpleButton btnSelect;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.Label lblSelect;
		private DevExpress.XtraEditors.ListBoxControl lstPhoneNumbers;
		private static readonly ILogger logger;
		#endregion
	}
}
