namespace Spark.Client.Presentation
{
    /// <summary>
    /// Plain view of the EditQuadView (its data context is the view model of the same name).
    /// </summary>
    public partial class EditQuadView
    {
        public EditQuadView()
        {
            InitializeComponent();
        }
    }
}
