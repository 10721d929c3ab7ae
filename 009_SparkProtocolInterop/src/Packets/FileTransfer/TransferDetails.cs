namespace Spark.Protocol.Interop.Packets.FileTransfer
{
    public enum DownloadDetails
    {
        Unknown = 0
    }

    public enum UploadDetails
    {
        None = 0
    }
}
