/*
 * An image-files-sequence camera that adds only its own disposed flag, so all live, archive and
 * snapshot behaviour comes unchanged from ImageFilesSequenceCamera.
 */
using Spark.Client.Sdk;
using Spark.Cameras.MediaSources;
using Spark.Cameras.Services.FirmwareUpgrade;
using Spark.Cameras.Services.NetworkParametersChangeMonitor;
using Spark.Cameras.Services.Reboot;
using Spark.Media;

namespace Spark.Cameras
{
    public class BinaryImageFilesSequenceCamera : ImageFilesSequenceCamera
    {
        // bool to track whether Dispose has been called.
        private bool disposed;

        #region Public methods

        /// <summary>
        /// Initialize new instance of Binary Image Files Sequence Camera.
        /// </summary>
        /// <param name="camera"></param>
        /// <param name="resolver"></param>
        /// <param name="manager"></param>
        /// <param name="firmwareUpgradeProcessFactory"></param>
        /// <param name="networkParametersChangeProcessFactory"></param>
        /// <param name="rebootProcessFactory"></param>
        public BinaryImageFilesSequenceCamera(
            IDevice camera,
            IBaseMediaSourceResolver resolver,
            IMediaSourcesManager manager,
            IFirmwareUpgradeProcessFactory firmwareUpgradeProcessFactory,
            INetworkParametersChangeProcessFactory networkParametersChangeProcessFactory,
            IRebootProcessFactory rebootProcessFactory)
            : base(camera, resolver, manager, firmwareUpgradeProcessFactory, networkParametersChangeProcessFactory, rebootProcessFactory)
        {
            this.disposed = false;
        }
        #endregion

        #region Protected methods

        /// <summary>
        /// The flag is set on the first call only, but base.Dispose runs on every call. The base
        /// class guards its own cleanup with its separate disposed flag, so a repeated Dispose does
        /// not repeat that cleanup.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
