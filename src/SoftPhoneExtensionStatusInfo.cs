namespace PELDEBEX.Client.Phone.Dialer
{
    /// <summary>
    /// SoftPhoneExtensionStatusInfo
    /// </summary>
    public class SoftPhoneExtensionStatusInfo
    {
        /// <summary>
        ///  Extension
        /// </summary>
        public string Extension { get; set; }

        /// <summary>
        /// Status
        /// </summary>
        public SoftPhoneExtensionStatus Status { get; set; }

        /// <summary>
        /// ExtensionName
        /// </summary>
        public string ExtensionName { get; set; }
    }
}
