// Stand-in for the host's phone-number helpers: PELDEBEX.Library.ClientLibrary.PhoneNumber (parse,
// format, internal or external) and PELDEBEX.Library.CommonLibrary.Format (display formats).
using System;
using System.Linq;
using System.Text.RegularExpressions;
using PropertyPhoneNumber = PELDEBEX.ServerCluster.Property.PhoneNumber;

namespace PELDEBEX.Library.ClientLibrary
{
    public class PhoneNumber
    {
        /// <summary>Numbers with more digits than this are outside calls.</summary>
        public const int ExtensionDigits = 5;

        /// <summary>"+country (area) local" with the empty parts left out, plus " x ext".</summary>
        public static string FormatPhoneNumber(PropertyPhoneNumber number) =>
            Join(number.CountryCode, number.AreaCode, number.LocalNumber, number.Extension);

        internal static string Join(string country, string area, string local, string extension)
        {
            var parts = new[]
            {
                string.IsNullOrEmpty(country) ? null : "+" + country,
                string.IsNullOrEmpty(area) ? null : "(" + area + ")",
                string.IsNullOrEmpty(local) ? null : local,
            };
            var text = string.Join(" ", parts.Where(p => p != null));
            return string.IsNullOrEmpty(extension) ? text : text + " x " + extension;
        }

        /// <summary>
        /// Reads "+country (area) local x ext" (each part optional). A number without "+" or "(...)"
        /// is all local number.
        /// </summary>
        public static PropertyPhoneNumber ParsePhoneNumber(string text)
        {
            var result = new PropertyPhoneNumber { CountryCode = "", AreaCode = "", LocalNumber = "", Extension = "", Label = "" };
            text = (text ?? "").Trim();
            var ext = Regex.Match(text, @"\s*(x|ext\.?)\s*(\d+)\s*$", RegexOptions.IgnoreCase);
            if (ext.Success)
            {
                result.Extension = ext.Groups[2].Value;
                text = text.Substring(0, ext.Index);
            }
            var country = Regex.Match(text, @"^\+\s*(\d+)");
            if (country.Success)
            {
                result.CountryCode = country.Groups[1].Value;
                text = text.Substring(country.Length);
            }
            var area = Regex.Match(text, @"\(\s*(\d*)\s*\)");
            if (area.Success)
            {
                result.AreaCode = area.Groups[1].Value;
                text = text.Remove(area.Index, area.Length);
            }
            result.LocalNumber = new string(text.Where(char.IsDigit).ToArray());
            return result;
        }

        public static bool IsExternalCall(string number) => (number ?? "").Count(char.IsDigit) > ExtensionDigits;
    }
}

namespace PELDEBEX.Library.CommonLibrary
{
    public static class Format
    {
        public static string FormatPhoneNumber(string countryCode, string areaCode, string number, string extension) =>
            ClientLibrary.PhoneNumber.Join(countryCode, areaCode, number, extension);

        /// <summary>The text of a call state: its name.</summary>
        public static string getDescription(System.Enum callState) => callState.ToString();

        /// <summary>"mm:ss", or "h:mm:ss" from one hour on.</summary>
        public static string formatDurationShort(TimeSpan duration) =>
            duration.TotalHours >= 1
                ? string.Format("{0}:{1:00}:{2:00}", (int)duration.TotalHours, duration.Minutes, duration.Seconds)
                : string.Format("{0:00}:{1:00}", duration.Minutes, duration.Seconds);
    }
}
