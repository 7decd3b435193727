namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>Socket.io event names exchanged with the phone server.</summary>
    public static class SocketServiceMessages
    {
        public const string Phone_CallStatus = nameof(Phone_CallStatus);
        public const string Phone_ExtensionStatus = nameof(Phone_ExtensionStatus);
        public const string Phone_Dial = nameof(Phone_Dial);
        public const string Phone_Login = nameof(Phone_Login);
        public const string Phone_LoginResult = nameof(Phone_LoginResult);
        public const string Phone_ExtensionChecking = nameof(Phone_ExtensionChecking);
        public const string Phone_ExtensionStatusChecking = nameof(Phone_ExtensionStatusChecking);
    }

    /// <summary>Extension states as the phone server reports them.</summary>
    public static class PBXExtensionStatus
    {
        public const string NotInUse = nameof(NotInUse);
    }

    /// <summary>Keys of the actions the module offers its host.</summary>
    public static class SupportedActionConstant
    {
        public const string StartSoftPhone = nameof(StartSoftPhone);
        public const string StopSoftPhone = nameof(StopSoftPhone);
        public const string RestartSoftPhone = nameof(RestartSoftPhone);
        public const string ShowFrmDialer = nameof(ShowFrmDialer);
        public const string ShowFrmDialer_Other = nameof(ShowFrmDialer_Other);
        public const string ShowFrmExtensions = nameof(ShowFrmExtensions);
    }

    /// <summary>Keys of the events the module raises to its host.</summary>
    public static class ReturnedEventConstant
    {
        public const string LineStatusChanged = nameof(LineStatusChanged);
    }

    /// <summary>Language keys of the extensions panel.</summary>
    public static class LanguageItems
    {
        public const string ExtensionStatusOKToolTip = nameof(ExtensionStatusOKToolTip);
        public const string ExtensionStatusBusyToolTip = nameof(ExtensionStatusBusyToolTip);
        public const string ExtensionStatusUnknownToolTip = nameof(ExtensionStatusUnknownToolTip);
        public const string Extension = nameof(Extension);
        public const string ExtensionNumber = nameof(ExtensionNumber);
        public const string Status = nameof(Status);
    }
}
