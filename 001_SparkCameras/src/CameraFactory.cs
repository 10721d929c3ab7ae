/*
 * Builds camera objects for a device through a Windsor container. The constructor first registers
 * the classes that ReflectionExtensions reports as implementing ICamera, so the container must be
 * usable when the factory is built. Create looks up the model by the device's product code,
 * resolves that model's camera type, and initializes it on an encoder; any failure falls back to
 * LiveCamera. CreateBufferedCamera always resolves the SPARK_ARCHIVE model's type, whatever the
 * device's product code. Both entry points first check that the device is not null, that it has at
 * least one video stream and, where a uid is given, that it names one of those streams.
 */
using Topics.Radical.Linq;
using Topics.Radical.Windows.Presentation.Boot;
using Spark.Client.Sdk;
using Spark.Localization;
using Spark.Utils.Extensions;
using System;
using System.Linq;
using Castle.MicroKernel.Registration;
using Castle.Windsor;
using log4net;

namespace Spark.Cameras
{
    [DisableAutomaticRegistration]
    public class CameraFactory : ICameraFactory
    {
        public CameraFactory(IWindsorContainer container)
        {
            this.container = container;

            supportedCameras = SupportedCameras.SupportedCamerasRepository;

            RegisterCamerasIntoContainer();
        }

        public virtual ICamera Create(IDevice camera)
        {
            EnsureCameraIsNotNull(camera);
            EnsureCameraHasEncoders(camera);

            // With no uid given, the first video stream of the first input that has any is used.
            return Create(camera, GetEncoders(camera).First().Uid);
        }

        public virtual ICamera Create(IDevice camera, Guid initialEncoderUid)
        {
            EnsureCameraIsNotNull(camera);
            EnsureCameraHasEncoders(camera);
            EnsureCameraSupportsMediaSourceEncoderType(camera, initialEncoderUid);

            ICamera result = null;

            var defaultType = typeof(LiveCamera);

            try
            {
                var cameraModel = SupportedCameras.GetCameraModelByProductCode(camera.ProductCode);
                defaultType = cameraModel.CameraType;
                // The anonymous object supplies the constructor argument named camera. If the
                // product code has no model, or the resolved object is not an ICamera, a
                // NullReferenceException is caught below. In the no-model case the error log still
                // names LiveCamera, because defaultType was never reassigned.
                result = this.container.Resolve(defaultType, new { camera }) as ICamera;

                result.Initialize(initialEncoderUid);
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Failed to create a new instance of type {2} for camera with product code: {0} and initialEncoderUid: {1}", camera.ProductCode, initialEncoderUid, defaultType.ToString()), ex);
                log.WarnFormat("Creating a new instance of type {0} with product code: {1}", typeof(LiveCamera).ToString(), camera.ProductCode);

                // The fallback sits outside the try, so an exception from resolving or
                // initializing LiveCamera reaches the caller.
                result = this.container.Resolve<LiveCamera>(new { camera });

                result.Initialize(initialEncoderUid);
            }

            return result;
        }

        public virtual IArchiveCamera CreateBufferedCamera(IDevice camera, string bufferingPath)
        {
            EnsureCameraIsNotNull(camera);
            EnsureCameraHasEncoders(camera);

            return CreateBufferedCamera(camera, GetEncoders(camera).First().Uid, bufferingPath);
        }

        public virtual IArchiveCamera CreateBufferedCamera(IDevice camera, Guid initialEncoderUid, string bufferingPath)
        {
            EnsureCameraIsNotNull(camera);
            EnsureCameraHasEncoders(camera);
            EnsureCameraSupportsMediaSourceEncoderType(camera, initialEncoderUid);

            var cameraModel = SupportedCameras.GetCameraModelById(SupportedCameras.CameraModelIds.SPARK_ARCHIVE);

            // A resolved object that does not implement IArchiveCamera becomes null here, and
            // Initialize then throws.
            var result = this.container.Resolve(cameraModel.CameraType, new { camera }) as IArchiveCamera;

            result.Initialize(initialEncoderUid);

            return result;
        }

        private static void EnsureCameraIsNotNull(IDevice camera)
        {
            if (camera == null)
                throw new ArgumentNullException("camera");
        }

        /// <summary>
        /// Flattens the streams of every video input. The query is lazy, so each guard walks the
        /// inputs again.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<IVideoStream> GetEncoders(IDevice camera)
        {
            return camera.VideoInputs.SelectMany(vi => vi.VideoStreams);
        }

        private static void EnsureCameraHasEncoders(IDevice camera)
        {
            if (!GetEncoders(camera).Any())
                throw new ArgumentOutOfRangeException("camera", string.Format(Spark.Localization.Strings.NoMediaSourceEncoderDefined, camera.Name));
        }

        private static void EnsureCameraSupportsMediaSourceEncoderType(IDevice camera, Guid encoderUid)
        {
            if (!GetEncoders(camera).Any((enc) => enc.Uid == encoderUid))
                throw new NotSupportedException(string.Format(Spark.Localization.Strings.EncoderNotSupported, encoderUid, camera.Name));
        }

        void RegisterCamerasIntoContainer()
        {
            // The transient lifestyle makes each Resolve call return a new camera instance.
            ReflectionExtensions.GetConcreteClassesThatImplementInterface<ICamera>().
                ForEach((c) => container.Register(Component.For(c).LifeStyle.Is(Castle.Core.LifestyleType.Transient)));
        }

        readonly IWindsorContainer container;
        readonly SupportedCameras supportedCameras;

        static readonly ILog log = LogManager.GetLogger(typeof(CameraFactory));
    }
}
