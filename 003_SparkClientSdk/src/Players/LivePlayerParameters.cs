namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// Represents the object that contains the necessary creation parameters to create a 
    /// live player.
    /// </summary>
    public class LivePlayerParameters : LiveAndPlaybackPlayerParameters
    {
    }
}
