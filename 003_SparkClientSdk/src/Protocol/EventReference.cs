/*
 * Wraps an event_ref protocol element, exposing the referenced resource id as a Guid and the
 * status name as a string, each kept in its own named element through ComplexElement's helpers.
 */
using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Protocol.Interop.Common;

namespace Spark.Client.Sdk.Protocol
{
	/// <summary>
	/// Represents a reference to an event.
	/// </summary>
	[ElementName("event_ref")]
	internal class EventReference : ComplexElement, IEventReference
	{
		/// <summary>
		/// Builds a reference without a resource or protocol element, unlike the wrapping
		/// constructor below.
		/// </summary>
		public EventReference()
		{
		}

		public EventReference(Resource resource, Spark.Protocol.Interop.Common.Element protocolElement)
			: base(resource, protocolElement)
		{
		}

		#region IEventReference Members

		[ElementName("resource")]
		public Guid ResourceUid
		{
			// The id is stored as a string, so it passes through ToSdkGuid when read and
			// ToSdkString when written.
			get { return GetElementValue(() => ResourceUid, string.Empty).ToSdkGuid(); }
			set { SetElementValue(() => ResourceUid, value.ToSdkString()); }
		}

		[ElementName("status_name")]
		public string StatusName
		{
			get { return GetElementValue(() => StatusName, string.Empty); }
			set { SetElementValue(() => StatusName, value); }
		}

		#endregion
	}
}
