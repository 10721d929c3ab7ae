namespace Spark.Protocol.Interop;

using System;

internal static class Convert
{
    public static DateTime ToDateTime(ulong value)
    {
        try
        {
            if (value == 0ul)
            {
                return DateTime.MinValue;
            }
            if (value == ulong.MaxValue)
            {
                return DateTime.MaxValue;
            }
            if (value == 0x3FFFFFFFFFFFFFFFul)
            {
                return DateTime.MinValue;
            }
            return DateTime.FromFileTimeUtc((long)value);
        }
        catch (Exception)
        {
            if (value < (ulong)long.MaxValue)
            {
                return DateTime.MinValue;
            }
            return DateTime.MaxValue;
        }
    }

    public static TimeSpan ToTimeSpan(ulong value)
    {
        try
        {
            return TimeSpan.FromMilliseconds((double)(value / 10000ul));
        }
        catch (Exception)
        {
            if (value < (ulong)long.MaxValue)
            {
                return TimeSpan.MinValue;
            }
            return TimeSpan.MaxValue;
        }
    }
}
