/*
 * Handles a logout request only when membership reports a current user session; with no session
 * the message is ignored. With a session, the handler hands saving the docking layout and cleaning
 * up the window manager to the dispatcher. It then logs the user out and broadcasts UserLoggedOut
 * carrying the user from the request. Layout errors are swallowed so they cannot stop the logout.
 * Failures of the logout or the broadcast are logged and not rethrown.
 */
using Spark.Utils.MVVM;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;
using Spark.Client.Service;
using Spark.Membership;
using log4net;
using Spark.UserControls.Messaging;
using Spark.Client;
using Spark.Utils;
using System;

namespace Spark.Client.Messaging.Handlers
{
    public class LogoutRequestedHandler : AbstractMessageHandler<LogoutRequested>
    {
        #region field

        private readonly ISmartDispatcher dispatcher;
        private readonly IDockableWindowsManagerFactory factory;
        private readonly IMembership membership;
        private readonly IMessageBroker broker;
        private static readonly ILog logger = LogManager.GetLogger(typeof(LogoutRequestedHandler));


        #endregion

        #region ctor

        public LogoutRequestedHandler(
            ISmartDispatcher dispatcher,
            IDockableWindowsManagerFactory factory,
            IMembershipFactory membershipFactory,
            IMessageBroker broker)
        {
            this.dispatcher = dispatcher;
            this.factory = factory;

            // The membership instance is created once here and reused for every logout this
            // handler processes.
            this.membership = membershipFactory.Create();

            this.broker = broker;
        }

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, LogoutRequested message)
        {
            var session = membership.GetCurrentUserSession();
            if (session != null)
            {
                try
                {
                    dispatcher.SafeAccess(() =>
                        {
                            // Any layout or cleanup exception is swallowed here, so it is neither
                            // logged nor able to stop the logout below.
                            try
                            {
                                IDockableWindowsManager manager = factory.Create();
                                manager.SaveLayout();
                                manager.CleanUp();
                            }
                            catch (Exception)
                            {
                            }
                        });

                   
                    membership.Logout();
                    // This broadcast happens only after Logout returns; if Logout throws, no
                    // UserLoggedOut is sent.
                    broker.Broadcast(this, new UserLoggedOut(message.User));
                }
                catch (Exception ex)
                {
                    logger.Error("Logout failed.", ex);
                }


            }

        }

        #endregion
    }
}
