namespace Spark.Client.Presentation.VideoMaps
{
    /// <summary>
    /// Plain view of the EditMapFolderView (its data context is the view model of the same name).
    /// </summary>
    public partial class EditMapFolderView
    {
        public EditMapFolderView()
        {
            InitializeComponent();
        }
    }
}
