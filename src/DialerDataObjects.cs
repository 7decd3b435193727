using System;

using PELDEBEX.ServerCluster.Object;
using PELDEBEX.ServerCluster.Property;

namespace PELDEBEX.Client.Phone.Dialer {
	/// <summary>
	/// Remote party of a call. Both values may be null.
	/// </summary>
	public class Caller {
		#region Constructors
		public Caller() {
		}
		#endregion
		#region Properties
		/// <summary>
		/// Longhand name of contact if applicable
		/// </summary>
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		/// <summary>
		/// Caller ID
		/// </summary>
		public string Number {
			get {
				return number;
			}
			set {
				number = value;
			}
		}
		#endregion
		#region Fields
		private string name;
		private string number;
		#endregion
	}

	/// <summary>
	/// A single call event. Remote is null until a caller is assigned.
	/// </summary>
	public class CallInfo {
		#region Constructors
		public CallInfo() {
		}
		#endregion
		#region Properties
		/// <summary>
		/// Caller information
		/// </summary>
		public Caller Remote {
			get {
				return remote;
			}
			set {
				remote = value;
			}
		}

		/// <summary>
		/// True if the call is incoming, false if the call is outgoing.
		/// </summary>
		public bool IsIncoming {
			get {
				return isIncoming;
			}
			set {
				isIncoming = value;
			}
		}

		/// <summary>
		/// Date and Time of the event
		/// </summary>
		public System.DateTime DateTime {
			get {
				return dateTime;
			}
			set {
				dateTime = value;
			}
		}
		#endregion
		#region Fields
		private Caller remote;
		private bool isIncoming;
		private DateTime dateTime;
		#endregion
	}

	/// <summary>
	/// Snapshot of the dialer window. DialerWindowState means something only while IsDialerFormOpen
	/// is true.
	/// </summary>
	public class DialerStatus {
		#region Constructors
		public DialerStatus() {
		}
		#endregion
		#region Properties
		/// <summary>
		/// True if dialer window is open (minimized or maximized)
		/// </summary>
		public bool IsDialerFormOpen {
			get {
				return isDialerFormOpen;
			}
			set {
				isDialerFormOpen = value;
			}
		}

		/// <summary>
		/// State of dialer window
		/// </summary>
		public System.Windows.Forms.FormWindowState DialerWindowState {
			get {
				return dialerWindowState;
			}
			set {
				dialerWindowState = value;
			}
		}
		#endregion
		#region Fields
		private bool isDialerFormOpen;
		private System.Windows.Forms.FormWindowState dialerWindowState;
		#endregion
	}

	/// <summary>
	/// Entity last tracked for a call. The name strings are set independently of Entity and
	/// Company, so they can disagree.
	/// </summary>
	public class EntityInfo {
		#region Constructors
		public EntityInfo() {
		}
		#endregion
		#region Properties
		/// <summary>
		/// Name of last timex tracked entity
		/// </summary>
		public string Name {
			get {
				return name;
			}
			set {
				name = value;
			}
		}

		/// <summary>
		/// Last timex entity ID tracked entity - separates records with the same company/caller ID
		/// </summary>
		public Entity Entity {
			get {
				return entity;
			}
			set {
				entity = value;
			}
		}

		/// <summary>
		/// Empty string if no tracking info or mapped to a single Division
		/// Name of Entity
		/// </summary>
		public string EntityName {
			get {
				return entityName;
			}
			set {
				entityName = value;
			}
		}

		/// <summary>
		/// Company Entity ID
		/// </summary>
		public Entity Company {
			get {
				return company;
			}
			set {
				company = value;
			}
		}

		/// <summary>
		/// Empty string if no tracking info or mapped to a single Division
		/// Name of company if tracked entity is Company entity type
		/// Name of parent company if tracked entity is Division
		/// </summary>
		public string CompanyName {
			get {
				return companyName;
			}
			set {
				companyName = value;
			}
		}
		#endregion
		#region Fields
		private string name;
		private Entity entity;
		private string entityName;
		private Entity company;
		private string companyName;
		#endregion
	}

