/*
 * Declares an empty class whose type alone carries its meaning.
 */
namespace Spark.Cameras.Messaging
{
    public class CompatibilityCameraCheckerRequestHasTerminated
    {
    }
}
