// The older dialer (frmDialer, frmTransfer, frmConference, frmAddressBook) on the device stand-in, opened
// as the example host opens it ("frmDialer", "ring=<number>"): one test a job through its own buttons
// and handlers, then the rules the jobs rest on.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PELDEBEX.Client.Framework.Business;
using PELDEBEX.Client.Language;
using PELDEBEX.Client.Phone.DeviceState;
using PELDEBEX.Client.Phone.Dialer;
using StandIn;
using Xunit;
using CallInfo = PELDEBEX.Client.Phone.DeviceState.CallInfo;
using CallState = PELDEBEX.Client.Phone.DeviceState.Enum.CallState;

namespace Dialer.Tests
{
    /// <summary>
    /// No fixture is used: xUnit creates a new instance for each test, so every test gets its own
    /// host, device and frmDialer from the constructor, and Dispose tears them down.
    /// </summary>
    public sealed class OlderDialerTests : IDisposable
    {
        /// <summary>
        /// Static is included, unlike the flags in FrmDialerTests, because the device and history
        /// live in static fields of DialerHost.Program.
        /// </summary>
        private const BindingFlags Any = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
        private readonly TestHost host;
        private readonly DeviceStandIn device;
        private readonly frmDialer dialer;

        public OlderDialerTests()
        {
            // Record 9, Ivy Old with Work 5550900, is added for the address-book picks.
            host = new TestHost(d => d.Entities.Add(new EntityData
            {
                Id = 9, Type = "Individual", Name = "Ivy Old", Numbers = { new PhoneNumberData { Label = "Work", LocalNumber = "5550900" } }
            }));
            // Both static fields are reset to null before the dialer opens. _device is then read
            // back after the command, so each test uses the device left by its own frmDialer
            // command and not one from an earlier test.
            foreach (var name in new[] { "_device", "_history" }) typeof(DialerHost.Program).GetField(name, Any).SetValue(null, null);
            host.Perform("frmDialer");
            dialer = host.OpenForm<frmDialer>();
            device = (DeviceStandIn)typeof(DialerHost.Program).GetField("_device", Any).GetValue(null);
        }

        public void Dispose()
        {
            // One test installs translated texts; clearing them keeps the next test on the default
            // texts.
            LanguageService.Other = null;
            host.Dispose();
        }

        private static T Field<T>(object o, string name) => (T)o.GetType().GetField(name, Any).GetValue(o);
        private void Click(object form, string button) => host.Ui(() => Field<Button>(form, button).PerformClick());
        private bool IsEnabled(string control) => host.Ui(() => Field<Control>(dialer, control).Enabled);
        private string Text(object form, string control) => host.Ui(() => Field<Control>(form, control).Text);
        /// <summary>
        /// Sets the text of m_txtDialNumber directly, on the dialer or on a transfer dialog.
        /// </summary>
        private void Type(object form, string text) => host.Ui(() => { Field<Control>(form, "m_txtDialNumber").Text = text; });
        /// <summary>
        /// Finds the first matching control, searching depth first with each parent before its
        /// children.
        /// </summary>
        private T Find<T>(Control root) where T : Control => host.Ui(() => All(root).OfType<T>().First());
        private static IEnumerable<Control> All(Control c) => c.Controls.Cast<Control>().SelectMany(x => new[] { x }.Concat(All(x)));
        /// <summary>
        /// Waits up to 6000 ms, longer than the default used in the other files.
        /// </summary>
        private static void Wait(Func<bool> condition) => Assert.True(TestHost.WaitFor(condition, 6000));
        /// <summary>
        /// The digit lists are read under a lock and copied, so the caller gets a snapshot. A call
        /// with no digits sent gives an empty list.
        /// </summary>
        private List<string> Sent(CallInfo call) { lock (device.SentDigits) return device.SentDigits.TryGetValue(call.CallId, out var l) ? l.ToList() : new List<string>(); }
        private bool Closed => host.Ui(() => dialer.IsDisposed);

