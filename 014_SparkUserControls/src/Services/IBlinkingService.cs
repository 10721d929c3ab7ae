namespace Spark.UserControls.Services
{
    /// <summary>
    /// The blinking service the video tiles are handed (nothing calls a member of it).
    /// </summary>
    public interface IBlinkingService
    {
    }
}
