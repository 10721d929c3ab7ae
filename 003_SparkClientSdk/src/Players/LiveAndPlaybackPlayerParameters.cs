using Spark.Interop.MediaData;

namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// Represents the base object that contains the necessary creation parameters to create a 
    /// live or playback player.
    /// </summary>
    public abstract class LiveAndPlaybackPlayerParameters : PlayerParameters
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LiveAndPlaybackPlayerParameters"/> class.
        /// </summary>
        protected LiveAndPlaybackPlayerParameters()
        {
            UseMediaFramePresenter = true;
            UseHardwareRendering = true;
            MediaFramePresenterParameters = new MediaFramesPresenterStreamParameters();
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use a MediaFramePresenter.
        /// </summary>
        public bool UseMediaFramePresenter { get; set; }

        /// <summary>
        /// Gets or sets a value that indicates whether to enable hardware rendering.
        /// </summary>
        public bool UseHardwareRendering { get; set; }

        /// <summary>
        /// Gets or sets parameters that apply to the media frame presenter in case one will be created.
        /// This property does not work if the flag <see cref="UseMediaFramePresenter"/>
        /// is not enabled (enabled by default).
        /// </summary>
        public MediaFramesPresenterStreamParameters MediaFramePresenterParameters { get; set; }
    }
}
