namespace Spark.Client.Presentation.VideoMaps
{
    /// <summary>
    /// Plain view of the MapListView (its data context is the view model of the same name).
    /// </summary>
    public partial class MapListView
    {
        public MapListView()
        {
            InitializeComponent();
        }
    }
}
