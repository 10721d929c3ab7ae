namespace Spark.Client.Sdk
{
    /// <summary>
    /// Holds the encoder settings of a video stream: bitrate, a constant-bitrate switch and
    /// quality.
    /// </summary>
    public interface IVideoStreamEncoderConfiguration
    {
        //
        // properties
        //

        int Bitrate { get; set; }
        bool ConstantBitrate { get; set; }
        int Quality { get; set; }
    }
}
