namespace Spark.Client.Presentation
{
    /// <summary>
    /// Plain view of the QuadListView (its data context is the view model of the same name).
    /// </summary>
    public partial class QuadListView
    {
        public QuadListView()
        {
            InitializeComponent();
        }
    }
}
