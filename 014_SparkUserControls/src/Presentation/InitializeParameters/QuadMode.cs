namespace Spark.UserControls.Presentation.InitializeParameters
{
    /// <summary>
    /// How a quad shows its tiles: live, playback or both. Online (the popup quad's own quad) and Normal (the
    /// default of a quad opened from the list) show live video; Offline is the popup quad with a live and a
    /// playback tile of one camera (the map's LiveAndPlayback popup).
    /// </summary>
    public enum QuadMode
    {
        Live,
        Playback,
        LiveAndPlayback,
        Online = Live,
        Offline = LiveAndPlayback,
        Normal = Live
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
