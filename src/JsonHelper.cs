/*
 * Json.NET converters and shared settings. DateTime values are written as numeric timestamps
 * through DateTimeHelper and read back from either a number or date text. safeInt and safeFloat
 * are written as plain numbers by converting to int or float, and are read by parsing the token's
 * text. JsonGlobalSetting.DefaultSetting registers all three converters, so serializer calls given
 * those settings use them.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

public class DateTimeConverter : CustomCreationConverter<DateTime>
{
    public override DateTime Create(Type objectType)
    {
        return default(DateTime);
    }

    public override bool CanRead
    {
        get { return true; }
    }

    public override bool CanWrite
    {
        get { return true; }
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        try
        {
            // Integer tokens come from the reader as a boxed long; a string or other value fails
            // this unboxing and takes the text-parsing path below.
            var timestamp = (long)reader.Value;
            var date = DateTimeHelper.FromTimestamp(timestamp);
            return date;
        }catch (InvalidCastException){

            return DateTime.Parse(reader.Value.ToString());
        }
        catch (FormatException){

            return DateTime.Parse(reader.Value.ToString());
        }
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        // The form of the timestamp is set by DateTimeHelper.Timestamp; ReadJson's integer path
        // turns it back into a date through DateTimeHelper.FromTimestamp.
        var timestamp = DateTimeHelper.Timestamp((DateTime)value);
        JToken t = JToken.FromObject(timestamp);
        t.WriteTo(writer);
    }
}

public static class JsonGlobalSetting
{
    public static readonly JsonSerializerSettings DefaultSetting = new JsonSerializerSettings()
    {
        Converters = new List<JsonConverter>()
        {
            new safeIntConverter(),
            new safeFloatConverter(),
            new DateTimeConverter(),
        }
    };
}
public class safeFloatConverter : CustomCreationConverter<safeFloat>
{
    public override safeFloat Create(Type objectType)
    {
        return default(safeFloat);
    }

    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // Parses the token's text, so numeric and quoted-string tokens are both accepted; text
        // that is not a float throws FormatException.
        safeFloat _float = (safeFloat)float.Parse(reader.Value.ToString());
        return _float;
    }

    public override bool CanRead { get { return true; } }
    public override bool CanWrite { get { return true; } }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        JToken t = JToken.FromObject((float)((safeFloat)value));
        t.WriteTo(writer);
    }
}

public class safeIntConverter : CustomCreationConverter<safeInt>
{
    public override safeInt Create(Type objectType)
    {
        return default(safeInt);
    }


    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // The same text parse for int, so a token such as 12.5 fails int.Parse with a
        // FormatException.
        safeInt _int = (safeInt)int.Parse(reader.Value.ToString());
        return _int;
    }

    public override bool CanWrite
    {
        get { return true; }
    }
    public override bool CanRead { get { return true; } }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        JToken t = JToken.FromObject((int)((safeInt)value));
        t.WriteTo(writer);
    }
}
