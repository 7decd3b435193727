/*
 * Declares a read-only view of three call lists (dialed, received and missed calls as CallInfo),
 * with one event per list that reports each newly added call through NewCallDelegate.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using DevExpress.XtraEditors;

using PELDEBEX.Client.Phone.DeviceState;

using log4net;
using log4net.Repository.Hierarchy;
using PELDEBEX.Client.Phone.Dialer;

using PELDEBEX.Library.CommonLibrary;
using PELDEBEX.ServerCluster.Property;




namespace PELDEBEX.Client.Phone.Dialer
{
	/// <summary>
	/// Dialed, received and missed calls, with events for new ones.
	/// </summary>
	public interface ICallHistory
	{
		IList<PELDEBEX.Client.Phone.DeviceState.CallInfo> DialedCalls { get; }
		IList<PELDEBEX.Client.Phone.DeviceState.CallInfo> ReceivedCalls { get; }
		IList<PELDEBEX.Client.Phone.DeviceState.CallInfo> MissedCalls { get; }

		event NewCallDelegate NewDialedCall;
		event NewCallDelegate NewReceivedCall;
		event NewCallDelegate NewMissedCall;
	}

	/// <summary>
	/// Handler shape shared by all three history events; it receives only the single call that was
	/// added, not the whole list.
	/// </summary>
	public delegate void NewCallDelegate(PELDEBEX.Client.Phone.DeviceState.CallInfo call);
}
