/*
 * Typed view of a resource tagged "sendemailaction" that exposes six string elements through the
 * base element helpers. Each getter returns an empty string when the element is missing, and each
 * setter goes through SetElementValue, which ignores missing, read-only or unchanged elements
 * without reporting it.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Protocol.Factories;

namespace Spark.Client.Sdk.Protocol
{
    [ResourceType("sendemailaction")]
    internal class SendEmailAction : Resource, ISendEmailAction
    {
        public SendEmailAction(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        /// <summary>
        /// The lambda passes the property itself, and the base class takes the element name from
        /// that expression.
        /// </summary>
        [ElementName("address")]
        public string Address
        {
            get { return GetElementValue(() => Address, string.Empty); }
            set { SetElementValue(() => Address, value); }
        }

        [ElementName("body")]
        public string Body
        {
            get { return GetElementValue(() => Body, string.Empty); }
            set { SetElementValue(() => Body, value); }
        }

        [ElementName("footer")]
        public string Footer
        {
            get { return GetElementValue(() => Footer, string.Empty); }
            set { SetElementValue(() => Footer, value); }
        }

        [ElementName("header")]
        public string Header
        {
            get { return GetElementValue(() => Header, string.Empty); }
            set { SetElementValue(() => Header, value); }
        }

        [ElementName("receiver")]
        public string Receiver
        {
            get { return GetElementValue(() => Receiver, string.Empty); }
            set { SetElementValue(() => Receiver, value); }
        }

        [ElementName("subject")]
        public string Subject
        {
            get { return GetElementValue(() => Subject, string.Empty); }
            set { SetElementValue(() => Subject, value); }
        }
    }
}
