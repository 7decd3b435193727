// Stand-in for the older phone device library (PELDEBEX.Client.Phone.DeviceState): the device
// interface, its call, line and caller records, and the caller look-up through the CRM stand-in.
using System;
using System.Linq;
using PELDEBEX.ServerCluster.Common;

namespace PELDEBEX.Client.Phone.DeviceState.Enum
{
    public enum CallState { Idle, Ringing, Dialing, Initiated, Connected, Holding, OnHold, Conference, Disconnected }
}

namespace PELDEBEX.Client.Phone.DeviceState.EventArgs
{
    /// <summary>Only imported by the files; the namespace needs a type to exist.</summary>
    public static class DeviceStateEventArgsNamespace { }
}

namespace PELDEBEX.Client.Phone.Device
{
    /// <summary>Only imported by the files; the namespace needs a type to exist.</summary>
    public static class PhoneDeviceNamespace { }
}

namespace PELDEBEX.Client.Phone.DeviceState
{
    public delegate void CallStateEventHandler(object sender, int addressId, int callId, CallInfo callInfo);
    public delegate void DeviceStateEventHandler(object sender, DeviceStatus newStatus);

    public enum DeviceStatus { Ready, NotReady, Disconnected }

    public interface IDeviceState
    {
        DeviceStatus DeviceStatus { get; }
        LineInfo[] GetLines();
        LineInfo GetNextAvailableLine();
        event CallStateEventHandler OnStateCallAdded;
        event CallStateEventHandler OnStateCallUpdated;
        event CallStateEventHandler OnStateCallRemoved;
        event CallStateEventHandler OnStateCallerId;
        event DeviceStateEventHandler OnStateDeviceUpdated;
        int GetReceiveLevel();
        int GetSendLevel();
        void MuteReceive(bool mute);
        void MuteSend(bool mute);
        void Answer(int callId);
        int Dial(int addressId, Caller caller);
        void Dial(int addressId, int callId, string digits);
        void DialExtension(int addressId, int callId, string digits);
        void HangUp(int callId);
        void Hold(int callId);
        void Unhold(int callId);
        void BlindTransfer(int callId, Caller caller);
        void CompleteTransfer(int callId, int consultCallId);
        CallInfo FindCall(int callId);
        CallInfo[] FindCalls();
        void JoinConference(int[] callIds);
        void LeaveConference(int[] callIds);
    }

    /// <summary>A line (address) of the device and the calls on it.</summary>
    public class LineInfo
    {
        internal readonly System.Collections.Generic.List<CallInfo> Calls = new System.Collections.Generic.List<CallInfo>();

        public LineInfo(int addressId, string name) { AddressId = addressId; Name = name; }

        public int AddressId { get; }
        public string Name { get; }

        public CallInfo[] getCalls() { lock (Calls) return Calls.ToArray(); }
    }

    public class CallInfo
    {
        public int CallId { get; set; }
        public int AddressId { get; set; }
        public string LineName { get; set; }
        public Enum.CallState CallState { get; set; }
        public bool IfIncoming { get; set; }
        public bool IfOutgoing { get; set; }
        public bool IfRecord { get; set; }
        /// <summary>The calling party (incoming calls).</summary>
        public Caller CallerId { get; set; }
        /// <summary>The called party (outgoing calls).</summary>
        public Caller DialerId { get; set; }
        /// <summary>UTC.</summary>
        public DateTime StartTime { get; set; }
        /// <summary>UTC.</summary>
        public DateTime OfferTime { get; set; }
    }

    public class Caller
    {
        public string Number { get; set; }
        public string Name { get; set; }
        public string Extension { get; set; }
        public EntityBase Entity { get; set; }
        public string EntityName { get; set; }
        public EntityBase Company { get; set; }
        public string CompanyName { get; set; }
        public bool IfBlocked { get; set; }
        public bool IfOutOfArea { get; set; }
    }

    public static class DeviceState
    {
        /// <summary>A caller for the number, with its CRM record filled in; null for an empty number.</summary>
        public static Caller GetCallerFromNumber(object a, string number, bool b, bool c)
        {
            if (string.IsNullOrWhiteSpace(number)) return null;
            var caller = new Caller { Number = number.Trim() };
            FindCallerEntity(caller);
            return caller;
        }

        /// <summary>
        /// Looks the caller's number up in the CRM: the first contact holding it (else the first record)
        /// becomes Entity, that record's first related record Company. Returns the entity.
        /// </summary>
        public static EntityBase FindCallerEntity(Caller caller)
        {
            if (caller == null) return null;
            var found = StandIn.Crm.FindCallers(caller.Number);
            EntityBase entity = found.FirstOrDefault(e => e.Data.Type == "Contact") ?? found.FirstOrDefault();
            EntityBase company = entity?.Data.Related.Select(StandIn.Crm.Find).FirstOrDefault(e => e != null);
            caller.Entity = entity;
            caller.EntityName = entity?.Name;
            caller.Company = company;
            caller.CompanyName = company?.Name;
            return entity;
        }
    }
}
