/*
 * Pairs a trigger kind with a reference to the source event it applies to.
 */
namespace Spark.Client.Sdk
{
    public interface IRecordedStreamTrigger
    {
        TriggerType Trigger { get; set; }
        IEventReference SourceEvent { get; }
    }
}
