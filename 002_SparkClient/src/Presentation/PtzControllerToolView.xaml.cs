namespace Spark.Client.Presentation
{
    /// <summary>
    /// Plain view of the PtzControllerToolView (its data context is the view model of the same name).
    /// </summary>
    public partial class PtzControllerToolView
    {
        public PtzControllerToolView()
        {
            InitializeComponent();
        }
    }
}
