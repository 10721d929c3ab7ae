namespace Spark.Client.Presentation.Alarms
{
    /// <summary>
    /// Plain view of the AlarmsQuadView (its data context is the view model of the same name).
    /// </summary>
    public partial class AlarmsQuadView
    {
        public AlarmsQuadView()
        {
            InitializeComponent();
        }
    }
}
