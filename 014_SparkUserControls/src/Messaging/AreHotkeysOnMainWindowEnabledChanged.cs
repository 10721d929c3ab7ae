/*
 * Message reporting a change of the main-window hotkeys flag; old and new values are read-only
 * after construction.
 */
namespace Spark.UserControls.Messaging
{
    public class AreHotkeysOnMainWindowEnabledChanged
    {
        public AreHotkeysOnMainWindowEnabledChanged(bool oldValue, bool newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public bool OldValue { get; }

        public bool NewValue { get; }
    }
}
