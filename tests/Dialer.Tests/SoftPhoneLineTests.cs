/*
 * Drives the dialer's softphone line end to end: each test builds a Pbx and then a TestHost,
 * performs StartSoftPhone, StopSoftPhone or RestartSoftPhone, and checks the lines the host wrote,
 * the line fields in G, and the extension, calling and call-log services resolved from the global
 * service provider. Pbx.Command pushes server-side events, and TestHost.WaitFor polls until the
 * client has handled them, because they arrive asynchronously. PbxNow and the G line fields are
 * static and shared across tests, so StartedHost resets the G fields and each test assigns PbxNow
 * before building a host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PELDEBEX.Client.Phone.Dialer;
using PELDEBEX.Utils.DependencyInjection;
using Xunit;
using G = PELDEBEX.Client.Global.Global;

namespace Dialer.Tests
{
    /// <summary>The softphone line (StartSoftPhone, StopSoftPhone, RestartSoftPhone) against the phone-server stand-in.</summary>
    public class SoftPhoneLineTests
    {
        /// <summary>
        /// Exact lines the host writes on a line status change; the restart test compares the whole
        /// sequence against these, so any change to the format or the account breaks it.
        /// </summary>
        private const string Connected = "LineStatusChanged enabled=True connected=True account=1001";
        private const string Disconnected = "LineStatusChanged enabled=True connected=False account=1001";

        /// <summary>
        /// Resolved through the static provider on every call rather than cached, so the properties
        /// below read whatever instance the provider returns at that moment.
        /// </summary>
        private static T Service<T>() => ApplicationDependencyInjection.ServiceProvider.GetService<T>();

        private static IDictionary<string, SoftPhoneExtensionStatusInfo> Extensions =>
            Service<ISoftPhoneExtensionStatusService>().GetSoftPhoneExtensionStatusInfos();

        /// <summary>
        /// Returns null while the extension has not been reported yet, which keeps an absent
        /// extension distinct from one whose status is Unknown.
        /// </summary>
        private static SoftPhoneExtensionStatus? StatusOf(string ext) =>
            Extensions.TryGetValue(ext, out var info) ? info.Status : (SoftPhoneExtensionStatus?)null;

        private static IList<CallInfo> Calling => Service<ISoftPhoneCallingService>().GetCallInfos();

        /// <summary>
        /// Assigned by each test before a host is built, so a failed start can report whether the
        /// server saw any connection.
        /// </summary>
        private static Pbx PbxNow;
        private static TestHost StartedHost()
        {
            // Clears line state left by an earlier test, so the asserts on G reflect only this
            // start.
            G.IfLineEnabled = G.IfLineConnected = false;
            G.LineAccount = null;
            var host = new TestHost();
            // A failure becomes an assertion that also says whether the client reached the server,
            // which separates connection trouble from login trouble.
            try { host.Perform("StartSoftPhone"); }
            catch (Exception ex) { Assert.Fail($"StartSoftPhone failed ({ex.GetBaseException().GetType().Name}); the server saw a connection: {PbxNow.Saw("connection")}"); }
            // 1001 comes only with the call-status answers, after the extension statuses.
            Assert.True(TestHost.WaitFor(() => Extensions.ContainsKey("1002") && Extensions.ContainsKey("1001")));
            return host;
        }

        [Fact]
        public void StartSoftPhoneLogsInAndReportsTheLineConnected()
        {
            using var pbx = PbxNow = new Pbx();
            using var host = StartedHost();

            Assert.Contains(Connected, host.Written);
            Assert.True(G.IfLineEnabled);
            Assert.True(G.IfLineConnected);
            Assert.Equal("1001", G.LineAccount);
            // The stored password is decrypted, the company name comes from the CRM server.
            Assert.True(pbx.Saw("recv Phone_Login {\"Username\":\"1001\",\"CompanyName\":\"Demo\",\"Password\":\"secret1001\"}"));
            // Names come from the server's extension list, while the status of 1002 stays Unknown
            // until the server sends a change.
            Assert.Equal("Bob Staff", Extensions["1002"].ExtensionName);
            Assert.Equal("Carol Desk", Extensions["1003"].ExtensionName);
            Assert.Equal(SoftPhoneExtensionStatus.Unknown, StatusOf("1002"));
        }

        [Theory]
        [InlineData("InUse", SoftPhoneExtensionStatus.Busy)]
        [InlineData("InUse&Ringing", SoftPhoneExtensionStatus.OK)]
        [InlineData("ERROR", SoftPhoneExtensionStatus.OK)]
        [InlineData("NotInUse", SoftPhoneExtensionStatus.Unknown)]
        public void ExtensionStatusIsMappedAsThePhoneServerSendsIt(string pbxStatus, SoftPhoneExtensionStatus expected)
        {
            using var pbx = PbxNow = new Pbx();
            using var host = StartedHost();
            // Every initial status is in once this later change is.
            pbx.Command("status 1003 Ringing");
            Assert.True(TestHost.WaitFor(() => StatusOf("1003") == SoftPhoneExtensionStatus.OK));
            // The handler is attached only after 1003 turns OK, so initial statuses cannot land in
            // seen; the lock is there because the event may fire on another thread.
            var seen = new List<SoftPhoneExtensionStatus>();
            Service<ISoftPhoneExtensionStatusService>().SoftPhoneExtensionStatusChangedEvent += e =>
            {
                if (e.Extension == "1002") lock (seen) seen.Add(e.Status);
            };

            pbx.Command("status 1002 Busy");
            pbx.Command("status 1002 " + pbxStatus);

            // The first change to Busy is a fixed reference point and the second shows the
            // mapping, for example InUse&Ringing gives OK and NotInUse gives Unknown.
            Assert.True(TestHost.WaitFor(() => { lock (seen) return seen.Count == 2; }));
            Assert.Equal(SoftPhoneExtensionStatus.Busy, seen[0]);
            Assert.Equal(expected, seen[1]);
            Assert.Equal(expected, StatusOf("1002"));
            Assert.Equal("Bob Staff", Extensions["1002"].ExtensionName);
        }

        [Fact]
        public void OwnExtensionStatusIsSkippedButMeetMeJoinMarksItBusy()
        {
            using var pbx = PbxNow = new Pbx();
            using var host = StartedHost();

            pbx.Command("status 1001 Ringing");
            pbx.Command("status 1002 Ringing");
            Assert.True(TestHost.WaitFor(() => StatusOf("1002") == SoftPhoneExtensionStatus.OK));
            // 1001 is the line's own account, so its Ringing status is ignored and it stays
            // Unknown, even though the status for 1002, sent after it, has already been applied.
            Assert.Equal(SoftPhoneExtensionStatus.Unknown, StatusOf("1001"));

            // MeetMeJoin with BridgedChannel PJSIP/1001-00000001; the status the server sends
            // after it is for the line's own extension and is skipped.
            pbx.Command("meetme 1001");
            Assert.True(TestHost.WaitFor(() => StatusOf("1001") == SoftPhoneExtensionStatus.Busy));
        }

        [Fact]
        public void WrongPasswordThrowsTheLoginErrorAndKeepsNoLine()
        {
            using var pbx = PbxNow = new Pbx();
            // Replaces the stored password with the Base64 of the UTF-8 bytes of "wrong", so the
            // server rejects the login.
            using var host = new TestHost(d => d.SoftPhone.HashedPassword = Convert.ToBase64String(Encoding.UTF8.GetBytes("wrong")));

            // LoadSoftPhone has no catch: the login error comes out of the action.
            var ex = Assert.ThrowsAny<Exception>(() => host.Perform("StartSoftPhone"));
            while (ex.InnerException != null) ex = ex.InnerException;
            // The message is checked on the innermost exception rather than on any wrapper around
            // it.
            Assert.Contains("Wrong password for extension 1001", ex.Message);
            // A failed login leaves no connected softphone and writes no LineStatusChanged line.
            Assert.Empty(Service<ISoftPhoneProvider>().GetConnectSoftPhoneIds());
            Assert.DoesNotContain("LineStatusChanged", host.Written);
        }

        [Fact]
        public void StopSoftPhoneReportsTheLineDisconnected()
        {
            using var pbx = PbxNow = new Pbx();
            using var host = StartedHost();

            host.Perform("StopSoftPhone");

            // The disconnect line is written asynchronously, hence the wait before checking G and
            // the provider.
            Assert.True(TestHost.WaitFor(() => host.Written.Contains(Disconnected)));
            Assert.False(G.IfLineConnected);
            Assert.Empty(Service<ISoftPhoneProvider>().GetConnectSoftPhoneIds());
        }

        [Fact]
        public void RestartSoftPhoneReconnectsAndTheNewLineReceivesCalls()
        {
            using var pbx = PbxNow = new Pbx();
            using var host = StartedHost();

            host.Perform("RestartSoftPhone");

            // Keeps only the LineStatusChanged lines, trimmed so that line-ending whitespace does
            // not affect the comparison.
            var lines = host.Written.Split('\n').Select(l => l.Trim()).Where(l => l.StartsWith("LineStatusChanged")).ToList();
            // Connected from the first start, then Disconnected and Connected from the restart, in
            // that order.
            Assert.Equal(new[] { Connected, Disconnected, Connected }, lines);
            Assert.True(G.IfLineConnected);
            Assert.Single(Service<ISoftPhoneProvider>().GetConnectSoftPhoneIds());
            // A ring for 1001 reaching the calling list shows that the new connection actually
            // receives events, not merely that one exists.
            pbx.Command("ring 1001 5550100 Alice");
            Assert.True(TestHost.WaitFor(() => Calling.Count == 1));
        }

        [Theory]
        [InlineData("Alice", "Alice")]
        [InlineData("", "")] // no name: the server sends the number as the name, the line keeps none
        public void RingReachesTheCallingListAndTheReceivedCallsLog(string name, string expectedName)
        {
            using var pbx = PbxNow = new Pbx();
            using var host = StartedHost();

            // Trim drops the trailing space when name is empty, so the command then carries only
            // the extension and the number.
            pbx.Command(("ring 1001 5550100 " + name).Trim());

            Assert.True(TestHost.WaitFor(() => Calling.Count == 1));
            var call = Calling.Single();
            Assert.True(call.IsIncoming);
            Assert.Equal("5550100", call.Remote.Number);
            Assert.Equal(expectedName, call.Remote.Name);
            // The received-calls log is written to disk under the host's folder; waiting for the
            // file avoids reading it before the write happens.
            var log = Path.Combine(host.Folder, "telephony", "0", "receivedCallInfos.json");
            Assert.True(TestHost.WaitFor(() => File.Exists(log)));
            Assert.Contains("5550100", File.ReadAllText(log));
            // Blocks on the task's Result; exactly one received call must be logged.
            Assert.Single(Service<ICallLogService>().GetReceivedCallInfos().Result);
        }

        [Fact]
        public void AnswerOnThisLineClearsTheCallingList()
        {
            using var pbx = PbxNow = new Pbx();
            using var host = StartedHost();
            pbx.Command("ring 1001 5550100 Alice");
            Assert.True(TestHost.WaitFor(() => Calling.Count == 1));

            // Answered on another extension: the list stays (a later status change marks the order).
            pbx.Command("answer 1002");
            // Once 1003 shows Busy, the earlier answer on 1002 has been handled too, so a single
            // remaining call proves that answer left the list alone.
            pbx.Command("status 1003 InUse");
            Assert.True(TestHost.WaitFor(() => StatusOf("1003") == SoftPhoneExtensionStatus.Busy));
            Assert.Single(Calling);

            pbx.Command("answer 1001");
            // Answering on the line's own extension 1001 removes the call.
            Assert.True(TestHost.WaitFor(() => Calling.Count == 0));
        }
    }
}
