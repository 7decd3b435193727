// Stand-in for the older phone device (an IDeviceState of PELDEBEX.Client.Phone.DeviceState): the
// lines of the host's JSON file, calls that change state as a device's would, and the device events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using CallState = PELDEBEX.Client.Phone.DeviceState.Enum.CallState;

namespace PELDEBEX.Client.Phone.DeviceState
{
    public class DeviceStandIn : IDeviceState
    {
        /// <summary>How long an outgoing call stays Dialing before it is Connected.</summary>
        public int ConnectDelayMs = 300;

        private readonly LineInfo[] m_lines;
        private readonly object m_lock = new object();
        private int m_nextCallId = 1;

        public DeviceStandIn()
        {
            m_lines = StandIn.HostData.Current.Lines.Select(l => new LineInfo(l.AddressId, l.Name)).ToArray();
            DeviceStatus = m_lines.Length > 0 ? DeviceStatus.Ready : DeviceStatus.NotReady;
        }

        public DeviceStatus DeviceStatus { get; private set; }
        public bool ReceiveMuted { get; private set; }
        public bool SendMuted { get; private set; }
        /// <summary>The digits sent on each call (DialExtension and the digit Dial), by call id.</summary>
        public Dictionary<int, List<string>> SentDigits { get; } = new Dictionary<int, List<string>>();
        /// <summary>The number each call was blind-transferred to, by call id.</summary>
        public Dictionary<int, string> TransferredTo { get; } = new Dictionary<int, string>();

        public event CallStateEventHandler OnStateCallAdded;
        public event CallStateEventHandler OnStateCallUpdated;
        public event CallStateEventHandler OnStateCallRemoved;
        public event CallStateEventHandler OnStateCallerId;
        public event DeviceStateEventHandler OnStateDeviceUpdated;

        /// <summary>Changes the device status and tells the listeners.</summary>
        public void SetDeviceStatus(DeviceStatus status)
        {
            DeviceStatus = status;
            OnStateDeviceUpdated?.Invoke(this, status);
        }

        public LineInfo[] GetLines() => (LineInfo[])m_lines.Clone();

        public LineInfo GetNextAvailableLine()
        {
            lock (m_lock) return m_lines.FirstOrDefault(l => l.Calls.Count == 0);
        }

        public CallInfo FindCall(int callId)
        {
            lock (m_lock) return m_lines.SelectMany(l => l.Calls).FirstOrDefault(c => c.CallId == callId);
        }

        public CallInfo[] FindCalls()
        {
            lock (m_lock) return m_lines.SelectMany(l => l.Calls).ToArray();
        }

        /// <summary>
        /// The line's level on a 0-100 scale: while a call is Connected and the side is not muted, a
        /// level that moves between 40 and 69 (no sound device here to measure); 0 otherwise.
        /// </summary>
        public int GetReceiveLevel() => ReceiveMuted ? 0 : Level();
        public int GetSendLevel() => SendMuted ? 0 : Level();

        private int Level() =>
            FindCalls().Any(c => c.CallState == CallState.Connected) ? 40 + (Environment.TickCount & int.MaxValue) / 200 % 30 : 0;
        public void MuteReceive(bool mute) { ReceiveMuted = mute; }
        public void MuteSend(bool mute) { SendMuted = mute; }

        /// <summary>Makes an outgoing call on the line: Dialing now, Connected after ConnectDelayMs.</summary>
        public int Dial(int addressId, Caller caller)
        {
            var line = m_lines.FirstOrDefault(l => l.AddressId == addressId)
                ?? throw new ArgumentException("No line " + addressId, nameof(addressId));
            var now = DateTime.UtcNow;
            var call = AddCall(line, new CallInfo { IfOutgoing = true, DialerId = caller, CallState = CallState.Dialing, StartTime = now, OfferTime = now });
            OnStateCallAdded?.Invoke(this, call.AddressId, call.CallId, call);
            Timer timer = null;
            timer = new Timer(_ =>
            {
                timer.Dispose();
                if (FindCall(call.CallId) == call && call.CallState == CallState.Dialing)
                    SetState(call, CallState.Connected);
            }, null, Timeout.Infinite, Timeout.Infinite);
            timer.Change(ConnectDelayMs, Timeout.Infinite);
            return call.CallId;
        }

        /// <summary>An incoming call from the number rings on a free line; returns its id, or -1 when all lines are busy.</summary>
        public int Ring(string number)
        {
            var line = GetNextAvailableLine();
            if (line == null) return -1;
            var now = DateTime.UtcNow;
            var call = AddCall(line, new CallInfo
            {
                IfIncoming = true, CallerId = DeviceState.GetCallerFromNumber(null, number, false, false),
                CallState = CallState.Ringing, StartTime = now, OfferTime = now
            });
            OnStateCallAdded?.Invoke(this, call.AddressId, call.CallId, call);
            OnStateCallerId?.Invoke(this, call.AddressId, call.CallId, call);
            return call.CallId;
        }

        public void Answer(int callId)
        {
            var call = Get(callId);
            call.StartTime = DateTime.UtcNow;
            SetState(call, CallState.Connected);
        }

        public void Dial(int addressId, int callId, string digits) => SendDigits(callId, digits);
        public void DialExtension(int addressId, int callId, string digits) => SendDigits(callId, digits);

        public void HangUp(int callId) => End(Get(callId));
        public void Hold(int callId) => SetState(Get(callId), CallState.Holding);
        public void Unhold(int callId) => SetState(Get(callId), CallState.Connected);

        public void BlindTransfer(int callId, Caller caller)
        {
            var call = Get(callId);
            lock (m_lock) TransferredTo[callId] = caller?.Number;
            End(call);
        }

        public void CompleteTransfer(int callId, int consultCallId)
        {
            var call = Get(callId);
            var consult = Get(consultCallId);
            End(call);
            End(consult);
        }

        public void JoinConference(int[] callIds)
        {
            foreach (var call in callIds.Select(Get).ToList()) SetState(call, CallState.Conference);
        }

        public void LeaveConference(int[] callIds)
        {
            foreach (var call in callIds.Select(Get).ToList()) SetState(call, CallState.Connected);
        }

        private CallInfo Get(int callId) =>
            FindCall(callId) ?? throw new ArgumentException("No call " + callId, nameof(callId));

        private CallInfo AddCall(LineInfo line, CallInfo call)
        {
            call.AddressId = line.AddressId;
            call.LineName = line.Name;
            lock (m_lock)
            {
                call.CallId = m_nextCallId++;
                lock (line.Calls) line.Calls.Add(call);
            }
            return call;
        }

        private void SetState(CallInfo call, CallState state)
        {
            call.CallState = state;
            OnStateCallUpdated?.Invoke(this, call.AddressId, call.CallId, call);
        }

        private void SendDigits(int callId, string digits)
        {
            Get(callId);
            lock (m_lock)
            {
                if (!SentDigits.TryGetValue(callId, out var list)) SentDigits[callId] = list = new List<string>();
                list.Add(digits);
            }
        }

        /// <summary>Disconnected, then Idle and taken off its line.</summary>
        private void End(CallInfo call)
        {
            SetState(call, CallState.Disconnected);
            call.CallState = CallState.Idle;
            lock (m_lock)
            {
                var line = m_lines.First(l => l.AddressId == call.AddressId);
                lock (line.Calls) line.Calls.Remove(call);
            }
            OnStateCallRemoved?.Invoke(this, call.AddressId, call.CallId, call);
        }
    }
}
