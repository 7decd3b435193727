// Stand-in for the host's client settings (PELDEBEX.Client.Config): the softphone account, the
// telephony devices and saved window layouts, from the host's JSON file (StandIn.HostData).
using System.Collections.Generic;
using System.Windows.Forms;
using StandIn;

namespace PELDEBEX.Client.Config
{
    public class SoftPhoneConfig
    {
        public bool Enable { get; set; }
        public string Account { get; set; }
        public string HashedPassword { get; set; }
        public bool ShowPhoneDialerWhenIncoming { get; set; }
        public bool ShowTaskBarNotificationWhenIncoming { get; set; }
        public int PhoneDialerDisplayTimeInSeconds { get; set; }

        public static SoftPhoneConfig InstanceOf()
        {
            var softPhone = HostData.Current.SoftPhone;
            return new SoftPhoneConfig
            {
                Enable = softPhone.Enable,
                Account = softPhone.Account,
                HashedPassword = softPhone.HashedPassword,
                ShowPhoneDialerWhenIncoming = softPhone.ShowPhoneDialerWhenIncoming,
                ShowTaskBarNotificationWhenIncoming = softPhone.ShowTaskBarNotificationWhenIncoming,
                PhoneDialerDisplayTimeInSeconds = softPhone.PhoneDialerDisplayTimeInSeconds,
            };
        }
    }

    public static class Telephony
    {
        public static string RecordingDevice => HostData.Current.Telephony.RecordingDevice;
        public static string PlaybackDevice => HostData.Current.Telephony.PlaybackDevice;
    }

    /// <summary>Window bounds kept per key in the JSON file HostData.LayoutFile.</summary>
    public class Layout
    {
        private static readonly Layout instance = new Layout();
        public static Layout InstanceOf() => instance;

        private static Dictionary<string, int[]> Read() => HostData.Current.ReadFile<Dictionary<string, int[]>>(HostData.Current.LayoutFile);

        public void LoadLayout(string key, string name, Form form)
        {
            if (!Read().TryGetValue(key, out var bounds)) return;
            form.StartPosition = FormStartPosition.Manual;
            form.SetBounds(bounds[0], bounds[1], bounds[2], bounds[3]);
        }

        public void SaveLayout(string key, string name, Form form)
        {
            var bounds = form.WindowState == FormWindowState.Normal ? form.Bounds : form.RestoreBounds;
            var all = Read();
            all[key] = new[] { bounds.X, bounds.Y, bounds.Width, bounds.Height };
            HostData.Current.WriteFile(HostData.Current.LayoutFile, all);
        }
    }
}
