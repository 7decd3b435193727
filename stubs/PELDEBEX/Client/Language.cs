// Stand-in for the host's language service (PELDEBEX.Client.Language): English texts for the
// readable keys the dialer's screens and messages show, unless another language's text is set;
// any other key (opaque ids such as ID_... and LNGN... among them) comes back as the key itself.
using System;
using System.Collections.Generic;

namespace PELDEBEX.Client.Language
{
    public delegate void LanguageChangedDlg(object sender, string newLanguage);

    public static class LanguageService
    {
        /// <summary>Ids of texts in the host's language table.</summary>
        public enum LangKey { LNGN49, LNGN98, LNGN524, LNGN535, LNGN612, LNGN613, LNGN686, LNGN712 }

        public static event EventHandler<string> LanguageChanged;
        public static event LanguageChangedDlg OnLanguageChanged;

        public static bool Enabled => true;

        /// <summary>Texts of another language, looked up before the English ones; null for English alone.</summary>
        public static IDictionary<string, string> Other { get; set; }

        public static string GetString(string key) =>
            Other != null && Other.TryGetValue(key, out var other) ? other : Texts.TryGetValue(key, out var text) ? text : key;
        public static string GetString(string key, params object[] args) => string.Format(GetString(key), args);
        public static string GetString(LangKey key) => GetString(key.ToString());
        public static string GetString(LangKey key, object[] args) => GetString(key.ToString(), args);

