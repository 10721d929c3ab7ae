namespace Spark.Client.Presentation.Alarms
{
    /// <summary>
    /// Plain view of the AlarmAckView (its data context is the view model of the same name).
    /// </summary>
    public partial class AlarmAckView
    {
        public AlarmAckView()
        {
            InitializeComponent();
        }
    }
}
