/*
 * Forwards an ActivatePopupQuadViewRequested message unchanged to a dockable windows manager
 * obtained from the factory, which shows it as a popup quad. The handler holds only the factory
 * and makes no decisions of its own. Everything the popup needs must travel on the message itself.
 */
using log4net;
using Spark.UserControls.Messaging;
using Spark.Utils.MVVM;
using Spark.Utils.Settings;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;

using Spark.Client.Service;

namespace Spark.Client.Messaging.Handlers
{
    using System.Windows;

    internal class ActivatePopupQuadViewRequestedHandler : AbstractMessageHandler<ActivatePopupQuadViewRequested>
    {
        #region field

        private static readonly ILog log = LogManager.GetLogger(typeof(ActivatePopupQuadViewRequestedHandler));

        private readonly IDockableWindowsManagerFactory factory;
        #endregion

        #region ctor

        public ActivatePopupQuadViewRequestedHandler(
                    IDockableWindowsManagerFactory factory)
        {

            this.factory = factory;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, ActivatePopupQuadViewRequested message)
        {
           // The manager is requested anew for each message; none is cached between calls.
           IDockableWindowsManager manager = factory.Create();
           manager.ShowPopupQuad(message);
        }

        #endregion
    }
}
