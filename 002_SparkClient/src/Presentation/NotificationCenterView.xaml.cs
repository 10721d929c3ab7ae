namespace Spark.Client.Presentation
{
    /// <summary>
    /// Plain view of the NotificationCenterView (its data context is the view model of the same name).
    /// </summary>
    public partial class NotificationCenterView
    {
        public NotificationCenterView()
        {
            InitializeComponent();
        }
    }
}
