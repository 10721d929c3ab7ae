/*
 * Handles ShowFrameworkElementInsideFlyoutControl by building a FlyoutControl around the message
 * content. The work-area flag is copied from the message, and the flyout is created already open
 * and set to dispose after closing.
 */
namespace Spark.Client.Messaging.Handlers
{
    using Spark.UserControls.Controls;
    using Spark.UserControls.Messaging;

    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Messaging;

    internal class ShowFrameworkElementInsideFlyoutControlHandler :
        AbstractMessageHandler<ShowFrameworkElementInsideFlyoutControl>, INeedSafeSubscription
    {
        #region Public Methods

        public override void Handle(object sender, ShowFrameworkElementInsideFlyoutControl message)
        {
            // Everything is set in the object initializer, including IsOpen = true. The flyout's
            // own properties therefore decide how it appears and is cleaned up, since the handler
            // keeps no reference to it once Handle returns.
            var flyoutControl = new FlyoutControl
            {
                ShowInWorkArea = message.ShowInWorkArea,
                IsDisposeAfterClose = true,
                Body = message.Content,
                IsOpen = true
            };
        }

        #endregion
    }
}
