// Stand-in for the BepInEx mod loader: the plugin attributes, the plugin base class and its
// log source. The loader itself is not rebuilt; the host example creates the plugin instead.
using System;
using System.IO;
using System.Reflection;
using BepInEx.Configuration;
using BepInEx.Logging;
using UnityEngine;

namespace BepInEx
{
    [AttributeUsage(AttributeTargets.Class)]
    public class BepInPlugin : Attribute
    {
        public string GUID { get; }
        public string Name { get; }

        /// <summary>
        /// The version argument is dropped here; BepInEx parses it into the attribute's Version
        /// property.
        /// </summary>
        public BepInPlugin(string guid, string name, string version)
        {
            GUID = guid;
            Name = name;
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInProcess : Attribute
    {
        /// <summary>
        /// The process name is ignored here, so nothing limits where the plugin loads; BepInEx
        /// loads the plugin only in the named process.
        /// </summary>
        public BepInProcess(string processName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class BepInDependency : Attribute
    {
        public enum DependencyFlags
        {
            HardDependency = 1
        }

        public BepInDependency(string guid, DependencyFlags flags)
        {
        }
    }

    public abstract class BaseUnityPlugin : MonoBehaviour
    {
        protected ManualLogSource Logger { get; }
        public ConfigFile Config { get; }

        protected BaseUnityPlugin()
        {
            BepInPlugin info = GetType().GetCustomAttribute<BepInPlugin>();
            Logger = new ManualLogSource(info.Name);
            Config = new ConfigFile(Path.Combine("BepInEx", "config", info.GUID + ".cfg"));
        }
    }
}

namespace BepInEx.Logging
{
    public class ManualLogSource
    {
        public string SourceName { get; }

        public ManualLogSource(string sourceName)
        {
            SourceName = sourceName;
        }

        public void LogInfo(object data)
        {
            Console.WriteLine($"[Info   :{SourceName}] {data}");
        }
    }

    public static class Logger
    {
    }
}
