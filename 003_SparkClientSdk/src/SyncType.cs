/*
 * Time synchronization choice, where a default SyncType value is Manual (0).
 */
namespace Spark.Client.Sdk
{
    public enum SyncType
    {
        Manual,
        NTP,
    }
}
