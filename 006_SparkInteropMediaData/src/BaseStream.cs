/*
 * Serializable base for stream descriptions, holding the bit rate shared by every kind.
 */
namespace Spark.Interop.MediaData
{
    [System.Serializable]
    public abstract class BaseStream
    {
        public uint BitRate { get; set; }
    }
}
