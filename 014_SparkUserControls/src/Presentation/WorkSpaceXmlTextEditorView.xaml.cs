namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Interaction logic for WorkSpaceXmlTextEditorView.xaml
    /// </summary>
    public partial class WorkSpaceXmlTextEditorView 
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WorkSpaceXmlTextEditorView"/> class.
        /// </summary>
        public WorkSpaceXmlTextEditorView()
        {
            InitializeComponent();
        }
    }
}
