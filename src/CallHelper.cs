/*
 * Groups a call, the panel holding it and its display control; the constructor stores all three
 * references as given, without checks.
 */
using DevExpress.XtraEditors;
using PELDEBEX.Client.Phone.DeviceState;

namespace PELDEBEX.Client.Phone.Dialer
{
	public class CallHelper
	{
		public DeviceState.CallInfo CallInfo;
		public PanelControl Panel;
		public ctrlCallDisplay CallDisplay;

		public CallHelper(PanelControl panel, DeviceState.CallInfo callInfo, ctrlCallDisplay callDisplay)
		{
			this.Panel = panel;
			this.CallInfo = callInfo;
			this.CallDisplay = callDisplay;
		}
	}
}
