using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Extensions;
using Spark.Client.Sdk.Protocol.Factories;
using System;
using System.Linq.Expressions;

namespace Spark.Client.Sdk.Protocol
{
	/// <summary>
	/// Resource representing abstract stream. How it actually behaves is decided by the subclasses.
	/// </summary>
	internal abstract class Stream : Resource, IStream
	{
		protected readonly PlayersFactory playersFactory;

		protected Stream(ResourcesFactory resourcesFactory, PlayersFactory playersFactory)
			: base(resourcesFactory)
		{
			this.playersFactory = playersFactory;
		}

		/// <summary>
		/// Indicates whether stream is currently connected to appropriate stream source.
		/// </summary>
		[ElementName("connected")]
		public bool IsStreamConnected
		{
			get
			{
				return GetBooleanStatusValue(() => IsStreamConnected, default(bool));
			}
		}

		/// <summary>
		/// Indicates whether stream is currently have already received at least one frame.
		/// </summary>
		[ElementName("receiving")]
		public bool IsStreamReceiving
		{
			get
			{
				return GetBooleanStatusValue(() => IsStreamReceiving, default(bool));
			}
		}

		/// <summary>
		/// Calculated frames-per-second.
		/// </summary>
		[ElementName("fps")]
		public Int64 StreamReceivingFps
		{
			get
			{
				return GetSignedStatusValue(() => StreamReceivingFps, default(Int64));
			}
		}

		public event BooleanStatusEventHandler OnStreamConnectedStatusChanged;
		public event BooleanStatusEventHandler OnStreamReceivingStatusChanged;
		public event SignedStatusEventHandler OnStreamReceivingFpsStatusChanged;

		internal override void FireOnStatusChanged(StatusEventArgs e)
		{
			if (e.Status.IsNamed(() => IsStreamConnected))
			{
				OnStreamConnectedStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
			}
			else if (e.Status.IsNamed(() => IsStreamReceiving))
			{
				OnStreamReceivingStatusChanged?.Invoke(this, e.ToBooleanStatusEventArgs());
			}
			else if (e.Status.IsNamed(() => StreamReceivingFps))
			{
				OnStreamReceivingFpsStatusChanged?.Invoke(this, e.ToSignedStatusEventArgs());
			}

			base.FireOnStatusChanged(e);
		}
	}
}
