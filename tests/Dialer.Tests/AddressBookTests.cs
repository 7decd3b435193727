// The address-book dialog FrmAddressBook as the host opens it (the FrmAddressBook argument), over the
// entity-search module stand-in and the CRM records of host.json.
using System;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using PELDEBEX.Client.Phone.Dialer;
using PELDEBEX.Library.FormLibrary;
using StandIn;
using Xunit;

namespace Dialer.Tests
{
    public class AddressBookTests
    {
        private const int Alice = 0, Acme = 1, Bob = 2, BigDeal = 3, NoPick = -1;

        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        /// <summary>Performs the host's FrmAddressBook argument (a modal dialog) and waits for the dialog.</summary>
        private static FrmAddressBook Open(TestHost host) =>
            (FrmAddressBook)host.Modal(() => DialerHost.Program.Perform("FrmAddressBook"), f => f is FrmAddressBook);

        /// <summary>The entity-search module's record list, inside the dialog's module panel.</summary>
        private static ListBox Records(FrmAddressBook form) =>
            Field<Panel>(form, "pnlModule").Controls.OfType<ListBox>().Single();

        private static void Pick(ListBox records, int index)
        {
            records.ClearSelected();
            if (index >= 0) records.SelectedIndex = index;
        }

        private static string[] Numbers(FrmAddressBook form) =>
            Field<ListBox>(form, "lstPhoneNumbers").Items.Cast<object>().Select(i => i.ToString()).ToArray();

        /// <summary>Clicks Cancel and waits for the host to write the result.</summary>
        private static void Cancel(TestHost host, FrmAddressBook form)
        {
            host.Ui(() => Field<Button>(form, "btnCancel").PerformClick());
            Assert.True(TestHost.WaitFor(() => host.Written.Contains("FrmAddressBook Cancel")), host.Written);
        }

        private static bool OkEnabled(FrmAddressBook form) => Field<Button>(form, "btnSelect").Enabled;

        [Theory]
        [InlineData(Acme, "btnSelect", "FrmAddressBook OK Acme Ltd +1 (555) 0200")]
        [InlineData(BigDeal, "btnSelect", "FrmAddressBook OK Big Deal +1 (555) 0400")]
        [InlineData(Acme, "btnCancel", "FrmAddressBook Cancel")]
        public void PickingACompanyOrDealListsItsActiveNumbersAndOkReturnsTheFirst(int record, string button, string written)
        {
            // A label holding "inactive" in another casing, put first, is skipped as well.
            using var host = new TestHost(d => d.Entities[1].Numbers.Insert(0,
                new PhoneNumberData { Label = "Mobile (inactive)", CountryCode = "1", AreaCode = "555", LocalNumber = "0298" }));
            var form = Open(host);
            host.Ui(() => Pick(Records(form), record));

            Assert.Equal(record == Acme ? new[] { "+1 (555) 0200 Office" } : new[] { "+1 (555) 0400 Hotline" }, host.Ui(() => Numbers(form)));
            Assert.Equal(0, host.Ui(() => Field<ListBox>(form, "lstPhoneNumbers").SelectedIndex));
            Assert.True(host.Ui(() => OkEnabled(form)));
            Assert.Equal(record == Acme ? 2 : 4, host.Ui(() => form.SelectedEntity.Entity.Id));
            Assert.Equal(record == Acme ? "0200" : "0400", host.Ui(() => form.PhoneNumberSelected.LocalNumber));

            host.Ui(() => Field<Button>(form, button).PerformClick());
            Assert.True(TestHost.WaitFor(() => host.Written.Contains(written + Environment.NewLine)), host.Written);
            Assert.Null(host.OpenForm<FrmAddressBook>());
        }

        [Theory]
        [InlineData(Alice)]
        [InlineData(Bob)]
        [InlineData(NoPick)]
        public void APickOfAnotherTypeOrNoneLeavesTheListEmptyAndOkDisabled(int record)
        {
            using var host = new TestHost();
            var form = Open(host);
            host.Ui(() => Pick(Records(form), Acme));
            Assert.True(host.Ui(() => OkEnabled(form)));

            host.Ui(() => Pick(Records(form), record));
            Assert.Empty(host.Ui(() => Numbers(form)));
            Assert.False(host.Ui(() => OkEnabled(form)));
            Assert.Null(host.Ui(() => form.SelectedEntity));
            Cancel(host, form);
        }

        [Fact]
        public void AFailedNumberReadShowsTheMessageAndLeavesTheListEmpty()
        {
            // Numbers null in the server's data: its ReadAll of that record throws.
            using var host = new TestHost(d => d.Entities[1].Numbers = null);
            var form = Open(host);
            PELDEBEXMessageBox.LastMessage = null;
            // The message box is modal, so the pick is posted rather than waited for.
            var box = host.Modal(() => Pick(Records(form), Acme), f => f.GetType().Name == "MessageBoxForm");
            Assert.Equal("LNGN49", PELDEBEXMessageBox.LastMessage);
            host.Ui(() => box.Close());
            Assert.Empty(host.Ui(() => Numbers(form)));
            Assert.False(host.Ui(() => OkEnabled(form)));
            Cancel(host, form);
        }
    }
}
