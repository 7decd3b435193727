/*
 * Drives the FrmDialer window through a TestHost. Each test builds host data, performs host
 * commands such as StartSoftPhone or ShowFrmDialer=<id>, and then reads the window's private
 * controls by reflection inside host.Ui. The tests check texts, enabled states and the lines the
 * host has written. Calls go through the class-wide Pbx: Command makes it ring, answer or hang up
 * extension 1001, and Saw checks what it received from the softphone. Tests of the call logs point
 * TelephonyPath at a fresh temporary folder, and they seed or read the JSON files in its "0"
 * subfolder.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraTab;
using Newtonsoft.Json;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Phone.Dialer;
using PELDEBEX.Client.Phone.Dialer.Main;
using PELDEBEX.Library.FormLibrary;
using PELDEBEX.Utils.DependencyInjection;
using StandIn;
using Xunit;

namespace Dialer.Tests
{
    /// <summary>The dialer window (FrmDialer) the host opens with ShowFrmDialer / ShowFrmDialer_Other, and incoming calls.</summary>
    /// <summary>One phone server for the whole class (each test hangs up extension 1001 first).</summary>
    public class FrmDialerTests : IClassFixture<Pbx>
    {
        /// <summary>
        /// The xUnit class fixture creates this server once and hands the same instance to every
        /// test's class instance, so calls made by one test can still be on it when the next test
        /// starts.
        /// </summary>
        private readonly Pbx pbx;
        public FrmDialerTests(Pbx pbx)
        {
            this.pbx = pbx;
            pbx.Command("hangup 1001");  // no call left over from the test before
        }

        /// <summary>
        /// Covers instance members of either visibility, so Field and Raise reach the designer's
        /// private controls. Static members are left out, which is why DialerListens passes its own
        /// flags to read LanguageChanged.
        /// </summary>
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        /// <summary>
        /// Looks the name up on the runtime type. A missing name makes GetField return null, and
        /// GetValue on it then throws, so a renamed control fails the test right here.
        /// </summary>
        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);

        /// <summary>Calls a control's protected On... method, as a user action would raise it.</summary>
        private static void Raise(object control, string method, EventArgs e) =>
            control.GetType().GetMethods(Any).First(m => m.Name == method && m.GetParameters().Length == 1).Invoke(control, new object[] { e });

        /// <summary>
        /// One random root per test run. Hosts get GUID subfolders below it, so call logs from
        /// other tests or earlier runs are never read back. The "N" format writes the GUID as 32
        /// hex digits without hyphens.
        /// </summary>
        private static readonly string Telephony = Path.Combine(Path.GetTempPath(), "dialer-tel-" + Guid.NewGuid().ToString("N"));

        /// <summary>Host data for the dialer: no idle close unless asked, logs in a folder of this test's own.</summary>
        private static TestHost NewHost(int displaySeconds = 0, Action<HostData> edit = null, string telephony = null) => new TestHost(d =>
        {
            // Zero is the default; only the idle-close test passes 1 second and then waits 2500
            // ms.
            d.SoftPhone.PhoneDialerDisplayTimeInSeconds = displaySeconds;
            // A test that must seed a log before the host starts, or read one afterwards, passes
            // its own folder; every other host gets a fresh one.
            d.TelephonyPath = telephony ?? Path.Combine(Telephony, Guid.NewGuid().ToString("N"));
            // Runs after the two settings above, so a test's edit can override them or change the
            // entities and numbers.
            edit?.Invoke(d);
        });

        /// <summary>
        /// The softphone is started before any of the given show commands, and the commands run in
        /// the order given.
        /// </summary>
        private static FrmDialer Open(TestHost host, params string[] args)
        {
            host.Perform("StartSoftPhone");
            foreach (var arg in args) host.Perform(arg);
            // WaitFor returns whether the condition came true in time. Asserting on it turns a
            // window that never opens into a failure with this message, instead of a null form
            // later on.
            Assert.True(TestHost.WaitFor(() => host.OpenForm<FrmDialer>() != null), "the dialer did not open");
            return host.OpenForm<FrmDialer>();
        }

        /// <summary>
        /// The rows for current calls are the CtrlCallingDisplay children of the private
        /// lsCallDisplays panel. They are copied into a list on the UI thread, so the caller can
        /// count or index them outside host.Ui.
        /// </summary>
        private static List<CtrlCallingDisplay> CallRows(TestHost host, FrmDialer form) =>
            host.Ui(() => Field<FlowLayoutPanel>(form, "lsCallDisplays").Controls.OfType<CtrlCallingDisplay>().ToList());

        /// <summary>
        /// Reads the Text of a named private control on the UI thread; it works for forms and for
        /// user controls alike.
        /// </summary>
        private static string Text(TestHost host, object control, string name) => host.Ui(() => Field<Control>(control, name).Text);

        /// <summary>Whether any dialer window still listens to the calling list or to language changes.</summary>
        private static bool DialerListens()
        {
            var calling = ApplicationDependencyInjection.ServiceProvider.GetService<ISoftPhoneCallingService>();
            // A field-like event keeps its delegate in a private field of the same name.
            // LanguageChanged is read as a static field of LanguageService, so null is passed as
            // the target.
            var handlers = new[] { (Delegate)calling.GetType().GetField("CallingInfosChangedEvent", Any).GetValue(calling),
                (Delegate)typeof(LanguageService).GetField("LanguageChanged", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null) };
            // Events with no subscribers give a null delegate and are skipped. The result is false
            // only when no method subscribed to either event belongs to a FrmDialer instance.
            return handlers.Where(h => h != null).SelectMany(h => h.GetInvocationList()).Any(h => h.Target is FrmDialer);
        }

        [Fact]
        public void ShowFrmDialerListsTheEntityNumbersAndItsLinkOpensTheRecord()
        {
            using var host = NewHost();
            // Record 3 is the one with the single number 1002 "Desk". The dialer fills the number
            // box with that number and opens on the Address book tab.
            var form = Open(host, "ShowFrmDialer=3");
            var book = Field<CtrlAddressBook>(form, "ctrlAddressBook1");
            Assert.Equal(new[] { "1002 Desk" }, host.Ui(() => Field<ListBox>(book, "listPhoneNumbers").Items.Cast<object>().Select(i => i.ToString()).ToArray()));
            Assert.Equal("1002", Text(host, form, "txtPhoneNumber"));
            Assert.Equal("Address book", host.Ui(() => Field<XtraTabControl>(form, "xtabInputMode").SelectedTabPage.Text));
            var link = Field<LinkLabel>(book, "linkContact");
            Assert.Equal("Bob Staff", Text(host, book, "linkContact"));
            // Raising the protected OnLinkClicked with the first link acts like a user's click.
            // The host then writes the activation request as a line in Written.
            host.Ui(() => Raise(link, "OnLinkClicked", new LinkLabelLinkClickedEventArgs(link.Links[0])));
            Assert.Contains("BusinessPanel Activate Staff 3 Bob Staff", host.Written);
        }

        [Theory]
        [InlineData("MailInvoice", "0300", false)]
        [InlineData("old mailinvoice copy", "0300", false)]
        [InlineData("Home", "0100", false)]  // the same number as Work, which is listed already
        [InlineData("Home", "0300", true)]
        public void AddressBookLeavesOutMailInvoiceAndRepeatedNumbers(string label, string local, bool listed)
        {
            // Record index 0 already has Work 0100 and Mobile 0101, and one more number is added
            // per case. For example, label Home with 0100 repeats Work's full number and stays
            // out. "old mailinvoice copy" is left out too, so the label check ignores case and
            // matches anywhere in the label.
            using var host = NewHost(edit: d => d.Entities[0].Numbers.Add(new PhoneNumberData { Label = label, CountryCode = "1", AreaCode = "555", LocalNumber = local }));
            var entity = Crm.Find(1);
            var items = host.Ui(() =>
            {
                // The address book is built on its own, without a dialer form, and it is disposed
                // inside the UI-thread call that created it.
                using var book = new CtrlAddressBook();
                // LoadDialer gets the record's entity item and the first number read from the
                // server for it.
                book.LoadDialer(new DialerLoadArgs(CommonDB.GetEntityItem(entity), ServerProvider.Server.PhoneNumberDB.ReadAll(entity).First()));
                return Field<ListBox>(book, "listPhoneNumbers").Items.Cast<object>().Select(i => i.ToString()).ToList();
            });
            var expected = new List<string> { "+1 (555) 0100 Work", "+1 (555) 0101 Mobile" };
            // The new number is expected last, after Work and Mobile, and in the same "+country
            // (area) local label" form.
            if (listed) expected.Add($"+1 (555) {local} {label}");
            Assert.Equal(expected, items);
        }

        [Fact]
        public void NumberPadAndNumberBoxTypeIntoTheBoxAndEnterDials()
        {
            using var host = NewHost();
            var form = Open(host, "ShowFrmDialer=1");
            var box = Field<CtrlDialEdit>(form, "txtPhoneNumber");
            var call = Field<Button>(form, "btnCall");
            var pad = Field<CtrlNumPad>(form, "ctrlNumPad1");
            // Switches to the number pad tab and empties the box, so the Call button starts
            // disabled.
            host.Ui(() => { Field<XtraTabControl>(form, "xtabInputMode").SelectedTabPage = Field<XtraTabPage>(form, "tpgNumPad"); box.Text = ""; });
            Assert.False(host.Ui(() => call.Enabled));
            host.Ui(() =>
            {
                // Pad keys 1, 8, *, # and 0 are followed by the letter C, which types as keypad 2,
                // giving "18*#02".
                foreach (var key in new[] { "btn1", "btn8", "btnStar", "btnHash", "btn0" }) Field<Button>(pad, key).PerformClick();
                box.SendKey(null, new KeyPressEventArgs('C'));
            });
            Assert.Equal("18*#02", host.Ui(() => box.Text));
            Assert.True(host.Ui(() => call.Enabled));
            // Dialing "18*#02" with Return sends only the digits, 1802; the * and # are not sent.
            host.Ui(() => Raise(box, "OnKeyDown", new KeyEventArgs(Keys.Return)));
            Assert.True(TestHost.WaitFor(() => pbx.Saw("recv Phone_Dial 1802")));
        }

        [Theory]
        [InlineData("abcdefghijklmnopqrstuvwxyz", "22233344455566677778889999")]
        [InlineData("ABCDEFGHIJKLMNOPQRSTUVWXYZ", "22233344455566677778889999")]
        [InlineData("1-800-Flowers", "1-800-3569377")]
        public void LettersTypeAsKeypadDigits(string typed, string shown)
        {
            // The edit box is used alone, with no form or host, so no UI thread is involved.
            using var box = new CtrlDialEdit();
            var heard = "";
            box.KeyPress += (s, e) => heard += e.KeyChar;
            foreach (var c in typed) box.SendKey(null, new KeyPressEventArgs(c));
            // Letters map as on a phone keypad: ABC to 2, PQRS to 7, WXYZ to 9, in either case.
            // Digits and hyphens pass through, so "Flowers" becomes 3569377.
            Assert.Equal(shown, box.Text);
            Assert.Equal(shown, heard);  // listeners hear each key once, a letter as its digit
        }

        [Theory]
        [InlineData("+1 (555) 0101", "15550101")]
        public void DialSendsDigitsListsTheCallWithItsLinksAndLogsIt(string number, string digits)
        {
            // The test keeps the folder path so it can read the dialed-calls log after the call.
            var telephony = Path.Combine(Telephony, Guid.NewGuid().ToString("N"));
            using var host = NewHost(telephony: telephony);
            var form = Open(host, "ShowFrmDialer_Other=" + number);
            Assert.True(TestHost.WaitFor(() => pbx.Saw("recv Phone_Dial " + digits)));
            // "+1 (555) 0101" reaches the server as 15550101; the formatted text itself is never
            // sent.
            Assert.False(pbx.Saw("recv Phone_Dial " + number));
            var row = Assert.Single(CallRows(host, form));
            // The row shows the number as it was given, while the links name the person and the
            // company found for it.
            Assert.Equal(number, Text(host, row, "LabelRemote"));
            Assert.Equal("Alice Chen", Text(host, row, "LinkEntity"));
            Assert.Equal("Acme Ltd", Text(host, row, "LinkCompany"));
            host.Ui(() => Raise(Field<LinkLabel>(row, "LinkEntity"), "OnClick", EventArgs.Empty));
            host.Ui(() => Raise(Field<LinkLabel>(row, "LinkCompany"), "OnClick", EventArgs.Empty));
            Assert.Contains("CrmList SelectItem Contact 1 Alice Chen", host.Written);
            Assert.Contains("CrmList SelectItem Company 2 Acme Ltd", host.Written);
            // The dialed-calls log for this host is telephony/0/dialedCallInfos.json, and it holds
            // exactly this one call.
            var logged = JsonConvert.DeserializeObject<List<CallInfo>>(File.ReadAllText(Path.Combine(telephony, "0", "dialedCallInfos.json")));
            Assert.Equal(number, Assert.Single(logged).Remote.Number);
            host.Ui(() => Field<XtraTabControl>(form, "xtabInputMode").SelectedTabPage = Field<XtraTabPage>(form, "tbHistoryDialed"));
            // The count label of the dialed-history tab already includes the new call once the tab
            // is selected.
            Assert.Equal("Dialed calls: 1", Text(host, Field<CtrlHistory>(form, "ctrlCallHistoryDialed"), "_historyCntLabel"));
        }

        [Fact]
        public void CallLinkToARecordTheUserMayNotSeeShowsNoPermission()
        {
            using var host = NewHost();
            // Record 5 is "Hidden Person". Pressing Call dials its number, and the call row links
            // to that record.
            var form = Open(host, "ShowFrmDialer=5");
            host.Ui(() => Field<Button>(form, "btnCall").PerformClick());
            Assert.True(TestHost.WaitFor(() => CallRows(host, form).Count == 1));
            var link = Field<LinkLabel>(CallRows(host, form)[0], "LinkEntity");
            Assert.Equal("Hidden Person", host.Ui(() => link.Text));
            // host.Modal runs the click and returns the form matching the predicate once it is
            // shown. Here that is a "No permission" box instead of a record being selected.
            var message = host.Modal(() => Raise(link, "OnClick", EventArgs.Empty), f => f.Text == "No permission");
            host.Ui(() => message.Close());
            // After the box is closed, no select request may have reached the host.
            Assert.DoesNotContain("CrmList SelectItem", host.Written);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HistoryTabsListTheLogNewestFirstAddNewCallsOnTopAndPickANumber(bool dialed)
        {
            var telephony = Path.Combine(Telephony, Guid.NewGuid().ToString("N"));
            // The log is written before the host exists, so the dialer loads it when it opens.
            Directory.CreateDirectory(Path.Combine(telephony, "0"));
            // Calls 111, 222 and 333 get times 10, 9 and 8 minutes ago (i = 0, 1, 2), so 333 is
            // the newest. IsIncoming is set only for the received-log case.
            var old = new[] { "111", "222", "333" }.Select((n, i) => new CallInfo { IsIncoming = !dialed, Remote = new Caller { Name = "", Number = n }, DateTime = DateTime.UtcNow.AddMinutes(i - 10) });
            File.WriteAllText(Path.Combine(telephony, "0", dialed ? "dialedCallInfos.json" : "receivedCallInfos.json"), JsonConvert.SerializeObject(old));
            using var host = NewHost(telephony: telephony);
            var form = Open(host, "ShowFrmDialer=1");
            var history = Field<CtrlHistory>(form, dialed ? "ctrlCallHistoryDialed" : "ctrlCallHistoryReceived");
            host.Ui(() => Field<XtraTabControl>(form, "xtabInputMode").SelectedTabPage = Field<XtraTabPage>(form, dialed ? "tbHistoryDialed" : "tbHistoryReceived"));
            // Each entry in the history's flow container is a panel holding exactly one
            // CtrlCallSimple. Single throws if that ever changes.
            List<CtrlCallSimple> Rows() => host.Ui(() => Field<FlowLayoutPanel>(history, "_flowContainerCallInfo").Controls.Cast<Control>().Select(p => p.Controls.OfType<CtrlCallSimple>().Single()).ToList());
            string Number(CtrlCallSimple row) => Text(host, row, "infoLabel");
            Assert.Equal(new[] { "333", "222", "111" }, Rows().Select(Number));
            Assert.Equal((dialed ? "Dialed" : "Received") + " calls: 3", Text(host, history, "_historyCntLabel"));

            // A dialed call uses the number the box already holds for record 1; a received call
            // comes from a ring by the server.
            if (dialed) host.Ui(() => Field<Button>(form, "btnCall").PerformClick());
            else pbx.Command("ring 1001 5550100");
            Assert.True(TestHost.WaitFor(() => Rows().Count == 4));
            // A new call goes on top. The dialed case shows the formatted number from the box, and
            // the received case shows the caller's bare number.
            Assert.Equal(dialed ? "+1 (555) 0100" : "5550100", Number(Rows()[0]));
            Assert.Equal((dialed ? "Dialed" : "Received") + " calls: 4", Text(host, history, "_historyCntLabel"));

            // The rows are now new call, 333, 222, 111, so index 2 is 222. A left mouse-down on it
            // copies that number into the box.
            host.Ui(() => Raise(Rows()[2], "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)));
            Assert.Equal("222", Text(host, form, "txtPhoneNumber"));
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void CallLogKeepsTheLastTwenty(bool dialed)
        {
            var telephony = Path.Combine(Telephony, Guid.NewGuid().ToString("N"));
            using var host = NewHost(telephony: telephony);
            // The test casts to the concrete CallLogService and adds entries directly, with no
            // dialer window.
            var log = (CallLogService)ApplicationDependencyInjection.ServiceProvider.GetService<ICallLogService>();
            for (var i = 1; i <= 21; i++)
            {
                var call = new CallInfo { IsIncoming = !dialed, Remote = new Caller { Name = "", Number = i.ToString() }, DateTime = DateTime.UtcNow };
                (dialed ? log.AddDialedCallInfo(call) : log.AddReceivedCallInfo(call)).Wait();
            }
            var file = Path.Combine(telephony, "0", dialed ? "dialedCallInfos.json" : "receivedCallInfos.json");
            var kept = JsonConvert.DeserializeObject<List<CallInfo>>(File.ReadAllText(file)).Select(c => c.Remote.Number);
            // Only 20 entries are kept: call "1" is dropped, and the file lists 2 to 21, oldest
            // first.
            Assert.Equal(Enumerable.Range(2, 20).Select(i => i.ToString()), kept);
        }

        [Fact]
        public void IncomingCallBringsTheWindowUpWithTheCallerAndAnswerClosesIt()
        {
            using var host = NewHost();
            host.Perform("StartSoftPhone");
            // The ring is only sent after the host has written connected=True.
            Assert.True(TestHost.WaitFor(() => host.Written.Contains("connected=True")));
            // No show command is performed here; the ring alone brings the window up.
            pbx.Command("ring 1001 5550100");
            Assert.True(TestHost.WaitFor(() => host.OpenForm<FrmDialer>() != null));
            var form = host.OpenForm<FrmDialer>();
            Assert.True(TestHost.WaitFor(() => CallRows(host, form).Count == 1));
            var row = CallRows(host, form)[0];
            Assert.Equal("5550100", Text(host, row, "LabelRemote"));
            Assert.Equal("Alice Chen", Text(host, row, "LinkEntity"));
            // Answering on the server side makes the window close by itself.
            pbx.Command("answer 1001");
            Assert.True(TestHost.WaitFor(() => host.OpenForm<FrmDialer>() == null));
        }

        [Fact]
        public void WindowSitsBottomRightAndItsKeepOnTopAndExitButtonsWork()
        {
            using var host = NewHost();
            var form = Open(host, "ShowFrmDialer=1");
            // The working area of the screen that holds the main form, which excludes the taskbar.
            var area = host.Ui(() => Screen.GetWorkingArea(host.MainForm));
            // The window's bottom-right corner sits on the working area's bottom-right corner.
            Assert.Equal(new System.Drawing.Point(area.Right - form.Width, area.Bottom - form.Height), host.Ui(() => form.Location));
            Assert.True(host.Ui(() => form.TopMost));
            host.Ui(() => Field<Button>(form, "btnKeepTop").PerformClick());
            Assert.False(host.Ui(() => form.TopMost));
            host.Ui(() => Field<Button>(form, "btnExit").PerformClick());
            Assert.True(TestHost.WaitFor(() => host.OpenForm<FrmDialer>() == null));
            // After the window closes through Exit, no closed window is still attached to the
            // calling list or to language changes.
            Assert.False(DialerListens());
        }

        [Fact]
        public void DialerThatCannotOpenTheSoftphoneSaysSoOnceAndCloses()
        {
            // With the softphone disabled, the direct dial command cannot open it.
            using var host = NewHost(edit: d => d.SoftPhone.Enable = false);
            var done = false;
            // Perform runs inside the modal action, so done becomes true only once Perform
            // returns, after the message box has been closed.
            var box = host.Modal(() => { DialerHost.Program.Perform("ShowFrmDialer_Other=5550100"); done = true; }, f => f.GetType().Name.Contains("MessageBox"));
            Assert.Equal("Softphone開啟失敗!", PELDEBEXMessageBox.LastMessage);
            host.Ui(() => box.Close());
            // If a second message came up, Perform would not return within 3000 ms, and the
            // failure message then shows that second text.
            Assert.True(TestHost.WaitFor(() => done, 3000), "a second error came: " + PELDEBEXMessageBox.LastMessage);
            // OpenForm still finds the window object, and it has already been disposed.
            Assert.True(host.OpenForm<FrmDialer>().IsDisposed);
            Assert.False(DialerListens());
        }

        [Theory]
        [InlineData(false, true)]
        [InlineData(true, false)]  // typing is activity: the window stays
        public void WindowOpenedForACallClosesItselfAfterTheDisplayTimeWithoutActivity(bool typed, bool closes)
        {
            // A display time of 1 second, checked against a 2500 ms wait.
            using var host = NewHost(displaySeconds: 1);
            host.Perform("StartSoftPhone");
            Assert.True(TestHost.WaitFor(() => host.Written.Contains("connected=True")));
            pbx.Command("ring 1001 5550100");
            Assert.True(TestHost.WaitFor(() => host.OpenForm<FrmDialer>() != null));
            // One key typed into the number box counts as activity and keeps the window open.
            if (typed) host.Ui(() => Field<CtrlDialEdit>(host.OpenForm<FrmDialer>(), "txtPhoneNumber").SendKey(null, new KeyPressEventArgs('5')));
            // Without typing, the window closes within 2500 ms; with typing, it is still open when
            // the wait ends.
            Assert.Equal(closes, TestHost.WaitFor(() => host.OpenForm<FrmDialer>() == null, 2500));
        }
    }
}
