/*
 * A WinForms control that shows the current call: a direction icon, the remote party's name and
 * number, and two links for the caller's matched entity and company. The public Update(CallInfo)
 * stores the call and looks up the caller entity through a service taken from the dependency
 * injection container, but only when the remote number changes. It then redraws through the
 * private Update(). Clicking a link asks the same service to focus that entity or company.
 */
using System;
using System.Text;
using System.Windows.Forms;
using DevExpress.Data.Utils;
using PELDEBEX.Client.Icon;
using PELDEBEX.Server.Access.Cache;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.Utils.DependencyInjection;

namespace PELDEBEX.Client.Phone.Dialer.Main
{
	public partial class CtrlCallingDisplay : UserControl
	{
		readonly IPhoneRelatedEntityService PhoneRelatedEntityService;

		/// <summary>
		/// Call and Entity are shared between the public Update, the click handlers and the redraw.
		/// </summary>
		CallInfo Call;
		EntityInfo Entity;


		public CtrlCallingDisplay()
		{
			InitializeComponent();
			this.PhoneRelatedEntityService = ApplicationDependencyInjection.ServiceProvider.GetService<IPhoneRelatedEntityService>();

			InitLanguage();
			AddEvent();
		}

		private void InitLanguage()
		{
			UpdateLanguage();
		}

		private void AddEvent()
		{
			this.LinkEntity.Click += LinkEntity_Click;
			this.LinkCompany.Click += LinkCompany_Click;

			Language.LanguageService.LanguageChanged += LanguageChanged;
		}

		public void Update(CallInfo callInfo)
		{
			// Null-safe comparison. If there was no call before and the new call has no number,
			// both sides are null, so this counts as no change and the lookup is skipped.
			bool change = this.Call?.Remote?.Number != callInfo?.Remote?.Number;
			this.Call = callInfo;

			if (change)
			{
				if (this.Call?.Remote?.Number != null)
				{
					this.Entity = this.PhoneRelatedEntityService.FindCallerEntity(this.Call.Remote.Number);
				}
				else
				{
					this.Entity = null;
				}
			}

			// Redraw even when the number is unchanged, because the direction or remote name may
			// differ.
			this.Update();
		}

		private void LinkCompany_Click(object sender, EventArgs e)
		{
			if (this.Entity?.Company != null)
			{
				this.PhoneRelatedEntityService.FocusEntity(this.Entity.Company);
			}
		}

		private void LinkEntity_Click(object sender, EventArgs e)
		{
			if (this.Entity?.Entity != null)
			{
				this.PhoneRelatedEntityService.FocusEntity(this.Entity.Entity);
			}
		}

		private void Update()
		{
			// With no call, the previous icon is left in place.
			if (this.Call != null)
			{
				if (this.Call.IsIncoming)
				{
					this.PictureBox.Image = ControlIconList.ImageList.Images[ControlIconList.CallIncoming];
				}
				else
				{
					this.PictureBox.Image = ControlIconList.ImageList.Images[ControlIconList.CallOutgoing];
				}
			}

			if (this.Call?.Remote != null)
			{
				var builder = new StringBuilder();
				// Name "A" and number "123" give "A / 123", only a name gives "A", and neither
				// gives an empty label.
				if (!string.IsNullOrWhiteSpace(this.Call.Remote.Name))
				{
					builder.Append(this.Call.Remote.Name);
				}

				if (!string.IsNullOrWhiteSpace(this.Call.Remote.Number))
				{
					if (builder.Length > 0)
					{
						builder.Append(" / ");
					}
					builder.Append(this.Call.Remote.Number);
				}

				this.LabelRemote.Text = builder.ToString();
			}
			else
			{
				this.LabelRemote.Text = "";
			}

			// When nothing was found, the link is blanked and disabled, so the click handlers'
			// null checks are a second guard.
			if (this.Entity?.Entity != null)
			{
				this.LinkEntity.Text = this.Entity.EntityName ?? "";
				this.LinkEntity.Enabled = true;
			}
			else
			{
				this.LinkEntity.Text = "";
				this.LinkEntity.Enabled = false;
			}

			if (this.Entity?.Company != null)
			{
				this.LinkCompany.Text = this.Entity.CompanyName ?? "";
				this.LinkCompany.Enabled = true;
			}
			else
			{
				this.LinkCompany.Text = "";
				this.LinkCompany.Enabled = false;
			}
		}

		void LanguageChanged(object sender, string message)
		{
			// The event may be raised on another thread. BeginInvoke moves the work to the UI
			// thread without blocking the caller.
			if (this.InvokeRequired)
			{
				this.BeginInvoke(new Action(UpdateLanguage));
				return;
			}
			UpdateLanguage();
		}

		private void UpdateLanguage()
		{
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// Detaching here releases the reference that the language event holds to this
				// control.
				Client.Language.LanguageService.LanguageChanged -= LanguageChanged;
				if (components != null)
					components.Dispose();
			}
			base.Dispose(disposing);
		}
	}
}
