/*
 * Converts native 64-bit values to .NET types and back: file-time ulongs to DateTime with sentinel
 * values for the extremes, tick counts to TimeSpan, wrapped uuids to Guid, native strings through
 * the native heap, and byte arrays into raw memory.
 */
namespace Spark.Protocol.Interop;

using System;

internal static class Convert
{
    /// <summary>
    /// Sentinels skip conversion: 0 and 0x3FFFFFFFFFFFFFFF give MinValue and ulong.MaxValue gives
    /// MaxValue; a value FromFileTimeUtc rejects is clamped, so 2^63, which turns negative in the
    /// cast, yields MinValue, while a too-late positive value yields MaxValue.
    /// </summary>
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
            if (value > (ulong)long.MaxValue)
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
            // Integer division drops sub-millisecond ticks first, so 15,000 ticks become 1 ms.
            return TimeSpan.FromMilliseconds((double)(value / TimeSpan.TicksPerMillisecond));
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

    public static Guid ToGuid(boost.uuids.uuid value)
    {
        return value.g;
    }

    public static boost.uuids.uuid ToUid(Guid value)
    {
        return new boost.uuids.uuid { g = value };
    }

    /// <summary>
    /// Mirrors ToDateTime for the extremes, so MinValue and MaxValue round-trip as 0 and
    /// ulong.MaxValue.
    /// </summary>
    public static ulong ToFileTime(DateTime value)
    {
        if (value == DateTime.MinValue)
        {
            return 0ul;
        }
        if (value == DateTime.MaxValue)
        {
            return ulong.MaxValue;
        }
        return (ulong)value.ToFileTimeUtc();
    }

    public static unsafe string ToString(std.NativeString* value)
    {
        return Spark.Protocol.cppWrapper.NativeHeap.Get<string>(value);
    }

    /// <summary>
    /// Copies data.Length bytes; destination must have room for at least that many.
    /// </summary>
    public static unsafe void ToByteArray(byte[] data, byte* destination)
    {
        for (int i = 0; i < data.Length; i++)
        {
            destination[i] = data[i];
        }
    }
}
