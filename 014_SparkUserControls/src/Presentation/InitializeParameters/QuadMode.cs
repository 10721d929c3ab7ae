namespace Spark.UserControls.Presentation.InitializeParameters
{
    /// <summary>
    /// How a quad shows its tiles: live, playback or both; online or offline (popup quads); normal (alarms quad).
    /// </summary>
    public enum QuadMode
    {
        Live,
        Playback,
        LiveAndPlayback,
        Online,
        Offline,
        Normal
    }

    /// <summary>
    /// What a single tile of a quad shows.
    /// </summary>
    public enum TileMode
    {
        Live,
        Playback,
        Cameras,
        FisheyeCamerasOnly
    }
}
