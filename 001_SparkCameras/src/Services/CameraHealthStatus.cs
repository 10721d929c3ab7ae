/*
 * Lists a camera's health as ready, unreachable or unknown. Ready is zero, so it is the default
 * value.
 */
namespace Spark.Cameras.Services
{
    public enum CameraHealthStatus
    {
        Ready = 0,
        Unreachable,
        Unknown
    }
}
