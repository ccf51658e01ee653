/*
 * Carries a moment as both a Unix-epoch millisecond count and a DateTime, with a Json.NET
 * converter that reads and writes it as a plain integer. Building from milliseconds shifts the
 * DateTime to UTC+8 wall-clock time. Building from a DateTime derives the milliseconds from its
 * UTC value.
 */
using System;
using Newtonsoft.Json;

public class TDateTimeConverter : JsonConverter
{
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
        // Any non-integer token, including null or a quoted date string, throws.
        if (reader.TokenType != JsonToken.Integer)
            throw new Exception(String.Format("Unexpected token parsing date. Expected Integer, got {0}.",
                                              reader.TokenType));
        long ticks = (long)reader.Value;

        return new TDateTime(ticks);
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
        long javamsec = 0;
        
        if (value is TDateTime)
            javamsec = ((TDateTime)value).JavaMilliSecond;
        else
            throw new Exception("Expected TDateTime object value.");

        writer.WriteValue(javamsec);
    }

    public override bool CanWrite
    {
        get { return base.CanWrite; }
    }

    public override bool CanRead
    {
        get { return true; }
    }

    public override bool CanConvert(Type objectType)
    {
        return true;
    }
}

[JsonConverter(typeof(TDateTimeConverter))]
public struct TDateTime
{
    private const int UTC_TAIPEI_MINS = 8 * 60;

    private static readonly DateTime utcBaseTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    public TDateTime(long aValue)
    {
        // UTC+8 offset minus the local timezone's UTC offset.
        double diffMins = UTC_TAIPEI_MINS - TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).TotalMinutes;

        mJavaMilliSecond = aValue;
        // On a UTC+0 machine diffMins is 480, so 0 ms becomes 08:00 on the epoch day. On a UTC+8
        // machine diffMins is 0 and the local time is kept.
        mDateTime = utcBaseTime.Add(new TimeSpan(mJavaMilliSecond * TimeSpan.TicksPerMillisecond)).ToLocalTime().AddMinutes(diffMins);
    }

    public TDateTime(DateTime dt)
    {
        mDateTime = dt;
        // ToUniversalTime treats a DateTime of Unspecified kind as local.
        mJavaMilliSecond = (long)mDateTime.ToUniversalTime().Subtract(utcBaseTime).TotalMilliseconds;
    }

    public TDateTime(TDateTime dt)
    {
        mDateTime = dt.mDateTime;
        mJavaMilliSecond = dt.mJavaMilliSecond;
    }

    public DateTime DotNETDateTime { get { return mDateTime; } }

    public long JavaMilliSecond { get { return mJavaMilliSecond; } }

    /// <summary>
    /// These conversions let a long or a DateTime be assigned directly to a TDateTime field.
    /// </summary>
    public static implicit operator TDateTime(long aValue)
    {
        return new TDateTime(aValue);
    }

    public static implicit operator TDateTime(DateTime dt)
    {
        return new TDateTime(dt);
    }


    private long mJavaMilliSecond;
    private DateTime mDateTime;
}
