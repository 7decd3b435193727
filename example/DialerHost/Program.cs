// The host's part of the dialer: loads host.json, fills the Autofac container, creates the module and
// performs the actions named on the command line, as the client application would.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using CallInfo = PELDEBEX.Client.Phone.DeviceState.CallInfo;
using Autofac;
using PELDEBEX.Client.Access.Cache.Shared;
using PELDEBEX.Client.Access.Proxy;
using PELDEBEX.Client.Framework;
using PELDEBEX.Client.Framework.Phone.LineManager.EventArgs;
using PELDEBEX.Client.Phone.DeviceState;
using PELDEBEX.Client.Phone.Dialer;
using PELDEBEX.Utils.DependencyInjection;
using StandIn;

namespace DialerHost
{
    public static class Program
    {
        /// <summary>
        /// Key under which Actions.PerformAction reaches the module; every action that Perform
        /// forwards uses it.
        /// </summary>
        public const string ModuleKey = "Phone.LineManager.Modules.LineManager";

        /// <summary>
        /// Windows Forms needs a single-threaded apartment for its forms and for modal dialogs such
        /// as FrmAddressBook.
        /// </summary>
        [STAThread]
        public static void Main(string[] args)
        {
            // DIALER_HOST_JSON, when it is set, names the data file; otherwise host.json beside
            // the executable is read.
            var hostJsonPath = Environment.GetEnvironmentVariable("DIALER_HOST_JSON")
                       ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "host.json");
            HostData.Load(hostJsonPath);
            var mainForm = new Form { Text = "Dialer host", Width = 480, Height = 320 };
            var module = Start(mainForm);
            // Shown is raised only the first time the form is displayed, so the arguments run
            // once, in the order given, with the main form already on screen to own the windows
            // they open.
            mainForm.Shown += (s, e) =>
            {
                foreach (var arg in args)
                    Perform(arg);
            };
            Application.Run(mainForm);
            // Keeps the module reachable until the message loop ends, so it is not collected while
            // the form is open.
            GC.KeepAlive(module);
        }

        /// <summary>Fills the container, sets the service provider and the main form, and creates the module.</summary>
        public static PhoneDialerModuleClass Start(Form mainForm)
        {
            var container = new ContainerBuilder().AddPhoneDialerDependency().Build();
            // ResolveOptional gives null for a type the container has no registration for, instead
            // of throwing.
            ApplicationDependencyInjection.ServiceProvider = new ServiceProviderAdapter(t => container.ResolveOptional(t));
            PELDEBEX.Client.Global.Global.FrmMain = mainForm;
            // Reading Handle creates the window handle now, before the form is shown and before
            // the module is constructed, so Invoke and BeginInvoke on Global.FrmMain already work.
            _ = mainForm.Handle;
            var module = new PhoneDialerModuleClass();
            module.AddSupportedEvent(ReturnedEventConstant.LineStatusChanged, (key, sender, e) =>
            {
                // The cast assumes the event's argument is a LineStatusArgs; any other type throws
                // InvalidCastException here.
                var status = (LineStatusArgs)e;
                Console.WriteLine($"LineStatusChanged enabled={status.IfEnabled} connected={status.IfConnected} account={status.Account}");
                return null;
            }, false);
            return module;
        }

        /// <summary>
        /// These are created on first use by frmDialer or ring and then kept, so every dialer
        /// window and every ring share one device and one history.
        /// </summary>
        private static DeviceStandIn _device;
        private static HostCallHistory _history;

