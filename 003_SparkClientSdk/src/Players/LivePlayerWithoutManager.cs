using Spark.Interop.MediaData;
using Spark.Media;
using System;
using System.Linq;

namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// Represents the base class for live-only players.
    /// </summary>
    internal abstract class LivePlayerWithoutManager : AbstractPlayer, ILivePlayer
    {
        #region Private variables

        /// <summary>
        /// A value that indicates whether the player is in a state that it is
        /// capable of starting playback on next execution of the Play command.
        /// </summary>
        private bool canPlay;

        /// <summary>
        /// The value that indicates whether the object has been disposed already.
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="LivePlayerWithoutManager"/> class 
        /// using the specified media source resolver.
        /// </summary>
        /// <param name="resolver">The media source resolver.</param>
        protected LivePlayerWithoutManager(IBaseMediaSourceResolver resolver) : base(resolver)
        {
            canPlay = false;
            disposed = false;
        }

        #endregion

        #region ILivePlayer Members

        /// <summary>
        /// Gets the source stream.
        /// </summary>
        ILiveStream ILivePlayer.SourceStream
        {
            get
            {
                return SourceStream as ILiveStream;
            }
        }

        #endregion

        #region Interface Properties

        /// <summary>
        /// Gets a value that indicates whether the player is in a state that it is
        /// capable of starting playback on next execution of the Play command.
        /// Use this to enable or disable UI controls.
        /// </summary>
        public bool CanPlay
        {
            get
            {
                return canPlay;
            }
            protected set
            {
                if (canPlay != value)
                {
                    bool oldValue = canPlay;
                    canPlay = value;
                    FireOnCanPlayChanged(new CanExecutePlayerOperationsChangedEventArgs(oldValue, value));
                }
            }
        }

        #endregion

        #region Interface Methods

        /// <summary>
        /// Begins reproduction of the media source.
        /// </summary>
        public void Play()
        {
            baseMediaSource?.Play();
        }

        #endregion

        #region Interface Events

        /// <summary>
        /// Occurs when the value of the property <see cref="CanPlay"/> changes.
        /// </summary>
        public event OnCanExecutePlayerOperationsChangedEventHanlder OnCanPlayChanged;

        /// <summary>
        /// Fires the OnCanPlayChanged event with the specified event data.
        /// </summary>
        /// <param name="e">The event data.</param>
        private void FireOnCanPlayChanged(CanExecutePlayerOperationsChangedEventArgs e)
        {
            OnCanPlayChanged?.Invoke(this, e);
        }

        #endregion

        #region AbstractPlayer Members

        /// <summary>
        /// Create an object that contains the media source creation parameters.
        /// </summary>
        /// <param name="parameters">
        /// The player parameters are specified in the player creation. 
        /// It must be the same player parameters object than are passed when 
        /// the player has been created using <see cref="IPlayerFactory"/>.
        /// </param>
        /// <param name="mainSourceStream">
        /// The stream's source of the player.
        /// </param>
        /// <returns>
        /// The media source creation parameters.
        /// </returns>
        protected override AcquisitionParameters CreateAcquisitionParameters(PlayerParameters parameters, IStream mainSourceStream)
        {
            LivePlayerParameters livePlayerParameters = parameters as LivePlayerParameters;
            if (livePlayerParameters == null)
            {
                throw new ArgumentException("Player parameters are not LivePlayerParameters.", "parameters");
            }
            ILiveStream mainLiveSourceStream = mainSourceStream as ILiveStream;
            if (mainLiveSourceStream == null)
            {
                throw new ArgumentException("Main source stream is not a live stream.", "mainSourceStream");
            }

            AcquisitionParameters mediaSourceParue = new AcquisitionParameters
            {
                MainMediaSourceParameters = CreateMediaSourceParameters(mainLiveSourceStream),
                DecodedFramePixelFormat = System.Windows.Media.PixelFormats.Bgr24,
                DecodingLibrary = CodecsLibrary.Automatic,
                GpuDecoding = livePlayerParameters.GpuDecoding,
                UseMediaFramePresenter = livePlayerParameters.UseMediaFramePresenter,
                HardwareRenderingEnabled = livePlayerParameters.UseHardwareRendering,
                MainStreamPresenterParameters = livePlayerParameters.MediaFramePresenterParameters
            };

            if (mainSourceStream is IVideoStream)
            {
                mediaSourceParue.VideoMediaSourcesParameters.Add(mediaSourceParue.MainMediaSourceParameters);
            }
            else if (mainSourceStream is IAnalyticsStream)
            {
                mediaSourceParue.MetadataMediaSourcesParameters.Add(mediaSourceParue.MainMediaSourceParameters);
            }
            else if (mainSourceStream is IAudioStream)
            {
                mediaSourceParue.AudioMediaSourcesParameters.Add(mediaSourceParue.MainMediaSourceParameters);
            }

            return mediaSourceParue;
        }

        /// <summary>
        /// Resolve the player object.
        /// </summary>
        /// <param name="parameters">
        /// The player parameters are specified in the player creation. 
        /// It must be the same player parameters object than are passed when 
        /// the player has been created using <see cref="IPlayerFactory"/>.
        /// </param>
        /// <param name="mainSourceStream">
        /// The stream's source of the player.
        /// </param>
        protected override void ResolveBaseMediaSource(PlayerParameters parameters, IStream mainSourceStream)
        {
            AcquisitionParameters mediaSourceParameters = CreateAcquisitionParameters(parameters, mainSourceStream);
            baseMediaSource = resolver.ResolveTransient(mainSourceStream.Uid, mediaSourceParameters);
        }

        /// <summary>
        /// Resets the performance counters.
        /// This method can be inefficient but is useful for critical timely
        /// applications that need to use the average playback performance counters.
        /// </summary>
        public void ResetPlaybackCriticalPerformances()
        {
            baseMediaSource?.ResetPlaybackCriticalPerformances();
        }

        /// <summary>
        /// Refreshes the property <see cref="AbstractPlayer.CanExecutePlayerOperations"/> calling to the implementation.
        /// </summary>
        protected override void RefreshOnCanExecutePlayerOperations()
        {
            base.RefreshOnCanExecutePlayerOperations();
            if (baseMediaSource == null)
            {
                CanPlay = false;
                return;
            }

            CanPlay = baseMediaSource.IsStopped;
        }

        /// <summary>
        /// Releases all resources used in the <see cref="AbstractPlayer"/> object.
        /// </summary>
        /// <param name="disposing">
        /// True to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        /// <see cref="IDisposable.Dispose"/>
        /// <remarks>
        /// Dispose(bool disposing) executes in two distinct scenarios.
        /// If disposing equals true, the method has been called directly or indirectly by a user's code. 
        /// Managed and unmanaged resources can be disposed.
        /// If disposing equals false, the method has been called by the runtime from inside the finalizer 
        /// and you should not reference other objects. Only unmanaged resources can be disposed.
        /// </remarks>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