	/// <summary>
	/// Phone-system login. The values are held as plain strings and passed on as given.
	/// </summary>
	public class PBXCredentials {
		#region Constructors
		public PBXCredentials() {
		}
		#endregion
		#region Properties
		public string Username {
			get {
				return username;
			}
			set {
				username = value;
			}
		}

		public string CompanyName {
			get {
				return companyName;
			}
			set {
				companyName = value;
			}
		}

		public string Password {
			get {
				return password;
			}
			set {
				password = value;
			}
		}
		#endregion
		#region Fields
		private string username;
		private string companyName;
		private string password;
		#endregion
	}

	/// <summary>
	/// Flat record of one phone-system event. Every field is an optional string, and unset fields
	/// stay null.
	/// </summary>
	public class PBXEvent {
		#region Constructors
		public PBXEvent() {
		}
		#endregion
		#region Properties
		public string Event {
			get {
				return eventName;
			}
			set {
				eventName = value;
			}
		}

		public string SubEvent {
			get {
				return subEvent;
			}
			set {
				subEvent = value;
			}
		}

		public string ConnectedLineNum {
			get {
				return connectedLineNum;
			}
			set {
				connectedLineNum = value;
			}
		}

		public string CallerIdNum {
			get {
				return callerIdNum;
			}
			set {
				callerIdNum = value;
			}
		}

		public string CallerIdName {
			get {
				return callerIdName;
			}
			set {
				callerIdName = value;
			}
		}

		public string DialString {
			get {
				return dialString;
			}
			set {
				dialString = value;
			}
		}

		public string Exten {
			get {
				return exten;
			}
			set {
				exten = value;
			}
		}

		public string Status {
			get {
				return status;
			}
			set {
				status = value;
			}
		}

		public string BridgedChannel {
			get {
				return bridgedChannel;
			}
			set {
				bridgedChannel = value;
			}
		}
		#endregion
		#region Fields
		private string eventName;
		private string subEvent;
		private string connectedLineNum;
		private string callerIdNum;
		private string callerIdName;
		private string dialString;
		private string exten;
		private string status;
		private string bridgedChannel;
		#endregion
	}

	/// <summary>
	/// Marked Serializable so extension lists can be serialized. All fields are strings.
	/// </summary>
	[Serializable]
	public class PBXExtension {
		#region Constructors
		public PBXExtension() {
		}
		#endregion
		#region Properties
		public string ObjectName {
			get {
				return objectName;
			}
			set {
				objectName = value;
			}
		}

		public string Status {
			get {
				return status;
			}
			set {
				status = value;
			}
		}

		public string ExtensionName {
			get {
				return extensionName;
			}
			set {
				extensionName = value;
			}
		}
		#endregion
		#region Fields
		private string objectName;
		private string status;
		private string extensionName;
		#endregion
	}

	/// <summary>
	/// Information about selected phone number in the Address book dialog
	/// </summary>
	public class PhoneNumberSelectEventArgs : EventArgs {
		#region Constructors
		/// <summary>
		/// phoneNumber is stored as given and never replaced. It may be null when nothing was
		/// chosen.
		/// </summary>
		public PhoneNumberSelectEventArgs(PhoneNumber phoneNumber) {
			this.phoneNumber = phoneNumber;
		}
		#endregion
		#region Properties
		public PhoneNumber PhoneNumber {
			get {
				return phoneNumber;
			}
		}
		#endregion
		#region Fields
		private readonly PhoneNumber phoneNumber;
		#endregion
	}

	/// <summary>
	/// Softphone account settings: company, user and password, stored as plain strings with no
	/// checks.
	/// </summary>
	public class SoftPhoneConfig {
		#region Constructors
		public SoftPhoneConfig() {
		}
		#endregion
		#region Properties
		public string CompanyName {
			get {
				return companyName;
			}
			set {
				companyName = value;
			}
		}

		public string UserName {
			get {
				return userName;
			}
			set {
				userName = value;
			}
		}

		public string Password {
			get {
				return password;
			}
			set {
				password = value;
			}
		}
		#endregion
		#region Fields
		private string companyName;
		private string userName;
		private string password;
		#endregion
	}
}
