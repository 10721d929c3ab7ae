/*
 * Free and total bytes of the volume that holds a directory, as GetDiskFreeSpaceEx reports them.
 */
namespace Spark.Utils
{
    public class DirectoryFreeSpace
    {
        /// <summary>
        /// No space known (all zero).
        /// </summary>
        public static readonly DirectoryFreeSpace Empty = new DirectoryFreeSpace(0, 0, 0);

        public DirectoryFreeSpace(ulong freeBytesAvailable, ulong totalNumberOfBytes, ulong totalNumberOfFreeBytes)
        {
            FreeBytesAvailable = freeBytesAvailable;
            TotalNumberOfBytes = totalNumberOfBytes;
            TotalNumberOfFreeBytes = totalNumberOfFreeBytes;
        }

        /// <summary>
        /// Bytes available to the calling user (quotas applied).
        /// </summary>
        public ulong FreeBytesAvailable { get; private set; }

        public ulong TotalNumberOfBytes { get; private set; }

        public ulong TotalNumberOfFreeBytes { get; private set; }
    }
}
