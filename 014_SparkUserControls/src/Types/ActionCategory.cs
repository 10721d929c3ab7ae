namespace Spark.UserControls.Types
{
    /// <summary>
    /// Kind of a PTZ action.
    /// </summary>
    public enum ActionCategory
    {
        AUX_OUTPUT,
        GO_TO_PRESET,
        START_RECORDING,
        START_TOUR
    }
}
