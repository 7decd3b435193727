/*
 * Wraps a phone number so that ToString shows the formatted number followed by its label, for
 * example in list controls.
 */
namespace PELDEBEX.Client.Phone.Dialer
{
    public class NumberHelper
    {
        public PELDEBEX.ServerCluster.Property.PhoneNumber PhoneNumber;

        public NumberHelper(PELDEBEX.ServerCluster.Property.PhoneNumber number)
        {
            PhoneNumber = number;
        }

        public override string ToString()
        {
            return string.Format("{0} {1}", PELDEBEX.Library.ClientLibrary.PhoneNumber.FormatPhoneNumber(PhoneNumber), PhoneNumber.Label);
        }
    }
}
