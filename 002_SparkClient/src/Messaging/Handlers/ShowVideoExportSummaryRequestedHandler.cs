/*
 * Handles ShowVideoExportSummaryRequested by activating the export summary tool pane through the
 * dockable windows manager. The pane is addressed by the string form of a content id.
 */
namespace Spark.Client.Messaging.Handlers
{
    using Spark.Client.Presentation.Docking;
    using Spark.Client.Service;
    using Spark.UserControls.Messaging;
    using Topics.Radical.Messaging;

    public class ShowVideoExportSummaryRequestedHandler : AbstractMessageHandler<ShowVideoExportSummaryRequested>
    {
        #region Fields

        private readonly IDockableWindowsManagerFactory dockableWindowsManagerFactory;

        #endregion

        #region Constructors and Destructors

        public ShowVideoExportSummaryRequestedHandler(IDockableWindowsManagerFactory dockableWindowsManagerFactory)
        {
            this.dockableWindowsManagerFactory = dockableWindowsManagerFactory;
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, ShowVideoExportSummaryRequested message)
        {
            // A manager is obtained from the factory for each message.
            var dockingManager = this.dockableWindowsManagerFactory.Create();
            // The pane is looked up by the enum member name of ToolPanesContentIds.ExportSummary,
            // so the string must match the id the pane was registered under.
            dockingManager.ActivateTool(ToolPanesContentIds.ExportSummary.ToString());
        }

        #endregion
    }
}
