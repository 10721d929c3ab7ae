/*
 * Picks which common settings file the Spark client reads, based on the boot mode chosen at
 * startup. CreateCore resolves an ICommonSettings from the Windsor container, points its
 * CommonSettingsFileName at a file under the configured working folder, logs that name and returns
 * the object.
 */
namespace Spark.Client.Service
{
    using System.IO;

    using Castle.Windsor;

    using log4net;

    using Spark.Client.Utils.CommandLineHelpers;
    using Spark.DAL;
    using Spark.Utils;
    using Spark.Utils.Settings;

    /// <summary>
    /// Factory class for ICommonSettings impelemntation for Spark.Client
    /// </summary>
    public class CommonSettingsFactory : AbstractCommonSettingsFactory
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CommonSettingsFactory));

        public CommonSettingsFactory(IWindsorContainer container, IAppConfiguration appConfiguration)
            : base(container, appConfiguration)
        {
        }

        protected override ICommonSettings CreateCore()
        {
            var result = this.container.Resolve<ICommonSettings>();

            // Full and Dashboard share one settings file, and the export player has its own.
            // Single-camera mode reads a file inside a subfolder named after that application. A
            // mode not listed here keeps whatever file name the resolved object already carried.
            switch (BootConfiguration.BootMode)
            {
                case ApplicationBootMode.ExportPlayer:
                    result.CommonSettingsFileName = Path.Combine(this.appConfiguration.WorkingFolder,
                        Constants.CommonSettingsForExportPlayer);
                    break;

                case ApplicationBootMode.Full:
                case ApplicationBootMode.Dashboard:
                   result.CommonSettingsFileName = Path.Combine(this.appConfiguration.WorkingFolder,
                       Constants.CommonSettingsForClientSuitesFileName);
                    break;

                case ApplicationBootMode.SingleCamera:
                    result.CommonSettingsFileName = Path.Combine(this.appConfiguration.WorkingFolder, Utils.Constants.CLIENTSINGLECAMERA_APPLICATION_NAME, Constants.NorvarenPluginLoginParametersFileName);
                    break;
            }

            log.InfoFormat("Common settings filename: {0}", result.CommonSettingsFileName);

            return result;
        }
    }
}
