/*
 * Holds the user's settings, stores them as an encrypted XML file and keeps them in step with that
 * file. Save serializes the object to XML in memory and hands it to AesCryptoService for writing,
 * while Deserialize reads the file back and falls back to plain XML. Once a filename is set, a
 * FileSystemWatcher reports writes: a write from this object's own Save raises OnChanged at once,
 * while any other write arms a one-shot timer that reloads the file, copies the values in with
 * Assign when they differ, and then raises OnChanged. Dispose stops both the watcher and the timer
 * and makes later saves throw.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Media;
using System.Xml;
using System.Xml.Serialization;
using log4net;
using Spark.Interop.MediaData;
using Spark.Utils;
using Spark.Utils.CryptoService;

namespace Spark.DAL
{
    /// <summary>
    /// Class that implements common settings.
    /// </summary>
    public class CommonSettings : ICommonSettings, IDisposable, IEquatable<ICommonSettings>
    {
        #region fields

        private readonly static ILog log = LogManager.GetLogger(typeof(CommonSettings));

        /// <summary>
        /// Full path of the settings file. It is empty for instances built by the public
        /// constructor or by XmlSerializer, and those instances watch nothing.
        /// </summary>
        private string commonSettingsFilename;
        /// <summary>
        /// Watches the settings file's folder, filtered to the file's name, and is null after
        /// Dispose.
        /// </summary>
        private FileSystemWatcher watcher;
        /// <summary>
        /// One-shot timer that delays reloading after an outside change, and is null after Dispose.
        /// </summary>
        private System.Threading.Timer watcherChangedReloadTimer;

        /// <summary>
        /// Set by Save just before writing, so that the next Changed event is taken as this
        /// object's own write rather than an outside edit.
        /// </summary>
        private bool isSaving;

        private bool disposed;

        #endregion

        #region constructors

        /// <summary>
        /// Used by XmlSerializer when reading the file. It leaves the filename empty, so nothing is
        /// watched until CommonSettingsFileName is set.
        /// </summary>
        public CommonSettings()
            : this(string.Empty)
        { }

        protected CommonSettings(string commonSettingsFilename)
        {
            this.watcher = new FileSystemWatcher();
            // Only last-write changes are reported, so renames and attribute-only changes do not
            // trigger a reload.
            this.watcher.NotifyFilter = NotifyFilters.LastWrite;
            this.watcher.Changed += this.Watcher_Changed;

            // Created disarmed, with both due time and period at Timeout.Infinite, until
            // Watcher_Changed arms it.
            this.watcherChangedReloadTimer = new System.Threading.Timer(this.WatcherChangedReloadTimer_OnTimer, null, Timeout.Infinite, Timeout.Infinite);

            this.isSaving = false;
            this.disposed = false;

            #region default values

            // These defaults remain whenever a value is absent from the file, because
            // XmlSerializer only overwrites what it reads.
            LoginParameters = new List<LoginParameters>();
            ControlKeyboardUid = Guid.Empty;
            AreHotkeysEnabled = false;
            SelectedBitmapScalingMode = BitmapScalingMode.LowQuality;
            UseHardwareRendering = false;
            PresenterMinFrameQueuesLatency = MediaFramesPresenterStreamParameters.DEFAULT_MIN_FRAMES_QUEUE_LATENCY;
            PresenterMaxFrameQueuesLatency = MediaFramesPresenterStreamParameters.DEFAULT_MAX_FRAMES_QUEUE_LATENCY;
            SelectedCulture = "en-US";
            
            #endregion
            this.commonSettingsFilename = commonSettingsFilename;
            // A blank or whitespace name leaves the watcher disabled.
            if (!string.IsNullOrWhiteSpace(this.commonSettingsFilename))
            {
                this.StartWatchingSettingsFilename();
            }
        }

        #endregion

        #region public properties

        /// <summary>
        /// CommonSettings filename (after setting this property the file is watched for changes).
        /// </summary>
        [XmlIgnore]
        public string CommonSettingsFileName
        {
            get
            {
                return this.commonSettingsFilename;
            }
            set
            {
                // After Dispose the watcher is gone, so a new name is ignored without error.
                if (this.disposed)
                {
                    return;
                }

                // Setting the same name again does nothing. A new name stops watching the old file
                // first, and a blank name leaves watching off.
                if (this.commonSettingsFilename != value)
                {
                    this.StopWatchingSettingsFilename();
                    this.commonSettingsFilename = value;

                    log.Info(string.Format("CommonSettings filename changed, new filename is '{0}'.", this.commonSettingsFilename));

                    if (!string.IsNullOrWhiteSpace(this.commonSettingsFilename))
                    {
                        this.StartWatchingSettingsFilename();
                    }
                }
            }
        }

        /// <summary>
        /// Last used login parameters.
        /// </summary>
        public List<LoginParameters> LoginParameters
        {
            // Serialized through the overrides in getCustomXmlAttributeOverrides, so each item is
            // written under the element name registered for its type.
            get; set;
        }

        /// <summary>
        /// Last used keyboard model for remote keyboard.
        /// </summary>
        public Guid ControlKeyboardUid
        {
            get; set;
        }

        /// <summary>
        /// If is <code>true</code>, hotkeys are enabled. See settings window or documentation for details.
        /// </summary>
        public bool AreHotkeysEnabled
        {
            get; set;
        }

        /// <summary>
        /// Last used scaling mode.
        /// </summary>
        public BitmapScalingMode SelectedBitmapScalingMode
        {
            get; set;
        }

        /// <summary>
        /// If <code>true</code> renderer will use hardware accelerated presenter if available. 
        /// If <code>false</code>, or if no hardware accelerated presenter is available, renderer will use software presenter.
        /// </summary>
        [XmlElement("UseHardwareRendering")]
        public bool UseHardwareRendering
        {
            get; set;
        }

        /// <summary>
        /// <see cref="TimeSpan"/> representing the minimum value the controller will set for the <see cref="MediaFramesPresenterStreamParameters.MinFramesQueueLatency"/>
        /// at the moment a media player connects to a running media service.
        /// </summary>
        [XmlIgnore]
        public TimeSpan PresenterMinFrameQueuesLatency
        {
            // Not serialized directly; the file stores this value as ticks through
            // PresenterMinFrameQueuesLatencyTicks.
            get; set;
        }

        /// <summary>
        /// <see cref="TimeSpan"/> representing the maximum value the controller will set for the <see cref="MediaFramesPresenterStreamParameters.MaxFramesQueueLatency"/>
        /// at the moment a media player connects to a running media service.
        /// </summary>
        [XmlIgnore]
        public TimeSpan PresenterMaxFrameQueuesLatency
        {
            get; set;
        }

        /// <summary>
        /// <see cref="TimeSpan"/> representing the minimum <see cref="MediaFramesPresenterStreamParameters.MinFramesQueueLatency"/> expressed in ticks.
        /// This one is used for serialization purposes.
        /// </summary>
        [XmlElement("PresenterMinFrameQueuesLatency")]
        public Int64 PresenterMinFrameQueuesLatencyTicks
        {
            get
            {
                // One tick is 100 ns, so a latency of 40 ms is stored as 400000.
                return this.PresenterMinFrameQueuesLatency.Ticks;
            }
            set
            {
                // Reading the element rebuilds the TimeSpan from ticks, and a negative tick count
                // gives a negative TimeSpan.
                this.PresenterMinFrameQueuesLatency = new TimeSpan(value);
            }
        }

        /// <summary>
        /// <see cref="TimeSpan"/> representing the maximum <see cref="MediaFramesPresenterStreamParameters.MaxFramesQueueLatency"/> expressed in ticks.
        /// This one is used for serialization purposes.
        /// </summary>
        [XmlElement("PresenterMaxFrameQueuesLatency")]
        public Int64 PresenterMaxFrameQueuesLatencyTicks
        {
            get
            {
                return this.PresenterMaxFrameQueuesLatency.Ticks;
            }
            set
            {
                this.PresenterMaxFrameQueuesLatency = new TimeSpan(value);
            }
        }

        /// <summary>
        /// Last used culture.
        /// </summary>
        public string SelectedCulture
        {
            // Compared with ordinal string equality in Equals, so "en-US" and "en-us" count as
            // different.
            get; set;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Assign from <see cref="ICommonSettings"/> instance.
        /// </summary>
        /// <param name="settings">
        /// <see cref="ICommonSettings"/> instance.
        /// </param>
        public void Assign(ICommonSettings settings)
        {
            // Anti deep recusrive calls pattern.
            if (this.Equals(settings))
            {
                // Equal values, including the same instance, make Assign a no-op. This also stops
                // Assign on itself from clearing its own list before copying it.
                return;
            }

            // The list is cleared in place and refilled with clones, so the source's items are
            // never shared with this object. A Clone result that is not a LoginParameters adds
            // null.
            this.LoginParameters.Clear();
            settings.LoginParameters.ForEach(lp => this.LoginParameters.Add(lp.Clone() as LoginParameters));
            ControlKeyboardUid = settings.ControlKeyboardUid;
            AreHotkeysEnabled = settings.AreHotkeysEnabled;
            SelectedBitmapScalingMode = settings.SelectedBitmapScalingMode;
            UseHardwareRendering = settings.UseHardwareRendering;
            PresenterMinFrameQueuesLatency = settings.PresenterMinFrameQueuesLatency;
            PresenterMaxFrameQueuesLatency = settings.PresenterMaxFrameQueuesLatency;
            SelectedCulture = settings.SelectedCulture;
        }

        /// <summary>
        /// Deserialize a <see cref="CommonSettings"/> instance from XML file.
        /// </summary>
        /// <param name="filename">
        /// XML file name to load common settings from.
        /// </param>
        /// <returns>
        /// Deserialized <see cref="CommonSettings"/> instance.
        /// </returns>
        public static CommonSettings Deserialize(string filename)
        {
            // A new serializer with the same overrides as Save is built on each call, so login
            // entries are read under the element names Save writes.
            AesCryptoService cryptoService = new AesCryptoService();
            XmlAttributeOverrides commonSettingsXmlOverrides = CommonSettings.getCustomXmlAttributeOverrides();
            XmlSerializer serializer = new XmlSerializer(typeof(CommonSettings), commonSettingsXmlOverrides);

            // FileShare.ReadWrite lets the file be opened even while another handle has it open
            // for writing.
            using (FileStream encryptedStream = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                try
                {
                    // A CryptographicException from decryption is taken to mean the file is plain
                    // XML. Any other failure propagates to the caller.
                    using (Stream decryptedStream = cryptoService.Decrypt(encryptedStream))
                    {
                        // The result has an empty CommonSettingsFileName, because that property is
                        // not serialized and the parameterless constructor is used.
                        return serializer.Deserialize(decryptedStream) as CommonSettings;
                    }
                }
                catch (CryptographicException)
                {
                    // Backup compatibility, config file may be a plain XML one.
                    encryptedStream.Seek(0, SeekOrigin.Begin);
                    // The file is parsed again from the rewound start, this time as unencrypted
                    // XML, and an XML error here propagates.
                    CommonSettings loadedFromPlain = serializer.Deserialize(encryptedStream) as CommonSettings;

                    try
                    {
                        // The plain instance tries to write itself back in encrypted form. Any
                        // failure is swallowed, so the loaded values are still returned.
                        loadedFromPlain.commonSettingsFilename = filename;
                        loadedFromPlain.Save();
                    }
                    catch (Exception)
                    {
                        // Silently shutdown tha attempt to re-save as encrypted.
                        // As soon as possible it should try again.
                    }
                    finally
                    {
                        loadedFromPlain.commonSettingsFilename = string.Empty;
                    }

                    return loadedFromPlain;
                }
            }
        }

        /// <summary>
        /// Serialize this <see cref="CommonSettings"/> instance to XML file.
        /// </summary>
        public void Save()
        {
            // After Dispose, saving logs the reason and then throws ObjectDisposedException.
            if (this.disposed)
            {
                log.Error("CommonSettings cannot be saved because the object has been disposed.");
                throw new ObjectDisposedException(typeof(CommonSettings).Name);
            }

            AesCryptoService cryptoService = new AesCryptoService();
            XmlAttributeOverrides commonSettingsXmlOverrides = CommonSettings.getCustomXmlAttributeOverrides();
            XmlSerializer serializer = new XmlSerializer(typeof(CommonSettings), commonSettingsXmlOverrides);

            // The XML is built in memory first, so a serialization error throws before the file is
            // touched.
            using (MemoryStream stream = new MemoryStream())
            {
                XmlWriterSettings settings = new XmlWriterSettings();
                settings.Encoding = Encoding.UTF8;
                settings.Indent = true;
                using (XmlWriter writer = XmlWriter.Create(stream, settings))
                {
                    serializer.Serialize(writer, this);

                    // Flush pushes the writer's buffered bytes into the stream before it is
                    // encrypted. Without it, the stream could hold only part of the XML.
                    writer.Flush();
                    // Set only after serialization has succeeded and before the write, so the
                    // Changed event caused by this write finds the flag set.
                    this.isSaving = true;

                    try
                    {
                        cryptoService.Encrypt(stream, this.commonSettingsFilename);
                    }
                    catch
                    {
                        this.isSaving = false;
                        throw;
                    }

                    log.Info(string.Format("CommonSettings correctly saved to file '{0}'.", this.commonSettingsFilename));
                }
            }
        }

        #endregion
               
        #region events

        /// <summary>
        /// Raised with IsOneOfMyChanges true after this object's own save, and false after an
        /// outside change has been reloaded. Handlers run on a thread-pool thread, not the UI
        /// thread.
        /// </summary>
        public event OnCommonSettingsChangedHandler OnChanged;
        protected void FireOnChanged(CommonSettingsChangedEventArgs args)
        {
            // The null-conditional call makes firing with no subscribers a no-op.
            this.OnChanged?.Invoke(this, args);
        }

        #endregion
        
        #region protected methods

        /// <summary>
        /// Registers both login parameter types as array items of the LoginParameters list, each
        /// under its own element name, so XmlSerializer can write and read the abstract list. Save
        /// and Deserialize both call this method, and the two must match or saved entries cannot be
        /// read back. A LoginParameters subtype not listed here is unknown to the serializer.
        /// </summary>
        protected static XmlAttributeOverrides getCustomXmlAttributeOverrides()
        {
            XmlAttributeOverrides commonSettingsXmlOverrides = new XmlAttributeOverrides();
            XmlAttributes loginParametersListAttributes = new XmlAttributes();

            XmlArrayItemAttribute Norvaren12000LoginParametersAttribute = new XmlArrayItemAttribute();
            Norvaren12000LoginParametersAttribute.ElementName = "Norvaren12000LoginParameters";
            Norvaren12000LoginParametersAttribute.Type = typeof(Norvaren12000LoginParameters);
            XmlArrayItemAttribute SparkProtocolLoginParametersAttribute = new XmlArrayItemAttribute();
            SparkProtocolLoginParametersAttribute.ElementName = "SparkProtocolLoginParameters";
            SparkProtocolLoginParametersAttribute.Type = typeof(SparkProtocolLoginParameters);

            loginParametersListAttributes.XmlArrayItems.Add(Norvaren12000LoginParametersAttribute);
            loginParametersListAttributes.XmlArrayItems.Add(SparkProtocolLoginParametersAttribute);

            // The member name string must match the LoginParameters property name exactly.
            commonSettingsXmlOverrides.Add(typeof(CommonSettings), "LoginParameters", loginParametersListAttributes);
            
            return commonSettingsXmlOverrides;
        }

        #endregion

        #region private methods

        private void StartWatchingSettingsFilename()
        {
            if (this.watcher != null)
            {
                try
                {
                    // A folder that does not exist makes the Path setter throw; the error is
                    // logged and watching stays off.
                    this.watcher.Path = Path.GetDirectoryName(this.commonSettingsFilename);
                    this.watcher.Filter = Path.GetFileName(this.commonSettingsFilename);

                    // Events are enabled only when they are not already on, so repeated calls log
                    // only once.
                    if (!string.IsNullOrWhiteSpace(this.commonSettingsFilename) && !this.watcher.EnableRaisingEvents)
                    {
                        this.watcher.EnableRaisingEvents = true;
                        log.Info(string.Format("CommonSettings, FileSystemWatcher correctly set to monitor filename '{0}'.", this.commonSettingsFilename));
                    }
                }
                catch (Exception exc)
                {
                    log.Error(string.Format("Error while trying to set FileSystemWatcher to start monitoring filename '{0}'.", this.commonSettingsFilename), exc);
                }
            }
        }

        private void StopWatchingSettingsFilename()
        {
            if (this.watcher != null)
            {
                try
                {
                    // Only turns events off; Path and Filter keep their old values until the next
                    // start.
                    this.watcher.EnableRaisingEvents = false;
                }
                catch (Exception exc)
                {
                    log.Error(string.Format("Error while trying to set FileSystemWatcher to stop monitoring filename '{0}'.", this.commonSettingsFilename), exc);
                }
            }
        }

        private void Watcher_Changed(object sender, FileSystemEventArgs e)
        {
            log.Debug(string.Format("CommonSettings FileSystemWathcer.OnChanged event was raised from FileSystemWatcher (file '{0}').", this.commonSettingsFilename));

            // WHY: The change is due to a save operation originated by this process.
            if (this.isSaving)
            {
                // Reset isSaving flag.
                isSaving = false;

                log.Info(string.Format("CommonSettings file changed due to save operation, signal settings changed (file '{0}').", this.commonSettingsFilename));

                // Signal the event.
                this.FireOnChanged(new CommonSettingsChangedEventArgs(true));
                // Returning here skips the reload, so a save never reloads the values it has just
                // written.
                return;
            }

            // Otherwise an external process changed the file.
            // Reload it after a short delay.
            this.StopWatcherChangedReloadTimer();
            // Stopping and then restarting the timer turns a burst of events into one reload a
            // second after the last event: events at 0 ms and 400 ms give a reload at 1400 ms.
            this.StartWatcherChangedReloadTimer(TimeSpan.FromSeconds(1));
        }

        private void StartWatcherChangedReloadTimer(TimeSpan delay)
        {
            if (this.watcherChangedReloadTimer != null && delay >= TimeSpan.Zero)
            {
                // A period of -1 ms makes the timer fire only once, and a negative delay is
                // ignored by the check above.
                this.watcherChangedReloadTimer.Change(delay, TimeSpan.FromMilliseconds(-1));
            }
        }

        private void StopWatcherChangedReloadTimer()
        {
            if (this.watcherChangedReloadTimer != null)
            {
                this.watcherChangedReloadTimer.Change(Timeout.Infinite, Timeout.Infinite);
            }
        }

        private void WatcherChangedReloadTimer_OnTimer(Object state)
        {
            // Guards against a callback that was already queued when Dispose ran.
            if (this.disposed)
            {
                return;
            }

            try
            {
                // Any error while reading is logged below, and the current values stay unchanged.
                CommonSettings deserializedSettings = CommonSettings.Deserialize(commonSettingsFilename);

                // WHY: To avoid unnecessary raising of the OnChanged event, check if the newly loaded values 
                // are really different.
                if (!this.Equals(deserializedSettings))
                {
                    log.Info(string.Format("CommonSettings changed, assign new values and rise CommonSettings.OnChanged event (file '{0}').", this.commonSettingsFilename));
                    
                    // Assign copies the values in and clones the login entries, so the temporary
                    // instance can be disposed right afterwards.
                    this.Assign(deserializedSettings);
                    deserializedSettings.Dispose();
                     
                    // The false flag marks the change as coming from outside this object.
                    this.FireOnChanged(new CommonSettingsChangedEventArgs(false));
                }
                else
                {
                    deserializedSettings.Dispose();
                }             
            }
            catch (Exception exc)
            {
                log.Error(string.Format("Error while trying to deserialize common settings from  file '{0}'.", this.commonSettingsFilename), exc);
            }

        }

        #endregion

        #region IEquatable implementaion
        
        /// <summary>
        /// Compares every stored setting by value, and Assign and the reload path use it to skip
        /// needless work. Login entries are compared in order using each entry's own Equals, and
        /// the other values with ==.
        /// </summary>
        public bool Equals(ICommonSettings other)
        {
            if (other == null)
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // The same entries in a different order count as different settings.
            if (!this.LoginParameters.SequenceEqual(other.LoginParameters))
            {
                return false;
            }
            
            return 
                this.ControlKeyboardUid == other.ControlKeyboardUid
                &&
                this.AreHotkeysEnabled == other.AreHotkeysEnabled
                &&
                this.SelectedBitmapScalingMode == other.SelectedBitmapScalingMode
                &&
                this.UseHardwareRendering == other.UseHardwareRendering
                &&
                this.PresenterMinFrameQueuesLatency == other.PresenterMinFrameQueuesLatency
                &&
                this.PresenterMaxFrameQueuesLatency == other.PresenterMaxFrameQueuesLatency
                &&
                this.SelectedCulture == other.SelectedCulture;
        }

        #endregion

        #region IDisposable support

        protected virtual void Dispose(bool disposing)
        {
            // Calls after the first one do nothing.
            if (!this.disposed)
            {
                if (disposing)
                {
                    // The timer is disarmed before it is disposed, so no reload starts during
                    // teardown.
                    this.watcherChangedReloadTimer.Change(Timeout.Infinite, Timeout.Infinite);
                    this.watcherChangedReloadTimer.Dispose();

                    try
                    {
                        this.watcher.EnableRaisingEvents = false;
                    }
                    catch (Exception)
                    {
                        // WHY: expected exception to occur if watcher is disposed.
                    }

                    // Unsubscribing removes the watcher's reference to this object through the
                    // event.
                    this.watcher.Changed -= Watcher_Changed;
                    this.watcher.Dispose();

                    
                }

                // The fields are nulled and the flag is set even when disposing is false, so later
                // calls see a disposed object.
                this.watcherChangedReloadTimer = null;
                this.watcher = null;
                this.disposed = true;
            }
        }

        // This code added to correctly implement the disposable pattern.
        public void Dispose()
        {
            // Do not change this code. Put cleanup code in Dispose(bool disposing) above.
            Dispose(true);
        }

        #endregion
    }
}
