/*
 * Supplies the settings object from the container and names its file inside the configured working
 * folder, leaving the base class to cache the object and read the file.
 */
using System.IO;
using Castle.Windsor;
using log4net;
using Spark.Utils;
using Spark.Utils.Settings;

namespace Spark.DAL
{
    /// <summary>
    /// Create an instance of <see cref="ICommonSettings"/> based on values in <see cref="IAppConfiguration"/>
    /// via a Castle Windsor container.
    /// </summary>
    public class CommonSettingsFactory : AbstractCommonSettingsFactory
    {
        #region fields

        private readonly static ILog log = LogManager.GetLogger(typeof(CommonSettingsFactory));

        #endregion
        #region constructors

        public CommonSettingsFactory(IWindsorContainer container, IAppConfiguration appConfiguration)
            : base(container, appConfiguration)
        {
        }

        #endregion

        #region public methods

        /// <summary>
        /// Create an instance of <see cref="ICommonSettings"/> resolving the instance via Castle.Windsor container.
        /// </summary>
        /// <returns></returns>
        protected override ICommonSettings CreateCore()
        {
            // What the container returns, and whether that object is shared, depends on the
            // container's registration for ICommonSettings.
            ICommonSettings commonSettings = container.Resolve<ICommonSettings>();
            // The name must be set before returning, because the base class reads from this path,
            // and a CommonSettings instance also starts watching it. A WorkingFolder of "C:\Data"
            // gives "C:\Data\" followed by Constants.CommonSettingsFileName.
            commonSettings.CommonSettingsFileName = Path.Combine(appConfiguration.WorkingFolder, Constants.CommonSettingsFileName);
            log.InfoFormat("Common settings filename: {0}", commonSettings.CommonSettingsFileName);

            return commonSettings;
        }

        #endregion 
    }
}
