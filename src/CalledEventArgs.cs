/*
 * Carries one call's details to event handlers: whether it is incoming, whether it marks the
 * start, and the remote number with an optional name.
 */
using System;

namespace PELDEBEX.Client.Phone.Dialer {

	/// <summary>
	/// Info about Call that will be dialed or is connected or has just ended
	/// </summary>
	public class CalledEventArgs : EventArgs {
		#region Constructors
		/// <summary>
		/// callerName defaults to null, so handlers must expect a null CallerName when only a
		/// number is known.
		/// </summary>
		public CalledEventArgs(bool isIncoming, bool isStart, string callerNumber, string callerName = null) {
			isIncomingCall = isIncoming;
			IsStart = isStart;
			callerNameValue = callerName;
			callerNumberValue = callerNumber;
		}
		#endregion
		#region Properties
		public bool IsIncoming {
			get {
				return isIncomingCall;
			}
		}

		/// <summary>
		/// This is the only property with a setter; the other three are fixed at construction.
		/// </summary>
		public bool IsStart {
			get {
				return isStartValue;
			}
			set {
				isStartValue = value;
			}
		}

		public string CallerName {
			get {
				return callerNameValue;
			}
		}

		public string CallerNumber {
			get {
				return callerNumberValue;
			}
		}
		#endregion
		#region Fields
		private readonly bool isIncomingCall;
		private bool isStartValue;
		private readonly string callerNameValue;
		private readonly string callerNumberValue;
		#endregion
	}
}
