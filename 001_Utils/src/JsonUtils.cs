/*
 * Converts objects to and from JSON text with Json.NET. When the caller passes no settings, both
 * directions share one lazily built settings object. Output is indented. Enums are written by
 * name, reference loops are skipped, and no type metadata is written or read.
 */
using System;
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace Utils;

public static class JsonUtils
{
  private static JsonSerializerSettings? _defaultSettings;
  /// <summary>
  /// The same instance is returned every time, so any change a caller makes to it applies to every
  /// later call that passes no settings.
  /// </summary>
  public static JsonSerializerSettings DefaultSettings
  {
    get
    {
      if (_defaultSettings != null) return _defaultSettings;

      // With TypeNameHandling.None, no "$type" property is written, and any such property in input
      // is not used to pick a type. AllowNonPublicDefaultConstructor lets a type that has only a
      // private parameterless constructor be created during deserialization.
      _defaultSettings = new JsonSerializerSettings
      {
        ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        TypeNameHandling = TypeNameHandling.None,
        ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
      };

      // Enums are written as their member names instead of numbers. For example, a value of 2 for
      // a member named Red is written as "Red".
      _defaultSettings.Converters.Add(new StringEnumConverter());

      return _defaultSettings;
    }
  }

  public static string Serialize(object obj, JsonSerializerSettings? settings = null)
  {
    if (settings == null)
    {
      settings = DefaultSettings;
    }


    return JsonConvert.SerializeObject(
      obj,
      Formatting.Indented, // human readable
      settings
    );
  }

  public static T? Deserialize<T>(
      string json,
      JsonSerializerSettings? settings = null)
  {
    if (settings == null)
      settings = DefaultSettings;

    return JsonConvert.DeserializeObject<T>(
        json,
        settings
    );
  }

  private class JsonTraceWriter : ITraceWriter
  {
    public TraceLevel LevelFilter
    {
      // trace messages with a level that is higher than LevelFilter will be ignored
      get { return System.Diagnostics.TraceLevel.Verbose; }
    }

    public void Trace(TraceLevel level, string message, Exception ex)
    {
    }
  }

}
