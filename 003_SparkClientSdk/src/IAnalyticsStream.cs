/*
 * Defines analytics streams. The base stream is tied to a video input and offers an archive
 * lookup. An on-edge variant lists its analytic types. A perimeter variant reports license,
 * configuration, calibration, stream, resolution and frame-rate states, and each getter has a
 * matching change event whose args carry the same type, so callers can either poll or subscribe.
 */
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk
{
	/// <summary>
	/// Equality is defined against IAnalyticsStreamOnEdgeType, so each implementer decides what
	/// makes two types equal.
	/// </summary>
	public interface IAnalyticsStreamOnEdgeType : IEquatable<IAnalyticsStreamOnEdgeType>
	{
		string Name { get; }
		
		bool IsEnabled { get; }

		IEnumerable<String> Statuses { get; }

	}

	public interface IAnalyticsStreamOnEdge : IAnalyticsStream
	{
		string Description { get; set; }

		IVideoInput ParentVideoInput { get; }
		
		IEnumerable<IAnalyticsStreamOnEdgeType> AnalyticTypes { get; }

	}


	public interface IAnalyticsStreamPerimeter : IAnalyticsStream
	{
		/// <summary>
		/// Only the uid is settable here, while SourceVideoStream and its URL are read-only.
		/// </summary>
		Guid SourceVideoStreamUid { get; set; }
		IVideoStream SourceVideoStream { get; }
		string SourceVideoStreamUrl { get; }

		bool IsLicensed { get; }
		bool IsConfigured { get; }
		AnalyticsStreamPerimeterEngineCalibrationStatus EngineCalibrationStatus { get; }
		AnalyticsStreamPerimeterStatus StreamStatus { get; }
		AnalyticsStreamPerimeterResolutionStatus ResolutionStatus { get; }
		AnalyticsStreamPerimeterFpsStatus FpsStatus { get; }

		event BooleanStatusEventHandler OnLicensedStatusChanged;
		event BooleanStatusEventHandler OnConfiguredStatusChanged;
		event EnumStatusEventHandler<AnalyticsStreamPerimeterEngineCalibrationStatus> OnEngineCalibrationStatusChanged;
		event EnumStatusEventHandler<AnalyticsStreamPerimeterStatus> OnStreamStatusChanged;
		event EnumStatusEventHandler<AnalyticsStreamPerimeterResolutionStatus> OnResolutionStatusChanged;
		event EnumStatusEventHandler<AnalyticsStreamPerimeterFpsStatus> OnFpsStatusChanged;
	}

	public interface IAnalyticsStream : ILiveStream
	{
		Guid RelatedVideoInputUid { get; }
		IVideoInput RelatedVideoInput { get; }

		string Id { get; }

		Guid FindBestRecordedStreamsArchiveUid();

	}
}