        /// <summary>Opens a modal dialog (or message box) from the UI thread; gives it once shown.</summary>
        private Form Modal(Action open, Func<Form, bool> which) => host.Modal(open, which, 6000);
        /// <summary>
        /// Clicks the owner's button and returns the first shown dialog of type T.
        /// </summary>
        private T Modal<T>(object owner, string button) where T : Form => (T)Modal(() => Field<Button>(owner, button).PerformClick(), f => f is T);
        /// <summary>
        /// Any form whose type name contains MessageBox counts; it is closed at once on the UI
        /// thread.
        /// </summary>
        private void DismissMessageBox(Action open) { var box = Modal(open, f => f.GetType().Name.Contains("MessageBox")); host.Ui(box.Close); }

        /// <summary>Dials the number from the box on a free line and waits until the call is Connected.</summary>
        private CallInfo Connected(string number = "5550200")
        {
            Type(dialer, number);
            Click(dialer, "m_cmdDial");
            // The newest call in the device's list is taken as the one just dialed.
            var call = device.FindCalls().Last();
            // Waiting for Hold to be enabled as well makes sure the window has caught up with the
            // Connected state.
            Wait(() => call.CallState == CallState.Connected && IsEnabled("m_cmdHold"));
            return call;
        }

        [Fact]
        public void DialsTheTypedNumberOnAFreeLine()
        {
            var call = Connected("5550200");
            Assert.True(call.IfOutgoing);
            Assert.Equal(("5550200", 1, "Acme Ltd"), (call.DialerId.Number, call.AddressId, call.DialerId.EntityName));
            Assert.Equal("1 call in progress...", Text(dialer, "m_lblStatus"));
        }

        [Fact]
        public void SendsDigitsWithTheDialButtonAndTheKeypad()
        {
            var pad = Find<ctrlNumPad>(dialer);
            var keys = new List<char>();
            host.Ui(() => Field<Control>(dialer, "m_txtDialNumber").KeyPress += (s, e) => keys.Add(e.KeyChar));
            Click(pad, "m_cmdNum7");
            // With no call in progress, the keypad types into the box and raises KeyPress once per
            // key.
            Assert.Equal(("7", "7"), (Text(dialer, "m_txtDialNumber"), string.Concat(keys)));   // no call: the keypad types
            var call = Connected();
            Type(dialer, "123");
            Click(dialer, "m_cmdDial");
            Click(pad, "m_cmdNum5");
            Click(pad, "m_cmdNumPound");
            // During a call, Dial sends the whole box ("123") as one entry and then clears the
            // box. Each keypad key is sent on its own.
            Assert.Equal(new[] { "123", "5", "#" }, Sent(call));
            Assert.Equal("", Text(dialer, "m_txtDialNumber"));
        }

