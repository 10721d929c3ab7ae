/*
 * Message reporting a change of the hotkeys-enabled flag, with both values fixed at construction.
 */
namespace Spark.UserControls.Messaging
{
    public class AreHotkeysEnabledChanged
    {
        public AreHotkeysEnabledChanged(bool oldValue, bool newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public bool OldValue { get; }

        public bool NewValue { get; }
    }
}
