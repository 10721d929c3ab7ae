/*
 * Handles the ActivateCameraPlaybackSnapshot message. The handler receives a dockable windows
 * manager factory by injection and creates its manager once, in the constructor.
 */
using Spark.Client.Service;
using Spark.UserControls.Messaging;
using Topics.Radical.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    using Spark.Client.Presentation.Docking;

    internal class ActivateCameraPlaybackSnapshotHandler : AbstractMessageHandler<ActivateCameraPlaybackSnapshot>
    {
        #region Constructors and Destructors

        private readonly IDockableWindowsManager dockableWindowsManager;

        public ActivateCameraPlaybackSnapshotHandler(
            IDockableWindowsManagerFactory dockableWindowsManagerFactory)
        {
            // The manager is created once per handler instance and kept in the field. Other
            // handlers in this document instead call Create each time a message arrives.
            this.dockableWindowsManager = dockableWindowsManagerFactory.Create();
        }

        #endregion

        #region Public Methods

        public override void Handle(object sender, ActivateCameraPlaybackSnapshot message)
        {
            
        }

        #endregion
    }
}
