namespace Spark.UserControls.Types
{
    /// <summary>
    /// How the alarms quad opens: the menu and the restored layout open it on the alarm receipt.
    /// </summary>
    public enum AlarmsQuadViewVisualizationMode
    {
        Recepit
    }
}
