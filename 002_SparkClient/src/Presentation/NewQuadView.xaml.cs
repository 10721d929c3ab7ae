namespace Spark.Client.Presentation
{
    /// <summary>
    /// Plain view of the NewQuadView (its data context is the view model of the same name).
    /// </summary>
    public partial class NewQuadView
    {
        public NewQuadView()
        {
            InitializeComponent();
        }
    }
}
