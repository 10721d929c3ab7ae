/*
 * Exposes a source stream's id as a Guid, stored as a string in the uid element through
 * ComplexElement's read and write helpers.
 */
using System;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Protocol
{
	/// <summary>
	/// Represents an episode/sourcestream link.
	/// </summary>
	internal class SourceStream : ComplexElement, ISourceStream
	{
		public SourceStream(Resource resource, Spark.Protocol.Interop.Common.Element protocolElement)
			: base(resource, protocolElement)
		{
		}

		#region ISourceStream Members

		[ElementName("uid")]
		public Guid StreamUid
		{
			// Reads the string value, with an empty string as fallback, then converts it with
			// ToSdkGuid.
			get { return GetElementValue(() => StreamUid, string.Empty).ToSdkGuid(); }
			set { SetElementValue(() => StreamUid, value.ToSdkString()); }
		}

		#endregion
	}
}
