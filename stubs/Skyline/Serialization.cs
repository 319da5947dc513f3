// Stand-in for the framework library's JSON helpers (NationalInstruments.Skyline.SkylineUtilities).
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace NationalInstruments.Skyline.SkylineUtilities
{
    /// <summary>
    /// Camel-case property names, as in manifest.json's "directoryLoaded".
    /// </summary>
    public class SkylineCamelCasePropertyNamesContractResolver : CamelCasePropertyNamesContractResolver
    {
    }

    public static class Serialization
    {
        public static IList<JsonConverter> DefaultConverters => new List<JsonConverter> { new StringEnumConverter() };
    }
}
