/*
 * Internal class with no fields or logic, so only its type carries meaning.
 */
namespace Spark.Client.Messaging
{
    internal class ActionOnAlarmsFinished
    {
        public ActionOnAlarmsFinished()
        {

        }
    }
}
