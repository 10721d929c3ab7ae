/*
 * Declares a camera over image-file sequences that reports thumbnails as supported and manual
 * recording as unsupported, and otherwise keeps the behaviour of its virtual-PTZ archive base.
 */
using Spark.Client.Sdk;
using Spark.Cameras.MediaSources;
using Spark.Media;
using Spark.Sdk.Cameras.Streams.Archive;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;

namespace Spark.Cameras {
  public class AtomicImageFilesSequenceCamera : AbstractVirtualPtzArchiveCamera {
    public AtomicImageFilesSequenceCamera(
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

    /// <summary>
    /// This is a fixed answer, so callers that check it should not offer manual recording for this
    /// camera.
    /// </summary>
    public override bool IsManualRecordingSupported {
      get { return false; }
    }

    public override bool AreThumbnailsSupported {
      get { return true; }
    }

    /// <summary>
    /// Overridden as a no-op, so the recording, fps and thumbnail count passed here change no
    /// encoder state for this camera type.
    /// </summary>
    internal override void SetCurrentEncoderParameters(Recording recording, double fps = -1, uint thumbnailsNumber = 0) {
    }
  }
}