        [Fact]
        public void AnswersARingingCall()
        {
            host.Perform("ring=5550100");
            var call = device.FindCalls().Single();
            // While a call rings, the Dial button reads &Answer and the box shows the caller's
            // number.
            Assert.Equal(("&Answer", "5550100"), (Text(dialer, "m_cmdDial"), Text(dialer, "m_txtDialNumber")));
            Click(dialer, "m_cmdDial");
            // Answering is checked right after the click, with no wait.
            Assert.Equal(CallState.Connected, call.CallState);
            Wait(() => IsEnabled("m_cmdHold"));
            // The answered call is the same object that the call history lists as received.
            Assert.Same(call, Field<ICallHistory>(dialer, "m_callHistory").ReceivedCalls.Single());
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void HangsUpThenClosesThreeSecondsAfterTheLastCallUnlessTypedIn(bool typeAfter)
        {
            Connected();
            Click(dialer, "m_cmdHangUp");
            Assert.Empty(device.FindCalls());
            Wait(() => Text(dialer, "m_lblStatus") == "Ready to call");
            var watch = Stopwatch.StartNew();
            if (typeAfter) Type(dialer, "1");
            // Typing in the box after the last call keeps the window open. Otherwise it closes
            // about 3 seconds after the status shows Ready, timed from that moment.
            Assert.Equal(!typeAfter, TestHost.WaitFor(() => Closed, 4500));
            if (!typeAfter) Assert.InRange(watch.ElapsedMilliseconds, 2500, 4500);
        }

        [Fact]
        public void HoldsAndUnholds()
        {
            var call = Connected();
            Click(dialer, "m_cmdHold");
            // The button caption switches between &Hold and Un&hold with the state, keeping its &
            // shortcut.
            Assert.Equal((CallState.Holding, "Un&hold"), (call.CallState, Text(dialer, "m_cmdHold")));
            Click(dialer, "m_cmdHold");
            Assert.Equal((CallState.Connected, "&Hold"), (call.CallState, Text(dialer, "m_cmdHold")));
        }

        [Fact]
        public void HoldsAndTransfersInAnotherLanguage()
        {
            // The translations are looked up by these keys: the dialer's hold button and the two
            // transfer-dialog buttons.
            LanguageService.Other = new Dictionary<string, string>
            {
                ["Form.Phone.Dialer.frmDialer.m_cmdHold"] = "Halten",
                ["Form.Phone.Dailer.frmTransfer.m_cmdTransfer"] = "&Direkt",
                ["Form.Phone.Dailer.frmTransfer.m_cmdConsultTransfer"] = "&Rückfrage",
            };
            var call = Connected();
            Click(dialer, "m_cmdHold");
            Assert.Equal(CallState.Holding, call.CallState);
            var transfer = Modal<frmTransfer>(dialer, "m_cmdTransfer");
            Type(transfer, "5");
            // The translated captions are checked after text has been typed into the transfer box.
            Assert.Equal(("&Rückfrage", "&Direkt"), (Text(transfer, "m_cmdConsultTransfer"), Text(transfer, "m_cmdTransfer")));
        }

        [Fact]
        public void BlindTransfersTheSelectedCall()
        {
            var call = Connected();
            var transfer = Modal<frmTransfer>(dialer, "m_cmdTransfer");
            Type(transfer, "5550400");
            Click(transfer, "m_cmdTransfer");
            Wait(() => host.Ui(() => transfer.IsDisposed));
            // The device records the target per call id, and the transferred call leaves the
            // device's list.
            Assert.Equal("5550400", device.TransferredTo[call.CallId]);
            Assert.Empty(device.FindCalls());
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void ConsultTransferCompletesOrCancels(bool complete)
        {
            var call = Connected();
            var transfer = Modal<frmTransfer>(dialer, "m_cmdTransfer");
            Type(transfer, "5550400");
            Click(transfer, "m_cmdConsultTransfer");
            var consult = device.FindCalls().Single(c => c != call);
            // Consult places a second call to the typed number, and the dialog's buttons turn into
            // &Cancel and Comp&lete.
            Assert.Equal(("5550400", "&Cancel", "Comp&lete"), (consult.DialerId.Number, Text(transfer, "m_cmdConsultTransfer"), Text(transfer, "m_cmdTransfer")));
            Wait(() => consult.CallState == CallState.Connected);
            Click(transfer, complete ? "m_cmdTransfer" : "m_cmdConsultTransfer");
            Wait(() => !device.FindCalls().Contains(consult));
            // Completing removes both calls. Cancelling ends only the consult call, so the first
            // call stays.
            Assert.Equal(complete ? new CallInfo[0] : new[] { call }, device.FindCalls());
            if (complete) Wait(() => host.Ui(() => transfer.IsDisposed));
            else Wait(() => Text(transfer, "m_cmdConsultTransfer") == "&Consult");
        }

        [Fact]
        public void TransferTakesANumberFromTheAddressBookLink()
        {
            Connected();
            var transfer = Modal<frmTransfer>(dialer, "m_cmdTransfer");
            // The link handler is called directly, with a null sender and null arguments.
            var open = transfer.GetType().GetMethod("m_lnkAddressBook_LinkClicked", Any);
            var book = (frmAddressBook)Modal(() => open.Invoke(transfer, new object[] { null, null }), f => f is frmAddressBook);
            PickEntity(book, 9);
            Click(book, "m_cmdOK");
            // Only the digits are compared, so the check holds for any formatting of the number
            // the box shows.
            Wait(() => Crm.Digits(Text(transfer, "m_txtDialNumber")).EndsWith("5550900"));
        }

        private void PickEntity(Form book, int id) => host.Ui(() =>
        {
            // The record list is the first list box whose first item is an IEntityItem; the entity
            // with the given id is selected there.
            var list = All(book).OfType<ListBox>().First(l => l.Items.Count > 0 && l.Items[0] is IEntityItem);
            list.SelectedItem = list.Items.Cast<IEntityItem>().First(i => i.Entity.Id == id);
        });

        [Fact]
        public void ConferenceJoinsAndLeaves()
        {
            host.Perform("ring=5550100");
            // Answers the incoming call, then New Call lets a second number be dialed.
            Click(dialer, "m_cmdDial");
            Click(dialer, "m_cmdNewCall");
            var second = Connected();
            var first = device.FindCalls().First(c => c != second);
            var conference = Modal<frmConference>(dialer, "m_cmdConference");
            // Both calls are selected in the available list before they are joined.
            host.Ui(() => { var l = Field<ListBox>(conference, "m_lstAvailableCalls"); l.SetSelected(0, true); l.SetSelected(1, true); });
            Click(conference, "m_cmdJoinConference");
            Click(conference, "m_cmdOK");
            Assert.Equal(new[] { CallState.Conference, CallState.Conference }, new[] { first.CallState, second.CallState });
            conference = Modal<frmConference>(dialer, "m_cmdConference");
            // Index 1 is the second call, which leaves the conference and returns to Connected.
            host.Ui(() => Field<ListBox>(conference, "m_lstConferenceCalls").SelectedIndex = 1);
            Click(conference, "m_cmdLeaveConference");
            Click(conference, "m_cmdOK");
            Assert.Equal(new[] { CallState.Conference, CallState.Connected }, new[] { first.CallState, second.CallState });
            Click(dialer, "m_cmdHangUp");
            Click(dialer, "m_cmdNewCall");
            Connected("5550400");                                  // a device event from another thread after the dialogs closed
        }

        [Fact]
        public void RecordSendsTheServerKeyAsTwoKeys500msApart()
        {
            var call = Connected();
            var watch = Stopwatch.StartNew();
            Click(dialer, "m_cmdRecord");
            // The first key goes out at once and the Record button is disabled. The second key
            // follows after about 500 ms; 450 to 3000 ms is allowed.
            Assert.Equal(new[] { "*" }, Sent(call));
            Assert.False(IsEnabled("m_cmdRecord"));
            Wait(() => Sent(call).Count == 2);
            Assert.InRange(watch.ElapsedMilliseconds, 450, 3000);
            Assert.Equal(new[] { "*", "9" }, Sent(call));
            Wait(() => IsEnabled("m_cmdRecord"));
            // With an empty recording key, Record shows a message box and sends nothing, so the
            // count stays at 2.
            HostData.Current.RecordingKey = "";
            DismissMessageBox(() => Field<Button>(dialer, "m_cmdRecord").PerformClick());
            Assert.Equal(2, Sent(call).Count);
        }

        [Theory]
        [InlineData("m_cmdSpeakerMute", "m_ctrlSpeakerMeter", "m_ctrlMicMeter")]
        [InlineData("m_cmdMicMute", "m_ctrlMicMeter", "m_ctrlSpeakerMeter")]
        public void MuteStopsItsMeterAndTheDeviceSide(string mute, string meter, string other)
        {
            Connected();
            // Meter controls expose an int Level property, read by reflection on the UI thread.
            int Level(string m) => host.Ui(() => (int)Field<Control>(dialer, m).GetType().GetProperty("Level").GetValue(Field<Control>(dialer, m)));
            Wait(() => Level(meter) > 0 && Level(other) > 0);
            Click(dialer, mute);
            // Speaker mute sets ReceiveMuted on the device, and mic mute sets SendMuted.
            Assert.True(mute.Contains("Speaker") ? device.ReceiveMuted : device.SendMuted);
            Thread.Sleep(500);
            // Half a second after muting, the muted side's meter reads 0 while the other side's
            // meter keeps moving.
            Assert.Equal(0, Level(meter));
            Assert.True(Level(other) > 0);
            Click(dialer, mute);
            Assert.False(device.ReceiveMuted || device.SendMuted);
            Wait(() => Level(meter) > 0);
        }

        /// <summary>While the UI thread is busy, the level and record timers wait for it: they touch no control from their own threads.</summary>
        [Fact]
        public void TimersLeaveTheControlsToTheUiThread()
        {
            Connected();
            var meter = host.Ui(() => Field<Control>(dialer, "m_ctrlSpeakerMeter"));
            var level = meter.GetType().GetProperty("Level");
            var seen = host.Ui(() =>
            {
                // The whole block runs on the UI thread. The level is set to 0 and Record is
                // clicked, then the thread sleeps 800 ms, past the 500 ms gap between the two
                // record keys.
                level.SetValue(meter, 0);
                Field<Button>(dialer, "m_cmdRecord").PerformClick();
                Thread.Sleep(800);
                return ((int)level.GetValue(meter), Field<Control>(dialer, "m_cmdRecord").Enabled);
            });
            // While the UI thread is blocked, the meter stays at 0 and Record stays disabled.
            Assert.Equal((0, false), seen);
            // Once the UI thread is free again, the record timer's work runs and the button comes
            // back.
            Wait(() => IsEnabled("m_cmdRecord"));
        }

        [Fact]
        public void ClosingDuringACallStopsItsTimers()
        {
            Connected();
            var display = Find<ctrlCallDisplay>(dialer);
            Click(dialer, "m_cmdClose");
            Assert.True(Closed);
            // Both are System.Timers.Timer instances, and both are stopped once the window closes.
            Assert.False(Field<System.Timers.Timer>(dialer, "m_timerVolume").Enabled);
            Assert.False(Field<System.Timers.Timer>(display, "m_timerDuration").Enabled);
        }

        [Fact]
        public void RedialPutsTheLastNumberBackAndClearEmptiesIt()
        {
            Connected("5550200");
            Click(dialer, "m_cmdHangUp");
            // Redial is enabled once the last call has ended.
            Assert.True(IsEnabled("m_cmdRedial"));
            Click(dialer, "m_cmdRedial");
            Assert.Equal("5550200", Text(dialer, "m_txtDialNumber"));
            Click(dialer, "m_cmdClear");
            Assert.Equal("", Text(dialer, "m_txtDialNumber"));
            // Clear empties the box and then disables itself.
            Assert.False(IsEnabled("m_cmdClear"));
        }

        [Fact]
        public void PanelsShowTheHistoryAndTheAddressBookAndPickANumber()
        {
            host.Perform("ring=5550100");
            // Hanging up a ringing call leaves it missed; answering the second ring and hanging up
            // makes a received call; the third call is dialed.
            Click(dialer, "m_cmdHangUp");                          // missed
            host.Perform("ring=5550101");
            Click(dialer, "m_cmdDial");                            // received
            Click(dialer, "m_cmdHangUp");
            Connected("5550200");                                  // dialed
            foreach (var (button, title) in new[] { ("m_cmdDialed", "Dialed calls (1)"), ("m_cmdReceived", "Received calls (1)"), ("m_cmdMissed", "Missed calls (1)") })
            {
                Click(dialer, button);
                // A history button disables itself while its panel shows; the panel's name is the
                // button's name with m_cmd changed to m_pnl.
                Assert.False(IsEnabled(button));
                var panel = host.Ui(() => Field<Control>(dialer, button.Replace("m_cmd", "m_pnl")));
                Assert.Equal(title, host.Ui(() => Field<Control>(Find<ctrlHistory>(panel), "m_lblTitle").Text));
            }
            var missed = Find<ctrlCallSimple>(host.Ui(() => Field<Control>(dialer, "m_pnlMissed")));
            // The OnFocused delegate field of the missed-call row is invoked directly; it puts
            // 5550100 into the box.
            host.Ui(() => Field<Delegate>(missed, "OnFocused").DynamicInvoke(missed, EventArgs.Empty));
            Assert.Equal("5550100", Text(dialer, "m_txtDialNumber"));
            Click(dialer, "m_cmdNumPad");
            Assert.NotNull(Find<ctrlNumPad>(host.Ui(() => Field<Control>(dialer, "m_pnlNumPad"))));
            Click(dialer, "m_cmdAddressBook");
            var book = Find<ctrlAddressBook>(host.Ui(() => Field<Control>(dialer, "m_pnlAddressBook")));
            // The address book's "more" link opens the full book, and the number picked there
            // lands in the dialer's box.
            var more = (frmAddressBook)Modal(() => book.GetType().GetMethod("m_lnkMore_LinkClicked", Any).Invoke(book, new object[] { null, null }), f => f is frmAddressBook);
            PickEntity(more, 9);
            Click(more, "m_cmdOK");
            Wait(() => Crm.Digits(Text(dialer, "m_txtDialNumber")).EndsWith("5550900"));
        }

        [Fact]
        public void AClosedHistoryPanelLeavesTheHistory()
        {
            Click(dialer, "m_cmdDialed");
            var history = Find<ctrlHistory>(host.Ui(() => Field<Control>(dialer, "m_pnlDialed")));
            Click(dialer, "m_cmdClose");
            device.Dial(1, DeviceState.GetCallerFromNumber(null, "5550200", false, false));   // the history lives on and records a call
            // The title stays at 0 after a new dial, so the closed window's panel no longer
            // follows the call history.
            Assert.Equal("Dialed calls (0)", host.Ui(() => Field<Control>(history, "m_lblTitle").Text));
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void ClosesWhenTheDeviceLeavesReady(bool deviceThread)
        {
            var box = Modal(() =>
            {
                // The status change comes either from the UI thread or from a pool thread.
                if (deviceThread) ThreadPool.QueueUserWorkItem(_ => device.SetDeviceStatus(DeviceStatus.NotReady));
                else device.SetDeviceStatus(DeviceStatus.NotReady);
            }, f => f.GetType().Name.Contains("MessageBox"));
            // In both cases the message box is created on the dialer's thread.
            Assert.False(host.Ui(() => box.InvokeRequired));      // the message shows on the dialer's thread
            host.Ui(box.Close);
            // The dialer closes once the message box is dismissed.
            Wait(() => Closed);
        }

        /// <summary>Enabled among Dial, HangUp, Hold, Transfer, Record, Conference, NewCall, by the selected call's state.</summary>
        [Theory]
        [InlineData(null, "0000010")]
        [InlineData(CallState.Ringing, "1100011")]
        [InlineData(CallState.Connected, "0111111")]
        [InlineData(CallState.Holding, "0111011")]
        public void ButtonsFollowTheSelectedCallsState(CallState? state, string expected)
        {
            if (state != null)
            {
                host.Perform("ring=5550100");
                // Dial on a ringing call answers it, and Hold then puts it on hold.
                if (state != CallState.Ringing) Click(dialer, "m_cmdDial");
                if (state == CallState.Holding) Click(dialer, "m_cmdHold");
            }
            var names = new[] { "m_cmdDial", "m_cmdHangUp", "m_cmdHold", "m_cmdTransfer", "m_cmdRecord", "m_cmdConference", "m_cmdNewCall" };
            // Each digit stands for one button in the names order. With no call, only New Call is
            // enabled ("0000010"). While ringing, Dial, HangUp, Conference and New Call are
            // enabled ("1100011"). On hold, Record is the only one turned off ("0111011").
            Assert.Equal(expected, string.Concat(names.Select(n => IsEnabled(n) ? "1" : "0")));
        }
    }
}
