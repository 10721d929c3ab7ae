/*
 * Describes a single PTZ tour as a uint index and a name, and that index is the one StartTour and
 * StopTour take.
 */
namespace Spark.Client.Sdk
{
    public interface IPtzTour
    {
        uint Index { get; }
        string Name { get; }
    }
}
