// Stand-in for BepInEx's settings file: entries are bound by section and key, a value stored in
// the file wins over the default, and the file is rewritten with every bound entry.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace BepInEx.Configuration
{
    public abstract class ConfigEntryBase
    {
        internal string Section { get; }
        internal string Key { get; }
        internal string Description { get; }
        internal abstract string SerializedValue { get; }

        protected ConfigEntryBase(string section, string key, string description)
        {
            Section = section;
            Key = key;
            Description = description;
        }
    }

    public class ConfigEntry<T> : ConfigEntryBase
    {
        /// <summary>
        /// Assigning Value here only changes the entry in memory. In BepInEx it also raises
        /// SettingChanged and, with SaveOnConfigSet on (the default), rewrites the file.
        /// </summary>
        public T Value { get; set; }

        internal ConfigEntry(string section, string key, T value, string description) : base(section, key, description)
        {
            Value = value;
        }

        internal override string SerializedValue => Convert.ToString(Value, CultureInfo.InvariantCulture);
    }

    public class ConfigFile
    {
        private readonly string path;
        private readonly Dictionary<(string, string), string> stored = new Dictionary<(string, string), string>();
        private readonly Dictionary<(string, string), ConfigEntryBase> entries = new Dictionary<(string, string), ConfigEntryBase>();
        private readonly List<ConfigEntryBase> order = new List<ConfigEntryBase>();

        public ConfigFile(string configPath)
        {
            path = configPath;
            if (!File.Exists(path))
            {
                return;
            }
            string section = "";
            foreach (string raw in File.ReadAllLines(path))
            {
                string line = raw.Trim();
                int equals = line.IndexOf('=');
                if (line.StartsWith("[") && line.EndsWith("]"))
                {
                    section = line.Substring(1, line.Length - 2);
                }
                else if (!line.StartsWith("#") && equals > 0)
                {
                    stored[(section, line.Substring(0, equals).Trim())] = line.Substring(equals + 1).Trim();
                }
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            if (entries.TryGetValue((section, key), out ConfigEntryBase bound))
            {
                return (ConfigEntry<T>)bound;
            }
            // Stored text is parsed with Convert.ChangeType here, whereas BepInEx converts values
            // through its own TOML type converters.
            T value = stored.TryGetValue((section, key), out string text)
                ? (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture)
                : defaultValue;
            ConfigEntry<T> entry = new ConfigEntry<T>(section, key, value, description);
            entries[(section, key)] = entry;
            order.Add(entry);
            Save();
            return entry;
        }

        private void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            using StreamWriter writer = new StreamWriter(path);
            foreach (IGrouping<string, ConfigEntryBase> section in order.GroupBy(entry => entry.Section))
            {
                writer.WriteLine($"[{section.Key}]");
                writer.WriteLine();
                foreach (ConfigEntryBase entry in section)
                {
                    writer.WriteLine($"## {entry.Description}");
                    writer.WriteLine($"{entry.Key} = {entry.SerializedValue}");
                    writer.WriteLine();
                }
            }
        }
    }
}
