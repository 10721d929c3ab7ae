using System.ComponentModel;

namespace Spark.Client.Sdk
{
    /// <summary>
    /// Determines the possible values of the calibration status of a Analytics Stream Perimeter Engine.
    /// </summary>
    public enum AnalyticsStreamPerimeterEngineCalibrationStatus
    {
        /// <summary>Unknown.</summary>
        [Description("unknown")]
        Unknown,

        /// <summary>2D calibration.</summary>
        [Description("2d")]
        Calibrated2D,

        /// <summary>3d calibration.</summary>
        [Description("3d")]
        Calibrated3D,

        /// <summary>2D AI calibration.</summary>
        [Description("ai2d")]
        AI,

        /// <summary>3D AI calibration.</summary>
        [Description("ai3d")]
        AI3D,
    }
}
