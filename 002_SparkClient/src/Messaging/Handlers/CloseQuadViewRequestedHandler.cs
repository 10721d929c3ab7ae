/*
 * Closes a quad view by hiding the dockable document whose id is the string form of the message's
 * quad Guid. The only state it keeps is the manager factory.
 */
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Messaging;

namespace Spark.Client.Messaging.Handlers
{
    using Spark.Client.Sdk;
    using Spark.Client.Service;

    internal class CloseQuadViewRequestedHandler : AbstractMessageHandler<CloseQuadViewRequested>, INeedSafeSubscription
    {

        #region ctor

        public CloseQuadViewRequestedHandler(IDockableWindowsManagerFactory factory)
        {
            this.factory = factory;
        }

        #endregion

        #region field

        private readonly IDockableWindowsManagerFactory factory;

        #endregion

        #region IMessageHandler Member

        public override void Handle(object sender, CloseQuadViewRequested message)
        {
            IDockableWindowsManager manager = factory.Create();
            // Guid.ToString() gives the hyphenated lowercase form, for example
            // 3f2504e0-4f89-11d3-9a0c-0305e82c3301, and that text must equal the document's id.
            manager.HideDocument(message.QuadUid.ToString());
        }

        #endregion
    }
}
