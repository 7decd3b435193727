/*
 * Declares the callback signature a sender uses to report a chosen phone number.
 */
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.Client.Phone.Dialer
{
    public delegate void PhoneNumberSelectedDelegate(object sender, PhoneNumber number);
}
