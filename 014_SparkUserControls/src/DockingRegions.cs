namespace Spark.UserControls
{
    /// <summary>
    /// The region of the main window where the docking manager puts a dockable view model: the documents, the tools,
    /// or one of the tool anchors (left, right, bottom).
    /// </summary>
    public enum DockingRegions
    {
        Docs,
        Tools,
        Tools_Left,
        Tools_Right,
        Tools_Down
    }
}
