/*
 * Recording trigger that defaults to continuous recording, with a get-only source event that
 * callers edit in place.
 */
namespace Spark.Client.Sdk
{
    internal class FakeRecordedStreamTrigger : IRecordedStreamTrigger
    {
        public FakeRecordedStreamTrigger()
        {
            Trigger = TriggerType.Continuous;
            SourceEvent = new FakeEventReference();
        }

        public TriggerType Trigger { get; set; }

        public IEventReference SourceEvent { get; }
    }
}
