/*
 * Immutable carrier of one focus flag, fixed at construction because IsFocused's setter is
 * private.
 */
namespace Spark.Client.Messaging
{
    public class AlarmsQuadViewFocusUpdated
    {
        public AlarmsQuadViewFocusUpdated(bool newValue)
        {
            IsFocused = newValue;
        }

        public bool IsFocused { get; private set; }

    }
}