        /// <summary>Performs one command-line argument: a module action, or a screen the host opens itself.</summary>
        public static void Perform(string arg)
        {
            // An argument is split at its first '=': "ShowFrmDialer_Other=12=3" gives the name
            // "ShowFrmDialer_Other" and the value "12=3"; with no '=', the value is null.
            var name = arg.Split('=')[0];
            var value = arg.Contains('=') ? arg.Substring(arg.IndexOf('=') + 1) : null;
            switch (name)
            {
                case "ShowFrmDialer":
                    // The value must be an integer id, because int.Parse throws on a missing or
                    // non-numeric value; the entity's first phone number is preselected, or the
                    // default value when it has none.
                    var entity = Crm.Find(int.Parse(value));
                    var numbers = ServerProvider.Server.PhoneNumberDB.ReadAll(entity);
                    var loadArgs = new DialerLoadArgs(CommonDB.GetEntityItem(entity), numbers.FirstOrDefault());
                    Actions.PerformAction(ModuleKey, name, null, loadArgs);
                    break;
                case "ShowFrmDialer_Other":
                    Actions.PerformAction(ModuleKey, name, null, new PhoneNumberLoadArgs { PhoneNumber = value });
                    break;
                case "FrmAddressBook":
                    using (var form = new FrmAddressBook())
                    {
                        // The dialog is owned by the main form, and its selection is read before
                        // the using block disposes it.
                        var result = form.ShowDialog(PELDEBEX.Client.Global.Global.FrmMain);
                        Console.WriteLine(result == DialogResult.OK
                            ? $"FrmAddressBook {result} {form.SelectedEntity} {form.PhoneNumberSelected}"
                            : $"FrmAddressBook {result}");
                    }
                    break;
                case "frmDialer":
                    // Each frmDialer argument opens another modeless window on the same device and
                    // history.
                    _device ??= new DeviceStandIn();
                    _history ??= new HostCallHistory(_device);
                    new frmDialer(_device, _history).Show();
                    break;
                case "ring":
                    _device ??= new DeviceStandIn();
                    _history ??= new HostCallHistory(_device);
                    // Ring gets the text after '=', or null when the argument is just "ring".
                    _device.Ring(value);
                    break;
                default:
                    // Every other name, such as StartSoftPhone, is forwarded to the module as an
                    // action with empty arguments.
                    Actions.PerformAction(ModuleKey, name, null, EventArgs.Empty);
                    break;
            }
        }
    }

    /// <summary>The host's call history, kept from the device's events: dialed, received (answered) and missed calls.</summary>
    public sealed class HostCallHistory : ICallHistory
    {
        /// <summary>
        /// Holds the ids of incoming calls already seen as Connected, so that each answered call
        /// counts once as received and stays out of the missed list; ids are never removed and are
        /// keyed by call id alone, without the address id.
        /// </summary>
        private readonly HashSet<int> _answered = new HashSet<int>();

        /// <summary>
        /// The lists fill only from the device's events, so calls the device reported before this
        /// object subscribed are not recorded.
        /// </summary>
        public HostCallHistory(IDeviceState device)
        {
            device.OnStateCallAdded += (s, addressId, callId, call) =>
            {
                // An outgoing call counts as dialed as soon as it is added, whatever state it
                // reaches later.
                if (call.IfOutgoing) Add(DialedCalls, NewDialedCall, call);
            };
            device.OnStateCallUpdated += (s, addressId, callId, call) =>
            {
                // HashSet.Add returns false for an id already present, so a call updated to
                // Connected twice (say call 7) gives one received entry.
                if (call.IfIncoming && call.CallState == PELDEBEX.Client.Phone.DeviceState.Enum.CallState.Connected && _answered.Add(callId))
                    Add(ReceivedCalls, NewReceivedCall, call);
            };
            device.OnStateCallRemoved += (s, addressId, callId, call) =>
            {
                // An incoming call removed without ever reaching Connected is missed; one answered
                // earlier is not listed again.
                if (call.IfIncoming && !_answered.Contains(callId)) Add(MissedCalls, NewMissedCall, call);
            };
        }

        public IList<CallInfo> DialedCalls { get; } = new List<CallInfo>();
        public IList<CallInfo> ReceivedCalls { get; } = new List<CallInfo>();
        public IList<CallInfo> MissedCalls { get; } = new List<CallInfo>();
        public event NewCallDelegate NewDialedCall;
        public event NewCallDelegate NewReceivedCall;
        public event NewCallDelegate NewMissedCall;

        /// <summary>
        /// The call is stored before the event is raised, so handlers already find it in the list;
        /// announce is null when nothing has subscribed.
        /// </summary>
        private static void Add(IList<CallInfo> list, NewCallDelegate announce, CallInfo call)
        {
            list.Add(call);
            announce?.Invoke(call);
        }
    }
}
