/*
 * Declares a disposable monitor that exposes its running state and the number of open high-quality
 * streams.
 */
using System;
namespace Spark.Cameras.Services
{
    public interface IHighQualityMonitor : IDisposable
    {
        bool IsRunning { get; }
        int NumberOfHighQualityStreamsOpened { get; }
    }
}
