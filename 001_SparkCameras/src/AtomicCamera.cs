using Spark.Cameras.MediaSources;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;
using Spark.Client.Sdk;
using Spark.Media;
using Spark.Sdk.Cameras.Streams.Archive;

namespace Spark.Cameras
{
    public class AtomicCamera : AbstractVirtualPtzArchiveCamera
    {

        #region Constructor

        /// <summary>
        /// Initializes a new instance of AtomicCamera.
        /// </summary>
        /// <param name="camera">A camera.</param>
        /// <param name="resolver">A base media source resolver.</param>
        /// <param name="manager">A media sources manager.</param>
        /// <param name="firmwareUpgradeProcessFactory">A process factory to manage different firmware upgrade processes.</param>
        /// <param name="networkParametersChangeProcessFactory">A process factory to manage different network parameters change monitors.</param>
        /// <param name="rebootProcessFactory">A process factory to manage different reboot processes.</param>
        public AtomicCamera(
            IDevice camera,
            IBaseMediaSourceResolver resolver,
            IMediaSourcesManager manager,
            IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory,
            INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory,
            IRebootProcessFactory rebootProcessFactory) :
            base(camera, resolver, manager, firmwareUpgradeProcessFactory, networkParametersChangeProcessFactory, rebootProcessFactory)
        { }

        /// <summary>
        /// Indicates whether manual recording control is supported.
        /// </summary>
        public override bool IsManualRecordingSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Indicates whether archive thumbnails are supported.
        /// </summary>
        public override bool AreThumbnailsSupported
        {
            get
            {
                return true;
            }
        }

        #endregion

        /// <summary>
        /// Sets the current encoder parameters for the given recording.
        /// </summary>
        internal override void SetCurrentEncoderParameters(Recording recording, double fps = -1, uint thumbnailsNumber = 0)
        { }
    }
}
