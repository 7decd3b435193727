// Stand-in for the CRM server's phone-number property (PELDEBEX.ServerCluster.Property.PhoneNumber).
namespace PELDEBEX.ServerCluster.Property
{
    public class PhoneNumber
    {
        public string Label { get; set; }
        public string CountryCode { get; set; }
        public string AreaCode { get; set; }
        /// <summary>The number without country and area code (current name).</summary>
        public string LocalNumber { get; set; }
        /// <summary>The same as LocalNumber (the older versions' name).</summary>
        public string Number { get => LocalNumber; set => LocalNumber = value; }
        public string Extension { get; set; }

        /// <summary>The formatted number, e.g. "+1 (555) 0100 x12".</summary>
        public override string ToString() => PELDEBEX.Library.ClientLibrary.PhoneNumber.FormatPhoneNumber(this);
    }
}
