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
        Main = 5,
        Metadata = 6,
        Archive = 7,
        External = 8,
        FloatingWindow = 9,
        HighQualityStream = 10,
        HighResolution = 11,
        HighResolutionRecordingStream = 12,
        InstantReplay = 13,
        ThumbnailsSecondary = 14,
    };
}
