/*
 * Builds the shared settings object once and fills it from the settings file. Create calls the
 * subclass's CreateCore, which must return an instance whose CommonSettingsFileName is already
 * set, and then ReadFromFile loads that file into it through Deserialize and Assign. The instance
 * is kept in the settings field, so later calls return the same object without reading the file
 * again.
 */
using System;
using Castle.Windsor;
using log4net;
using Spark.Utils.Settings;

namespace Spark.DAL
{   
    public abstract class AbstractCommonSettingsFactory : ICommonSettingsFactory
    {
        #region fields

        private readonly ILog log = LogManager.GetLogger(typeof(AbstractCommonSettingsFactory));

        protected readonly IWindsorContainer container;
        protected readonly IAppConfiguration appConfiguration;

        /// <summary>
        /// Null until the first Create call, and shared with subclasses.
        /// </summary>
        protected ICommonSettings settings;

        #endregion

        #region contructor

        public AbstractCommonSettingsFactory(IWindsorContainer container, IAppConfiguration appConfiguration)
        {
            this.container = container;
            this.appConfiguration = appConfiguration;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Create an instance of <see cref="ICommonSettings"/> and read from file.
        /// </summary>
        /// <returns></returns>
        public virtual ICommonSettings Create()
        {
            // Only the first call builds and reads. A later call returns the cached object even if
            // that first read failed.
            if (settings == null)
            {
                settings = this.CreateCore();
                this.ReadFromFile();
            }

            return settings;
        }

        /// <summary>
        /// Create the instance of the immplemented type of the interface
        /// </summary>
        /// <returns></returns>
        protected abstract ICommonSettings CreateCore();

        /// <summary>
        /// Read from file
        /// </summary>
        protected virtual void ReadFromFile()
        {
            try
            {
                CommonSettings fromSettings = CommonSettings.Deserialize(settings.CommonSettingsFileName);
                settings.Assign(fromSettings);
            }
            catch (Exception e)
            {
                // A missing, unreadable or undecryptable file ends up here. The current values
                // (the defaults on first run) are written back so that a file exists afterwards. A
                // failed write is only logged, so Create still returns the object.
                log.Error(string.Format("Error to load the {0} file. Details: {1}", settings.CommonSettingsFileName, e.Message), e);

                try
                {
                    settings.Save();
                }
                catch (Exception ex)
                {
                    log.Error(string.Format("Error saving {0} file. Details: {1}", settings.CommonSettingsFileName, ex.Message), ex);
                }
            }
        }

        #endregion 
    }
}
