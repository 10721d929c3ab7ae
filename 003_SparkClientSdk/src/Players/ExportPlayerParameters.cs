namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// Represents the object that contains the necessary creation parameters to create a 
    /// export player.
    /// </summary>
    public class ExportPlayerParameters : PlayerParameters
    {
    }
}
