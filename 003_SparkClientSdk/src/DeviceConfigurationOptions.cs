/*
 * Describes what a device can be configured to do, as a read-only tree filled once through
 * constructors. DeviceConfigurationsOptions is the root, holding maintenance flags, a list of
 * video inputs and the PTZ options. Each video input lists its video streams and on-edge analytics
 * streams, and each video stream lists its encoders and protocols. Encoders map each
 * VideoResolution to a frame-rate Range, and the PTZ branch splits into movement, focus, iris,
 * home, preset and tour options. VideoResolution's text form is what GetFrameRateRange matches
 * against.
 */
using System.Collections.Generic;
using System.Linq;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Root of the options tree. The constructor stores the given list and PTZ references without
    /// copying them, so later changes to those lists show through these properties.
    /// </summary>
    public class DeviceConfigurationsOptions
    {
        public DeviceConfigurationsOptions(
            bool rebootSupported,
            bool hardFactoryDefaultSupported,
            bool softFactoryDefaultSupported,
            bool firmwareUpgradeSupported,
            bool systemBackupSupported,
            List<VideoInputConfigurationOptions> videoInputs,
            PtzConfigurationOptions ptzConfigurationOptions)
        {
            RebootSupported = rebootSupported;
            HardFactoryDefaultSupported = hardFactoryDefaultSupported;
            SoftFactoryDefaultSupported = softFactoryDefaultSupported;
            FirmwareUpgradeSupported = firmwareUpgradeSupported;
            SystemBackupSupported = systemBackupSupported;
            VideoInputs = videoInputs;
            PtzConfigurationOptions = ptzConfigurationOptions;
        }

        public bool RebootSupported { get; private set;}

        public bool HardFactoryDefaultSupported { get; private set; }

        public bool SoftFactoryDefaultSupported { get; private set; }

        public bool FirmwareUpgradeSupported { get; private set; }

        public bool SystemBackupSupported { get; private set; }

        /// <summary>
        /// One entry per video input. Nothing checks the argument, so this is null or empty
        /// whenever the caller passed that.
        /// </summary>
        public List<VideoInputConfigurationOptions> VideoInputs { get; private set; }

        public PtzConfigurationOptions PtzConfigurationOptions { get; private set; }
    }

    /// <summary>
    /// Per-input limits and the streams the input offers. The two Max counts are stored as given
    /// and are not checked against the lengths of VideoStreams or AnalyticsStreams.
    /// </summary>
    public class VideoInputConfigurationOptions
    {
        public VideoInputConfigurationOptions(
            uint maxVideoStreamsSupported,
            uint maxAnalyticsStreamsSupported,
            List<VideoStreamConfigurationOptions> videoStreams,
            List<AnalyticsStreamOnEdgeConfigurationOptions> analyticsStreams
            )
        {
            MaxVideoStreamsSupported = maxVideoStreamsSupported;
            MaxAnalyticsStreamsSupported = maxAnalyticsStreamsSupported;
            VideoStreams = videoStreams;
            AnalyticsStreams = analyticsStreams;
        }

        public uint MaxVideoStreamsSupported { get; private set; }

        public uint MaxAnalyticsStreamsSupported { get; private set; }
        public List<VideoStreamConfigurationOptions> VideoStreams { get; private set; }

        public List<AnalyticsStreamOnEdgeConfigurationOptions> AnalyticsStreams { get; private set; }
    }

    /// <summary>
    /// A video stream option, identified by the id passed to StreamConfigurationOptions, with the
    /// encoders and transport protocols it accepts.
    /// </summary>
    public class VideoStreamConfigurationOptions : StreamConfigurationOptions
    {
        public VideoStreamConfigurationOptions(
            string id,
            List<EncodingConfigurationOptions> encoders,
            List<ProtocolConfigurationOptions> protocols) : base(id)
        {
            Encoders = encoders;
            Protocols = protocols;
        }

        public List<EncodingConfigurationOptions> Encoders { get; private set; }
        public List<ProtocolConfigurationOptions> Protocols { get; private set; }
    }

    /// <summary>
    /// Options for one encoding: the allowed resolutions, a frame-rate Range for each resolution
    /// and a quality Range.
    /// </summary>
    public class EncodingConfigurationOptions
    {
        public EncodingConfigurationOptions(
            string encoding, 
            List<VideoResolution> resolutions, 
            Dictionary<VideoResolution, Range<uint>> frameRateRanges, 
            Range<uint> qualityRange
            )
        {
            Encoding = encoding;
            Resolutions = resolutions;
            FrameRateRanges = frameRateRanges;
            QualityRange = qualityRange;
        }

        public string Encoding { get; private set; }

        public List<VideoResolution> Resolutions { get; private set; }

        /// <summary>
        /// Keyed by VideoResolution objects. VideoResolution does not override Equals or
        /// GetHashCode, so keys compare by reference, and a new VideoResolution of the same size
        /// finds nothing through the indexer. GetFrameRateRange matches by text instead.
        /// </summary>
        public Dictionary<VideoResolution, Range<uint>> FrameRateRanges { get; private set; }

        public Range<uint> QualityRange { get; private set; }

        /// <summary>
        /// Returns the Range of the first entry whose key prints as the given text. For "1920x1080"
        /// it matches the key VideoResolution(1920, 1080). When nothing matches, FirstOrDefault
        /// yields a default KeyValuePair, so the result is null. The text must match exactly, with
        /// no spaces and a lowercase x.
        /// </summary>
        public Range<uint> GetFrameRateRange(string resolution)
        {
            return FrameRateRanges.FirstOrDefault(fr => fr.Key.ToString() == resolution).Value;
        }
    }

    /// <summary>
    /// Adds bit-rate settings to an encoding option: whether constant bit rate is offered, plus the
    /// lists of bit rates and maximum bit rates to choose from.
    /// </summary>
    public class BaseMPEGEncodingConfigurationOptions : EncodingConfigurationOptions
    {
        public BaseMPEGEncodingConfigurationOptions(
            string encoding, 
            List<VideoResolution> resolutions, 
            Dictionary<VideoResolution, Range<uint>> frameRateRanges, 
            Range<uint> qualityRange, 
            bool constantBitRateSupported, 
            List<int> bitratesAvailable, 
            List<int> maxBitratesAvailable) : base(encoding, resolutions, frameRateRanges, qualityRange)
        {
            ConstantBitRateSupported = constantBitRateSupported;
            BitratesAvailable = bitratesAvailable;
            MaxBitratesAvailable = maxBitratesAvailable;
        }


        public bool ConstantBitRateSupported { get; private set; }
        public List<int> BitratesAvailable { get; private set; }
        public List<int> MaxBitratesAvailable { get; private set; }
    }
    
    /// <summary>
    /// Wraps a protocol name. ToString returns that name, so the option prints as plain text.
    /// </summary>
    public class ProtocolConfigurationOptions
    {
        public ProtocolConfigurationOptions(string protocol)
        {
            Protocol = protocol;
        }

        public string Protocol { get; private set; }

        public override string ToString()
        {
            return Protocol;
        }
    }

    /// <summary>
    /// An on-edge analytics stream, identified by an id in the same way as video streams, listing
    /// the analytics type names it supports.
    /// </summary>
    public class AnalyticsStreamOnEdgeConfigurationOptions : StreamConfigurationOptions
    {
        public AnalyticsStreamOnEdgeConfigurationOptions(
            string id, 
            List<string> analyticsStreamOnEdgeTypes
            ) : base(id)
        {
            AnalyticsStreamOnEdgeTypes = analyticsStreamOnEdgeTypes;
        }

        public List<string> AnalyticsStreamOnEdgeTypes { get; private set; }
    }

    /// <summary>
    /// Groups the PTZ capabilities. Each part is stored as passed, so any of them may be null.
    /// </summary>
    public class PtzConfigurationOptions
    {
        public PtzConfigurationOptions(PanTiltOptions panTiltOptions, ZoomOptions zoomTiltOptions, FocusOptions focusOptions, IrisOptions irisOptions, HomeOptions homeOptions, PresetsOptions presetsOptions, ToursOptions toursOptions)
        {
            PanTiltOptions = panTiltOptions;
            ZoomOptions = zoomTiltOptions;
            FocusOptions = focusOptions;
            IrisOptions = irisOptions;
            HomeOptions = homeOptions;
            PresetsOptions = presetsOptions;
            ToursOptions = toursOptions;
        }

        public PanTiltOptions PanTiltOptions { get; private set; }

        public ZoomOptions ZoomOptions { get; private set; }

        public FocusOptions FocusOptions { get; private set; }

        public IrisOptions IrisOptions { get; private set; }

        public HomeOptions HomeOptions { get; private set; }

        public PresetsOptions PresetsOptions { get; private set; }

        public ToursOptions ToursOptions { get; private set; }

    }

    /// <summary>
    /// Shared shape for pan/tilt and zoom: a support flag, whether continuous moves are allowed,
    /// and the allowed speed range. All three are get-only and fixed at construction.
    /// </summary>
    public abstract class MovementOptions
    {
        protected MovementOptions(bool isSupported, bool isContinuous, Range<int> speedRange)
        {
            IsSupported = isSupported;
            IsContinuous = isContinuous;
            SpeedRange = speedRange;
        }

        public bool IsSupported { get; }
        public bool IsContinuous { get; }

        public Range<int> SpeedRange { get; }
    }

    /// <summary>
    /// Adds nothing to MovementOptions. The separate type only tells pan/tilt options apart from
    /// zoom options.
    /// </summary>
    public class PanTiltOptions : MovementOptions
    {
        public PanTiltOptions(bool isSupported, bool isContinuous, Range<int> speedRange) : base(isSupported, isContinuous, speedRange)
        {
            
        }
    }

    public class ZoomOptions : MovementOptions
    {
        public ZoomOptions(bool isSupported, bool isContinuous, Range<int> speedRange) : base(isSupported, isContinuous, speedRange)
        {
            
        }
    }

    /// <summary>
    /// Records whether automatic and manual focus are available. The two flags are independent, so
    /// both may be true or both false.
    /// </summary>
    public class FocusOptions
    {
        public FocusOptions(bool isAutomatic, bool isManual)
        {
            IsAutomatic = isAutomatic;
            IsManual = isManual;
        }

        public bool IsAutomatic { get; }
        public bool IsManual { get; }
    }

    /// <summary>
    /// Same pair of independent automatic/manual flags as FocusOptions, here for the iris.
    /// </summary>
    public class IrisOptions 
    {
        public IrisOptions(bool isAutomatic, bool isManual)
        {
            IsAutomatic = isAutomatic;
            IsManual = isManual;
        }

        public bool IsAutomatic { get; }
        public bool IsManual { get; }
    }

    /// <summary>
    /// The two flags are stored independently, so nothing stops HasFixedHomePosition being true
    /// while IsSupported is false.
    /// </summary>
    public class HomeOptions
    {
        public HomeOptions(bool isSupported, bool hasFixedHomePosition)
        {
            IsSupported = isSupported;
            HasFixedHomePosition = hasFixedHomePosition;
        }

        public bool IsSupported { get; }
        public bool HasFixedHomePosition { get; }
    }

    public class PresetsOptions
    {
        public PresetsOptions(ushort maximumNumberOfPresets)
        {
            MaximumNumberOfPresets = maximumNumberOfPresets;
        }

        public ushort MaximumNumberOfPresets { get; } //Maximum number of Presets that can be created
    }

    /// <summary>
    /// Limits for preset tours, held as ushort so each count lies between 0 and 65535, together
    /// with the tour operations value as given.
    /// </summary>
    public class ToursOptions
    {
        public ToursOptions(ushort maxNumberOfPresetTours, ushort maxPresetsInTour, PTZPresetTourOperation ptzPresetTourOperations)
        {
            MaxNumberOfPresetTours = maxNumberOfPresetTours;
            MaxPresetsInTour = maxPresetsInTour;
            PTZPresetTourOperations = ptzPresetTourOperations;
       }

        public ushort MaxNumberOfPresetTours { get; }
        public ushort MaxPresetsInTour { get; }
        public PTZPresetTourOperation PTZPresetTourOperations { get; }
    }

    /// <summary>
    /// A width and height pair. ToString gives Width x Height, for example "640x480", which is the
    /// form GetFrameRateRange compares against.
    /// </summary>
    public class VideoResolution
    {
        public VideoResolution(uint width, uint height)
        {
            Width = width;
            Height = height;
        }

        public uint Width { get; private set; }
        public uint Height { get; private set; }

        public override string ToString()
        {
            return $"{Width}x{Height}";
        }
    }

    /// <summary>
    /// A min/max pair of any type. Nothing checks that Min is not above Max. Unlike the other types
    /// in this file, which have private or no setters, both ends can be changed after construction.
    /// </summary>
    public class Range<T>
    {
        public Range(T min, T max)
        {
            Min = min;
            Max = max;
        }

        public T Min { get; set; }
        public T Max { get; set; }

        public override int GetHashCode()
        {
            return Utils.HashCodeHelper.GetHashCode(Min, Max);
        }

        /// <summary>
        /// Prints as "min ~ max", for example "1 ~ 30" for a Range&lt;uint&gt;(1, 30).
        /// </summary>
        public override string ToString()
        {
            return $"{Min} ~ {Max}";
        }
    }

}
