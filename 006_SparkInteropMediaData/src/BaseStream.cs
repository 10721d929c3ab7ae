namespace Spark.Interop.MediaData
{
    public abstract class BaseStream
    {
        public uint BitRate { get; set; }
    }
}
