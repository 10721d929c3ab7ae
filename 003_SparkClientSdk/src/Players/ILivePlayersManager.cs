using System;

namespace Spark.Client.Sdk.Players
{
    /// <summary>
    ///     Interface for managing live (source) players.
    /// </summary>
	// ReSharper disable once InconsistentNaming
    public interface ILivePlayersManager : IDisposable
    {
        /// <summary>
        ///     Begins playing acquired data.
        /// </summary>
        /// <param name="subscriber">Subscriber.</param>
        void Play(ILivePlayer subscriber);

        /// <summary>
        ///     Pauses playing acquired data
        /// </summary>
        /// <param name="subscriber">Subscriber.</param>
        void Pause(ILivePlayer subscriber);

        /// <summary>
        ///     Stops acquiring data (non blocking).
        /// </summary>
        /// <param name="subscriber">Subscriber.</param>
        void Stop(ILivePlayer subscriber);

        /// <summary>
        ///     Blocks until acquiring of the data stops.
        /// </summary>
        /// <param name="subscriber">Subscriber.</param>
        void WaitForStop(ILivePlayer subscriber);

        /// <summary>
        ///     Subscribes player for auto play when manager is playing data.
        /// </summary>
        /// <param name="subscriber">Player to be subscribed.</param>
        void SubscribeForAutoPlay(ILivePlayer subscriber);

        /// <summary>
        ///     Unsubscribes player from auto play even when manager is playing data.
        /// </summary>
        /// <param name="subscriber">Player to be unsubscribed.</param>
        void UnsubscribeForAutoPlay(ILivePlayer subscriber);

        /// <summary>
        ///     Gets a flag if player is subscribed for auto play
        /// </summary>
        /// <param name="subscriber">Player to inspect</param>
        /// <returns>flag</returns>
        bool IsSubscribedForAutoPlay(ILivePlayer subscriber);

        /// <summary>
        ///     Enables additional stream of the player.
        /// </summary>
        /// <param name="subscriber">Player on which to enable stream.</param>
        /// <param name="streamUid">Stream to enable.</param>
        void EnableAdditionalStream(ILivePlayer subscriber, Guid streamUid);

        /// <summary>
        ///     Disables additional stream of the player.
        /// </summary>
        /// <param name="subscriber">Player on which to disable stream.</param>
        /// <param name="streamUid">Stream to disable.</param>
        void DisableAdditionalStream(ILivePlayer subscriber, Guid streamUid);

        /// <summary>
        ///     Disables all additional streams of the player.
        /// </summary>
        /// <param name="subscriber">Player on which to disable all streams.</param>
        void DisableAdditionalStreams(ILivePlayer subscriber);
    }
}
