namespace Spark.Client.Presentation.ComponentModel
{
    /// <summary>
    /// Marks the tree item at the root of a folder tree (the directory service's own folder).
    /// </summary>
    public interface IRootFolderTreeViewItem
    {
    }
}
