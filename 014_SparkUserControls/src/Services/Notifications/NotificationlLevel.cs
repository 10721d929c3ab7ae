namespace Spark.UserControls.Services.Notifications
{
    public enum NotificationlLevel
    {
        Info,
        Warning,
        Error
    }
}
