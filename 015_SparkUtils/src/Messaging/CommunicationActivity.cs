/*
 * Plain message classes that carry the values a subscriber needs: a purge flag, a tile position
 * within a quad container, a high-quality stream limit, a message service port and a touch support
 * flag. Two of them carry no data and act as bare signals.
 */
namespace Spark.Utils.Messaging
{
    using System;
    using Topics.Radical.ComponentModel.Messaging;

    /// <summary>
    /// ActiveNotificationPurge is set only through the constructor, so a subscriber cannot alter a
    /// received instance.
    /// </summary>
    public class ActiveNotificationPurgeChanged
    {
        public ActiveNotificationPurgeChanged(bool activeNotificationPurge)
        {
            this.ActiveNotificationPurge = activeNotificationPurge;
        }

        public bool ActiveNotificationPurge { get; private set; }
    }

    public class CollapsedMessageBoxesForCloseHighQualityStreamRequest
    {
        public CollapsedMessageBoxesForCloseHighQualityStreamRequest()
        {
        }
    }

    public class CollapsedMessageBoxForCloseHighQualityStreamRequest
    {
        /// <summary>
        /// Identifies one tile by its quad container id together with its position within that
        /// container.
        /// </summary>
        public CollapsedMessageBoxForCloseHighQualityStreamRequest(Guid quadContainerId,
                                                                   int tilePositionInQuadContainer)
        {
            QuadContainerId = quadContainerId;
            TilePositionInQuadContainer = tilePositionInQuadContainer;
        }

        /// <summary>
        /// Unlike the read-only messages, these properties have public setters, so any holder can
        /// change them after the message is published.
        /// </summary>
        public Guid QuadContainerId { get; set; }
        public int TilePositionInQuadContainer { get; set; }
    }

    public class ConfigurationChangedRequest
    {
        public ConfigurationChangedRequest()
        {
        }
    }

    public class MaximumNumberOfHighQualityStreamsConfigurationChanged
    {
        public MaximumNumberOfHighQualityStreamsConfigurationChanged(int maximumNumberOfHighQualityStreams)
        {
            MaximumNumberOfHighQualityStreams = maximumNumberOfHighQualityStreams;
        }


        public int MaximumNumberOfHighQualityStreams { get; set; }
    }

    public class MessageServicePortChangedRequest
    {
        public MessageServicePortChangedRequest(int port)
        {
            Port = port;
        }
        public int Port { get; set; }
    }

    public class SystemTouchSupportedChanged
    {
        public SystemTouchSupportedChanged(bool isSystemTouchSupported)
        {
            IsSystemTouchSupported = isSystemTouchSupported;
        }

        public bool IsSystemTouchSupported { get; set; }
    }
}
