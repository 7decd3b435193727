// Stand-in for the host's global client state (PELDEBEX.Client.Global.Global) and the licence
// feature names (PELDEBEX.ServerCluster.License).
using System.Windows.Forms;
using StandIn;

namespace PELDEBEX.Client.Global
{
    public static class Global
    {
        /// <summary>The host's main window; the starting program sets it.</summary>
        public static Form FrmMain { get; set; }
        public static bool IfLineEnabled { get; set; }
        public static bool IfLineConnected { get; set; }
        public static string LineAccount { get; set; }
        public static int LoginUserId => HostData.Current.LoginUserId;
        public static string TelephonyPath => HostData.Current.FullPath(HostData.Current.TelephonyPath);

        /// <summary>Licence feature check: no licence here, so no feature is enabled.</summary>
        public static bool IsEnabled(ServerCluster.License.ClientFeatureType feature) => false;
    }
}

namespace PELDEBEX.ServerCluster.License
{
    public enum ClientFeatureType { Client, AdvancedSearch }
}

namespace PELDEBEX.ServerCluster.Server
{
    /// <summary>A per-user setting the server keeps.</summary>
    public class UserSetting
    {
        public int UserId { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
