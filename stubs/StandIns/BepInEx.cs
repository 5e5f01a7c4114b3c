// Stand-in for BepInEx, the mod loader's library: the plug-in base class and attribute, logging and the config file.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }
        public string Version { get; }

        public BepInPlugin(string GUID, string Name, string Version)
        {
            this.GUID = GUID;
            this.Name = Name;
            this.Version = Version;
        }
    }

    public class PluginInfo
    {
        public string Location { get; internal set; }
    }

    /// <summary>Takes its name, GUID and DLL from the plug-in's attribute and assembly, as the loader does.</summary>
    public class BaseUnityPlugin : MonoBehaviour
    {
        public PluginInfo Info { get; }
        protected Logging.ManualLogSource Logger { get; }
        public Configuration.ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            // A plug-in class without the attribute fails here with a NullReferenceException,
            // whereas BepInEx throws an InvalidOperationException that names the absent attribute.
            var metadata = GetType().GetCustomAttribute<BepInPlugin>();
            Info = new() { Location = GetType().Assembly.Location };
            Logger = Logging.Logger.CreateLogSource(metadata.Name);
            Config = new(Path.Combine("BepInEx", "config", metadata.GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Logging
{
    public static class Logger
    {
        public static ManualLogSource CreateLogSource(string sourceName) => new(sourceName);
    }

    public class ManualLogSource
    {
        readonly string sourceName;

        public ManualLogSource(string sourceName) => this.sourceName = sourceName;

        public void LogInfo(object data) => Console.WriteLine($"[Info   :{sourceName}] {data}");

        public void LogError(object data) => Console.WriteLine($"[Error  :{sourceName}] {data}");
    }
}

namespace BepInEx.Configuration
{
    public class ConfigEntry<T>
    {
        public T Value { get; set; }
    }

    /// <summary>Reads the file if present, and writes it again with every bound entry and its description.</summary>
    public class ConfigFile
    {
        readonly string path;
        readonly Dictionary<string, string> stored = new();
        readonly List<(string section, string text)> bound = new();

        public ConfigFile(string configPath)
        {
            path = configPath;
            if (!File.Exists(path)) return;
            var section = "";
            foreach (var line in File.ReadAllLines(path).Select(l => l.Trim()))
            {
                if (line.StartsWith('[')) section = line.Trim('[', ']');
                else if (!line.StartsWith('#') && line.Split('=', 2) is [var key, var value])
                    stored[section + "/" + key.Trim()] = value.Trim();
            }
        }

        public ConfigEntry<T> Bind<T>(string section, string key, T defaultValue, string description)
        {
            var entry = new ConfigEntry<T> { Value = defaultValue };
            if (stored.TryGetValue(section + "/" + key, out var text))
                entry.Value = (T)Convert.ChangeType(text, typeof(T), CultureInfo.InvariantCulture);
            // Entries are written without the setting-type line and file header that BepInEx puts
            // in its config files, and binding the same section and key twice adds a second copy
            // here, where BepInEx returns the entry already bound.
            bound.Add((section, $"## {description}\n# Default value: {defaultValue}\n{key} = {entry.Value}\n"));
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, string.Join("\n", bound.GroupBy(b => b.section)
                .Select(g => $"[{g.Key}]\n\n" + string.Join("\n", g.Select(b => b.text)))));
            return entry;
        }
    }
}
