// Test helpers: the host as the example starts it, on a UI thread of its own, with its own data
// folder; and the phone-server stand-in as a child process.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Newtonsoft.Json;
using PELDEBEX.Client.Phone.Dialer;
using StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Dialer.Tests
{
    /// <summary>
    /// Each instance copies the example host's settings into its own temp folder, loads them and
    /// starts the module on a UI thread that all instances share. Dispose stops the soft phone,
    /// closes the other forms and restores the console.
    /// </summary>
    public sealed class TestHost : IDisposable
    {
        /// <summary>
        /// Static, so one main form and its message loop serve every TestHost. It is created by the
        /// first construction only.
        /// </summary>
        private static Form _mainForm;
        private static readonly StringWriter Output = new StringWriter();
        /// <summary>
        /// Captured before any host redirects Console.Out, so Dispose can put it back.
        /// </summary>
        private static readonly TextWriter OriginalConsoleOut = Console.Out;

        public static string Root { get; } = FindRoot();
        public string Folder { get; } = Path.Combine(Path.GetTempPath(), "dialer-test-" + Guid.NewGuid().ToString("N"));
        public PhoneDialerModuleClass Module { get; }
        public Form MainForm => _mainForm;

        public TestHost(Action<HostData> edit = null)
        {
            Directory.CreateDirectory(Folder);
            // The caller's edit changes only this copy, so the example's host.json is never
            // rewritten.
            var data = JsonConvert.DeserializeObject<HostData>(File.ReadAllText(Path.Combine(Root, "example/DialerHost/host.json")));
            edit?.Invoke(data);
            File.WriteAllText(Path.Combine(Folder, "host.json"), JsonConvert.SerializeObject(data));
            HostData.Load(Path.Combine(Folder, "host.json"));
            if (_mainForm == null) StartUiThread();
            // Clearing under the lock makes Written cover only output since this host started.
            lock (Output) Output.GetStringBuilder().Clear();
            // The synchronized wrapper lets the module write from threads other than the test
            // thread.
            Console.SetOut(TextWriter.Synchronized(Output));
            Module = Ui(() => DialerHost.Program.Start(_mainForm));
        }

        /// <summary>What the host and the module wrote to standard output since the host started.</summary>
        public string Written { get { lock (Output) return Output.ToString(); } }

        /// <summary>Performs a command-line argument of the example host on the UI thread, as the host does.</summary>
        public void Perform(string arg) => Ui(() => DialerHost.Program.Perform(arg));

        /// <summary>
        /// Control.Invoke runs the delegate on the UI thread and waits for it. It returns object,
        /// hence the cast.
        /// </summary>
        public T Ui<T>(Func<T> f) => (T)_mainForm.Invoke(f);
        public void Ui(Action a) => _mainForm.Invoke(a);

        /// <summary>The open form of that type, found on the UI thread.</summary>
        public T OpenForm<T>() where T : Form => Ui(() => Application.OpenForms.OfType<T>().LastOrDefault());

        /// <summary>Posts an action that opens a modal dialog (or message box) to the UI thread; gives the form that matches once shown.</summary>
        public Form Modal(Action open, Func<Form, bool> which, int ms = 15000)
        {
            // BeginInvoke because a modal dialog blocks its caller until it closes, so Invoke
            // would hang the test.
            _mainForm.BeginInvoke(open);
            Form form = null;
            // Takes the last visible open form that matches, checked on the UI thread. The test
            // fails if none appears within ms.
            Assert.True(WaitFor(() => (form = Ui(() => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible && which(f)))) != null, ms), "the dialog did not open");
            return form;
        }

        /// <summary>
        /// Polls every 50 ms. After the timeout it checks once more, so a condition met during the
        /// last sleep still counts.
        /// </summary>
        public static bool WaitFor(Func<bool> condition, int ms = 15000)
        {
            var sw = Stopwatch.StartNew();
            while (sw.ElapsedMilliseconds < ms)
            {
                if (condition()) return true;
                Thread.Sleep(50);
            }
            return condition();
        }

        public void Dispose()
        {
            // Errors from stopping are ignored so the forms are still closed and the console
            // restored.
            try { Perform("StopSoftPhone"); } catch (Exception) { }
            Ui(() =>
            {
                // ToList copies first, because disposing forms changes Application.OpenForms
                // during the loop.
                foreach (var form in Application.OpenForms.Cast<Form>().Where(f => f != _mainForm).ToList())
                    form.Dispose();
            });
            Console.SetOut(OriginalConsoleOut);
        }

        private static void StartUiThread()
        {
            var ready = new ManualResetEventSlim();
            var thread = new Thread(() =>
            {
                _mainForm = new Form { Text = "Test host" };
                // Load fires once the message loop is running. After ready.Wait returns, Invoke on
                // the form works.
                _mainForm.Load += (s, e) => ready.Set();
                Application.Run(_mainForm);
            }) { IsBackground = true };
            // Windows Forms needs a single-threaded apartment.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.Wait();
        }

        private static string FindRoot()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!Directory.Exists(Path.Combine(dir, "stubs", "pbx"))) dir = Path.GetDirectoryName(dir.TrimEnd('/'));
            return dir;
        }
    }

    /// <summary>The phone-server stand-in (stubs/pbx/server.js) on port 3031, the port the module dials.</summary>
    public sealed class Pbx : IDisposable
    {
        private readonly Process _process;
        private readonly ConcurrentQueue<string> _lines = new ConcurrentQueue<string>();

        public Pbx() : this("server.js") { }

        internal Pbx(string script)
        {
            var info = new ProcessStartInfo("node", "\"" + script + "\"")
            {
                WorkingDirectory = Path.Combine(TestHost.Root, "stubs", "pbx"),
                UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true
            };
            info.EnvironmentVariables["PBX_PORT"] = "3031";
            _process = Process.Start(info);
            // The handler is attached before BeginOutputReadLine so no line is missed. Null Data
            // marks the end of the stream and is skipped.
            _process.OutputDataReceived += (s, e) => { if (e.Data != null) _lines.Enqueue(e.Data); };
            _process.BeginOutputReadLine();
            // The constructor waits up to 15 seconds for the server to print "listening".
            Assert.True(TestHost.WaitFor(() => Saw("listening")), "the phone server did not start");
        }

        /// <summary>
        /// Scans every line received so far, so once text has appeared Saw stays true.
        /// </summary>
        public bool Saw(string text) => _lines.Any(l => l.Contains(text));

        public void Command(string line)
        {
            _process.StandardInput.WriteLine(line);
            _process.StandardInput.Flush();
        }

        public void Dispose()
        {
            // Kill throws InvalidOperationException if the process has already exited, and that is
            // ignored.
            try { _process.Kill(); } catch (InvalidOperationException) { }
            _process.WaitForExit(5000);
        }
    }
}
