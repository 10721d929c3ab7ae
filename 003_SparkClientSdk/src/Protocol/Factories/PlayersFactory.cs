/*
 * Creates the four player kinds (live, playback, export and thumbnails), each built with a media
 * source resolver taken from the Windsor container. Each player is initialized with its parameters
 * and stream and then held in a disposable collection. Release removes a player from that
 * collection and does nothing once the factory is disposed; Dispose disposes the collection only
 * once.
 */
using System;
using Castle.Windsor;
using Spark.Client.Sdk.Protocol.Players;
using Spark.Media;

namespace Spark.Client.Sdk.Protocol.Factories
{
    internal class PlayersFactory : IDisposable
    {
        private readonly IWindsorContainer container;

        /// <summary>
        /// Holds every player returned by the Create methods; the field is null after Dispose.
        /// </summary>
        private DisposableItemsCollection players;

        private bool disposed;

        public PlayersFactory(IWindsorContainer container)
        {
            this.container = container;
            players = new DisposableItemsCollection();
            disposed = false;
        }

        public Client.Sdk.Players.ILivePlayer CreateLivePlayer(Client.Sdk.Players.LivePlayerParameters parameters, ILiveStream videoStream)
        {
            // The live player is the only one that also takes the live players manager from the
            // container.
            var player = new SparkProtocolLivePlayer(container.Resolve<IBaseMediaSourceResolver>(), container.Resolve<Client.Sdk.Players.ILivePlayersManager>());
            player.Initialize(parameters, videoStream);
            // Added after Initialize, so a player whose Initialize throws is not held.
            players.Add(player);
            return player;
        }

        public Client.Sdk.Players.IPlaybackPlayer CreatePlaybackPlayer(Client.Sdk.Players.PlaybackPlayerParameters parameters, IRecordedStream recordedStream)
        {
            var player = new SparkProtocolPlaybackPlayer(container.Resolve<IBaseMediaSourceResolver>());
            player.Initialize(parameters, recordedStream);
            players.Add(player);
            return player;
        }

        public Client.Sdk.Players.IExportPlayer CreateExportPlayer(Client.Sdk.Players.ExportPlayerParameters parameters, IRecordedStream recordedStream)
        {
            var player = new SparkProtocolExportPlayer(container.Resolve<IBaseMediaSourceResolver>());
            player.Initialize(parameters, recordedStream);
            players.Add(player);
            return player;
        }

        public Client.Sdk.Players.IThumbnailsPlayer CreateThumbnailsPlayer(Client.Sdk.Players.ThumbnailsPlayerParameters parameters, IRecordedStream recordedStream)
        {
            var player = new SparkProtocolThumbnailsPlayer(container.Resolve<IBaseMediaSourceResolver>());
            player.Initialize(parameters, recordedStream);
            players.Add(player);
            return player;
        }

        public void Release(Client.Sdk.Players.IPlayer player)
        {
            // After Dispose the collection is null, so this return comes first; at that point even
            // a null player is accepted without an exception.
            if (disposed)
            {
                // No need to release any player.
                return;
            }

            if (player == null)
            {
                throw new ArgumentNullException("player");
            }
            players.Remove(player);
        }

        /// <summary>
        /// Runs once; disposed stops a repeated call from touching the null collection.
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

        public void Dispose()
        {
            Dispose(true);
        }
    }
}
