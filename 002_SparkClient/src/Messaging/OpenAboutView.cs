/*
 * Public class with no state; its type alone is its whole content.
 */
namespace Spark.Client.Messaging
{
    public class OpenAboutView
    {
        public OpenAboutView()
        {
        }
    }
}
