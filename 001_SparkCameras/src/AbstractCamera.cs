using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Windows.Media;
using log4net;
using Spark.Cameras.MediaSources;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;
using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Spark.Media;
using Spark.Sdk.Cameras;
using Spark.Sdk.Cameras.Generic;
using Spark.Sdk.Cameras.Sys.Info;
using Spark.Sdk.Cameras.Sys.Maintenance;

namespace Spark.Cameras
{
    /// <summary>
    /// Base of every camera object: the media source of its current encoder (resolved by the subclasses, its events
    /// forwarded as this camera's) and the camera's own information, clock, network, firmware upgrade and reboot
    /// through the SDK of its model.
    /// </summary>
    public abstract class AbstractCamera : ICamera, IMediaSource, IDisposable
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(AbstractCamera));

        /// <summary>
        /// Media source of the current encoder; the internal cameras resolve, swap and release it.
        /// </summary>
        internal IBaseMediaSource baseMediaSource;

        protected readonly IBaseMediaSourceResolver resolver;
        protected readonly IMediaSourcesManager manager;
        protected readonly IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory;
        protected readonly INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory;
        protected readonly IRebootProcessFactory rebootProcessFactory;

        private readonly object sdkLock = new object();
        private IAtomicSdk sdk;
        private IBaseMediaSource attachedBaseMediaSource;
        private uint lastError;
        private string lastErrorUnlocalizedMessage;
        private bool disposed;

        protected AbstractCamera(
            IDevice camera,
            IBaseMediaSourceResolver resolver,
            IMediaSourcesManager manager,
            IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory,
            INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory,
            IRebootProcessFactory rebootProcessFactory)
        {
            if (camera == null) throw new ArgumentNullException("camera");

            Camera = camera;
            this.resolver = resolver;
            this.manager = manager;
            this.firmwareUpgradeProcessFactory = firmwareUpgradeProcessFactory;
            this.networkParametersChangeProcessFactory = networkParametersChangeProcessFactory;
            this.rebootProcessFactory = rebootProcessFactory;
            lastErrorUnlocalizedMessage = string.Empty;
        }

        #region Camera and encoders

        public IDevice Camera { get; private set; }

        public IStream CurrentEncoder { get; internal set; }

        public IStream PreviousEncoder { get; internal set; }

        /// <summary>
        /// The media sources manager shares one media source per encoder, keyed by the encoder's id.
        /// </summary>
        public Guid MediaSourceId
        {
            get { return CurrentEncoder != null ? CurrentEncoder.Uid : Guid.Empty; }
        }

        public abstract bool IsVirtualPtzSupported { get; }

        public virtual bool HasArchive
        {
            get { return false; }
        }

        public abstract bool IsManualRecordingSupported { get; }

        /// <summary>
        /// Selects the first stream of the camera's first video input.
        /// </summary>
        public virtual void Initialize()
        {
            var videoInput = Camera.VideoInputs.FirstOrDefault();
            var videoStream = videoInput != null ? videoInput.VideoStreams.FirstOrDefault() : null;
            if (videoStream != null)
            {
                Initialize(videoStream.Uid);
            }
        }

        public virtual void Initialize(Guid encoderUid)
        {
            ResolveBaseMediaSource(encoderUid);
            AttachBaseMediaSourceEvents();
        }

        /// <summary>
        /// Selects the first stream tagged tag, else the first stream, of the camera's first video input.
        /// </summary>
        public virtual void Initialize(VideoStreamTags tag)
        {
            var videoInput = Camera.VideoInputs.FirstOrDefault();
            if (videoInput == null)
            {
                Initialize();
                return;
            }

            var videoStream = videoInput.VideoStreams.FirstOrDefault(vs => vs.Tags.Contains(tag)) ?? videoInput.VideoStreams.FirstOrDefault();
            if (videoStream != null)
            {
                Initialize(videoStream.Uid);
            }
        }

        internal abstract void ResolveBaseMediaSource(Guid encoderUid);

        #endregion

        #region SDK

        /// <summary>
        /// The SDK of the camera's model (found in the catalogue by its product code) talking to the camera's address
        /// with its credentials; a model without its own SDK gets the generic one.
        /// </summary>
        protected IAtomicSdk CameraSdk
        {
            get
            {
                lock (sdkLock)
                {
                    if (sdk == null)
                    {
                        sdk = CreateSdk();
                    }
                    return sdk;
                }
            }
        }

        protected virtual IAtomicSdk CreateSdk()
        {
            string host = Camera.Ip != null ? Camera.Ip.IpAddress : string.Empty;
            int port = Camera.Ip != null ? Camera.Ip.Port : 0;

            IAtomicSdk result = null;
            try
            {
                var model = SupportedCameras.GetCameraModelByProductCode(Camera.ProductCode);
                if (model != null && model.CameraSdkType != null)
                {
                    result = Activator.CreateInstance(model.CameraSdkType, host, port) as IAtomicSdk;
                }
            }
            catch (Exception ex)
            {
                log.Warn(string.Format("Cannot create the SDK of camera {0} (product code {1}); the generic SDK is used.", Camera.Name, Camera.ProductCode), ex);
            }

            if (result == null)
            {
                result = new GenericSdk(host, port);
            }

            if (Camera.Authentication != null && !string.IsNullOrEmpty(Camera.Authentication.Username))
            {
                result.Credentials = new NetworkCredential(Camera.Authentication.Username, Camera.Authentication.Password);
            }

            return result;
        }

        public void SetSdkTimeout(int timeout)
        {
            CameraSdk.Timeout = timeout;
        }

        #endregion

        #region Retrieve Information

        public Info GetInfo()
        {
            return CameraSdk.GetInfo();
        }

        public Spark.Sdk.Cameras.Sys.Info.Version GetVersionInfo()
        {
            return CameraSdk.GetVersionInfo();
        }

        public Sensor GetSensorInfo()
        {
            return CameraSdk.GetSensorInfo();
        }

        public Optics GetOpticsInfo()
        {
            return CameraSdk.GetOpticsInfo();
        }

        public Ethernet GetEthernetInfo()
        {
            return CameraSdk.GetEthernetInfo();
        }

        public Storage GetStorageInfo()
        {
            return CameraSdk.GetStorageInfo();
        }

        public Spark.Sdk.Cameras.Sys.Info.Stream[] GetStreamsInfo()
        {
            return CameraSdk.GetStreamsInfo();
        }

        public virtual Spark.Sdk.Cameras.Sys.Time.Time GetTime()
        {
            return CameraSdk.GetTime();
        }

        #endregion

        #region Network, firmware upgrade, reboot

        public Spark.Sdk.Cameras.Sys.Network.Network GetNetwork()
        {
            return CameraSdk.GetNetwork();
        }

        /// <summary>
        /// Starts the change of the camera's network parameters; the process is keyed by the camera's primary MAC address.
        /// </summary>
        public INetworkParametersChangeProcess SetNetwork(string hostname, string hostname2, bool? dhcp, bool? dhcp2, string ip, string ip2, string mask, string mask2, string dns, string dns2, string gateway, string gateway2, int? httpPort, int? httpPort2, int? rtspPort, int? rtspPort2, int? maxKbps, int? maxKbps2, ushort? sparkProtocolTcpPort, ushort? sparkProtocolTcpPortRange)
        {
            var process = networkParametersChangeProcessFactory.Create(GetPrimaryMacAddress(), CameraSdk);
            process.Start(hostname, hostname2, dhcp, dhcp2, ip, ip2, mask, mask2, dns, dns2, gateway, gateway2, httpPort, httpPort2, rtspPort, rtspPort2, maxKbps, maxKbps2, sparkProtocolTcpPort, sparkProtocolTcpPortRange);
            return process;
        }

        public bool IsFirmwareUpgradeSupported
        {
            get { return CameraSdk.IsFirmwareUpgradeSupported; }
        }

        public IFirmwareUpgradeFileParser CreateFirmwareUpgradeFileParser()
        {
            return CameraSdk.CreateFirmwareUpgradeFileParser();
        }

        public IFirmwareUpgradeProcess DoFirmwareUpgrade<T>(PhysicalAddress deviceMacAddress, string filename, T settings) where T : FirmwareUpgradeSettings
        {
            var process = firmwareUpgradeProcessFactory.Create(deviceMacAddress, CameraSdk);
            if (process == null)
            {
                throw new NotSupportedException(string.Format("The firmware upgrade of camera {0} is not supported by its SDK {1}.", Camera.Name, CameraSdk.GetType()));
            }
            process.Start(filename, settings);
            return process;
        }

        public bool IsRebootSupported
        {
            get { return CameraSdk.IsRebootSupported; }
        }

        public IRebootProcess DoReboot(PhysicalAddress deviceMacAddress)
        {
            var process = rebootProcessFactory.Create(deviceMacAddress, CameraSdk);
            if (process == null)
            {
                throw new NotSupportedException(string.Format("The reboot of camera {0} is not supported by its SDK {1}.", Camera.Name, CameraSdk.GetType()));
            }
            process.Start();
            return process;
        }

        private PhysicalAddress GetPrimaryMacAddress()
        {
            var ethernet = CameraSdk.GetEthernetInfo();
            string mac = ethernet != null ? ethernet.PrimaryMacAddress : null;
            if (string.IsNullOrWhiteSpace(mac))
            {
                return PhysicalAddress.None;
            }
            return PhysicalAddress.Parse(mac.Trim().Replace(':', '-').ToUpperInvariant());
        }

        #endregion

        #region IMediaSource

        public List<PixelFormat> SupportedPixelFormats
        {
            get { return baseMediaSource != null ? baseMediaSource.SupportedPixelFormats : new List<PixelFormat>(); }
        }

        public MediaSourceStatus Status
        {
            get { return baseMediaSource != null ? baseMediaSource.Status : MediaSourceStatus.Stopped; }
        }

        public MediaStreamInfo StreamInfo
        {
            get { return baseMediaSource != null ? baseMediaSource.StreamInfo : null; }
        }

        public DownloadParameters DownloadParameters
        {
            get { return baseMediaSource != null ? baseMediaSource.DownloadParameters : null; }
        }

        public bool IsInError
        {
            get { return lastError != 0; }
        }

        public uint LastError
        {
            get { return lastError; }
        }

        public string LastErrorUnlocalizedMessage
        {
            get { return lastErrorUnlocalizedMessage; }
        }

        public bool IsPlaying { get { return baseMediaSource != null && baseMediaSource.IsPlaying; } }
        public bool IsPaused { get { return baseMediaSource != null && baseMediaSource.IsPaused; } }
        public bool IsPausing { get { return baseMediaSource != null && baseMediaSource.IsPausing; } }
        public bool IsStopped { get { return baseMediaSource == null || baseMediaSource.IsStopped; } }
        public bool IsStoppedEndStream { get { return baseMediaSource != null && baseMediaSource.IsStoppedEndStream; } }
        public bool IsStarting { get { return baseMediaSource != null && baseMediaSource.IsStarting; } }
        public bool IsStopping { get { return baseMediaSource != null && baseMediaSource.IsStopping; } }
        public bool IsFaulted { get { return baseMediaSource != null && baseMediaSource.IsFaulted; } }
        public bool IsEndOfStream { get { return baseMediaSource != null && baseMediaSource.IsEndOfStream; } }
        public bool IsInDownload { get { return baseMediaSource != null && baseMediaSource.IsInDownload; } }
        public bool IsPauseSupported { get { return baseMediaSource != null && baseMediaSource.IsPauseSupported; } }
        public bool IsTrickPlaySupported { get { return baseMediaSource != null && baseMediaSource.IsTrickPlaySupported; } }

        public abstract void Play();

        public abstract void Stop();

        public abstract void WaitForStop();

        public abstract void Pause();

        public abstract void Download();

        public virtual void Download(DownloadParameters parameters)
        {
            if (baseMediaSource != null)
            {
                baseMediaSource.Download(parameters);
            }
        }

        public abstract void StopDownload();

        public abstract void WaitForStopDownload();

        public void ResetPlaybackCriticalPerformances()
        {
            if (baseMediaSource != null)
            {
                baseMediaSource.ResetPlaybackCriticalPerformances();
            }
        }

        public void ResetDownloadCriticalPerformances()
        {
            if (baseMediaSource != null)
            {
                baseMediaSource.ResetDownloadCriticalPerformances();
            }
        }

        public event EventHandler OnStart;
        public event EventHandler OnPause;
        public event EventHandler OnStop;
        public event OnNewVideoFrameBufferEventHandler OnNewVideoFrameBuffer;
        public event OnVideoFrameCorruptedOrNotFoundEventHandler OnVideoFrameCorruptedOrNotFound;
        public event OnFirstMediaBufferDownloadedEventHandler OnFirstMediaBufferDownloaded;
        public event OnErrorEventHandler OnError;
        public event OnStatisticsUpdatedEventHandler OnStatisticsUpdated;
        public event OnStatusChangedEventHandler OnStatusChanged;
        public event OnMediaStreamInfoChangedEventHandler OnMediaStreamInfoChanged;
        public event OnDownloadStatisticsUpdatedEventHandler OnDownloadStatisticsUpdated;
        public event OnErrorEventHandler OnDownloadError;
        public event OnPlaybackCriticalPerformancesEventHandler OnPlaybackCriticalPerformances;
        public event OnDownloadCriticalPerformancesEventHandler OnDownloadCriticalPerformances;
        public event OnDownloadPausedForCriticalPerformancesEventHandler OnDownloadPausedForCriticalPerformances;
        public event EventHandler OnDownloadResumedForCriticalPerformances;

        #endregion

        #region Base media source events

        /// <summary>
        /// Forwards the events of the current media source as this camera's (sender: this camera); a media source
        /// attached before is detached first.
        /// </summary>
        internal void AttachBaseMediaSourceEvents()
        {
            DetachBaseMediaSourceEvents();

            var bms = baseMediaSource;
            if (bms == null) return;

            bms.OnStart += BaseMediaSource_OnStart;
            bms.OnPause += BaseMediaSource_OnPause;
            bms.OnStop += BaseMediaSource_OnStop;
            bms.OnNewVideoFrameBuffer += BaseMediaSource_OnNewVideoFrameBuffer;
            bms.OnVideoFrameCorruptedOrNotFound += BaseMediaSource_OnVideoFrameCorruptedOrNotFound;
            bms.OnFirstMediaBufferDownloaded += BaseMediaSource_OnFirstMediaBufferDownloaded;
            bms.OnError += BaseMediaSource_OnError;
            bms.OnStatisticsUpdated += BaseMediaSource_OnStatisticsUpdated;
            bms.OnStatusChanged += BaseMediaSource_OnStatusChanged;
            bms.OnMediaStreamInfoChanged += BaseMediaSource_OnMediaStreamInfoChanged;
            bms.OnDownloadStatisticsUpdated += BaseMediaSource_OnDownloadStatisticsUpdated;
            bms.OnDownloadError += BaseMediaSource_OnDownloadError;
            bms.OnPlaybackCriticalPerformances += BaseMediaSource_OnPlaybackCriticalPerformances;
            bms.OnDownloadCriticalPerformances += BaseMediaSource_OnDownloadCriticalPerformances;
            bms.OnDownloadPausedForCriticalPerformances += BaseMediaSource_OnDownloadPausedForCriticalPerformances;
            bms.OnDownloadResumedForCriticalPerformances += BaseMediaSource_OnDownloadResumedForCriticalPerformances;
            attachedBaseMediaSource = bms;
        }

        internal void DetachBaseMediaSourceEvents()
        {
            var bms = attachedBaseMediaSource;
            if (bms == null) return;

            bms.OnStart -= BaseMediaSource_OnStart;
            bms.OnPause -= BaseMediaSource_OnPause;
            bms.OnStop -= BaseMediaSource_OnStop;
            bms.OnNewVideoFrameBuffer -= BaseMediaSource_OnNewVideoFrameBuffer;
            bms.OnVideoFrameCorruptedOrNotFound -= BaseMediaSource_OnVideoFrameCorruptedOrNotFound;
            bms.OnFirstMediaBufferDownloaded -= BaseMediaSource_OnFirstMediaBufferDownloaded;
            bms.OnError -= BaseMediaSource_OnError;
            bms.OnStatisticsUpdated -= BaseMediaSource_OnStatisticsUpdated;
            bms.OnStatusChanged -= BaseMediaSource_OnStatusChanged;
            bms.OnMediaStreamInfoChanged -= BaseMediaSource_OnMediaStreamInfoChanged;
            bms.OnDownloadStatisticsUpdated -= BaseMediaSource_OnDownloadStatisticsUpdated;
            bms.OnDownloadError -= BaseMediaSource_OnDownloadError;
            bms.OnPlaybackCriticalPerformances -= BaseMediaSource_OnPlaybackCriticalPerformances;
            bms.OnDownloadCriticalPerformances -= BaseMediaSource_OnDownloadCriticalPerformances;
            bms.OnDownloadPausedForCriticalPerformances -= BaseMediaSource_OnDownloadPausedForCriticalPerformances;
            bms.OnDownloadResumedForCriticalPerformances -= BaseMediaSource_OnDownloadResumedForCriticalPerformances;
            attachedBaseMediaSource = null;
        }

        /// <summary>
        /// Gives the current media source back to the resolver.
        /// </summary>
        internal void ReleaseBaseMediaSource()
        {
            var bms = baseMediaSource;
            baseMediaSource = null;
            if (bms != null && resolver != null)
            {
                resolver.Release(bms);
            }
        }

        private void BaseMediaSource_OnStart(object sender, EventArgs e)
        {
            lastError = 0;
            lastErrorUnlocalizedMessage = string.Empty;
            var handler = OnStart;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnPause(object sender, EventArgs e)
        {
            var handler = OnPause;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnStop(object sender, EventArgs e)
        {
            var handler = OnStop;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnNewVideoFrameBuffer(object sender, VideoFrameBufferArgs e)
        {
            var handler = OnNewVideoFrameBuffer;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnVideoFrameCorruptedOrNotFound(object sender, VideoFrameCorruptedOrNotFoundArgs e)
        {
            var handler = OnVideoFrameCorruptedOrNotFound;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnFirstMediaBufferDownloaded(object sender, FirstMediaBufferDownloadedArgs e)
        {
            var handler = OnFirstMediaBufferDownloaded;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnError(object sender, MediaSourceErrorArgs e)
        {
            lastError = e.ErrorCode;
            lastErrorUnlocalizedMessage = e.ErrorDescription;
            var handler = OnError;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnStatisticsUpdated(object sender, StatisticsArgs e)
        {
            var handler = OnStatisticsUpdated;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnStatusChanged(object sender, StatusArgs e)
        {
            var handler = OnStatusChanged;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnMediaStreamInfoChanged(object sender, MediaStreamInfoArgs e)
        {
            var handler = OnMediaStreamInfoChanged;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnDownloadStatisticsUpdated(object sender, DownloadStatisticsArgs e)
        {
            var handler = OnDownloadStatisticsUpdated;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnDownloadError(object sender, MediaSourceErrorArgs e)
        {
            var handler = OnDownloadError;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnPlaybackCriticalPerformances(object sender, PlaybackCriticalPerformancesArgs e)
        {
            var handler = OnPlaybackCriticalPerformances;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnDownloadCriticalPerformances(object sender, DownloadCriticalPerformancesArgs e)
        {
            var handler = OnDownloadCriticalPerformances;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnDownloadPausedForCriticalPerformances(object sender, DownloadPausedForCriticalPerformancesArgs e)
        {
            var handler = OnDownloadPausedForCriticalPerformances;
            if (handler != null) handler(this, e);
        }

        private void BaseMediaSource_OnDownloadResumedForCriticalPerformances(object sender, EventArgs e)
        {
            var handler = OnDownloadResumedForCriticalPerformances;
            if (handler != null) handler(this, e);
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Stops forwarding the media source's events and gives the media source back to the resolver.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposed) return;

            if (disposing)
            {
                DetachBaseMediaSourceEvents();
                ReleaseBaseMediaSource();
            }
            disposed = true;
        }

        #endregion

        public string Name
        {
            get { return Camera.Name; }
        }

        public override string ToString()
        {
            return Camera.Name;
        }
    }
}
