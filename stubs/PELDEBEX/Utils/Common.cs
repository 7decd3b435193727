// Stand-in for the host's utility library (PELDEBEX.Utils.Common): logging, locks, string and
// object helpers, folders, the stored-password reader, number formatting and the string lookup
// behind Translate().
using System;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using Microsoft.Extensions.Logging;

namespace PELDEBEX.Utils.Common
{
    public static class AppLogger
    {
        public static ILogger CreateLogger(Type? type) => new ConsoleLogger(type?.FullName ?? "");

        /// <summary>Writes each entry to standard error.</summary>
        private sealed class ConsoleLogger : ILogger
        {
            private readonly string category;
            public ConsoleLogger(string category) { this.category = category; }

            public IDisposable BeginScope<TState>(TState state) where TState : notnull => null;
            public bool IsEnabled(LogLevel logLevel) => logLevel != LogLevel.None;

            public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
            {
                Console.Error.WriteLine("{0} {1}: {2}{3}", logLevel, category, formatter(state, exception),
                    exception == null ? "" : Environment.NewLine + exception);
            }
        }
    }

    /// <summary>A Monitor lock that gives up (TimeoutException) after a while instead of hanging.</summary>
    public sealed class TimedLock : IDisposable
    {
        public static readonly TimeSpan Timeout = TimeSpan.FromSeconds(30);
        private readonly object target;
        private TimedLock(object target) { this.target = target; }

        public static IDisposable Lock(object target)
        {
            if (!Monitor.TryEnter(target, Timeout)) throw new TimeoutException("Lock not taken within " + Timeout);
            return new TimedLock(target);
        }

        public void Dispose() => Monitor.Exit(target);
    }

    public static class StringUtils
    {
        public static bool EqualsInvariant(this string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);
    }

    public static class ObjectUtils
    {
        public static bool IsObjectEqual(this object a, object b) => Equals(a, b);
        public static int GetObjectHashCode(this object a) => a?.GetHashCode() ?? 0;
    }

    public static class Disk
    {
        public static void SafeCreateDirectory(string path)
        {
            if (!string.IsNullOrEmpty(path) && !Directory.Exists(path)) Directory.CreateDirectory(path);
        }
    }

    public static class Encryption
    {
        /// <summary>Reads a password back from its stored form (Base64 in this stand-in).</summary>
        public static string DecryptRegistry(string stored) =>
            string.IsNullOrEmpty(stored) ? "" : Encoding.UTF8.GetString(Convert.FromBase64String(stored));
    }

    public static class PhoneNumberUtil
    {
        /// <summary>"+country (area) local", leaving out empty parts.</summary>
        public static string Format(string countryCode, string areaCode, string localNumber) =>
            Library.ClientLibrary.PhoneNumber.Join(countryCode, areaCode, localNumber, null);
    }

    /// <summary>
    /// The host's lookup of hidden strings. Nothing is decoded here: a number gives back its digits,
    /// a string itself.
    /// </summary>
    public static class TranslateExtensions
    {
        public static string Translate(this int id) => id.ToString(CultureInfo.InvariantCulture);
        public static string Translate(this string text) => text;
    }
}
