/*
 * A factory interface whose Create method returns an IExportProcessManager.
 */
namespace Spark.Cameras.Export
{
    public interface IExportProcessManagerFactory
    {
        IExportProcessManager Create();
    }
}
