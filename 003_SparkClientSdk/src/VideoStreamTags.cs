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
    };
}
