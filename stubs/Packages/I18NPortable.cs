// Stand-in for the I18NPortable and I18NPortable.JsonReader packages (translations from embedded JSON resources).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;

namespace I18NPortable
{
    public interface ILocaleReader
    {
        Dictionary<string, string> Read(Stream stream);
    }

    public interface II18N : INotifyPropertyChanged, IDisposable
    {
        string this[string key] { get; }
        string Locale { get; set; }
        II18N SetResourcesFolder(string folderName);
        II18N AddLocaleReader(ILocaleReader reader, string extension);
        II18N SetNotFoundSymbol(string symbol);
        II18N SetFallbackLocale(string locale);
        II18N Init(Assembly hostAssembly);
    }

    public class I18NException : Exception
    {
        public I18NException(string message) : base(message) { }
    }

    public class I18N : II18N
    {
        public static II18N Current { get; set; } = new I18N();

        public event PropertyChangedEventHandler PropertyChanged;

        readonly Dictionary<string, ILocaleReader> readers = new Dictionary<string, ILocaleReader>();
        // locale → (manifest resource name, reader)
        readonly Dictionary<string, (string Resource, ILocaleReader Reader)> locales = new Dictionary<string, (string, ILocaleReader)>();
        Dictionary<string, string> translations = new Dictionary<string, string>();
        Assembly assembly;
        string folder = "Locales", notFoundSymbol = "?", fallbackLocale, locale;

        public string this[string key] =>
            key != null && translations.TryGetValue(key, out var text) ? text : notFoundSymbol + key + notFoundSymbol;

        public string Locale
        {
            get => locale;
            set
            {
                if (value == locale) return;
                Load(value);
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Locale)));
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(string.Empty)); // every indexer binding re-reads
            }
        }

        public II18N SetResourcesFolder(string folderName) { folder = folderName; return this; }

        public II18N AddLocaleReader(ILocaleReader reader, string extension) { readers[extension] = reader; return this; }

        public II18N SetNotFoundSymbol(string symbol)
        {
            if (!string.IsNullOrEmpty(symbol)) notFoundSymbol = symbol;
            return this;
        }

        public II18N SetFallbackLocale(string locale) { fallbackLocale = locale; return this; }

        public II18N Init(Assembly hostAssembly)
        {
            assembly = hostAssembly;
            var marker = "." + folder + ".";
            foreach (var name in hostAssembly.GetManifestResourceNames())
            {
                var at = name.IndexOf(marker, StringComparison.Ordinal);
                var ext = readers.Keys.FirstOrDefault(e => name.EndsWith(e, StringComparison.Ordinal));
                if (at < 0 || ext == null) continue;
                var start = at + marker.Length;
                var code = name.Substring(start, name.Length - ext.Length - start);
                if (code.Length > 0 && !code.Contains(".")) locales[code] = (name, readers[ext]);
            }
            if (locales.Count == 0)
                throw new I18NException($"No locales have been found. Make sure the files are embedded resources in the folder '{folder}'.");

            var culture = CultureInfo.CurrentCulture;
            var pick = new[] { culture.Name, culture.TwoLetterISOLanguageName, fallbackLocale }
                .FirstOrDefault(c => !string.IsNullOrEmpty(c) && locales.ContainsKey(c)) ?? locales.Keys.First();
            Load(pick);
            return this;
        }

        void Load(string code)
        {
            if (code == null || !locales.TryGetValue(code, out var found))
                throw new I18NException($"Locale '{code}' is not available.");
            using (var stream = assembly.GetManifestResourceStream(found.Resource))
                translations = found.Reader.Read(stream) ?? new Dictionary<string, string>();
            locale = code;
        }

        public void Dispose()
        {
            translations = new Dictionary<string, string>();
            PropertyChanged = null;
        }
    }

    public static class I18NExtensions
    {
        public static string Translate(this string key, params object[] args) =>
            args == null || args.Length == 0 ? I18N.Current[key] : string.Format(I18N.Current[key], args);
    }
}

namespace I18NPortable.JsonReader
{
    // Reads a flat {"key": "text"} JSON object.
    public class JsonKvpReader : ILocaleReader
    {
        public Dictionary<string, string> Read(Stream stream)
        {
            using (var reader = new StreamReader(stream))
                return JsonConvert.DeserializeObject<Dictionary<string, string>>(reader.ReadToEnd());
        }
    }
}
