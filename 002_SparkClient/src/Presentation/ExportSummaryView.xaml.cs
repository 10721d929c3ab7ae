namespace Spark.Client.Presentation
{
    /// <summary>
    /// Plain view of the ExportSummaryView (its data context is the view model of the same name).
    /// </summary>
    public partial class ExportSummaryView
    {
        public ExportSummaryView()
        {
            InitializeComponent();
        }
    }
}
