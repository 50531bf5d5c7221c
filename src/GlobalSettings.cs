/*
 * Holds the config file path and one shared set of Json.NET serializer settings: no type names,
 * null and default values left out, and booleans written as 1 or 0 through the nested converter.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

public class GlobalSettings
{
    /// <summary>
    /// some hardcoded paths for those files which is better to keep separated from build.
    /// </summary>
    public const string CONFIG_FILE = "configs/config.json";

    /// <summary>
    /// writes booleans as 1 or 0 and reads "1" as true.
    /// </summary>
    public class BoolConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            writer.WriteValue((bool)value ? 1 : 0);
        }

        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Any value whose string form is not exactly "1" reads as false; a JSON true token has
            // the string form True and so also reads as false.
            return string.Equals(reader.Value.ToString(), "1");
        }

        /// <summary>
        /// Matches only bool itself, not bool?.
        /// </summary>
        public override bool CanConvert(System.Type objectType)
        {
            return objectType == typeof(bool);
        }
    }

    /// <summary>
    /// DefaultValueHandling.Ignore drops false booleans on write, so the converter only ever writes
    /// 1 for bool properties.
    /// </summary>
    static private JsonSerializerSettings _serializerSettings = new JsonSerializerSettings()
                                                                    {
                                                                        TypeNameHandling = TypeNameHandling.None,
                                                                        NullValueHandling = NullValueHandling.Ignore,
                                                                        DefaultValueHandling = DefaultValueHandling.Ignore,
                                                                        Converters = new List<JsonConverter>() { new BoolConverter() }
                                                                    };

    /// <summary>
    /// Returns the same settings object every time, so a change made through it affects every later
    /// caller.
    /// </summary>
    static public JsonSerializerSettings SerializerSettings
    {
        get { return _serializerSettings; }
    }
}
