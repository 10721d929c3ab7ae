/*
 * Creates docking managers, gives access to a separate setup manager, and releases managers.
 */
namespace Spark.Client.Service
{
    public interface IDockableWindowsManagerFactory
    {
        IDockableWindowsManager Create();
        IDockableWindowsManager GetSetupDockableWindowsManager();
        void Release(IDockableWindowsManager dockableWindowsManager);
    }
}
