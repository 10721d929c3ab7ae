namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// Represents the object that contains the necessary creation parameters to create a 
    /// playback player.
    /// </summary>
    public class PlaybackPlayerParameters : LiveAndPlaybackPlayerParameters
    {
    }
}
