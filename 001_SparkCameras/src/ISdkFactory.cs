/*
 * Creates an IAtomicSdk for a BaseCamera from the data object model.
 */
namespace Spark.Cameras
{
    using Spark.DAL.ObjectModel;
    using Spark.Sdk.Cameras;

    public interface ISdkFactory
    {
        IAtomicSdk Create(BaseCamera camera);
    }
}
