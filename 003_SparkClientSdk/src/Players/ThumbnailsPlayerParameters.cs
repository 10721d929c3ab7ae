namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// Represents the object that contains the necessary creation parameters to create a 
    /// thumbnail player.
    /// </summary>
    public class ThumbnailsPlayerParameters : PlayerParameters
    {
    }
}
