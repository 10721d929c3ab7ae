/*
 * Preset commands, numbered implicitly from LoadPreset 1 to UnsetHome 6.
 */
namespace Spark.Protocol.Interop.Packets.PTZ
{
    public enum PresetOperationType
    {
        None = 0,
        LoadPreset,
        SavePreset,
        LoadHome,
        SaveHome,
        RemovePreset,
        UnsetHome
    }
}
