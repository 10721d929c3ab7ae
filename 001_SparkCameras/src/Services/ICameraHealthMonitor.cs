/*
 * Declares a disposable monitor that is queried for a camera's health by device id.
 */
using System;
namespace Spark.Cameras.Services
{
    public interface ICameraHealthMonitor : IDisposable
    {
        CameraHealthStatus GetCameraStatus(Guid deviceId);
        
        bool IsRunning { get; }
    }
}
