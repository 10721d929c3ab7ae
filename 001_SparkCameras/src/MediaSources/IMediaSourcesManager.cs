/*
 * Declares a manager that plays, pauses and stops media sources, with each source passed in as an
 * argument. It also lets callers add, remove and query sources in an auto-play subscription.
 */
using System;
namespace Spark.Cameras.MediaSources
{
    public interface IMediaSourcesManager : IDisposable
    {
        void Play(IMediaSource subscriber);
        void Pause(IMediaSource subscriber);
        void Stop(IMediaSource subscriber);
        void WaitForStop(IMediaSource subscriber);
        void SubscribeForAutoPlay(IMediaSource subscriber);
        void UnsubscribeForAutoPlay(IMediaSource subscriber);
        bool IsSubscribedForAutoPlay(IMediaSource subscriber);
    }
}
