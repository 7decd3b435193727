// Stand-in for the CRM server's client proxy (PELDEBEX.Client.Access.Proxy) and the client's
// connection event source (PELDEBEX.Client.Access.Event): data from the host's JSON file
// (StandIn.HostData), user settings kept in HostData.UserSettingsFile.
using System.Collections.Generic;
using System.Linq;
using StandIn;
using EntityBase = PELDEBEX.ServerCluster.Common.EntityBase;
using CrmEntity = PELDEBEX.ServerCluster.Object.Entity;
using PropertyPhoneNumber = PELDEBEX.ServerCluster.Property.PhoneNumber;
using UserSetting = PELDEBEX.ServerCluster.Server.UserSetting;

namespace PELDEBEX.Client.Access.Proxy
{
    public static class ServerProvider
    {
        public static IClientImpl Server { get; } = new ClientImpl();
    }

    public interface IClientImpl
    {
        PhoneNumberAccess PhoneNumberDB { get; }
        PhoneAccess PhoneDB { get; }
        UserSettingAccess UserSettingDB { get; }
        AudioVisualServerAccess AudioVisualServerDB { get; }
    }

    internal sealed class ClientImpl : IClientImpl
    {
        public PhoneNumberAccess PhoneNumberDB { get; } = new PhoneNumberAccess();
        public PhoneAccess PhoneDB { get; } = new PhoneAccess();
        public UserSettingAccess UserSettingDB { get; } = new UserSettingAccess();
        public AudioVisualServerAccess AudioVisualServerDB { get; } = new AudioVisualServerAccess();
    }

    public class PhoneNumberAccess
    {
        /// <summary>The record's numbers.</summary>
        public IList<PropertyPhoneNumber> ReadAll(EntityBase entity) =>
            entity.Data.Numbers.Select(n => new PropertyPhoneNumber
            {
                Label = n.Label,
                CountryCode = n.CountryCode,
                AreaCode = n.AreaCode,
                LocalNumber = n.LocalNumber,
                Extension = n.Extension,
            }).ToList();

        /// <summary>The records holding the number (matched on its digits).</summary>
        public List<CrmEntity> FindCallers(int userId, PropertyPhoneNumber number) =>
            Crm.FindCallers(number.CountryCode + number.AreaCode + number.LocalNumber);
    }

    public class PhoneAccess
    {
        /// <summary>The digits sent to the phone system to start recording; null when none is set.</summary>
        public char[] GetRecordingKey() =>
            string.IsNullOrEmpty(HostData.Current.RecordingKey) ? null : HostData.Current.RecordingKey.ToCharArray();
    }

    public class UserSettingAccess
    {
        private static List<UserSetting> ReadAll() => HostData.Current.ReadFile<List<UserSetting>>(HostData.Current.UserSettingsFile);

        /// <summary>The login user's setting under the key; null when there is none.</summary>
        public UserSetting Get(string key) =>
            ReadAll().FirstOrDefault(s => s.Key == key && s.UserId == HostData.Current.LoginUserId);

        public void SaveOrUpdate(UserSetting setting)
        {
            var all = ReadAll();
            all.RemoveAll(s => s.Key == setting.Key && s.UserId == setting.UserId);
            all.Add(setting);
            HostData.Current.WriteFile(HostData.Current.UserSettingsFile, all);
        }
    }

    public class AudioVisualServerAccess
    {
        public AudioVisualConfiguration GetAudioVisualConfiguration() =>
            new AudioVisualConfiguration { CompanyName = HostData.Current.CompanyName };
    }

    public class AudioVisualConfiguration
    {
        public string CompanyName { get; set; }
    }
}

namespace PELDEBEX.Client.Access.Event
{
    public class ClientEvent
    {
        public static ClientEvent Instance { get; } = new ClientEvent();

        /// <summary>The stand-in server is always reachable.</summary>
        public Framework.Default.Types.ConnectionStatus IfConnected => Framework.Default.Types.ConnectionStatus.Connected;
    }
}
