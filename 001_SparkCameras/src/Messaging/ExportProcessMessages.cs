/*
 * Defines data objects tied to one export process. A shared abstract base stores the ExportProcess
 * given at construction behind a private setter. Each derived class adds what it reports, such as
 * a status transition, updated statistics, a log message or a free-space shortfall. Two further
 * classes stand apart from that base and describe a tile in a quad container instead.
 */
using System;
using Spark.Cameras.Export;

namespace Spark.Cameras.Messaging
{
    public class ExportProcessEnqueued : AbstractExportProcessMessage
    {
        public ExportProcessEnqueued(ExportProcess exportProcess)
            : base(exportProcess)
        {

        }
    }

    /// <summary>
    /// Every derived constructor passes the process up through this one. Outside this class the
    /// process cannot be replaced after construction.
    /// </summary>
    public abstract class AbstractExportProcessMessage
    {
        public AbstractExportProcessMessage(ExportProcess exportProcess)
        {
            ExportProcess = exportProcess;
        }

        public ExportProcess ExportProcess { get; private set; }
    }

    public class ExportProcessNotEnoughtFreeSpaceAvailable : AbstractExportProcessMessage
    {
        /// <summary>
        /// Both byte counts are unsigned 64-bit values, so they hold any file-system size and can
        /// never be negative.
        /// </summary>
        public ExportProcessNotEnoughtFreeSpaceAvailable(ExportProcess exportProcess, ulong exportNeededBytes, ulong exportDestinationFolderFreeBytes, bool abortExport)
            : base (exportProcess)
        {
            ExportNeededBytes = exportNeededBytes;
            ExportDestinationFolderFreeBytes = exportDestinationFolderFreeBytes;
            AbortExport = abortExport;
        }

        public ulong ExportNeededBytes { get; private set; }

        public ulong ExportDestinationFolderFreeBytes { get; private set; }

        /// <summary>
        /// Only this member keeps a public setter, so code holding the message can change the abort
        /// decision after construction while the byte counts stay fixed.
        /// </summary>
        public bool AbortExport { get; set; }
    }

    public class ExportProcessRemoved : AbstractExportProcessMessage
    {
        public ExportProcessRemoved(ExportProcess exportProcess)
            : base (exportProcess)
        {

        }
    }

    public class ExportProcessStatisticsUpdated : AbstractExportProcessMessage
    {
        public ExportProcessStatisticsUpdated(ExportProcess exportProcess, ExportStatistics statistics)
            : base(exportProcess)
        {
            Statistics = statistics;
        }

        public ExportStatistics Statistics { get; private set; }
    }

    public class ExportProcessStatusChanged : AbstractExportProcessMessage
    {
        /// <summary>
        /// Keeping both the previous and the new status lets a receiver tell which transition
        /// happened without tracking the status itself.
        /// </summary>
        public ExportProcessStatusChanged(ExportProcess exportProcess, ExportStatus oldStatus, ExportStatus newStatus)
            : base(exportProcess)
        {
            OldStatus = oldStatus;
            NewStatus = newStatus;
        }

        public ExportStatus OldStatus { get; private set; }

        public ExportStatus NewStatus { get; private set; }
    }

    public class ExportProcessMessageAdded : AbstractExportProcessMessage
    {
        public ExportProcessMessageAdded(ExportProcess exportProcess, ExportMessage message)
            : base(exportProcess)
        {
            Message = message;
        }

        public ExportMessage Message { get; private set; }
    }

    public class ExportProcessDisconnectFromCameraHighQualityEncoders : AbstractExportProcessMessage
    {
        public ExportProcessDisconnectFromCameraHighQualityEncoders(ExportProcess exportProcess)
            : base(exportProcess)
        {

        }
    }

    /// <summary>
    /// Has no members; only its type conveys the request.
    /// </summary>
    public class ShowMessageBoxesForCloseHighQualityStreamRequest
    {
    }

    public class HighQualityRequest
    {
        /// <summary>
        /// IsMaxOpenedHighQualityStreams is not set here, so it starts false until someone assigns
        /// it.
        /// </summary>
        public HighQualityRequest(Guid quadContainerId, int tilePositionInQuadContainer
            , bool isRequestSwitchToHighQualityStream)
        {
            QuadContainerId = quadContainerId;
            TilePositionInQuadContainer = tilePositionInQuadContainer;
            IsRequestSwitchToHighQualityStream = isRequestSwitchToHighQualityStream;
        }

        public Guid QuadContainerId { get; set; }

        public int TilePositionInQuadContainer { get; set; }

        public bool IsRequestSwitchToHighQualityStream { get; set; }

        public bool IsMaxOpenedHighQualityStreams { get; set; }
    }
}
