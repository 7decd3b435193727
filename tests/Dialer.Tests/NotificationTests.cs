// The incoming-call popup: SoftPhoneNotificationService shows a PhoneAlerter over the host's main form
// when the phone server rings the softphone's extension; a click opens the record found for the number.
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Phone.Dialer;
using Xunit;

namespace Dialer.Tests
{
    /// <summary>One phone server and one host with the softphone started, for all the popup tests.</summary>
    public sealed class PopupHost : IDisposable
    {
        /// <summary>
        /// The server comes from RawPbx, so tests can also push messages that a normal ring cannot
        /// produce.
        /// </summary>
        public Pbx Pbx { get; } = NotificationTests.RawPbx();
        public TestHost Host { get; }

        public PopupHost()
        {
            Host = new TestHost(d =>
            {
                d.SoftPhone.ShowTaskBarNotificationWhenIncoming = true;
                // The popup is on and the dialer is off for incoming calls; only
                // NoPopupWhenTheSettingIsOff swaps them, for the length of that test.
                d.SoftPhone.ShowPhoneDialerWhenIncoming = false;
            });
            Host.Perform("StartSoftPhone");
            // Host.Written is the failure message, so the host's output shows up when the
            // connection never comes.
            Assert.True(TestHost.WaitFor(() => Host.Written.Contains("connected=True")), Host.Written);
        }

        public void Dispose()
        {
            // The host is disposed before the server it is connected to.
            Host.Dispose();
            Pbx.Dispose();
        }
    }

    /// <summary>
    /// All tests share one host and one server. Each test therefore compares against the popup that
    /// was last before it acted, instead of expecting none.
    /// </summary>
    public class NotificationTests : IClassFixture<PopupHost>
    {
        private readonly TestHost host;
        private readonly Pbx pbx;

        public NotificationTests(PopupHost fixture)
        {
            host = fixture.Host;
            pbx = fixture.Pbx;
        }

        /// <summary>
        /// A static on the alerter type, kept across tests; it is null until a first popup has been
        /// shown.
        /// </summary>
        private static Form LastPopup => Alerter<IEntityItem>.LastPopup;

        private static Form WaitForNewPopup(Form before)
        {
            // Waits for a popup other than the one captured before the ring, so a popup left by an
            // earlier test is not taken for this one.
            Assert.True(TestHost.WaitFor(() => LastPopup != null && LastPopup != before), "no popup came");
            return LastPopup;
        }

        private string[] Texts(Form popup) =>
            host.Ui(() => popup.Controls.OfType<Label>().Select(l => l.Text).ToArray());

        [Fact]
        public void RingFromAStaffNumberShowsThePopupOverTheMainForm_AndItsClickOpensTheRecord()
        {
            var before = LastPopup;

            // Extension 1001 rings from 1002 with the caller name Bob. Number 1002 belongs to the
            // record Bob Staff, whose name starts the title.
            pbx.Command("ring 1001 1002 Bob");

            var popup = WaitForNewPopup(before);
            Assert.Equal(new[] { "Bob Staff: ", "Incoming call from Bob: 1002: calling" }, Texts(popup));
            // Made and shown on the main form's thread, over the bottom-right of its client area.
            Assert.True(host.Ui(() => !popup.InvokeRequired && popup.Visible));
            var client = host.Ui(() => host.MainForm.RectangleToScreen(host.MainForm.ClientRectangle));
            var bounds = host.Ui(() => popup.Bounds);
            // The popup keeps an 8-pixel margin from the right and bottom of the main form's
            // client area, in screen coordinates.
            Assert.Equal(client.Right - 8, bounds.Right);
            Assert.Equal(client.Bottom - 8, bounds.Bottom);

            // Clicking the title label opens record 3 and also closes the popup.
            host.Ui(() => Click(popup.Controls.OfType<Label>().First()));

            Assert.Contains("BusinessPanel Activate Staff 3 Bob Staff", host.Written);
            Assert.True(host.Ui(() => popup.IsDisposed));
        }

        [Theory]
        [InlineData("ring 1001 5550177 Zed", "Zed: 5550177: Incoming call", "The number 5550177 is not in any record.")]
        [InlineData("ring 1001 5550177", "5550177: Incoming call", "The number 5550177 is not in any record.")]
        [InlineData("raw Phone_CallStatus {\"Event\":\"Dial\",\"SubEvent\":\"Begin\",\"DialString\":\"1001\"}",
            "Incoming call", "A caller without a number is calling.")]
        public void RingWithoutAKnownNumberShowsAPopupThatOpensNothing(string command, string title, string text)
        {
            var before = LastPopup;

            // The third case sends a raw call-status message without a caller number, which the
            // normal ring command cannot do.
            pbx.Command(command);

            var popup = WaitForNewPopup(before);
            Assert.Equal(new[] { title, text }, Texts(popup));
            // The output is captured here, so the check below covers only what the click wrote.
            var written = host.Written;
            host.Ui(() => Click(popup));
            Assert.True(host.Ui(() => popup.IsDisposed));
            Assert.DoesNotContain("BusinessPanel", host.Written.Substring(written.Length));
        }

        [Fact]
        public void NoPopupWhenTheSettingIsOff()
        {
            // These are the shared settings of the running host. The finally block restores them
            // so later tests still get the popup.
            var settings = StandIn.HostData.Current.SoftPhone;
            settings.ShowTaskBarNotificationWhenIncoming = false;
            settings.ShowPhoneDialerWhenIncoming = true;
            try
            {
                var before = LastPopup;

                pbx.Command("ring 1001 1002 Bob");

                // The dialer opening on the ring shows the call reached the module.
                Assert.True(TestHost.WaitFor(() => host.OpenForm<FrmDialer>() != null));
                // Gives a popup one second to appear before checking that none did.
                Thread.Sleep(1000);
                Assert.Same(before, LastPopup);
            }
            finally
            {
                settings.ShowTaskBarNotificationWhenIncoming = true;
                settings.ShowPhoneDialerWhenIncoming = false;
                // The dialer opened by the ring is closed, because the host lives on into the next
                // test.
                host.Ui(() => host.OpenForm<FrmDialer>()?.Dispose());
            }
        }

        private static void Click(Control control) =>
            typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(control, new object[] { EventArgs.Empty });

        /// <summary>
        /// The phone-server stand-in run through a wrapper that also takes "raw &lt;event&gt; &lt;json&gt;" on its
        /// standard input and sends that message as it is to every client (the server's ring always
        /// sends a number).
        /// </summary>
        private const string Wrapper =
            "const dir = process.cwd(); const sio = require(require.resolve('socket.io', { paths: [dir] }));\n" +
            "const S = sio.Server; let io; sio.Server = function (...a) { return io = new S(...a); };\n" +
            "require('readline').createInterface({ input: process.stdin }).on('line', (l) => {\n" +
            "  const m = /^raw (\\S+) (.*)$/.exec(l.trim()); if (m) io.emit(m[1], m[2]); });\n" +
            "require(dir + '/server.js');\n";

        public static Pbx RawPbx()
        {
            // The script is written to the same temp file each time, overwriting any earlier copy.
            // It loads socket.io from the server's working directory and replaces its Server
            // constructor to keep the instance it creates. It then reads standard input and emits
            // each "raw <event> <json>" line to all clients before loading server.js.
            var script = Path.Combine(Path.GetTempPath(), "rawpbx.js");
            File.WriteAllText(script, Wrapper);
            return new Pbx(script);
        }
    }
}
