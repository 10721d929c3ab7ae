/*
 * Plays and downloads a recording over its whole span, from its start time to its stop time. Both
 * overrides pass the work to internalArchiveCamera with those two times, and the parameterless
 * Play does nothing.
 */
using System;

using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Spark.Media;
using Spark.Cameras.MediaSources;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;

namespace Spark.Cameras {
  public class AtomicVideoDownloadCamera : AtomicCamera {
    public AtomicVideoDownloadCamera(
      IDevice camera,
      IBaseMediaSourceResolver resolver,
      IMediaSourcesManager manager,
      IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory,
      INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory,
      IRebootProcessFactory rebootProcessFactory)
      : base(
        camera,
        resolver,
        manager,
        firmwareUpgradeProcessFactory: firmwareUpgradeProcessFactory,
        networkParametersChangeProcessFactory: networkParametersChangeProcessFactory,
        rebootProcessFactory: rebootProcessFactory) {
    }

    public override void Play() {
    }

    public override void Play(Guid encoderUid, Recording recording, float scale = 1F) {
      // Passing recording.StopTime ends playback at the end of the recording, where
      // ArchiveCamera's matching overload passes null. For a recording from 10:00 to 10:05,
      // playback runs from 10:00 to 10:05.
      internalArchiveCamera.Play(encoderUid, recording, startTime: recording.StartTime, stopTime: recording.StopTime, scale: scale);
    }

    public override void Download(Guid encoderUid, DownloadParameters parameters, Recording recording, float scale = 1, double fps = -1) {
      // Uses the same bounded range as Play and passes scale and fps through unchanged.
      internalArchiveCamera.Download(encoderUid, parameters, recording, startTime: recording.StartTime, stopTime: recording.StopTime, scale: scale, fps: fps);
    }

    internal override void SetCurrentEncoderParameters(Recording recording, double fps = -1, uint thumbnailsNumber = 0) {
    }
  }
}
