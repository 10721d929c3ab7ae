/*
 * gdi32 D3DKMTQueryStatistics and the parts of D3DKMT_QUERYSTATISTICS that the GPU adapter
 * statistics read and write, declared in their Windows form (d3dkmthk.h). The result and the
 * query are unions in the header, so they are laid out explicitly at offset 0; the result keeps
 * the header's full size, because the kernel writes it whole into the buffer.
 */
using System;
using System.Runtime.InteropServices;

namespace Spark.Utils.Win32
{
    public static class D3DKMT
    {
        private const string DLL_NAME = "gdi32.dll";

        /// <summary>
        /// Takes a pointer to a D3DKMT_QUERYSTATISTICS and returns an NTSTATUS.
        /// </summary>
        [DllImport(DLL_NAME)]
        public static extern int D3DKMTQueryStatistics(IntPtr queryStatistics);

        /// <summary>
        /// NT_SUCCESS: success and informational statuses are not negative.
        /// </summary>
        public static bool Nt_Success(int status)
        {
            return status >= 0;
        }
    }

    public enum D3DKMT_QUERYSTATISTICS_TYPE : int
    {
        D3DKMT_QUERYSTATISTICS_ADAPTER = 0,
        D3DKMT_QUERYSTATISTICS_PROCESS = 1,
        D3DKMT_QUERYSTATISTICS_PROCESS_ADAPTER = 2,
        D3DKMT_QUERYSTATISTICS_SEGMENT = 3,
        D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT = 4,
        D3DKMT_QUERYSTATISTICS_NODE = 5,
        D3DKMT_QUERYSTATISTICS_PROCESS_NODE = 6,
        D3DKMT_QUERYSTATISTICS_VIDPNSOURCE = 7,
        D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE = 8,
    }

    [StructLayout(LayoutKind.Sequential)]
    public struct D3DKMT_QUERYSTATISTICS
    {
        public D3DKMT_QUERYSTATISTICS_TYPE Type;
        public LUID AdapterLuid;
        /// <summary>
        /// Process to query, for the PROCESS_* types.
        /// </summary>
        public IntPtr hProcess;
        public D3DKMT_QUERYSTATISTICS_RESULT QueryResult;
        public D3DKMT_QUERYSTATISTICS_QUERY QueryUnion;
    }

    /// <summary>
    /// Union of the results; 776 bytes, the size of the adapter information.
    /// </summary>
    [StructLayout(LayoutKind.Explicit, Size = 776)]
    public struct D3DKMT_QUERYSTATISTICS_RESULT
    {
        [FieldOffset(0)]
        public D3DKMT_QUERYSTATISTICS_ADAPTER_INFORMATION AdapterInformation;
        [FieldOffset(0)]
        public D3DKMT_QUERYSTATISTICS_SEGMENT_INFORMATION_V1 SegmentInformationV1;
        [FieldOffset(0)]
        public D3DKMT_QUERYSTATISTICS_SEGMENT_INFORMATION SegmentInformation;
        [FieldOffset(0)]
        public D3DKMT_QUERYSTATISTICS_NODE_INFORMATION NodeInformation;
        [FieldOffset(0)]
        public D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_INFORMATION ProcessSegmentInformation;
        [FieldOffset(0)]
        public D3DKMT_QUERYSTATISTICS_PROCESS_NODE_INFORMATION ProcessNodeInformation;
    }

    /// <summary>
    /// Union of the query inputs: the segment or node that the query names.
    /// </summary>
    [StructLayout(LayoutKind.Explicit)]
    public struct D3DKMT_QUERYSTATISTICS_QUERY
    {
        [FieldOffset(0)]
        public D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT QuerySegment;
        [FieldOffset(0)]
        public D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT QueryProcessSegment;
        [FieldOffset(0)]
        public D3DKMT_QUERYSTATISTICS_QUERY_NODE QueryNode;
        [FieldOffset(0)]
        public D3DKMT_QUERYSTATISTICS_QUERY_NODE QueryProcessNode;
    }

    public struct D3DKMT_QUERYSTATISTICS_QUERY_SEGMENT
    {
        public uint SegmentId;
    }

    public struct D3DKMT_QUERYSTATISTICS_QUERY_NODE
    {
        public uint NodeId;
    }

    /// <summary>
    /// Leading fields of the adapter information (the result union keeps its full size).
    /// </summary>
    public struct D3DKMT_QUERYSTATISTICS_ADAPTER_INFORMATION
    {
        public uint NbSegments;
        public uint NodeCount;
    }

    /// <summary>
    /// Leading field of the node information: the statistics of all processes on the node.
    /// </summary>
    public struct D3DKMT_QUERYSTATISTICS_NODE_INFORMATION
    {
        public D3DKMT_QUERYSTATISTICS_PROCESS_NODE_INFORMATION GlobalInformation;
    }

    /// <summary>
    /// Leading field of the per-process node information: running time in 100 ns units.
    /// </summary>
    public struct D3DKMT_QUERYSTATISTICS_PROCESS_NODE_INFORMATION
    {
        public LARGE_INTEGER RunningTime;
    }

    /// <summary>
    /// Leading field of the per-process segment information (Windows 8 form).
    /// </summary>
    public struct D3DKMT_QUERYSTATISTICS_PROCESS_SEGMENT_INFORMATION
    {
        public ulong BytesCommitted;
    }

    public struct D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION
    {
        public uint Frame;
        public uint CancelledFrame;
        public uint QueuedPresent;
        public ReservedCollection Reserved;

        [StructLayout(LayoutKind.Sequential, Size = 8 * 8)]
        public struct ReservedCollection
        {
            public ulong FixedElementField;
        }
    }

    public struct D3DKMT_QUERYSTATISTICS_MEMORY
    {
        public ulong TotalBytesEvicted;
        public uint AllocsCommitted;
        public uint AllocsResident;
    }

    public struct D3DKMT_QUERYSTATISTICS_COUNTER
    {
        public uint Count;
        public ulong Bytes;
    }

    /// <summary>
    /// Segment power bit field: bit 0 preserved during standby, bit 1 preserved during
    /// hibernate, bit 2 partially preserved during hibernate.
    /// </summary>
    public struct POWERFLAGS
    {
        public ulong Value;
    }

    [StructLayout(LayoutKind.Explicit, Size = 8)]
    public struct LARGE_INTEGER
    {
        [FieldOffset(0)]
        public long QuadPart;
    }
}
