/*
 * Applies the culture name from the message to the Strings, Images and exception-message resource
 * classes, so later lookups use that language.
 */
using Topics.Radical.Messaging;
using Spark.Utils.Messaging;
using Spark.Localization;
using System.Globalization;

namespace Spark.Client.Messaging.Handlers
{
    internal class CultureChangedHandler : AbstractMessageHandler<CultureChanged>
    {
        #region AbstractMessageHandler<CultureChanged> Members

        public override void Handle(object sender, CultureChanged message)
        {
            // Change the culture for controls
            Strings.Culture = new CultureInfo(message.Culture);
            // A separate CultureInfo is built for each class. An unknown name throws on the first
            // one, which leaves all three unchanged.
            Images.Culture = new CultureInfo(message.Culture);
            Spark.Utils.Exceptions.Exceptions.Culture = new CultureInfo(message.Culture);
        }

        #endregion //AbstractMessageHandler<CultureChanged> Members
    }
}
