namespace Spark.Utils.Win32
{
    /// <summary>
    /// Describes video memory segment information for a process.
    /// </summary>
    public struct D3DKMT_QUERYSTATISTICS_SEGMENT_INFORMATION
    {
        /// <summary>
        /// A ULONGLONG value that if not zero indicates the largest 
        /// number of bytes of segment that can be committed by the process.
        /// </summary>
        public ulong CommitLimit;

        /// <summary>
        /// A ULONGLONG value that indicates the number of bytes of memory 
        /// that the process has committed.
        /// </summary>
        public ulong BytesCommitted;
        public ulong BytesResident;

        /// <summary>
        /// A D3DKMT_QUERYSTATISTICS_MEMORY structure that describes page 
        /// how memory is used.
        /// </summary>
        public D3DKMT_QUERYSTATISTICS_MEMORY Memory;

        /// <summary>
        /// A ULONG value that indicates the aperture status of the segment.
        /// </summary>
        public uint Aperture;

        /// <summary>
        /// An array of five ULONGLONG values that indicate the number of bytes 
        /// that were evicted for each of five eviction priority categories.
        /// </summary>
        public TotalBytesEvictedByPriorityCollection TotalBytesEvictedByPriority;

        /// <summary>
        /// A ULONGLONG value that indicates the system memory segment end address.
        /// </summary>
        public ulong SystemMemoryEndAddress;

        /// <summary>
        /// A POWERFLAGS structure that describes the power consumption for the segment.
        /// </summary>
        public POWERFLAGS PowerFlags;

        /// <summary>
        /// An array of six ULONGLONG values that are reserved.
        /// </summary>
        public ReservedCollection Reserved;

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8 * 5)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct TotalBytesEvictedByPriorityCollection
        {
            public ulong FixedElementField;
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8 * 6)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct ReservedCollection
        {
            public ulong FixedElementField;
        }
    }

    /// <summary>
    /// Describes video memory segment information for a process.
    /// </summary>
    public struct D3DKMT_QUERYSTATISTICS_SEGMENT_INFORMATION_V1
    {
        /// <summary>
        /// A ULONG value that if not zero indicates the largest 
        /// number of bytes of segment that can be committed by the process.
        /// </summary>
        public uint CommitLimit;

        /// <summary>
        /// A ULONG value that indicates the number of bytes of memory 
        /// that the process has committed.
        /// </summary>
        public uint BytesCommitted;

        /// <summary>
        /// A ULONG value that indicates the number of bytes that are 
        /// resident in the segment.
        /// </summary>
        public uint BytesResident;

        /// <summary>
        /// A D3DKMT_QUERYSTATISTICS_MEMORY structure that describes page 
        /// how memory is used.
        /// </summary>
        public D3DKMT_QUERYSTATISTICS_MEMORY Memory;

        /// <summary>
        /// A ULONG value that indicates the aperture status of the segment.
        /// </summary>
        public uint Aperture;

        /// <summary>
        /// An array of five ULONGLONG values that indicate the number of bytes 
        /// that were evicted for each of five eviction priority categories.
        /// </summary>
        public TotalBytesEvictedByPriorityCollection TotalBytesEvictedByPriority;

        /// <summary>
        /// A ULONGLONG value that indicates the system memory segment end address.
        /// </summary>
        public ulong SystemMemoryEndAddress;

        /// <summary>
        /// A POWERFLAGS structure that describes the power consumption for the segment.
        /// </summary>
        public POWERFLAGS PowerFlags;

        /// <summary>
        /// An array of seven ULONGLONG values that are reserved.
        /// </summary>
        public ReservedCollection Reserved;

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 40)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct TotalBytesEvictedByPriorityCollection
        {
            public ulong FixedElementField;
        }

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 56)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct ReservedCollection
        {
            public ulong FixedElementField;
        }
    }

    public struct D3DKMT_QUERYSTATISTICS_VIDEO_MEMORY
    {
        /// <summary>
        /// Represents the total number of video memory allocations that are committed.
        /// </summary>
        public uint AllocsCommitted;

        /// <summary>
        /// Represents a collection of numeration values that indicate the number of video 
        /// memory allocations resident in memory segments, ordered by the priority assigned 
        /// to those video memory allocations.
        /// </summary>
        public D3DKMT_QUERYSTATISTICS_COUNTER AllocsResidentInP_1;
        public D3DKMT_QUERYSTATISTICS_COUNTER AllocsResidentInP_2;
        public D3DKMT_QUERYSTATISTICS_COUNTER AllocsResidentInP_3;
        public D3DKMT_QUERYSTATISTICS_COUNTER AllocsResidentInP_4;
        public D3DKMT_QUERYSTATISTICS_COUNTER AllocsResidentInP_5;

        public D3DKMT_QUERYSTATISTICS_COUNTER AllocsResidentInNonPreferred;

        public ulong TotalBytesEvictedDueToPreparation;
        
    }

    public struct D3DKMT_QUERYSTATISTICS_VIDPNSOURCE_INFORMATION
    {
        public D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION GlobalInformation;
        public D3DKMT_QUERYSTATISTICS_PROCESS_VIDPNSOURCE_INFORMATION SystemInformation;
        public ReservedCollection Reserved;

        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Sequential, Size = 8 * 8)]
        [System.Runtime.CompilerServices.UnsafeValueType]
        public struct ReservedCollection
        {
            public ulong FixedElementField;
        }
    }

    public struct D3DKMT_QUERYSTATSTICS_PREPRATION
    {
        public uint BroadcastStall;
        public uint NbDMAPrepared;
        public uint NbDMAPreparedLongPath;
        public uint ImmediateHighestPreparationPass;
        public D3DKMT_QUERYSTATISTICS_COUNTER AllocationsTrimmed;
    }

    public struct D3DKMT_QUERYSTATSTICS_SWIZZLING_RANGE
    {
        public uint NbRangesAcquired;
        public uint NbRangesReleased;
    }

    public struct D3DKMT_QUERYSTATSTICS_TERMINATIONS
    {
        public D3DKMT_QUERYSTATISTICS_COUNTER TerminatedShared;
        public D3DKMT_QUERYSTATISTICS_COUNTER TerminatedNonShared;
        public D3DKMT_QUERYSTATISTICS_COUNTER DestroyedShared;
        public D3DKMT_QUERYSTATISTICS_COUNTER DestroyedNonShared;
    }
}
