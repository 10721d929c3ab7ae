namespace Spark.Client.Presentation.VideoMaps
{
    /// <summary>
    /// Plain view of the EditMapLayerView (its data context is the view model of the same name).
    /// </summary>
    public partial class EditMapLayerView
    {
        public EditMapLayerView()
        {
            InitializeComponent();
        }
    }
}
