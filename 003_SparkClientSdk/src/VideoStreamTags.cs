using System.ComponentModel;

namespace Spark.Client.Sdk
{
    public enum VideoStreamTags
    {
        [Description("virtualptz")] VirtualPtz = 0,
        [Description("thumbnails")] Thumbnails = 1,
        [Description("low")] LowQuality = 2,
        [Description("medium")] MediumQuality = 3,
        [Description("high")] HighQuality = 4,
        // members that callers in other parts use
        // (the names that mean an existing tag carry its text, which the node's tag strings hold)
        [Description("thumbnails")] Main = Thumbnails,
        Metadata = 6,
        [Description("thumbnails")] Archive = Thumbnails,
        External = 8,
        FloatingWindow = 9,
        [Description("high")] HighQualityStream = HighQuality,
        [Description("high")] HighResolution = HighQuality,
        [Description("high")] HighResolutionRecordingStream = HighQuality,
        InstantReplay = 13,
        [Description("thumbnails")] ThumbnailsSecondary = Thumbnails,
    };
}
