// Stand-in for the framework library's configuration types
// (NationalInstruments.Skyline.SkylineMessageLibrary.ConfigurationMessages and the
// configuration helpers of NationalInstruments.Skyline.SkylineUtilities).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace NationalInstruments.Skyline.SkylineMessageLibrary.ConfigurationMessages
{
    /// <summary>
    /// A named section of string keys and values.
    /// </summary>
    public class SectionKeyValues
    {
        public SectionKeyValues(string name, Dictionary<string, string> keyValues)
        {
            Name = name;
            KeyValues = keyValues;
        }

        public string Name { get; }
        public Dictionary<string, string> KeyValues { get; }
    }
}

namespace NationalInstruments.Skyline.SkylineUtilities
{
    using NationalInstruments.Skyline.SkylineMessageLibrary.ConfigurationMessages;

    public static class ConfigurationManagerService
    {
        /// <summary>
        /// The section of that name, or null when there is none.
        /// </summary>
        public static SectionKeyValues GetSection(List<SectionKeyValues> sections, string name)
        {
            return sections.FirstOrDefault(s => s.Name == name);
        }

        /// <summary>
        /// The key's value; the default only when the key is absent.
        /// </summary>
        public static string GetValue(SectionKeyValues section, string key, string defaultValue)
        {
            return section.KeyValues.TryGetValue(key, out var value) ? value : defaultValue;
        }
    }

    public static class SkylinePathConstants
    {
        /// <summary>
        /// Environment variable that points the configuration directory elsewhere.
        /// </summary>
        public const string ConfigurationDirectoryVariable = "SKYLINE_CONFIG_DIR";

        /// <summary>
        /// The Config folder beside the running program, unless the environment variable names another.
        /// </summary>
        public static string ConfigurationDirectory =>
            Environment.GetEnvironmentVariable(ConfigurationDirectoryVariable) is string directory && directory.Length > 0
                ? directory
                : Path.Combine(AppContext.BaseDirectory, "Config");
    }
}
