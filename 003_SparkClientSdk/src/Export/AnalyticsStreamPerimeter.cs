/*
 * Models a perimeter-intrusion analytics stream whose device, video input and preferred archive
 * all come from the source video stream named in its "videostream" element. The relation
 * properties resolve that stream through the client and yield Guid.Empty or null when it is null.
 * The status properties read named elements, defaulting to Unknown for enums. FireOnStatusChanged
 * routes each incoming status change to the matching typed event before handing it to the base
 * class. Export twin of Protocol.AnalyticsStreamPerimeter, read from the exported package; copying
 * from an online perimeter keeps its source video stream.
 */
using System;
using System.Linq;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Export.Factories;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("analyticsstreamperimeter")]
    internal class AnalyticsStreamPerimeter : AnalyticsStream, IAnalyticsStreamPerimeter
    {
        public AnalyticsStreamPerimeter(ResourcesFactory resourcesFactory, PlayersFactory playersFactory) : base(resourcesFactory, playersFactory)
        {
        }

        /// <summary>
        /// The related device is taken from the source stream, so a null SourceVideoStream makes
        /// both device properties empty.
        /// </summary>
        internal override void CopyPropertiesFrom(IEntity originalEntity)
        {
            var perimeter = originalEntity as IAnalyticsStreamPerimeter;
            if (perimeter == null)
            {
                throw new ArgumentException("Cannot initialize analytics stream perimeter from entity if the entity is not an IAnalyticsStreamPerimeter.");
            }

            base.CopyPropertiesFrom(originalEntity);
            SourceVideoStreamUid = perimeter.SourceVideoStreamUid;
        }

        public override Guid RelatedDeviceUid =>
            SourceVideoStream?.RelatedDeviceUid ?? Guid.Empty;

        public override IDevice RelatedDevice =>
            SourceVideoStream?.RelatedDevice;

        /// <summary>
        /// The source stream's parent is treated as the related video input.
        /// </summary>
        public override Guid RelatedVideoInputUid =>
            SourceVideoStream?.ParentUid ?? Guid.Empty;
        public override IVideoInput RelatedVideoInput =>
            SourceVideoStream?.ParentVideoInput;

        [ElementName("videostream")]
        public Guid SourceVideoStreamUid
        {
            // The element is stored as an SDK string; when it is absent, the empty-Guid default
            // string makes the getter return Guid.Empty.
            get => GetElementValue(() => SourceVideoStreamUid, Guid.Empty.ToSdkString()).ToSdkGuid();
            set => SetElementValue(() => SourceVideoStreamUid, value.ToSdkString());
        }
        /// <summary>
        /// Each access resolves the stream again, because nothing here caches it.
        /// </summary>
        public IVideoStream SourceVideoStream => client.GetInnerResource<VideoStream>(SourceVideoStreamUid);

        [ElementName("videosourceurl")]
        public string SourceVideoStreamUrl =>
            GetElementValue(() => SourceVideoStreamUrl, string.Empty);

        public override Guid FindBestRecordedStreamsArchiveUid()
        {
            if (SourceVideoStream == null) { return Guid.Empty; }

            var result = Guid.Empty;
            // Every SourceVideoStream access below performs a fresh lookup by uid.
            var recordedStreams = SourceVideoStream.RecordedStreams;

            // The input's recordings are used only when the source stream has none at all.
            // Disabled recordings still count here because filtering happens later.
            if (!recordedStreams.Any() && RelatedVideoInput != null)
            {
                recordedStreams = RelatedVideoInput.RecordedStreams;
            }

            // Counts the enabled recordings per archive and skips those with no archive. For
            // example, {A, A, B, disabled C} becomes (A,2), (B,1).
            var rsWithArchive = recordedStreams
                .Where(rs => rs.Enabled && rs.ArchiveUid != Guid.Empty).GroupBy(rs => rs.ArchiveUid).Select(elem => Tuple.Create(elem.Key, elem.Count()));

            var mostUsedArchiveCount = 0;
            rsWithArchive.ForEach(it =>
            {
                // A strict comparison means ties keep the first group in grouping order. With
                // (A,2), (B,2), (C,1) the result is A. When no group exists, the result stays
                // Guid.Empty.
                if (it.Item2 > mostUsedArchiveCount)
                {
                    mostUsedArchiveCount = it.Item2;
                    result = it.Item1;
                }
            });

            return result;
        }

        [ElementName("licensed")]
        public bool IsLicensed => GetBooleanStatusValue(() => IsLicensed);
        [ElementName("configured")]
        public bool IsConfigured => GetBooleanStatusValue(() => IsConfigured);
        [ElementName("engineType")]
        public AnalyticsStreamPerimeterEngineCalibrationStatus EngineCalibrationStatus => GetEnumStatusValue(() => EngineCalibrationStatus, AnalyticsStreamPerimeterEngineCalibrationStatus.Unknown);
        [ElementName("status")]
        public AnalyticsStreamPerimeterStatus StreamStatus => GetEnumStatusValue(() => StreamStatus, AnalyticsStreamPerimeterStatus.Unknown);
        [ElementName("resolution")]
        public AnalyticsStreamPerimeterResolutionStatus ResolutionStatus => GetEnumStatusValue(() => ResolutionStatus, AnalyticsStreamPerimeterResolutionStatus.Unknown);
        [ElementName("fpsstatus")]
        public AnalyticsStreamPerimeterFpsStatus FpsStatus => GetEnumStatusValue(() => FpsStatus, AnalyticsStreamPerimeterFpsStatus.Unknown);

        public event BooleanStatusEventHandler OnLicensedStatusChanged;
        public event BooleanStatusEventHandler OnConfiguredStatusChanged;
        public event EnumStatusEventHandler<AnalyticsStreamPerimeterEngineCalibrationStatus> OnEngineCalibrationStatusChanged;
        public event EnumStatusEventHandler<AnalyticsStreamPerimeterStatus> OnStreamStatusChanged;
        public event EnumStatusEventHandler<AnalyticsStreamPerimeterResolutionStatus> OnResolutionStatusChanged;
        public event EnumStatusEventHandler<AnalyticsStreamPerimeterFpsStatus> OnFpsStatusChanged;

        /// <summary>
        /// At most one typed event fires, for the first matching status name. The base handler
        /// always runs afterwards, so base subscribers see every change, including unmatched ones.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed(() => IsLicensed))
            {
                OnLicensedStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => IsConfigured))
            {
                OnConfiguredStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
            }
            else if (e.Status.IsNamed(() => EngineCalibrationStatus))
            {
                OnEngineCalibrationStatusChanged?.Invoke(this, e.ToEnumStatusEventArgs<AnalyticsStreamPerimeterEngineCalibrationStatus>());
            }
            else if (e.Status.IsNamed(() => StreamStatus))
            {
                OnStreamStatusChanged?.Invoke(this, e.ToEnumStatusEventArgs<AnalyticsStreamPerimeterStatus>());
            }
            else if (e.Status.IsNamed(() => ResolutionStatus))
            {
                OnResolutionStatusChanged?.Invoke(this, e.ToEnumStatusEventArgs<AnalyticsStreamPerimeterResolutionStatus>());
            }
            else if (e.Status.IsNamed(() => FpsStatus))
            {
                OnFpsStatusChanged?.Invoke(this, e.ToEnumStatusEventArgs<AnalyticsStreamPerimeterFpsStatus>());
            }

            base.FireOnStatusChanged(e);
        }
    }
}
