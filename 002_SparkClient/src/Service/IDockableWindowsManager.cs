/*
 * Docking manager contract that adds an initialization step taking a client SDK factory.
 */
using Spark.Client.Sdk;
using Spark.Client.Utils.CommandLineHelpers;
using Xceed.Wpf.AvalonDock.Themes;
using Spark.UserControls.Presentation;


namespace Spark.Client.Service
{
    public interface IDockableWindowsManager : IDockableWindowsManagerBase
    {
        void Inizialize(IClientSdkFactory clientSdkFactory);
        
    }
}
