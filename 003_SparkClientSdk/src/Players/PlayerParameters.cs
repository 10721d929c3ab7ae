using Spark.Interop.MediaData;

namespace Spark.Client.Sdk.Players
{
    /// <summary>
    /// Represents the base class for player parameters.
    /// </summary>
    public class PlayerParameters
    {
        /// <summary>
        /// Gets or sets the GPU coding to use.
        /// </summary>
        public CodecsGpuCoding GpuDecoding { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayerParameters"/> class.
        /// </summary>
        public PlayerParameters()
        {
            GpuDecoding = CodecsGpuCoding.No;
        }
    }
}
