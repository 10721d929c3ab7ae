namespace Spark.UserControls
{
    /// <summary>
    /// Where the docking manager places a dockable view model: among the documents or among the tools.
    /// </summary>
    public enum DockingItemCategory
    {
        Document,
        Tool,

        /// <summary>The tools' category as the panes' style selector and the layout strategy name it.</summary>
        Docket = Tool
    }
}
