/*
 * Defines the e-mail action resource, registered as "sendemailaction". Its six text settings each
 * live in a child XML element of the resource named by the property's ElementName attribute.
 * Getters fall back to an empty string when the element is absent, and setters write the value as
 * given, with no conversion.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Export
{
	[ResourceType("sendemailaction")]
    class SendEmailAction : Resource, ISendEmailAction
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SendEmailAction"/> class.
        /// </summary>
        /// <param name="resourcesFactory">resource factory to use</param>
        public SendEmailAction(ResourcesFactory resourcesFactory) :
			base(resourcesFactory)
        {
            // No implementation needed
        }

		#region ISendEmailAction implementation
		/// <inheritdoc/>
		[ElementName("address")]
		public string Address
		{
			// An empty stored value and a missing element both read as an empty string, so callers
			// cannot tell them apart.
			get { return GetElementValue(() => Address, string.Empty); }
			set { SetElementValue(() => Address, value); }
		}
		
		/// <inheritdoc/>
		[ElementName("body")]
		public string Body
		{
			get { return GetElementValue(() => Body, string.Empty); }
			set { SetElementValue(() => Body, value); }
		}
		
		/// <inheritdoc/>
		[ElementName("footer")]
		public string Footer
		{
			get { return GetElementValue(() => Footer, string.Empty); }
			set { SetElementValue(() => Footer, value); }
		}

		/// <inheritdoc/>
		[ElementName("header")]
		public string Header
		{
			get { return GetElementValue(() => Header, string.Empty); }
			set { SetElementValue(() => Header, value); }
		}

		/// <inheritdoc/>
		[ElementName("receiver")]
		public string Receiver
		{
			get { return GetElementValue(() => Receiver, string.Empty); }
			// Receiver and Address are stored in separate elements, so setting one leaves the
			// other unchanged.
			set { SetElementValue(() => Receiver, value); }
		}
		
		/// <inheritdoc/>
		[ElementName("subject")]
		public string Subject
		{
			get { return GetElementValue(() => Subject, string.Empty); }
			set { SetElementValue(() => Subject, value); }
		}
		#endregion
	}
}
