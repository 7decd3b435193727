// Stand-in for the host's JSON helpers (PELDEBEX.Utils.Json) over Newtonsoft.Json.
using System.IO;
using Newtonsoft.Json;

namespace PELDEBEX.Utils.Json
{
    public static class JsonUtils
    {
        public static T FromJson<T>(this string json, JsonSerializerSettings settings = null) =>
            JsonConvert.DeserializeObject<T>(json, settings);

        public static string ToJson(this object value, JsonSerializerSettings settings = null) =>
            JsonConvert.SerializeObject(value, settings);

        public static void ToJsonFile(this object value, string path, JsonSerializerSettings settings = null) =>
            File.WriteAllText(path, ToJson(value, settings));
    }
}
