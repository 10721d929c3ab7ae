/*
 * Handles an ActivateAlarmsQuadViewRequested message by asking a dockable windows manager to
 * activate an alarms quad view backed by AlarmsQuadViewModel. The manager passes the view model
 * back through a callback, which first initialises it with the message's visualization mode. If
 * the view is docked rather than floating, every other docked document is hidden. A floating view
 * leaves the docked layout untouched.
 */
using log4net;
using Spark.DAL;
using Spark.Client.Presentation.Alarms;
using Spark.UserControls.Messaging;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    using Spark.Client.Service;
    using Spark.Utils.Settings;

    internal class ActivateAlarmsQuadViewRequestedHandler : AbstractMessageHandler<ActivateAlarmsQuadViewRequested>
    {
        #region field

        private static readonly ILog log = LogManager.GetLogger(typeof(ActivateAlarmsQuadViewRequestedHandler));

        private readonly IDockableWindowsManagerFactory factory;
        private readonly IAppConfiguration appConfiguration;

        #endregion

        #region ctor

        public ActivateAlarmsQuadViewRequestedHandler(
            IDockableWindowsManagerFactory factory,
            IAppConfiguration appConfiguration)
        {       
            this.factory = factory;
            this.appConfiguration = appConfiguration;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, ActivateAlarmsQuadViewRequested message)
        {
            // The manager comes from the factory on every message and is never kept in a field.
            IDockableWindowsManager manager = factory.Create();

            manager.ActivateAlarmsQuadView<AlarmsQuadViewModel>(vm =>
            {
                vm.Initialize(message.VisualizationMode);              

                // Hide all docked other documents
                if (!vm.IsFloating)
                {
                    // Passing the view's own ContentId keeps this alarms view out of the set being
                    // hidden.
                    manager.HideAllDockedDocumentsButThis(vm.ContentId);
                }
            });
        }

        #endregion
    }
}
