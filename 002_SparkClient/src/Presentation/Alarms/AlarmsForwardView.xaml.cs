namespace Spark.Client.Presentation.Alarms
{
    /// <summary>
    /// Plain view of the AlarmsForwardView (its data context is the view model of the same name).
    /// </summary>
    public partial class AlarmsForwardView
    {
        public AlarmsForwardView()
        {
            InitializeComponent();
        }
    }
}
