/*
 * Creates archive players of three kinds: playback, export and thumbnails. Each one is constructed
 * with an IBaseMediaSourceResolver taken from the Windsor container and then initialized with its
 * parameters, the recorded stream and the archive path. Every player that initializes successfully
 * is tracked in a disposable collection. Release removes a player from tracking, and Dispose
 * disposes the collection.
 */
using Castle.Windsor;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Players;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Players;
using Spark.Media;
using System;
using System.Collections.Generic;

namespace Spark.Client.Sdk.Export.Factories
{
    /// <summary>
    /// Factory for Player objects
    /// </summary>
    internal class PlayersFactory : IDisposable
    {
        #region Private & Protected Fields

        /// <summary>
        /// Reference to container
        /// </summary>
        private readonly IWindsorContainer container;

        /// <summary>
        /// Collection of disposable players
        /// </summary>
        private DisposableItemsCollection players;

        /// <summary>
        /// Indicates whether the object is disposed
        /// </summary>
        private bool disposed;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="PlayersFactory"/> class.
        /// </summary>
        public PlayersFactory(IWindsorContainer container)
        {
            // Supplies the media source resolver for each new player.
            this.container = container;

            players = new DisposableItemsCollection();
            disposed = false;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Create a new PlaybackPlayer
        /// </summary>
        public IPlaybackPlayer CreateSparkArchivePlaybackPlayer(PlaybackPlayerParameters parameters, IRecordedStream recordedStream, string archivePath)
        {
            // Initialize runs before the player is tracked, so a player whose initialization
            // throws is never added to the collection.
            var player = new SparkArchivePlaybackPlayer(container.Resolve<IBaseMediaSourceResolver>());
            player.Initialize(parameters, recordedStream, archivePath);
            players.Add(player);
            return player;
        }

        /// <summary>
        /// Create a new ExportPlayer
        /// </summary>
        public IExportPlayer CreateSparkArchiveExportPlayer(ExportPlayerParameters parameters, IRecordedStream recordedStream, string archivePath)
        {
            // Same construct, initialize and track sequence as the playback player.
            var player = new SparkArchiveExportPlayer(container.Resolve<IBaseMediaSourceResolver>());
            player.Initialize(parameters, recordedStream, archivePath);
            players.Add(player);
            return player;
        }

        /// <summary>
        /// Create a new ThumbnailsPlayer
        /// </summary>
        public IThumbnailsPlayer CreateSparkArchiveThumbnailsPlayer(ThumbnailsPlayerParameters parameters, IRecordedStream recordedStream, string archivePath)
        {
            // Same sequence again, for thumbnail extraction.
            var player = new SparkArchiveThumbnailsPlayer(container.Resolve<IBaseMediaSourceResolver>());
            player.Initialize(parameters, recordedStream, archivePath);
            players.Add(player);
            return player;
        }

        /// <summary>
        /// Release a Player
        /// </summary>
        public void Release(IPlayer player)
        {
            if (player == null)
            {
                throw new ArgumentNullException("player");
            }

            // Takes any IPlayer, so one Release covers all three player kinds.
            players.Remove(player);
        }

        /// <summary>
        /// Managed cleanup disposes the tracked players. Afterwards the field is null, so Create or
        /// Release throw.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    players.Dispose();
                }

                players = null;

                disposed = true;
            }
        }

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