        private static readonly Dictionary<string, string> Texts = new Dictionary<string, string>
        {
            // current dialer
            ["DEFAULT_OPERATION_FAIL_MESSAGE"] = "Could not read the {0}.",
            ["DEFAULT_MESSAGE_BOX_TITLE"] = "Warning",
            ["DIALER_CANNOT_OPEN"] = "This record cannot be opened.",
            ["DIALER_WARNING"] = "Warning",
            ["DIALED_HISTORY_COUNT"] = "Dialed calls: {0}",
            ["MISSED_HISTORY_COUNT"] = "Missed calls: {0}",
            ["RECEIVED_HISTORY_COUNT"] = "Received calls: {0}",
            ["CallOut"] = "Call",
            ["HangUp"] = "Hang up",
            ["PhoneConsole"] = "Phone",
            ["History-In"] = "Received",
            ["History-Out"] = "Dialed",
            ["LookupAddressBook"] = "Address book",
            ["DigitalPhone"] = "Keypad",
            ["PhoneTalkMessage"] = "Phone dialer",
            ["DIALER_EXTENSION"] = "Extensions",
            ["DIALER_EXTENSION_FILTER_STATUS"] = "Status",
            ["DIALER_EXTENSION_FILTER_OK"] = "Idle",
            ["DIALER_EXTENSION_FILTER_BUSY"] = "Busy",
            ["DIALER_EXTENSION_FILTER_UNKNOWN"] = "Unknown",
            ["ExtensionStatusOKToolTip"] = "Idle",
            ["ExtensionStatusBusyToolTip"] = "Busy",
            ["ExtensionStatusUnknownToolTip"] = "Unknown",
            ["Extension"] = "Extension",
            ["ExtensionNumber"] = "Number",
            ["Status"] = "Status",
            ["Phone.iPhone.NoPermission"] = "You have no permission to open this record.",
            ["Phone.iPhone.NoPermissionCaption"] = "No permission",
            // incoming-call popup: "<name>: <number>: " comes before the *Title_UnknownNumber and
            // *IncomingCall texts; the number goes between the two *UnknownNumber body texts.
            ["Phone.TaskbarNotification.IncomingTitle_Unknown"] = "Incoming call",
            ["Phone.TaskbarNotification.IncomingBody_Unknown"] = "A caller without a number is calling.",
            ["Phone.TaskbarNotification.IncomingTitle_UnknownNumber"] = "Incoming call",
            ["Phone.TaskbarNotification.IncomingBody_UnknownNumber1"] = "The number ",
            ["Phone.TaskbarNotification.IncomingBody_UnknownNumber2"] = " is not in any record.",
            ["Phone.TaskbarNotification.IncomingTitle"] = "Incoming call from ",
            ["Phone.TaskbarNotification.IncomingCall"] = "calling",
            // older dialer
            ["Form.Phone.Dialer.frmDialer.Title"] = "Phone Dialer",
            ["Form.Phone.Dialer.frmDialer.m_lblTitle"] = "VoIP Phone",
            ["Form.Phone.Dialer.frmDialer.m_cmdDial"] = "&Dial",
            ["Form.Phone.Dialer.frmDialer.m_cmdDial.Answer"] = "&Answer",
            ["Form.Phone.Dialer.frmDialer.m_cmdHold"] = "Hold",
            ["Form.Phone.Dialer.frmDialer.m_cmdNewCall"] = "New Call",
            ["Form.Phone.Dialer.frmDialer.m_cmdMissed"] = "Missed",
            ["Form.Phone.Dialer.frmDialer.m_cmdReceived"] = "Received",
            ["Form.Phone.Dialer.frmDialer.m_cmdDialed"] = "Dialed",
            ["Form.Phone.Dialer.frmDialer.m_cmdAddressBook"] = "Address Book",
            ["Form.Phone.Dialer.frmDialer.m_cmdNumPad"] = "Num Pad",
            ["Form.Phone.Dialer.frmDialer.m_cmdTransfer"] = "Transfer",
            ["Form.Phone.Dialer.frmDialer.m_cmdConference"] = "Conf",
            ["Form.Phone.Dialer.frmDialer.m_cmdRedial"] = "Redial",
            ["Form.Phone.Dialer.frmDialer.m_cmdHangUp"] = "&Hang Up",
            ["Form.Phone.Dialer.frmDialer.m_cmdClear"] = "Clear",
            ["Form.Phone.Dialer.frmDialer.m_lblStatus"] = "Ready to call",
            ["Form.Phone.Dialer.frmDialer.Recording.Message"] = "No recording key is set up on the server.",
            ["Form.Phone.Dialer.frmDialer.Recording.Caption"] = "Recording",
            ["Common.Dialog.16"] = "Phone numbers",
            ["Common.Dialog.30"] = "Error",
            ["Common.Entity.Unknown"] = "unknown",
            ["Common.Label.From"] = "From:",
            ["Common.Button.Cancel"] = "&Cancel",
            ["Common.Button.Ok"] = "&OK",
            ["Message.Phone.05"] = "The phone is no longer ready. The dialer closes.",
            ["Message.Phone.06"] = "Phone",
            ["Message.Phone.12"] = "This number cannot be dialed.",
            ["Message.Phone.13"] = "No line is free.",
            ["Message.Phone.14"] = "The outside call could not be made.",
            ["Message.Phone.15"] = "A call to this number is already in progress.",
            ["Form.Phone.Dailer.ctrlCallDisplay.From"] = "From:",
            ["Form.Phone.Dailer.ctrlCallDisplay.To"] = "To:",
            ["Form.Phone.Dailer.ctrlCallDisplay.Unknown"] = "Unknown",
            ["Form.Phone.Dailer.ctrlCallDisplay.BlockedNumber"] = "Blocked",
            ["Form.Phone.Dailer.ctrlCallDisplay.Duration"] = "Duration:",
            ["Form.Phone.Dailer.ctrlCallDisplay.m_lblCallNumberHelp"] = "Tel #:",
            ["Form.Phone.Dailer.ctrlCallDisplay.m_lblCallEntityHelp"] = "Match:",
            ["Form.Phone.Dailer.ctrlCallDisplay.NoMatch"] = "<No Match>",
            ["Form.Phone.Dialer.ctrlAddressBook.m_lblChooseNumber"] = "Select a number to dial:",
            ["Form.Phone.Dialer.ctrlAddressBook.m_lnkMore"] = "More...",
            ["Form.Phone.Dialer.frmAddressBook.Title"] = "Select a number",
            ["Form.Phone.Dialer.frmAddressBook.m_lblInfo1"] = "Select an entity from the Business Relations below:",
            ["Form.Phone.Dialer.frmAddressBook.m_lblChooseNumber"] = "Select a number from the following list:",
            ["Form.Phone.Dialer.ctrlCallHistory.m_lblTitle.Dialed"] = "Dialed calls ({0})",
            ["Form.Phone.Dialer.ctrlCallHistory.m_lblTitle.Missed"] = "Missed calls ({0})",
            ["Form.Phone.Dialer.ctrlCallHistory.m_lblTitle.Received"] = "Received calls ({0})",
            ["Form.Phone.Dailer.frmTransfer.m_cmdTransfer"] = "&Direct",
            ["Form.Phone.Dailer.frmTransfer.m_cmdConsultTransfer"] = "&Consult",
            ["Form.Phone.Dialer.frmTransfer.m_lnkAddressBook"] = "Address Book",
            ["Form.Phone.Dialer.frmTransfer.m_lblNumber"] = "Enter number:",
            ["Form.Phone.Dialer.frmTransfer.Title"] = "Transfer",
            ["Form.Phone.Dialer.frmConference.Title"] = "Conference",
            ["Form.Phone.Dialer.frmConference.m_lblTitle"] = "To join calls to the conference, select them on the left and press Join.",
            ["Form.Phone.Dialer.frmConference.label1"] = "Available calls:",
            ["Form.Phone.Dialer.frmConference.label2"] = "Conference calls:",
            ["Form.Phone.Dialer.frmConference.m_cmdJoinConference"] = "Join >>",
            ["Form.Phone.Dialer.frmConference.m_cmdLeaveConference"] = "<< Leave",
        };
    }
}
