/*
 * Declares an empty public class whose constructor does nothing.
 */
namespace PELDEBEX.Client.Phone.Dialer
{
	public class Common
	{
		public Common()
		{
		}
	}
}
