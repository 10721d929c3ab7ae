/*
 * Enums choosing always-on or scheduled operation, and continuous or event triggers.
 */
namespace Spark.Client.Sdk
{
    public enum SchedulerType
    {
        Always,
        Scheduled
    }

    public enum TriggerType
    {
        Continuous,
        Event
    }

}
