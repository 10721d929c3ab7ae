/*
 * Holds a stream resolution as width and height. FromString parses text into them and reports
 * success as a bool.
 */
namespace Spark.Client.Sdk
{
    public interface IVideoStreamResolution
    {
        uint Height { get; set; }
        uint Width { get; set; }

        bool FromString(string resolution);
    }
}
