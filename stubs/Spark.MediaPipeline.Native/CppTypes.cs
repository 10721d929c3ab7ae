// Stand-in for the native value types of the media pipeline (C++ DateTime/TimeSpan/status, GUID block, CRT free).
using System;
using System.Runtime.InteropServices;

namespace Spark.Utils.Cpp
{
    public enum DateTimeKind
    {
        Unspecified = 0,
        Utc = 1,
        Local = 2
    }

    /// <summary>
    /// Native date/time: ticks (62 bits) and kind (2 bits), as System.DateTime stores them.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct DateTime
    {
        internal ulong data;
    }

    [StructLayout(LayoutKind.Sequential, Size = 8)]
    public struct TimeSpan
    {
        internal long ticks;
    }

    /// <summary>
    /// Native media source status; converts to the managed status enum.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 4)]
    public struct MediaSourceStatus
    {
        private int value;

        public MediaSourceStatus(Spark.Interop.MediaData.MediaSourceStatus status)
        {
            value = (int)status;
        }

        public static implicit operator Spark.Interop.MediaData.MediaSourceStatus(MediaSourceStatus status)
        {
            return (Spark.Interop.MediaData.MediaSourceStatus)status.value;
        }

        public static implicit operator MediaSourceStatus(Spark.Interop.MediaData.MediaSourceStatus status)
        {
            return new MediaSourceStatus(status);
        }
    }

    public static unsafe class DateTimeWrapper
    {
        public static void Construct(DateTime* ptr, long ticks, DateTimeKind kind)
        {
            ptr->data = (ulong)ticks | ((ulong)kind << 62);
        }

        public static long Ticks(DateTime* ptr)
        {
            return (long)(ptr->data & 0x3FFFFFFFFFFFFFFFUL);
        }

        public static DateTimeKind Kind(DateTime* ptr)
        {
            return (DateTimeKind)(ptr->data >> 62);
        }
    }

    public static unsafe class TimeSpanWrapper
    {
        public static void Construct(TimeSpan* ptr, long ticks)
        {
            ptr->ticks = ticks;
        }

        public static long Ticks(TimeSpan* ptr)
        {
            return ptr->ticks;
        }
    }
}

namespace std
{
    /// <summary>
    /// A 16-byte native GUID.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Size = 16)]
    public struct NativeGuidBlock
    {
        public Guid Value;
    }
}

namespace msclr.interop
{
    /// <summary>
    /// CRT memory release used by the marshalling helpers.
    /// </summary>
    public static unsafe class Crt
    {
        public static void msclr_free(sbyte* ptr)
        {
            if (ptr != null)
            {
                Marshal.FreeHGlobal((IntPtr)ptr);
            }
        }
    }
}
