/*
 * A user control that shows one contact and that contact's phone numbers for the dialer, and
 * reports which number the user picks. LoadDialer shows the contact as a clickable link when an
 * entity is given and as a plain label otherwise. It lists the caller's SelectedNumber first, then
 * adds the entity's numbers read from the server, selects the first entry and raises
 * PhoneNumberSelected. Later list selection changes raise the same event. Clicking the link opens
 * the entity in the business panel. The LanguageChanged subscription made in the constructor is
 * removed in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.Extensions.Logging;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Framework.Main;
using PELDEBEX.Client.Framework.Main.BusinessPanel.EventArgs;
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;
using PELDEBEX.Client.Language;
using PELDEBEX.Library.ClientLibrary;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;
using PhoneNumber = PELDEBEX.ServerCluster.Property.PhoneNumber;
using PELDEBEX.Utils.Common;

namespace PELDEBEX.Client.Phone.Dialer;

public partial class CtrlAddressBook : DevExpress.XtraEditors.XtraUserControl
{
    //The instance of log
    private static readonly ILogger s_logger = AppLogger.CreateLogger(
        System.Reflection.MethodBase.GetCurrentMethod()?.DeclaringType);

    /// <summary>
    /// Its argument comes from the PhoneNumber property, so it carries null when the selected item
    /// is not a NumberHelper.
    /// </summary>
    public event EventHandler<PhoneNumberSelectEventArgs>? PhoneNumberSelected;

    public CtrlAddressBook()
    {
        // InitializeComponent must run first, because InitialSettings attaches handlers to the
        // controls it creates.
        InitializeComponent();
        InitialSettings();
        InitialData();
    }

    /// <summary>
    /// Starts in the no-contact state, with the label shown and the link hidden, until LoadDialer
    /// receives an entity.
    /// </summary>
    private void InitialData()
    {
        labelContact.Visible = true;
        linkContact.Visible = false;

        InitializeLanguage();
    }

    private void InitialSettings()
    {
        listPhoneNumbers.SelectedIndexChanged += HandlePhoneListSelectedIndexChanged;
        linkContact.LinkClicked += HandleContactLinkClicked;
        // Removed again in Dispose so the language service does not keep calling into a disposed
        // control.
        LanguageService.LanguageChanged += HandleLanguageChanged;
    }

    public void LoadDialer(DialerLoadArgs args)
    {
        if (args.Entity != null)
        {
            pictureContact.Image = Entity.GetEntityImage(args.Entity.EntityType);
            linkContact.Text = args.Entity.ToString();
            // The entity is kept in Tag so HandleContactLinkClicked can cast it back to
            // IEntityItem.
            linkContact.Tag = args.Entity;
            labelContact.Visible = false;
            linkContact.Visible = true;
        }
        else
        {
            labelContact.Text = "《" + LanguageService.GetString("ID_248_28") + "》";
            labelContact.Visible = true;
            linkContact.Visible = false;
        }

        // The list is rebuilt on every load, and the caller's SelectedNumber goes in first so it
        // becomes the default selection.
        listPhoneNumbers.Items.Clear();
        if (args.SelectedNumber != null)
        {
            NumberHelper number = new NumberHelper(args.SelectedNumber);
            listPhoneNumbers.Items.Add(number);
        }

        if (args.Entity != null)
        {
            IList<PhoneNumber> numbers;
            try
            {
                numbers = ServerProvider.Server.PhoneNumberDB.ReadAll(args.Entity.Entity);
            }
            catch(Exception ex)
            {
                s_logger.LogError(ex, "Read Phone Number failed. ");

                PELDEBEXMessageBox.Show(LanguageService.GetString("DEFAULT_OPERATION_FAIL_MESSAGE",
                        LanguageService.GetString("ID_410").ToLower()),
                    LanguageService.GetString("DEFAULT_MESSAGE_BOX_TITLE"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                // Returning here skips the selection step, so after a failed read only the
                // SelectedNumber, if any, is listed and no PhoneNumberSelected is raised.
                return;
            }

            for (int i = 0; i < numbers.Count; i++)
            {
                // Numbers whose label contains "MailInvoice", in any letter case, are left out.
                if (numbers[i].Label.IndexOf("MailInvoice", StringComparison.OrdinalIgnoreCase) != -1)
                    continue;

                bool exists = false;
                // Entries are matched by their ToString forms. For example, if the SelectedNumber
                // and an entity number print the same text, the list holds one entry for both.
                foreach (NumberHelper existing in listPhoneNumbers.Items)
                {
                    if (existing.PhoneNumber.ToString() == numbers[i].ToString())
                    {
                        exists = true;
                        break;
                    }
                }

                if (!exists)
                {
                    NumberHelper number = new NumberHelper(numbers[i]);
                    listPhoneNumbers.Items.Add(number);
                }
            }
        }

        if (listPhoneNumbers.Items.Count != 0)
        {
            // The first entry, which is the SelectedNumber when one was given, becomes the
            // selection and is announced to subscribers.
            listPhoneNumbers.SelectedItem = listPhoneNumbers.Items[0];
            PhoneNumberSelected?.Invoke(
                this,
                new PhoneNumberSelectEventArgs(PhoneNumber));
        }
    }

    private PhoneNumber? PhoneNumber => (listPhoneNumbers.SelectedItem as NumberHelper)?.PhoneNumber;

    private void HandlePhoneListSelectedIndexChanged(object? sender, EventArgs e)
    {
        // Clearing the list can leave nothing selected, and this check keeps such changes from
        // being reported.
        if (listPhoneNumbers.SelectedItem != null)
        {
            PhoneNumberSelected?.Invoke(
                this,
                new PhoneNumberSelectEventArgs(PhoneNumber));
        }
    }

    private void HandleContactLinkClicked(object? sender, LinkLabelLinkClickedEventArgs e)
    {
        // Tag is only set in LoadDialer's entity branch, and the link is only visible after that
        // branch has run.
        IEntityItem item = (IEntityItem)linkContact.Tag;

        EntityType type;

        // Only Staff, Participant, Course and Enquiry items are forwarded; any other type is
        // ignored without a message.
        if (item.EntityType == EntityType.Staff)
            type = EntityType.Staff;
        else if (item.EntityType == EntityType.Participant)
            type = EntityType.Participant;
        else if (item.EntityType == EntityType.Course)
            type = EntityType.Course;
        else if (item.EntityType == EntityType.Enquiry)
            type = EntityType.Enquiry;
        else
            return;

        // Asks the business panel to activate with this single item selected.
        Client.Framework.Actions.PerformAction("BusinessPanel", "Activate", this,
            new SelectItemsArgs(type, new IEntityItem[] { item }));
    }

    private void HandleLanguageChanged(object sender, string languageInformation)
    {
        // The event can arrive off the UI thread, so the text update is queued onto the control's
        // thread instead of touching the label directly.
        if (InvokeRequired)
        {
            BeginInvoke(new Action(InitializeLanguage));
            return;
        }

        InitializeLanguage();
    }

    private void InitializeLanguage()
    {
        labelPhoneNumbers.Text = LanguageService.GetString("ID_111092");
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            LanguageService.LanguageChanged -= HandleLanguageChanged;
            components?.Dispose();
        }

        base.Dispose(disposing);
    }
}
