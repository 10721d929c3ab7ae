/*
 * Represents one device resource in the client SDK. Its element-backed properties describe the
 * device, and its child collections expose video inputs, nested devices, aux inputs and outputs,
 * and PTZ controllers. It watches the "connected" and "licensed" status values to raise events and
 * to keep a derived unavailable flag. Every device command goes through PacketsManager.SendPacket,
 * which gets a lambda that builds the request packet and a lambda that turns the answer into an
 * SDK result. GetConfigurationOptions parses the XML answer into a cached options object, and that
 * cache is dropped when the device reports itself connected again. FirmwareUpgrade polls the
 * device's status from inside its answer callback until the upgrade ends.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Extensions;
using Spark.Protocol.Interop.Packets.Device;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using log4net;
using PacketsManager = Spark.Client.Sdk.Protocol.PacketsManager;
namespace Spark.Client.Sdk.Protocol
{
    

    /// <summary>
    /// The class is registered under the resource type "device". Besides the element-backed
    /// properties, it holds two pieces of private state: the unavailable flag, which is derived
    /// from the licensed status, and the last parsed configuration options, which
    /// GetConfigurationOptions reuses until they are cleared.
    /// </summary>
    [ResourceType("device")]
    class Device : Resource, IDevice, IDisposable
    {

        #region Constructors

		/// <summary>
		/// The object starts out unavailable and with no cached configuration options. The fields
		/// are set directly rather than through the IsDeviceUnavailable setter, so no
		/// OnDeviceUnavailableStatusChanged event is raised while the object is being built.
		/// </summary>
		public Device(Factories.ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
            isDeviceUnavailable = true;
            lastDeviceConfigurationOptions = null;
        }

        /// <summary>
        /// The base initialization runs first, so the client, module and protocol resource are in
        /// place before the licensed status is read. If no licensed status can be found at that
        /// point, the flag simply stays true.
        /// </summary>
        protected override void InternalInitialize(SparkProtocolClientSdk client, EntityReference entityReference, Module module, Spark.Protocol.Interop.Common.Resource protocolResource, Resource parent = null)
        {
            base.InternalInitialize(client, entityReference, module, protocolResource, parent);

            EvaluateIsDeviceUnavailable();
        }

        #endregion // Constructors

        #region Properties

        /// <summary>
        /// Id has only a getter, unlike Description, Vendor and Model, so the SDK never writes the
        /// "id" element through this property. The expression passed to GetElementValue names the
        /// property that carries the ElementName attribute.
        /// </summary>
        [ElementName("id")]
        public string Id
        {
            get { return GetElementValue(() => Id); }
        }

        /// <summary>
        /// Description can be read and written. Both accessors identify the element by passing an
        /// expression that names this property, which is tagged with "description".
        /// </summary>
        [ElementName("description")]
        public string Description
        {
            get { return GetElementValue(() => Description); }
            set { SetElementValue(() => Description, value); }
        }

        [ElementName("vendor")]
        public string Vendor
        {
            get { return GetElementValue(() => Vendor); }
            set { SetElementValue(() => Vendor, value); }
        }

        [ElementName("model")]
        public string Model
        {
            get { return GetElementValue(() => Model); }
            set { SetElementValue(() => Model, value); }
        }

        /// <summary>
        /// ModelName, ProductCode, SerialNumber and Version are read-only. Model, Vendor and
        /// Description are the only descriptive strings here that have setters.
        /// </summary>
        [ElementName("modelname")]
        public string ModelName
        {
            get { return GetElementValue(() => ModelName); }
        }

        [ElementName("productcode")]
        public string ProductCode
        {
            get { return GetElementValue(() => ProductCode); }
        }

        [ElementName("serialnumber")]
        public string SerialNumber
        {
            get { return GetElementValue(() => SerialNumber); }
        }

        [ElementName("version")]
        public string Version
        {
            get { return GetElementValue(() => Version); }
        }

        /// <summary>
        /// The `new` modifier hides the inherited Authentication member and returns the concrete
        /// DeviceAuthentication complex element. The explicit IDevice implementation below returns
        /// the same object, typed as the interface.
        /// </summary>
        [ElementName("authentication")]        
        public new DeviceAuthentication Authentication
        {
            get { return GetComplexElement<DeviceAuthentication>(() => Authentication); }
        }
        
        /// <summary>
        /// This explicit interface member forwards to the public Authentication property, so
        /// callers using IDevice get the same complex element.
        /// </summary>
        IDeviceAuthentication IDevice.Authentication
        {
            get { return Authentication; }
        }

        /// <summary>
        /// The Ip complex element is also read by FirmwareUpgrade, which puts its IpAddress into
        /// the error messages it builds when monitoring is interrupted.
        /// </summary>
        [ElementName("ip")]
        public DeviceIp Ip
        {
            get { return GetComplexElement<DeviceIp>(() => Ip); }
        }

        /// <summary>
        /// This explicit IDevice member forwards to the concrete Ip property.
        /// </summary>
        IDeviceIp IDevice.Ip
        {
            get { return Ip; }
        }

        /// <summary>
        /// The video inputs are sorted by Id. OrderBy is deferred, so GetResources runs again and
        /// the list is sorted again each time the sequence is enumerated.
        /// </summary>
        public IEnumerable<IVideoInput> VideoInputs
        {
            get { return GetResources<VideoInput>().OrderBy(r => r.Id); }
        }

        /// <summary>
        /// Creates a child VideoInput through the shared resource factory path in the base class.
        /// It is returned as the interface type.
        /// </summary>
        public IVideoInput CreateVideoInput()
        {
            return CreateResource<VideoInput>();
        }

        /// <summary>
        /// Nested devices are sorted by Name, not by Id as the other child collections are.
        /// </summary>
        public IEnumerable<IDevice> Devices
        {
            get { return GetResources<Device>().OrderBy(r => r.Name); }
        }

        public IDevice CreateDevice()
        {
            return CreateResource<Device>();
        }

        /// <summary>
        /// The aux inputs are sorted by Id and re-queried on each enumeration.
        /// </summary>
        public IEnumerable<IAuxInput> AuxInputs
        {
            get { return GetResources<AuxInput>().OrderBy(r => r.Id); }
        }

        public IAuxInput CreateAuxInput()
        {
            return CreateResource<AuxInput>();
        }

        /// <summary>
        /// The aux outputs are sorted by Id and re-queried on each enumeration.
        /// </summary>
        public IEnumerable<IAuxOutput> AuxOutputs
        {
            get { return GetResources<AuxOutput>().OrderBy(r => r.Id); }
        }

        public IAuxOutput CreateAuxOutput()
        {
            return CreateResource<AuxOutput>();
        }

        /// <summary>
        /// This property enumerates PtzControllers and reports whether at least one exists. This
        /// class has no creator method for PTZ controllers.
        /// </summary>
        public bool HasPtzControllers
        {
            get { return PtzControllers.Any(); }
        }

        public IEnumerable<IPtzController> PtzControllers
        {
            get { return GetResources<PtzController>().OrderBy(r => r.Id); }
        }

        #endregion // Properties

        #region Status Properties

        /// <summary>
        /// The value is read from the boolean status named by this property's "connected" element,
        /// not from a stored field. FireOnStatusChanged uses it to decide whether to drop the
        /// cached options.
        /// </summary>
        [ElementName("connected")]
        public bool IsDeviceConnected
        {
            get { return GetBooleanStatusValue(() => IsDeviceConnected); }
        }

        /// <summary>
        /// The boolean status "licensed". Changes to its status entry cause the unavailable flag to
        /// be re-evaluated.
        /// </summary>
        [ElementName("licensed")]
        public bool IsLicensed
        {
            get { return GetBooleanStatusValue(() => IsLicensed); }
        }

        #endregion // Status Properties

        #region Status Events

        /// <summary>
        /// OnDeviceConnectedStatusChanged is also subscribed to for a short time by
        /// FirmwareUpgrade, which uses it to detect that the device rebooted after a completed
        /// upgrade.
        /// </summary>
        public event BooleanStatusEventHandler OnDeviceConnectedStatusChanged;
        public event EventHandler OnDeviceUnavailableStatusChanged;
        public event BooleanStatusEventHandler OnLicensedStatusChanged;

        /// <summary>
        /// Routes a status change to the matching typed event and then always calls the base
        /// handler, whatever status changed. A "connected" change that leaves the device connected
        /// clears the cached configuration options, so the next GetConfigurationOptions call asks
        /// the device again. A "licensed" change recomputes the unavailable flag before
        /// OnLicensedStatusChanged is raised. That way OnDeviceUnavailableStatusChanged, if the
        /// flag flips, fires first, and licensed handlers already see the new flag.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsDeviceConnected))
            {
                // The check reads the current status value after the change, so the cache is
                // cleared only when the device is now connected, not when it disconnects.
                if (IsDeviceConnected)
                {
                    lastDeviceConfigurationOptions = null;
                }

                if (OnDeviceConnectedStatusChanged != null)
                    OnDeviceConnectedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsLicensed))
            {
                // This runs before the licensed event so that both the flag and its own event are
                // up to date when licensed handlers run.
                EvaluateIsDeviceUnavailable();

                if (OnLicensedStatusChanged != null)
                    OnLicensedStatusChanged(this, e.ToBooleanStatusEventArgs());
            }

            base.FireOnStatusChanged(e);
        }

        /// <summary>
        /// Backing field for IsDeviceUnavailable. It is true until a defined licensed status is
        /// seen.
        /// </summary>
        bool isDeviceUnavailable;
        /// <summary>
        /// Null means there is nothing to reuse. It is set by GetConfigurationOptions and cleared
        /// on reconnect, on an answer of the wrong content type, or when a request was sent but got
        /// no answer.
        /// </summary>
        DeviceConfigurationsOptions lastDeviceConfigurationOptions;

        /// <summary>
        /// The private setter raises OnDeviceUnavailableStatusChanged only on a real transition.
        /// Setting true while the flag is already true raises nothing, so repeated evaluations do
        /// not spam subscribers.
        /// </summary>
        public bool IsDeviceUnavailable
        {
            get { return isDeviceUnavailable; }
            private set
            {
                if (isDeviceUnavailable != value)
                {
                    isDeviceUnavailable = value;

                    if (OnDeviceUnavailableStatusChanged != null) OnDeviceUnavailableStatusChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Set the IsDeviceUnavailable flag based on the current Status of IsLicensed
        /// </summary>
        private void EvaluateIsDeviceUnavailable()
        {
            // Only the presence and Type of the licensed status are checked, never its boolean
            // value. A missing status or one of type Undefined means unavailable. Any other type,
            // including one that reports not licensed, means available.
            var isLicensedStatus = GetStatus(() => IsLicensed);

            if (isLicensedStatus != null)
            {
                if (isLicensedStatus.Type == StatusType.Undefined)
                {
                    IsDeviceUnavailable = true;
                }
                else
                {
                    IsDeviceUnavailable = false;
                }
            }
            else
            {
                IsDeviceUnavailable = true;
            }
        }

        #endregion // Status Events

        /// <summary>
        /// Shared by all instances. Here it logs only the MaxVideoStreamsSupported and
        /// MaxAnalyticsStreamsSupported parse failures in GetConfigurationOptions.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(Device));

        #region Related Resources Methods

        /// <summary>
        /// Delegates to the client, passing this device so the client can look up the recorder
        /// nodes linked to it.
        /// </summary>
        public IEnumerable<IRecorderNode> FindRelatedRecorders()
        {
            return client.FindDeviceRecorders(this);
        }

        #endregion // Related Resources Methods

        #region Device Configuration

        /// <summary>
        /// Returns the cached options unless the caller forces a request or nothing is cached. In
        /// that case a ConfigurationOptions packet for this device's Uid is sent, and the XML
        /// answer is parsed into video input, PTZ and capability options. The new result replaces
        /// the cache, or clears it when the answer has the wrong content type.
        /// </summary>
        public Task<DeviceConfigurationOptionsResult> GetConfigurationOptions(bool forceRequestToDevice = false)
        {
            if (forceRequestToDevice || lastDeviceConfigurationOptions == null)
            {
                // The first lambda builds the request packet. The second maps the answer, and
                // within this method it is the only place that updates
                // lastDeviceConfigurationOptions.
                return PacketsManager.SendPacket(
                    client,
                    () => { return new ConfigurationOptions(Uid); },
                    (result) =>
                    {
                        // A non-null PacketAnswer means the device answered. The else branch
                        // handles the case where no answer came back.
                        if (result.PacketAnswer != null)
                        {
                            // Only content of type DevicePTZControllerChannel is parsed. An answer
                            // of any other content type leaves the result with null options and
                            // clears the cache.
                            if ((DeviceOptionsContentType)result.PacketAnswer.ContentType == DeviceOptionsContentType.DevicePTZControllerChannel)
                            {
                                var videoInputConfigurationsOptions = new List<VideoInputConfigurationOptions>();

                                var doc = new XmlDocument();
                                // XmlDocument.LoadXml throws XmlException on malformed content,
                                // and nothing in this callback catches it.
                                doc.LoadXml(result.PacketAnswer.Content);

                                // Every videoinput under the device element becomes one
                                // VideoInputConfigurationOptions, in document order.
                                var inputs = doc.SelectNodes("/DeviceConfigurationOptions/device/videoinput");

                                for (int i = 0; i < inputs.Count; i++)
                                {
                                    // The `as` cast skips non-element nodes such as comments or
                                    // text, so they add no entry.
                                    var videoInput = inputs[i] as XmlElement;

                                    if (videoInput != null)
                                    {
                                        var videoStreamConfigurationOptions = new List<VideoStreamConfigurationOptions>();
                                        var analyticsStreamOnEdgeConfigurationOptions = new List<AnalyticsStreamOnEdgeConfigurationOptions>();

                                        // Each child element is handled by name: "videostream"
                                        // builds encoding and protocol options, "analyticsstream"
                                        // builds analytics options, and any other child, such as
                                        // the MaxVideoStreamsSupported element, is ignored in this
                                        // loop.
                                        for (int j = 0; j < videoInput.ChildNodes.Count; j++)
                                        {
                                            var streamNode = videoInput.ChildNodes[j] as XmlElement;

                                            if (streamNode != null)
                                            {
                                                if (streamNode.Name == "videostream")
                                                {
                                                    var encodingConfigurationOptions = new List<EncodingConfigurationOptions>();

                                                    #region H264 Encoding Options

                                                    // The XPath picks the first Options descendant whose
                                                    // Encoding child equals 'H264'. Any later H264
                                                    // Options blocks in the same stream are not read,
                                                    // unlike the JPEG handling further down.
                                                    XmlNode h264Node = streamNode.SelectSingleNode("descendant::Options[Encoding='H264']");

                                                    if (h264Node != null)
                                                    {
                                                        var availableResolutions = new List<VideoResolution>();

                                                        // The XmlNode indexer returns the first child
                                                        // element with that name, or null when there is
                                                        // none.
                                                        var resolutionsAvailableNode = h264Node["ResolutionsAvailable"];

                                                        if (resolutionsAvailableNode != null && !string.IsNullOrEmpty(resolutionsAvailableNode.InnerText))
                                                        {
                                                            // Resolutions are space-separated WIDTHxHEIGHT
                                                            // tokens. For example, "1920x1080 1280x720" gives
                                                            // two entries. A side that fails uint.TryParse
                                                            // becomes 0, so "1920xabc" gives 1920 by 0, and that
                                                            // entry is still kept.
                                                            var resolutions = resolutionsAvailableNode.InnerText.Split(' ');

                                                            foreach (var r in resolutions)
                                                            {
                                                                var xy = r.Split('x');
                                                                uint x = 0;
                                                                uint.TryParse(xy[0], out x);
                                                                uint y = 0;
                                                                uint.TryParse(xy[1], out y);

                                                                var resolution = new VideoResolution(x, y);

                                                                availableResolutions.Add(resolution);
                                                            }
                                                        }

                                                        // One frame-rate range is shared by every
                                                        // resolution. For example, Min 1 and Max 30 map both
                                                        // 1920x1080 and 1280x720 to 1..30. Without a
                                                        // FrameRatesRange node the dictionary stays empty.
                                                        var availableFrameRates = new Dictionary<VideoResolution, Range<uint>>();

                                                        var frameRatesRangeNode = h264Node["FrameRatesRange"];

                                                        if (frameRatesRangeNode != null)
                                                        {
                                                            // A missing or unparsable Min or Max leaves that end
                                                            // at 0. For example, only Max 25 gives the range
                                                            // 0..25.
                                                            uint frameRateMin = 0;
                                                            uint frameRateMax = 0;

                                                            var frameRateMinNode = frameRatesRangeNode["Min"];
                                                            if (frameRateMinNode != null)
                                                            {
                                                                uint.TryParse(frameRateMinNode.InnerText, out frameRateMin);
                                                            }

                                                            var frameRateMaxNode = frameRatesRangeNode["Max"];
                                                            if (frameRateMaxNode != null)
                                                            {
                                                                uint.TryParse(frameRateMaxNode.InnerText, out frameRateMax);
                                                            }

                                                            var frameRateRange = new Range<uint>(frameRateMin, frameRateMax);

                                                            foreach (var availableResolution in availableResolutions)
                                                            {
                                                                availableFrameRates.Add(availableResolution, frameRateRange);
                                                            }
                                                        }

                                                        // Quality stays null when the QualityRange node is
                                                        // absent. When the node is present with no usable
                                                        // Min or Max, the range is 0..0 instead.
                                                        var qualityRangeNode = h264Node["QualityRange"];
                                                        Range<uint> qualityRange = null;

                                                        if (qualityRangeNode != null)
                                                        {
                                                            uint qualityMin = 0;
                                                            uint qualityMax = 0;

                                                            var qualityMinNode = qualityRangeNode["Min"];
                                                            if (qualityMinNode != null)
                                                            {
                                                                uint.TryParse(qualityMinNode.InnerText, out qualityMin);
                                                            }

                                                            var qualityMaxNode = qualityRangeNode["Max"];
                                                            if (qualityMaxNode != null)
                                                            {
                                                                uint.TryParse(qualityMaxNode.InnerText, out qualityMax);
                                                            }

                                                            qualityRange = new Range<uint>(qualityMin, qualityMax);
                                                        }

                                                        // bool.TryParse accepts "true" or "false" in any
                                                        // letter case and sets the output to false on
                                                        // failure. A value such as "1" therefore counts as
                                                        // unsupported.
                                                        var constantBitRateSupported = false;

                                                        var constantBitRateSupportedNode = h264Node["ConstantBitRateSupported"];
                                                        if (constantBitRateSupportedNode != null)
                                                        {
                                                            bool.TryParse(constantBitRateSupportedNode.InnerText, out constantBitRateSupported);
                                                        }

                                                        var bitratesAvailable = new List<int>();

                                                        var bitratesAvailableNode = h264Node["BitratesAvailable"];
                                                        if (bitratesAvailableNode != null)
                                                        {
                                                            // Tokens that fail int.TryParse are dropped, unlike
                                                            // resolution tokens, which are kept as 0. For
                                                            // example, "512 abc 1024" gives [512, 1024].
                                                            var bitrates = bitratesAvailableNode.InnerText.Split(' ');

                                                            foreach (var bitrate in bitrates)
                                                            {
                                                                int bt;

                                                                if (int.TryParse(bitrate, out bt))
                                                                {
                                                                    bitratesAvailable.Add(bt);
                                                                }
                                                            }
                                                        }

                                                        var maxBitratesAvailable = new List<int>();

                                                        // Parsed the same way as BitratesAvailable:
                                                        // unparsable tokens are skipped, and an absent node
                                                        // gives an empty list.
                                                        var maxBitratesAvailableNode = h264Node["MaxBitratesAvailable"];
                                                        if (maxBitratesAvailableNode != null)
                                                        {
                                                            var bitrates = maxBitratesAvailableNode.InnerText.Split(' ');

                                                            foreach (var bitrate in bitrates)
                                                            {
                                                                int bt;

                                                                if (int.TryParse(bitrate, out bt))
                                                                {
                                                                    maxBitratesAvailable.Add(bt);
                                                                }
                                                            }
                                                        }

                                                        // H264 uses the MPEG-style options type, which adds
                                                        // constant bit rate support and the two bitrate
                                                        // lists to the common encoding fields.
                                                        var h264EncodingConfigurationOptions =
                                                            new BaseMPEGEncodingConfigurationOptions(
                                                                "H264",
                                                                availableResolutions,
                                                                availableFrameRates,
                                                                qualityRange,
                                                                constantBitRateSupported,
                                                                bitratesAvailable,
                                                                maxBitratesAvailable);

                                                        encodingConfigurationOptions.Add(h264EncodingConfigurationOptions);
                                                    }

                                                    #endregion // H264 Encoding Options

                                                    #region H265 Encoding Options

                                                    // The H265 block applies exactly the same rules as
                                                    // the H264 block: the first matching Options node
                                                    // only, a shared frame-rate range, a quality range
                                                    // that may be null, and bitrate tokens that are
                                                    // filtered out when they fail to parse.
                                                    XmlNode h265Node = streamNode.SelectSingleNode("descendant::Options[Encoding='H265']");

                                                    if (h265Node != null)
                                                    {
                                                        var availableResolutions = new List<VideoResolution>();

                                                        var resolutionsAvailableNode = h265Node["ResolutionsAvailable"];

                                                        if (resolutionsAvailableNode != null && !string.IsNullOrEmpty(resolutionsAvailableNode.InnerText))
                                                        {
                                                            var resolutions = resolutionsAvailableNode.InnerText.Split(' ');

                                                            foreach (var r in resolutions)
                                                            {
                                                                var xy = r.Split('x');
                                                                uint x = 0;
                                                                uint.TryParse(xy[0], out x);
                                                                uint y = 0;
                                                                uint.TryParse(xy[1], out y);

                                                                var resolution = new VideoResolution(x, y);

                                                                availableResolutions.Add(resolution);
                                                            }
                                                        }

                                                        var availableFrameRates = new Dictionary<VideoResolution, Range<uint>>();

                                                        var frameRatesRangeNode = h265Node["FrameRatesRange"];

                                                        if (frameRatesRangeNode != null)
                                                        {
                                                            uint frameRateMin = 0;
                                                            uint frameRateMax = 0;

                                                            var frameRateMinNode = frameRatesRangeNode["Min"];
                                                            if (frameRateMinNode != null)
                                                            {
                                                                uint.TryParse(frameRateMinNode.InnerText, out frameRateMin);
                                                            }

                                                            var frameRateMaxNode = frameRatesRangeNode["Max"];
                                                            if (frameRateMaxNode != null)
                                                            {
                                                                uint.TryParse(frameRateMaxNode.InnerText, out frameRateMax);
                                                            }

                                                            var frameRateRange = new Range<uint>(frameRateMin, frameRateMax);

                                                            foreach (var availableResolution in availableResolutions)
                                                            {
                                                                availableFrameRates.Add(availableResolution, frameRateRange);
                                                            }
                                                        }

                                                        var qualityRangeNode = h265Node["QualityRange"];
                                                        Range<uint> qualityRange = null;

                                                        if (qualityRangeNode != null)
                                                        {
                                                            uint qualityMin = 0;
                                                            uint qualityMax = 0;

                                                            var qualityMinNode = qualityRangeNode["Min"];
                                                            if (qualityMinNode != null)
                                                            {
                                                                uint.TryParse(qualityMinNode.InnerText, out qualityMin);
                                                            }

                                                            var qualityMaxNode = qualityRangeNode["Max"];
                                                            if (qualityMaxNode != null)
                                                            {
                                                                uint.TryParse(qualityMaxNode.InnerText, out qualityMax);
                                                            }

                                                            qualityRange = new Range<uint>(qualityMin, qualityMax);
                                                        }

                                                        var constantBitRateSupported = false;

                                                        var constantBitRateSupportedNode = h265Node["ConstantBitRateSupported"];
                                                        if (constantBitRateSupportedNode != null)
                                                        {
                                                            bool.TryParse(constantBitRateSupportedNode.InnerText, out constantBitRateSupported);
                                                        }

                                                        var bitratesAvailable = new List<int>();

                                                        var bitratesAvailableNode = h265Node["BitratesAvailable"];
                                                        if (bitratesAvailableNode != null)
                                                        {
                                                            var bitrates = bitratesAvailableNode.InnerText.Split(' ');

                                                            foreach (var bitrate in bitrates)
                                                            {
                                                                int bt;

                                                                if (int.TryParse(bitrate, out bt))
                                                                {
                                                                    bitratesAvailable.Add(bt);
                                                                }
                                                            }
                                                        }

                                                        var maxBitratesAvailable = new List<int>();

                                                        var maxBitratesAvailableNode = h265Node["MaxBitratesAvailable"];
                                                        if (maxBitratesAvailableNode != null)
                                                        {
                                                            var bitrates = maxBitratesAvailableNode.InnerText.Split(' ');

                                                            foreach (var bitrate in bitrates)
                                                            {
                                                                int bt;

                                                                if (int.TryParse(bitrate, out bt))
                                                                {
                                                                    maxBitratesAvailable.Add(bt);
                                                                }
                                                            }
                                                        }

                                                        var h265EncodingConfigurationOptions =
                                                            new BaseMPEGEncodingConfigurationOptions(
                                                                "H265",
                                                                availableResolutions,
                                                                availableFrameRates,
                                                                qualityRange,
                                                                constantBitRateSupported,
                                                                bitratesAvailable,
                                                                maxBitratesAvailable);

                                                        encodingConfigurationOptions.Add(h265EncodingConfigurationOptions);
                                                    }

                                                    #endregion // H265 Encoding Options

                                                    #region JPEG Encoding Options

                                                    // Unlike H264 and H265, every Options node with
                                                    // Encoding 'JPEG' is read, and their values are
                                                    // merged into one JPEG entry.
                                                    XmlNodeList jpegNodes = streamNode.SelectNodes("descendant::Options[Encoding='JPEG']");

                                                    // These accumulators live outside the loop, and a
                                                    // JPEG entry is added for every video stream even
                                                    // when no JPEG node exists. In that case it has
                                                    // empty lists and a null quality range.
                                                    var availableJpegResolutions = new List<VideoResolution>();
                                                    var availableJpegFrameRates = new Dictionary<VideoResolution, Range<uint>>();
                                                    Range<uint> jpegQualityRange = null;

                                                    for (int k = 0; k < jpegNodes.Count; k++)
                                                    {
                                                        var jpegNode = jpegNodes[k];

                                                        if (jpegNode != null)
                                                        {
                                                            var resolutionsAvailableNode = jpegNode["ResolutionsAvailable"];

                                                            // Resolutions from each JPEG node are appended to
                                                            // one list, so the same resolution listed by two
                                                            // nodes appears twice.
                                                            if (resolutionsAvailableNode != null && !string.IsNullOrEmpty(resolutionsAvailableNode.InnerText))
                                                            {
                                                                var resolutions = resolutionsAvailableNode.InnerText.Split(' ');

                                                                foreach (var r in resolutions)
                                                                {
                                                                    var xy = r.Split('x');
                                                                    uint x = 0;
                                                                    uint.TryParse(xy[0], out x);
                                                                    uint y = 0;
                                                                    uint.TryParse(xy[1], out y);

                                                                    var resolution = new VideoResolution(x, y);

                                                                    availableJpegResolutions.Add(resolution);
                                                                }
                                                            }

                                                            var frameRatesRangeNode = jpegNode["FrameRatesRange"];

                                                            if (frameRatesRangeNode != null)
                                                            {
                                                                uint frameRateMin = 0;
                                                                uint frameRateMax = 0;

                                                                var frameRateMinNode = frameRatesRangeNode["Min"];
                                                                if (frameRateMinNode != null)
                                                                {
                                                                    uint.TryParse(frameRateMinNode.InnerText, out frameRateMin);
                                                                }

                                                                var frameRateMaxNode = frameRatesRangeNode["Max"];
                                                                if (frameRateMaxNode != null)
                                                                {
                                                                    uint.TryParse(frameRateMaxNode.InnerText, out frameRateMax);
                                                                }

                                                                // A node's frame-rate range is applied to every
                                                                // resolution gathered so far that has no range yet,
                                                                // so the first range to reach a resolution wins. For
                                                                // example, node 1 lists 640x480 without
                                                                // FrameRatesRange and node 2 lists 320x240 with
                                                                // 1..15; both end up mapped to 1..15.
                                                                var frameRateRange = new Range<uint>(frameRateMin, frameRateMax);

                                                                foreach (var availableResolution in availableJpegResolutions)
                                                                {
                                                                    // The ContainsKey guard keeps a duplicate resolution
                                                                    // from overwriting the earlier range and lets
                                                                    // repeated resolutions share one key.
                                                                    if (!availableJpegFrameRates.ContainsKey(availableResolution))
                                                                        availableJpegFrameRates.Add(availableResolution, frameRateRange);
                                                                }
                                                            }

                                                            var qualityRangeNode = jpegNode["QualityRange"];

                                                            if (qualityRangeNode != null)
                                                            {
                                                                uint qualityMin = 0;
                                                                uint qualityMax = 0;

                                                                var qualityMinNode = qualityRangeNode["Min"];
                                                                if (qualityMinNode != null)
                                                                {
                                                                    uint.TryParse(qualityMinNode.InnerText, out qualityMin);
                                                                }

                                                                var qualityMaxNode = qualityRangeNode["Max"];
                                                                if (qualityMaxNode != null)
                                                                {
                                                                    uint.TryParse(qualityMaxNode.InnerText, out qualityMax);
                                                                }

                                                                // Unlike frame rates, the quality range is
                                                                // overwritten, so the last JPEG node with a
                                                                // QualityRange sets the final value.
                                                                jpegQualityRange = new Range<uint>(qualityMin, qualityMax);
                                                            }
                                                        }
                                                    }

                                                    var jpegEncodingConfigurationOptions =
                                                        new EncodingConfigurationOptions(
                                                            "JPEG",
                                                            availableJpegResolutions,
                                                            availableJpegFrameRates,
                                                            jpegQualityRange);

                                                    encodingConfigurationOptions.Add(jpegEncodingConfigurationOptions);

                                                    #endregion // JPEG Encoding Options

                                                    var protocolConfigurationOptions = new List<ProtocolConfigurationOptions>();

                                                    // Only the first ProtocolsAvailable found under any
                                                    // Options of this stream is read. Each
                                                    // space-separated token becomes one protocol option
                                                    // as-is.
                                                    var protocolsAvailableNode = streamNode.SelectSingleNode("descendant::Options/ProtocolsAvailable");

                                                    if (protocolsAvailableNode != null)
                                                    {
                                                        protocolsAvailableNode.InnerText.Split(' ')
                                                            .ForEach(p =>
                                                            {
                                                                protocolConfigurationOptions.Add(new ProtocolConfigurationOptions(p));
                                                            });
                                                    }

                                                    // Adding video stream configuration options
                                                    videoStreamConfigurationOptions.Add(
                                                        new VideoStreamConfigurationOptions(
                                                            streamNode.Attributes["id"].Value,
                                                            encodingConfigurationOptions,
                                                            protocolConfigurationOptions));
                                                }
                                                else if (streamNode.Name == "analyticsstream")
                                                {
                                                    // Adding analytics stream on edge configuration options
                                                    analyticsStreamOnEdgeConfigurationOptions.Add(
                                                        new AnalyticsStreamOnEdgeConfigurationOptions(
                                                            streamNode.Attributes["id"].Value,
                                                            streamNode.ChildNodes.Cast<XmlNode>().Select(it => it.Name).ToList()));
                                                }
                                            }
                                        }

                                        uint maxVideoStreamSupported = 0;
                                        // With the ?. operator, a missing element passes null to
                                        // uint.TryParse, which returns false. So both a missing
                                        // value and an unparsable value are logged and leave 0.
                                        if (!uint.TryParse(videoInput["MaxVideoStreamsSupported"]?.InnerText, out maxVideoStreamSupported))
                                        {
                                            log.Error("Unable to parse MaxVideoStreamsSupported as uint.");
                                        }

                                        uint maxAnalyticsStreamSupported = 0;
                                        // A missing MaxAnalyticsStreamsSupported is silent and
                                        // leaves 0. Only a present but unparsable value is logged,
                                        // which differs from the handling of
                                        // MaxVideoStreamsSupported.
                                        XmlElement maxAnalyticsStreamsSupportedNode = videoInput["MaxAnalyticsStreamsSupported"];
                                        if (maxAnalyticsStreamsSupportedNode != null && !uint.TryParse(maxAnalyticsStreamsSupportedNode.InnerText, out maxAnalyticsStreamSupported))
                                        {
                                            log.Error("Unable to parse MaxAnalyticsStreamsSupported as uint.");
                                        }

                                        // Adding video input configuration options
                                        videoInputConfigurationsOptions.Add(
                                            new VideoInputConfigurationOptions(
                                                maxVideoStreamSupported,
                                                maxAnalyticsStreamSupported,
                                                videoStreamConfigurationOptions,
                                                analyticsStreamOnEdgeConfigurationOptions));
                                    }
                                }

                                // PTZ Properties
                                var ptzNode = doc.SelectSingleNode("/DeviceConfigurationOptions/device/ptz");

                                // The PTZ options stay null when the device element has no ptz
                                // child. Within a ptz node, each capability below can also stay
                                // null on its own.
                                PtzConfigurationOptions ptzConfigurationOptions = null;
                                if (ptzNode != null)
                                {
                                    #region PTZ Pan/Tilt Properties
                                    var panTiltControlNode = ptzNode.SelectSingleNode("PanTilt");
                                    // Pan/tilt options are built only when both PanTilt and its
                                    // SpeedRange child exist. A PanTilt node without SpeedRange
                                    // leaves panTiltOptions null.
                                    var panTiltSpeedNode = panTiltControlNode?.SelectSingleNode("SpeedRange");

                                    PanTiltOptions panTiltOptions = null;

                                    if (panTiltControlNode != null && panTiltSpeedNode != null)
                                    {
                                        var supported = false;
                                        // The ?? "false" fallback makes a missing flag parse as
                                        // false. For example, Supported "true" without a
                                        // Continuous element gives supported true and continuous
                                        // false.
                                        bool.TryParse(panTiltControlNode["Supported"]?.InnerText ?? "false", out supported);
                                        var continuous = false;
                                        bool.TryParse(panTiltControlNode["Continuous"]?.InnerText ?? "false", out continuous);
                                        var minSpeed = 0;
                                        // Speeds are signed ints, unlike the unsigned stream
                                        // ranges. A missing Min and Max gives the range 0..0.
                                        int.TryParse(panTiltSpeedNode["Min"]?.InnerText ?? "0", out minSpeed);
                                        var maxSpeed = 0;
                                        int.TryParse(panTiltSpeedNode["Max"]?.InnerText ?? "0", out maxSpeed);

                                        panTiltOptions = new PanTiltOptions(supported, continuous, new Range<int>(minSpeed, maxSpeed));
                                    }
                                    #endregion

                                    #region PTZ Zoom Properties
                                    var zoomControlNode = ptzNode.SelectSingleNode("Zoom");
                                    // Zoom follows the same rule as pan/tilt: it needs both the
                                    // Zoom node and its SpeedRange, and missing flags or speeds
                                    // default to false or 0.
                                    var zoomSpeedNode = zoomControlNode?.SelectSingleNode("SpeedRange");

                                    ZoomOptions zoomOptions = null;
                                    if (zoomControlNode != null && zoomSpeedNode != null)
                                    {
                                        var supported = false;
                                        bool.TryParse(zoomControlNode["Supported"]?.InnerText ?? "false", out supported);
                                        var continuous = false;
                                        bool.TryParse(zoomControlNode["Continuous"]?.InnerText ?? "false", out continuous);
                                        var minSpeed = 0;
                                        int.TryParse(zoomSpeedNode["Min"]?.InnerText ?? "0", out minSpeed);
                                        var maxSpeed = 0;
                                        int.TryParse(zoomSpeedNode["Max"]?.InnerText ?? "0", out maxSpeed);

                                        zoomOptions = new ZoomOptions(supported, continuous, new Range<int>(minSpeed, maxSpeed));
                                    }
                                    #endregion

                                    #region PTZ Focus Properties
                                    // Focus needs only its own node. Auto and Manual each default
                                    // to false when missing or not a boolean.
                                    var focusControlNode = ptzNode.SelectSingleNode("Focus");

                                    FocusOptions focusOptions = null;
                                    if (focusControlNode != null)
                                    {
                                        var auto = false;
                                        bool.TryParse(focusControlNode["Auto"]?.InnerText ?? "false", out auto);
                                        var manual = false;
                                        bool.TryParse(focusControlNode["Manual"]?.InnerText ?? "false", out manual);

                                        focusOptions = new FocusOptions(auto, manual);
                                    }
                                    #endregion

                                    #region PTZ Iris Properties
                                    // Iris is parsed like Focus: the node alone is enough, and
                                    // Auto and Manual default to false.
                                    var irisControlNode = ptzNode.SelectSingleNode("Iris");

                                    IrisOptions irisOptions = null;
                                    if (irisControlNode != null)
                                    {
                                        var auto = false;
                                        bool.TryParse(irisControlNode["Auto"]?.InnerText ?? "false", out auto);
                                        var manual = false;
                                        bool.TryParse(irisControlNode["Manual"]?.InnerText ?? "false", out manual);

                                        irisOptions = new IrisOptions(auto, manual);
                                    }
                                    #endregion

                                    #region PTZ Home Properties
                                    // Home reports whether a home position is supported and
                                    // whether it is fixed, both defaulting to false.
                                    var homeControlNode = ptzNode.SelectSingleNode("Home");

                                    HomeOptions homeOptions = null;
                                    if (homeControlNode != null)
                                    {
                                        var supported = false;
                                        bool.TryParse(homeControlNode["Supported"]?.InnerText ?? "false", out supported);
                                        var fixedHomePosition = false;
                                        bool.TryParse(homeControlNode["FixedHomePosition"]?.InnerText ?? "false", out fixedHomePosition);

                                        homeOptions = new HomeOptions(supported, fixedHomePosition);
                                    }
                                    #endregion

                                    #region PTZ Presets Properties
                                    var presetsControlNode = ptzNode.SelectSingleNode("Presets");

                                    PresetsOptions presetsOptions = null;
                                    if (presetsControlNode != null)
                                    {
                                        ushort maxPresetPresetPositions = 0;
                                        // A missing count, or one outside the ushort range, leaves
                                        // 0. For example, "70000" fails ushort.TryParse and gives
                                        // 0 presets.
                                        ushort.TryParse((presetsControlNode != null ? presetsControlNode["MaximumNumberOfPresets"]?.InnerText : null) ?? "0", out maxPresetPresetPositions);

                                        presetsOptions = new PresetsOptions(maxPresetPresetPositions);
                                    }
                                    #endregion

                                    #region PTZ Tours Properties
                                    var toursControlNode = ptzNode.SelectSingleNode("Tours");

                                    ToursOptions toursOptions = null;
                                    if (toursControlNode != null)
                                    {
                                        // The operations are space-separated tokens. Each one is
                                        // passed to the string TryParse extension, and the
                                        // accepted values are OR-ed into the flags starting from
                                        // None, so two accepted tokens give the union of their
                                        // flags and rejected tokens are skipped.
                                        var presetTourOperationNode = toursControlNode.SelectSingleNode("PTZPresetTourOperation")?.InnerText?.Split(' ');
                                        var tourOperations = PTZPresetTourOperation.None;

                                        if (presetTourOperationNode != null && presetTourOperationNode.Length > 0)
                                        {
                                            presetTourOperationNode
                                                .ForEach(tso =>
                                                {
                                                     PTZPresetTourOperation presetTourOperation;

                                                     if (tso.TryParse(true, out presetTourOperation))
                                                     {
                                                         tourOperations |= presetTourOperation;
                                                     }
                                                });
                                        }

                                        // The preset tour counts are also ushort and fall back to
                                        // 0. The presets-per-tour count is read from the element
                                        // named MaximumPresetsInTour.
                                        ushort maximumNumberOfPresetTours = 0;
                                        ushort.TryParse(toursControlNode["MaximumNumberOfPresetTours"]?.InnerText ?? "0", out maximumNumberOfPresetTours);

                                        ushort maximumNumberOfPresetsInTour = 0;
                                        ushort.TryParse(toursControlNode["MaximumPresetsInTour"]?.InnerText ?? "0", out maximumNumberOfPresetsInTour);

                                        toursOptions = new ToursOptions(maximumNumberOfPresetTours, maximumNumberOfPresetsInTour, tourOperations);
                                    }
                                    #endregion

                                    // Any of the seven PTZ sub-options passed here may be null
                                    // when its node or a required child was missing.
                                    ptzConfigurationOptions = new PtzConfigurationOptions(panTiltOptions, zoomOptions, focusOptions, irisOptions, homeOptions, presetsOptions, toursOptions);
                                }

                                var rebootNode = doc.SelectSingleNode("/DeviceConfigurationOptions/device/Capabilities/Reboot");
                                // Each capability defaults to false. It becomes true only when its
                                // element under Capabilities parses as a boolean true, such as
                                // "True"; "yes" or "1" stay false.
                                bool canReboot = false;
                                if (rebootNode != null)
                                {
                                    bool.TryParse(rebootNode.InnerText, out canReboot);
                                }

                                var hardFactoryDefaultNode = doc.SelectSingleNode("/DeviceConfigurationOptions/device/Capabilities/HardFactoryDefault");
                                bool canHardFactoryDefault = false;
                                if (hardFactoryDefaultNode != null)
                                {
                                    bool.TryParse(hardFactoryDefaultNode.InnerText, out canHardFactoryDefault);
                                }

                                var softFactoryDefaultNode = doc.SelectSingleNode("/DeviceConfigurationOptions/device/Capabilities/SoftFactoryDefault");
                                bool canSoftFactoryDefault = false;
                                if (softFactoryDefaultNode != null)
                                {
                                    bool.TryParse(softFactoryDefaultNode.InnerText, out canSoftFactoryDefault);
                                }

                                var firmwareUpgradeNode = doc.SelectSingleNode("/DeviceConfigurationOptions/device/Capabilities/FirmwareUpgrade");
                                bool canFirmwareUpgrade = false;
                                if (firmwareUpgradeNode != null)
                                {
                                    bool.TryParse(firmwareUpgradeNode.InnerText, out canFirmwareUpgrade);
                                }

                                var systemBackupNode = doc.SelectSingleNode("/DeviceConfigurationOptions/device/Capabilities/SystemBackup");
                                bool canSystemBackup = false;
                                if (systemBackupNode != null)
                                {
                                    bool.TryParse(systemBackupNode.InnerText, out canSystemBackup);
                                }

                                // Creating device options from received packet data
                                lastDeviceConfigurationOptions = new DeviceConfigurationsOptions(
                                    canReboot,
                                    canHardFactoryDefault,
                                    canSoftFactoryDefault,
                                    canFirmwareUpgrade,
                                    canSystemBackup,
                                    videoInputConfigurationsOptions,
                                    ptzConfigurationOptions);                                    
                            }
                            else
                            {
                                // An answer with a different content type leaves nothing cached,
                                // so the next call sends a request again.
                                lastDeviceConfigurationOptions = null;
                            }

                            // Both the parsed and the cleared branch end here. The answer's
                            // details are cast to the SDK enum, and the options may be null.
                            return DeviceConfigurationOptionsResult.FromAnswer((DeviceResultDetails)result.PacketAnswer.Details, lastDeviceConfigurationOptions);
                        }
                        else
                        {
                            if (result.CommandSent)
                            {
                                // The cache is dropped only when the request really went out
                                // without an answer. If sending itself failed, the previous
                                // options are kept.
                                lastDeviceConfigurationOptions = null;
                            }

                            return DeviceConfigurationOptionsResult.NoAnswer(result.CommandSent);
                        }
                    });
            }
            else
            {
                // When the cached options are reused, no packet is sent. The task wraps them with
                // DeviceResultDetails.None and runs on the default task scheduler.
                return Task.Factory.StartNew(() => DeviceConfigurationOptionsResult.FromAnswer(DeviceResultDetails.None, lastDeviceConfigurationOptions));
            }
        }

        #endregion // Device Configuration

        #region Reboot, Factory Default, Firmware Upgrade

        /// <summary>
        /// Sends a Reboot packet for this device's Uid. The answer's result and details become a
        /// DeviceCommandResult, or NoAnswer records whether the command was sent.
        /// </summary>
        public Task<DeviceCommandResult> Reboot()
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new Reboot(Uid); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                        return DeviceCommandResult.FromAnswer(result.PacketAnswer.Result, (DeviceResultDetails)result.PacketAnswer.Details);
                    else
                        return DeviceCommandResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// The SDK enum is cast to the protocol enum by numeric value, so both enums must keep
        /// matching member values.
        /// </summary>
        public Task<DeviceCommandResult> FactoryDefault(DeviceFactoryDefaultsType factoryType)
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new FactoryDefaults(Uid, (Spark.Protocol.Interop.Packets.Device.DeviceFactoryDefaultsType)factoryType); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                        return DeviceCommandResult.FromAnswer(result.PacketAnswer.Result, (DeviceResultDetails)result.PacketAnswer.Details);
                    else
                        return DeviceCommandResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// Starts an upgrade of this device from the named file. If the device reports the file as
        /// Sent, the answer callback blocks, polling FirmwareUpgradeStatus about once a second and
        /// raising OnFirmwareUpgradeProgress. It stops on Complete, Error, a lasting Unknown, a
        /// silence of 60 seconds, an exception or a missing client. After Complete it waits up to
        /// 60 more seconds for the device to report a disconnect, which it treats as the reboot and
        /// which raises OnFirmwareUpgradeCompleted.
        /// </summary>
        public Task<DeviceFirmwareUpgradeStatusCommandResult> FirmwareUpgrade(string filename)
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new FirmwareUpgrade(new List<Guid> { Uid }, filename, ClientUid, new List<Guid>() { ModuleUid }); },
                (result) =>
                {
                    // The answer is keyed by device Uid. An answer that does not include this
                    // device is handled like no answer, through NoAnswer with CommandSent.
                    if (result.PacketAnswer != null && result.PacketAnswer.Result.ContainsKey(Uid))
                    {
                        var deviceAnswer = result.PacketAnswer.Result[Uid];
                        var fwUpgradeResult = deviceAnswer.Result;
                        var details = deviceAnswer.Details;
                        if (fwUpgradeResult == DeviceFirmwareUpgradeResult.Sent)
                        {
                            // These locals hold the monitoring state. The start time limits how
                            // long Unknown is tolerated, and lastStatusAnswerTime limits how long
                            // the device may stay silent.
                            var firmwareUpgradeInProgress = true;
                            var firmwareUpgradeStartTime = DateTime.UtcNow;
                            var lastStatusAnswerTime = DateTime.UtcNow;
                            var fwUpgradeStatus = new Spark.Protocol.Interop.Packets.Device.FirmwareUpgradeStatus(Uid);
                            var stopwatch = new Stopwatch();
                            // This event is signalled by the reboot handler, and the code after
                            // the loop waits on it for at most FW_UPGRADE_UNKNOWN_STATUS_INTERVAL.
                            ManualResetEvent fwUpgradeDeviceRebootedEvent = new ManualResetEvent(false);

                            string fwMessage = String.Empty;
                            int fwProgress = 0;
                            FirmwareUpgradeStatus fwStatus = FirmwareUpgradeStatus.Unknown;

                            // A connected status whose new value is false is taken as the device
                            // going down to reboot after a successful upgrade. The handler raises
                            // the completed event and releases the wait.
                            BooleanStatusEventHandler onDeviceRebootedAfterFirmwareUpgradeSuccess = (object s, BooleanStatusEventArgs e) =>
                            {
                                if (e.NewValue == false)
                                {
                                    FireOnFirmwareUpgradeCompleted();
                                    fwUpgradeDeviceRebootedEvent.Set();
                                }
                            };

                            // The loop runs synchronously on the thread executing the answer
                            // callback. Every exit path sets firmwareUpgradeInProgress to false
                            // and leaves fwStatus, fwMessage and fwProgress for the result.
                            while (firmwareUpgradeInProgress)
                            {
                                if (client != null)
                                {
                                    try
                                    {
                                        // The stopwatch times the status request so that the sleep
                                        // below keeps requests about one monitor interval apart,
                                        // whatever the round-trip time.
                                        stopwatch.Restart();
                                        SendPacketResult<FirmwareUpgradeStatusAnswer> fwUpgradeStatusAnswerResult = client.SendPacketAndWaitForAnswer<FirmwareUpgradeStatusAnswer>(fwUpgradeStatus);

                                        if (fwUpgradeStatusAnswerResult.PacketAnswer != null)
                                        {
                                            // Only a received answer refreshes
                                            // lastStatusAnswerTime, so the silence timeout counts
                                            // from the last reply, or from the start if none came.
                                            lastStatusAnswerTime = DateTime.UtcNow;
                                            fwMessage = fwUpgradeStatusAnswerResult.PacketAnswer.Message;
                                            fwProgress = fwUpgradeStatusAnswerResult.PacketAnswer.Progress;
                                            fwStatus = (FirmwareUpgradeStatus)fwUpgradeStatusAnswerResult.PacketAnswer.Status;

                                            switch (fwStatus)
                                            {
                                                case FirmwareUpgradeStatus.Unknown:
                                                    // Unknown is measured from the start of monitoring,
                                                    // not from the last answer. After 60 seconds of
                                                    // Unknown the loop ends, and Unknown is returned as
                                                    // the status.
                                                    if (DateTime.UtcNow - firmwareUpgradeStartTime > FW_UPGRADE_UNKNOWN_STATUS_INTERVAL)
                                                    {
                                                        firmwareUpgradeInProgress = false;
                                                    }
                                                    break;
                                                case FirmwareUpgradeStatus.InProgress:
                                                    // A progress event is raised on every InProgress
                                                    // poll, even when the percentage has not changed.
                                                    FireOnFirmwareUpgradeProgress(new FirmwareUpgradeProgressArgs(fwProgress));
                                                    break;
                                                case FirmwareUpgradeStatus.Complete:
                                                    // The reboot handler is attached before leaving the
                                                    // loop, so a disconnect arriving right after
                                                    // Complete is still caught.
                                                    OnDeviceConnectedStatusChanged += onDeviceRebootedAfterFirmwareUpgradeSuccess;
                                                    firmwareUpgradeInProgress = false;
                                                    break;
                                                case FirmwareUpgradeStatus.Error:
                                                    firmwareUpgradeInProgress = false;
                                                    break;
                                            }
                                        }
                                        else if (DateTime.UtcNow - lastStatusAnswerTime > FW_UPGRADE_UNKNOWN_STATUS_INTERVAL)
                                        {
                                            // Monitoring ends as a forced Error once no answer has
                                            // come for 60 seconds since the last answer.
                                            // fwProgress keeps the last reported value.
                                            firmwareUpgradeInProgress = false;
                                            fwMessage = string.Format("Fw upgrade for device {0} ({1}) was interrupted because the device stopped answering status requests.", Name, Ip.IpAddress);
                                            fwStatus = FirmwareUpgradeStatus.Error;
                                        }

                                        stopwatch.Stop();

                                        if (firmwareUpgradeInProgress)
                                        {
                                            // For example, a status request that takes 300 ms
                                            // leaves a 700 ms sleep, and one that takes 1.5 s
                                            // leaves a negative remainder, so no sleep happens.
                                            var waitForNextStatusRequest = FW_UPGRADE_STATUS_MONITOR_INTERVAL - stopwatch.Elapsed;

                                            if (waitForNextStatusRequest > TimeSpan.Zero)
                                            {
                                                Thread.Sleep(waitForNextStatusRequest);
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        // Any exception while requesting or handling the status
                                        // ends the loop as an Error and appends the exception's
                                        // message to fwMessage.
                                        firmwareUpgradeInProgress = false;
                                        fwMessage = string.Format("Fw upgrade for device {0} ({1}) was interrupted because of an exception while monitoring the operation. {2}", Name, Ip.IpAddress, ex.Message);
                                        fwStatus = FirmwareUpgradeStatus.Error;
                                    }
                                }
                                else
                                {
                                    // Without a client no status request can be made, so the loop
                                    // ends at once with an Error message.
                                    firmwareUpgradeInProgress = false;
                                    fwMessage = string.Format("Fw upgrade for device {0} ({1}) was interrupted because client SDK object was disposed.", Name, Ip.IpAddress);
                                    fwStatus = FirmwareUpgradeStatus.Error;
                                }
                            }

                            if (fwStatus == FirmwareUpgradeStatus.Complete)
                            {
                                try
                                {
                                    // The result is returned whether or not the signal arrives
                                    // within 60 seconds. If the device does not report a
                                    // disconnect in time, this call does not raise
                                    // OnFirmwareUpgradeCompleted.
                                    fwUpgradeDeviceRebootedEvent.WaitOne(FW_UPGRADE_UNKNOWN_STATUS_INTERVAL);
                                }
                                catch (Exception) { /* Ignore exceptions because client SDK object could be disposed in the meanwhile */ }
                                finally
                                {
                                    // The handler is removed in finally so that later connection
                                    // changes no longer raise the completed event.
                                    OnDeviceConnectedStatusChanged -= onDeviceRebootedAfterFirmwareUpgradeSuccess;
                                }
                            }

                            fwUpgradeDeviceRebootedEvent.Close();
                            fwUpgradeDeviceRebootedEvent.Dispose();
                            fwUpgradeDeviceRebootedEvent = null;

                            // The result carries the last message, progress and status seen by the
                            // loop, including a forced Error or a timed-out Unknown.
                            return DeviceFirmwareUpgradeStatusCommandResult.FromAnswer(fwMessage, fwProgress, fwStatus);
                        }
                        else
                        {
                            // A non-Sent answer reports the device's details as an Error with zero
                            // progress, and no monitoring takes place.
                            return DeviceFirmwareUpgradeStatusCommandResult.FromAnswer(details, progress: 0, firmwareUpgradeStatusResult: FirmwareUpgradeStatus.Error);
                        }
                    }
                    else
                    {
                        // This branch is reached when no answer came back or when the answer has
                        // no entry for this device's Uid.
                        return DeviceFirmwareUpgradeStatusCommandResult.NoAnswer(result.CommandSent);
                    }

                });
        }

        #region Status and Events

        public event OnFirmwareUpgradeProgressEventHandler OnFirmwareUpgradeProgress;
        public event EventHandler OnFirmwareUpgradeCompleted;

        /// <summary>
        /// This one interval serves three limits: how long Unknown may last from the start, how
        /// long the device may stay silent, and how long to wait for the post-upgrade reboot.
        /// </summary>
        static readonly TimeSpan FW_UPGRADE_UNKNOWN_STATUS_INTERVAL = TimeSpan.FromSeconds(60);
        /// <summary>
        /// The target period between status requests. The time each request takes is subtracted
        /// from it before sleeping.
        /// </summary>
        static readonly TimeSpan FW_UPGRADE_STATUS_MONITOR_INTERVAL = TimeSpan.FromSeconds(1);

        private void FireOnFirmwareUpgradeProgress(FirmwareUpgradeProgressArgs args)
        {
            if (OnFirmwareUpgradeProgress != null) OnFirmwareUpgradeProgress(this, args);
        }

        private void FireOnFirmwareUpgradeCompleted()
        {
            if (OnFirmwareUpgradeCompleted != null) OnFirmwareUpgradeCompleted(this, EventArgs.Empty);
        }

        #endregion // Status and Events

        #endregion // Reboot, Factory Default, Firmware Upgrade

        #region Device Time and Date

        /// <summary>
        /// The answer's Result and SyncType are cast to the SDK enums by numeric value, and its
        /// DateTime is passed through.
        /// </summary>
        public Task<DeviceGetDateAndTimeResult> GetDateAndTime()
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new GetDateAndTime(Uid); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                        return DeviceGetDateAndTimeResult.FromAnswer((DeviceDateTimeResult)result.PacketAnswer.Result, result.PacketAnswer.DateTime, (SyncType)result.PacketAnswer.SyncType);
                    else
                        return DeviceGetDateAndTimeResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// The packet factory first sends a blocking GetDateAndTime to learn the device's time
        /// zone, because SetDateAndTime carries one. No answer, or an Unresponsive result, makes
        /// the factory return null instead of a packet. Any other non-Success result still builds
        /// the packet with an empty time zone.
        /// </summary>
        public Task<DeviceSetDateAndTimeResult> SetDateAndTime(DateTime dateTime, SyncType syncType)
        {
            return PacketsManager.SendPacket(
                client,
                () =>
                {
                    var timezone = string.Empty;
                    var getDateAndTimePacket = new GetDateAndTime(Uid);
                    var getDateAndTimePacketResult = client.SendPacketAndWaitForAnswer<GetDateAndTimeAnswer>(getDateAndTimePacket);

                    if (getDateAndTimePacketResult.PacketAnswer != null && (DeviceDateTimeResult)getDateAndTimePacketResult.PacketAnswer.Result != DeviceDateTimeResult.Unresponsive)
                    {
                        // Only a Success result supplies the time zone. For example, an answer
                        // that is neither Success nor Unresponsive sends the new time with an
                        // empty time zone.
                        if ((DeviceDateTimeResult)getDateAndTimePacketResult.PacketAnswer.Result == DeviceDateTimeResult.Success)
                        {
                            timezone = getDateAndTimePacketResult.PacketAnswer.TimeZone;
                        }

                        return new SetDateAndTime(Uid, dateTime, timezone, (Spark.Protocol.Interop.Packets.Device.DeviceDateTimeSyncType)syncType);
                    }
                    else
                    {
                        // Returns null in place of a packet when the device did not answer the
                        // preliminary time query, or answered Unresponsive.
                        return null;
                    }
                },
                (result) =>
                    {
                        if (result.PacketAnswer != null)
                            return DeviceSetDateAndTimeResult.FromAnswer((DeviceDateTimeResult)result.PacketAnswer.Result);
                        else
                            return DeviceSetDateAndTimeResult.NoAnswer(result.CommandSent);
                    });
        }

        #endregion // Device Time and Date
        
        #region Device Network Settings

        #region Ntp

        /// <summary>
        /// Returns the device's NTP result code and its ManualServers list from the answer.
        /// </summary>
        public Task<DeviceGetNtpSettingsResult> GetNtpSettings()
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new GetNtpSettings(Uid); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                        return DeviceGetNtpSettingsResult.FromAnswer((DeviceNtpResult)result.PacketAnswer.Result, result.PacketAnswer.ManualServers);
                    else
                        return DeviceGetNtpSettingsResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// Sends the caller's server list, with the packet's boolean argument fixed to false so
        /// callers cannot set it through this method.
        /// </summary>
        public Task<DeviceSetNtpSettingsResult> SetNtpSettings(List<string> ntpServers)
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new SetNtpSettings(Uid, false, ntpServers); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                        return DeviceSetNtpSettingsResult.FromAnswer((DeviceNtpResult)result.PacketAnswer.Result);
                    else
                        return DeviceSetNtpSettingsResult.NoAnswer(result.CommandSent);
                });
        }

        #endregion // NTP

        #region Network Interfaces

        /// <summary>
        /// Each protocol network interface is converted to the SDK type and kept under the same
        /// interface key. A duplicate key would make Dictionary.Add throw.
        /// </summary>
        public Task<DeviceGetNetworkSettingsResult> GetNetworkSettings()
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new GetNetworkInterfaces(Uid, ClientUid, ModuleUid); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                    {
                        var deviceNetworkInterfaces = new Dictionary<string, Client.Sdk.DeviceNetworkInterface>();
                        result.PacketAnswer.Result
                         .ForEach(netInterface =>
                                        {
                                            deviceNetworkInterfaces.Add(netInterface.Key, netInterface.Value.ToSdkDeviceNetworkInterface());
                                        });
                        return DeviceGetNetworkSettingsResult.FromAnswer((DeviceResultDetails)result.PacketAnswer.Details, deviceNetworkInterfaces);
                    }
                    else
                        return DeviceGetNetworkSettingsResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// The SDK interface object is converted to its protocol form inside the factory, so the
        /// conversion happens only when the packet is built.
        /// </summary>
        public Task<DeviceResult> SetNetworkSettings(string interfaceID, DeviceNetworkInterface deviceNetworkInterface)
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new SetNetworkInterface(Uid, interfaceID, deviceNetworkInterface.ToProtocolDeviceNetworkInterface(), ClientUid, ModuleUid); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                        return DeviceResult.FromAnswer((DeviceResultDetails)result.PacketAnswer.Details);
                    else
                        return DeviceResult.NoAnswer(result.CommandSent);
                });
        }

        #endregion // Network Interfaces

        #region Dns

        /// <summary>
        /// The answer provides the DHCP flag plus the DHCP and manual server lists, alongside the
        /// result code.
        /// </summary>
        public Task<DeviceGetDnsSettingsResult> GetDnsSettings()
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new GetDnsSettings(Uid); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                        return DeviceGetDnsSettingsResult.FromAnswer((DeviceDnsResult)result.PacketAnswer.Result, result.PacketAnswer.UseDhcp, result.PacketAnswer.DhcpServers, result.PacketAnswer.ManualServers);
                    else
                        return DeviceGetDnsSettingsResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// Sends the DHCP choice together with the server list the caller supplies.
        /// </summary>
        public Task<DeviceSetDnsSettingsResult> SetDnsSettings(bool useDhcp, List<string> dnsServers)
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new SetDnsSettings(Uid, useDhcp, dnsServers); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                        return DeviceSetDnsSettingsResult.FromAnswer((DeviceDnsResult)result.PacketAnswer.Result);
                    else
                        return DeviceSetDnsSettingsResult.NoAnswer(result.CommandSent);
                });
        }

        #endregion // Dns

        #region Network Protocols

        /// <summary>
        /// Protocol names are cast between the protocol and SDK enums by numeric value, and each
        /// entry keeps its enabled flag and port.
        /// </summary>
        public Task<DeviceGetNetworkProtocolsSettingsResult> GetNetworkProtocolsSettings()
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new GetNetworkProtocols(Uid, ClientUid, ModuleUid); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                    {
                        var values = new Dictionary<DeviceNetworkProtocolName, DeviceNetworkProtocolInfo>();
                        result.PacketAnswer.Result
                            .ForEach(element =>
                            {
                                var networkProtocolInfo = new DeviceNetworkProtocolInfo(element.Value.Enabled, element.Value.Port);
                                values.Add((DeviceNetworkProtocolName)element.Key, networkProtocolInfo);
                            });
                        return DeviceGetNetworkProtocolsSettingsResult.FromAnswer((DeviceResultDetails)result.PacketAnswer.Details, values);
                    }
                    else
                        return DeviceGetNetworkProtocolsSettingsResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// The SDK dictionary is copied into protocol-side types inside the factory. A key whose
        /// numeric value has no matching protocol name is still cast and sent.
        /// </summary>
        public Task<DeviceCommandResult> SetNetworkProtocolsSettings(Dictionary<DeviceNetworkProtocolName, DeviceNetworkProtocolInfo> values)
        {
            return PacketsManager.SendPacket(
                client,
                () =>
                {
                    var newvalues = new Dictionary<Spark.Protocol.Interop.Packets.Device.DeviceNetworkProtocolName, Spark.Protocol.Interop.Packets.Device.DeviceNetworkProtocolInfo>();

                    values.ForEach(element =>
                                                    {
                                                        var networkProtocolInfo = new Spark.Protocol.Interop.Packets.Device.DeviceNetworkProtocolInfo(element.Value.Enabled, element.Value.Port);
                                                        newvalues.Add((Spark.Protocol.Interop.Packets.Device.DeviceNetworkProtocolName)element.Key, networkProtocolInfo);
                                                    });
                    return new SetNetworkProtocols(Uid, newvalues, ClientUid, ModuleUid);
                },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                        return DeviceCommandResult.FromAnswer(result.PacketAnswer.Result, (DeviceResultDetails)result.PacketAnswer.Details);
                    else
                        return DeviceCommandResult.NoAnswer(result.CommandSent);
                });
        }

        #endregion // Network Protocols

        #endregion // Device Network Settings

        #region Import/Export configuration

        /// <summary>
        /// Exports the device configuration. The data is read in two calls: GetData(null) returns
        /// the length, then a buffer of that size is filled. For example, a length of 0 leaves data
        /// null, and that length and null are passed on as they are.
        /// </summary>
        public Task<DeviceBackupConfigurationResult> BackupConfiguration()
        {
            return PacketsManager.SendPacket(
                client,
                () => { return new ExportConfiguration(Uid, ClientUid, ModuleUid); },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                    {
                        uint dataLength = result.PacketAnswer.GetData(null);
                        byte[] data = null;

                        if (dataLength != 0)
                        {
                            data = new byte[dataLength];
                            result.PacketAnswer.GetData(data);
                        }

                        return DeviceBackupConfigurationResult.FromAnswer(result.PacketAnswer.Result, (DeviceResultDetails)result.PacketAnswer.Details, dataLength, data);
                    }
                    else
                        return DeviceBackupConfigurationResult.NoAnswer(result.CommandSent);
                });
        }

        /// <summary>
        /// The whole file is read into memory inside the packet factory, so the read and any
        /// exception from File.ReadAllBytes happen when the packet is built. The byte count is
        /// passed along as an unsigned size.
        /// </summary>
        public Task<DeviceCommandResult> ImportConfiguration(string filename)
        {
            return PacketsManager.SendPacket(
                client,
                () =>
                {
                    byte[] buffer = File.ReadAllBytes(filename);
                    uint size = (uint)buffer.Length;
                    return new ImportConfiguration(Uid, buffer, size, ClientUid, ModuleUid);
                },
                (result) =>
                {
                    if (result.PacketAnswer != null)
                        return DeviceCommandResult.FromAnswer(result.PacketAnswer.Result, (DeviceResultDetails)result.PacketAnswer.Details);
                    else
                        return DeviceCommandResult.NoAnswer(result.CommandSent);
                });
        }

        #endregion // Import/Export configuration
    }
}
