/*
 * Declares the contracts and enums for a dialer and soft-phone client: call logs, dialer windows,
 * caller lookup, socket connections, soft-phone creation, tracking, calling and status. It holds
 * no behavior; implementations supply it. Going by the signatures, ISoftPhoneFactory creates an
 * ISoftPhone from a SoftPhoneId and password, ISoftPhoneProvider stores and looks up phones by
 * SoftPhoneId and hands out ISoftPhoneWrapper instances, and ISoftPhoneStatusService raises events
 * when a wrapper is created or disposed.
 */
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;
using PELDEBEX.Client.Phone.Dialer.Enum;
using PELDEBEX.ServerCluster.Object;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PELDEBEX.Client.Phone.Dialer
{
    public interface ICallLogService
    {
        Task<IList<CallInfo>> GetDialedCallInfos();

        Task<IList<CallInfo>> GetReceivedCallInfos();

        /// <summary>
        /// Only dialed calls can be added through this interface; received calls are only read, or
        /// reported through NewReceivedCallInfoEvent.
        /// </summary>
        Task AddDialedCallInfo(CallInfo callInfo);

        event Action<CallInfo> NewDialedCallEvent;

        event Action<CallInfo> NewReceivedCallInfoEvent;
    }

    public interface IDialerService
    {
        void ShowFrmDialer(DialerLoadArgs args);

        /// <summary>
        /// closeWhenNoPhone is optional and takes false when a caller omits it.
        /// </summary>
        void ShowFrmDialer(PhoneNumberLoadArgs args, bool closeWhenNoPhone = false);

        void ShowFrmExtensions();
    }

    public interface IPhoneRelatedEntityService
    {
        EntityInfo FindCallerEntity(string phoneNumberString);

        void FocusEntity(Entity entity);
    }

    public interface ISocketAddressService
    {
        Task<string> GetSocketAddress();
    }

    public interface ISocketConnectionService
    {
        Task<SocketWrapper> Connect();

        Task CloseConnect(SocketWrapper socketWrapper);
    }

    /// <summary>
    /// SocketStatus and SoftPhoneConnectionStatus have the same member names, but they are separate
    /// types, so converting between them needs an explicit cast.
    /// </summary>
    public enum SocketStatus
    {
        Close,
        Connect
    }

    public interface ISoftPhone
    {
        SoftPhoneConnectionStatus SoftPhoneConnectionStatus { get; }

        event EventHandler<CalledEventArgs> OnCalled;

        event Action<SoftPhoneConnectionStatus> SoftPhoneConnectionStatusChangedEvent;

        event Action<SoftPhoneExtensionStatusInfo> SoftPhoneExtensionStatusChangedEvent;

        Task Call(string phoneNumber);

        Task SendExtensionMessage();
    }

    public interface ISoftPhoneCallingService
    {
        event Action<IList<CallInfo>> CallingInfosChangedEvent;

        IList<CallInfo> GetCallInfos();

        void AddCallInfo(CallInfo callInfo);
    }

    /// <summary>
    /// Declares no members, so an implementing class needs no code to satisfy it.
    /// </summary>
    public interface ISoftPhoneNotificationService
    {
    }

    public interface ISoftPhoneConfigService
    {
        Task<SoftPhoneConfig> GetSoftPhoneConfig();
    }

    public interface ISoftPhoneExtensionStatusService
    {
        IDictionary<string, SoftPhoneExtensionStatusInfo> GetSoftPhoneExtensionStatusInfos();

        event Action<SoftPhoneExtensionStatusInfo> SoftPhoneExtensionStatusChangedEvent;
    }

    public interface ISoftPhoneFactory
    {
        Task<ISoftPhone> CreateSoftPhone(SoftPhoneId softPhoneId, string password);

        Task CloseSoftPhone(ISoftPhone softPhone);
    }

    public interface ISoftPhoneMethodService
    {
        Task Call(ISoftPhone softPhone, string phoneNumber);

        Task SendExtensionsMessage(ISoftPhone softPhone);
    }

    public interface ISoftPhoneProvider
    {
        ISoftPhoneWrapper GetSoftPhone(SoftPhoneId softPhoneId);

        IList<SoftPhoneId> GetConnectSoftPhoneIds();

        ISoftPhoneWrapper AddSoftPhone(SoftPhoneId softPhoneId, ISoftPhone softPhone);

        /// <summary>
        /// Returns the bare ISoftPhone, not the ISoftPhoneWrapper that AddSoftPhone returned.
        /// </summary>
        ISoftPhone ClearSoftPhone(SoftPhoneId softPhoneId);
    }

    public interface ISoftPhoneService
    {
        event Action<LineStatusArgs> LineStatusChangedEvent;

        Task<ISoftPhoneWrapper> Open();

        Task Stop();
    }

    public interface ISoftPhoneStatusService
    {
        void SetSoftPhone(ISoftPhoneWrapper softPhoneWrapper);

        event Action<ISoftPhoneWrapper> NewSoftPhoneCreatedEvent;

        event Action<ISoftPhoneWrapper> SoftPhoneDisposeEvent;
    }

    public enum SoftPhoneConnectionStatus
    {
        Close,
        Connect
    }

    /// <summary>
    /// default(SoftPhoneExtensionStatus) is OK (0), not Unknown (2), so an unset field reads as OK.
    /// </summary>
    public enum SoftPhoneExtensionStatus
    {
        OK,
        Busy,
        Unknown
    }

    public interface ISoftPhoneWrapper
    {
        ISoftPhone SoftPhone { get; }

        event EventHandler<System.EventArgs> SoftPhoneDisposed;
    }
}

namespace PELDEBEX.Client.Phone.Dialer.Enum
{
    public enum CallHistoryType
    {
        Dialed,
        Received,
        Missed
    }

    /// <summary>
    /// Dialed, Received and Missed here are 2, 3 and 4, while in CallHistoryType they are 0, 1 and
    /// 2. Casting between the two enums by number therefore mismatches; for example,
    /// CallHistoryType.Dialed (0) becomes PanelType.NumPad.
    /// </summary>
    public enum PanelType
    {
        NumPad,
        AddressBook,
        Dialed,
        Received,
        Missed
    }
}
