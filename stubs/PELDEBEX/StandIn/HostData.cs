// Stand-in support: the one JSON file (named by the starting program) from which every stand-in in
// this assembly reads its settings and data. Not part of the real host framework.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace StandIn
{
    public sealed class HostData
    {
        /// <summary>The data in force; set by Load.</summary>
        public static HostData Current { get; private set; } = new HostData();

        /// <summary>Folder of the loaded file; relative paths in it are taken from there.</summary>
        [JsonIgnore] public string Folder { get; private set; } = Directory.GetCurrentDirectory();

        public int LoginUserId { get; set; } = 1;
        public string LoginUserName { get; set; } = "";
        public string CompanyName { get; set; } = "";
        public string TelephonyPath { get; set; } = "telephony";
        public string UserSettingsFile { get; set; } = "usersettings.json";
        public string LayoutFile { get; set; } = "layout.json";
        public string RecordingKey { get; set; } = "";
        public SoftPhoneData SoftPhone { get; set; } = new SoftPhoneData();
        public TelephonyData Telephony { get; set; } = new TelephonyData();
        public List<EntityData> Entities { get; set; } = new List<EntityData>();
        public List<LineData> Lines { get; set; } = new List<LineData>();

        public static HostData Load(string path)
        {
            var data = JsonConvert.DeserializeObject<HostData>(File.ReadAllText(path)) ?? new HostData();
            data.Folder = Path.GetDirectoryName(Path.GetFullPath(path));
            return Current = data;
        }

        /// <summary>A path from the file, made absolute against the file's folder.</summary>
        public string FullPath(string path) => Path.Combine(Folder, path);

        /// <summary>A JSON file named in this file, or a new T while it does not exist.</summary>
        public T ReadFile<T>(string name) where T : new()
        {
            var path = FullPath(name);
            return File.Exists(path) ? JsonConvert.DeserializeObject<T>(File.ReadAllText(path)) ?? new T() : new T();
        }

        public void WriteFile(string name, object value) =>
            File.WriteAllText(FullPath(name), JsonConvert.SerializeObject(value, Formatting.Indented));
    }

    public sealed class SoftPhoneData
    {
        public bool Enable { get; set; }
        public string Account { get; set; } = "";
        /// <summary>The password in the stand-in's stored form (Base64), read back by Encryption.DecryptRegistry.</summary>
        public string HashedPassword { get; set; } = "";
        public bool ShowPhoneDialerWhenIncoming { get; set; }
        public bool ShowTaskBarNotificationWhenIncoming { get; set; }
        public int PhoneDialerDisplayTimeInSeconds { get; set; }
    }

    public sealed class TelephonyData
    {
        public string RecordingDevice { get; set; } = "";
        public string PlaybackDevice { get; set; } = "";
    }

    public sealed class EntityData
    {
        public int Id { get; set; }
        /// <summary>A member name of PELDEBEX.ServerCluster.Object.EntityType.</summary>
        public string Type { get; set; } = "Contact";
        public string Name { get; set; } = "";
        /// <summary>False: the login user may not see this record (CommonDB.GetEntityItem gives null).</summary>
        public bool Visible { get; set; } = true;
        public List<PhoneNumberData> Numbers { get; set; } = new List<PhoneNumberData>();
        /// <summary>Ids of related entities (a contact's company).</summary>
        public List<int> Related { get; set; } = new List<int>();
    }

    public sealed class PhoneNumberData
    {
        public string Label { get; set; } = "";
        public string CountryCode { get; set; } = "";
        public string AreaCode { get; set; } = "";
        public string LocalNumber { get; set; } = "";
        public string Extension { get; set; } = "";
    }

    public sealed class LineData
    {
        public int AddressId { get; set; }
        public string Name { get; set; } = "";
    }
}
