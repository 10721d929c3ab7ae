/*
 * Describes a single PTZ preset as a uint index and a name, and that index is the one GoToPreset
 * and SavePreset take.
 */
namespace Spark.Client.Sdk
{
    public interface IPtzPreset
    {
        uint Index { get; }
        string Name { get; }
    }
}
