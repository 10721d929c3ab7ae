using System.Linq.Expressions;

using Topics.Radical;
using Topics.Radical.ComponentModel;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;

using Spark;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;

using Spark.Localization;
using Spark.DAL;
using Spark.Utils.Services;
using Spark.Utils;

namespace Spark.UserControls.Presentation.ComponentModel
{
	/// <summary>
	/// A view model responsible to represent a <see cref="IAnalyticsStreamPerimeter"/>.
	/// </summary>
    public class AnalyticsStreamPerimeterViewModel
		: AnalyticsStreamViewModel
    {
		#region Private Fields

		/// <summary>
		/// Indicates whether or not this instance has been disposed.
		/// </summary>
		private bool disposed;

		#endregion

		#region Constructiors

		/// <summary>
		/// Initializes a new instance of the <see cref="AnalyticsStreamPerimeterViewModel"/> class.
		/// </summary>
		public AnalyticsStreamPerimeterViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			disposed = false;

			this.SetInitialPropertyValue(() => AnalyticsStreamPerimeter, () => default(IAnalyticsStreamPerimeter));
			this.SetInitialPropertyValue(() => IsLicensed, false);
			this.SetInitialPropertyValue(() => IsConfigured, false);
			
			this.SetInitialPropertyValue(() => StreamStatus, AnalyticsStreamPerimeterStatus.Unconfigured);
			this.SetInitialPropertyValue(() => ResolutionStatus, AnalyticsStreamPerimeterResolutionStatus.Correct);
			this.SetInitialPropertyValue(() => FpsStatus, AnalyticsStreamPerimeterFpsStatus.Correct);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Initializes the analytics stream.
		/// </summary>
		/// <param name="stream">The analytics stream to be presented.</param>
		/// <param name="player">The stream player associated to the <paramref name="stream"/> stream.</param>
		public override void Initialize(IStream stream, IFrameBufferPlayer player)
		{
			base.Initialize(stream, player);

			this.AnalyticsStreamPerimeter = this.Stream as IAnalyticsStreamPerimeter;

			if (this.AnalyticsStreamPerimeter != null)
			{
				this.IsLicensed = this.AnalyticsStreamPerimeter.IsLicensed;
				this.IsConfigured = this.AnalyticsStreamPerimeter.IsConfigured;

				this.StreamStatus = this.AnalyticsStreamPerimeter.StreamStatus;
				this.ResolutionStatus = this.AnalyticsStreamPerimeter.ResolutionStatus;
				this.FpsStatus = this.AnalyticsStreamPerimeter.FpsStatus;
			}
			else
			{
				this.IsLicensed = false;
				this.IsConfigured = false;

				this.StreamStatus = AnalyticsStreamPerimeterStatus.Unconfigured;
				this.ResolutionStatus = AnalyticsStreamPerimeterResolutionStatus.Correct;
				this.FpsStatus = AnalyticsStreamPerimeterFpsStatus.Correct;
			}
		}

		#endregion

		#region AnalyticsStreamPerimeter

		/// <summary>
		/// Gets or sets the value of the property 
		/// <see cref="AnalyticsStreamPerimeter"/>.
		/// </summary>
		public IAnalyticsStreamPerimeter AnalyticsStreamPerimeter
		{
			get { return GetPropertyValue(() => AnalyticsStreamPerimeter); }
			protected set { SetPropertyValue(() => AnalyticsStreamPerimeter, value); }
		}

		#endregion

		#region IsLicensed

		/// <summary>
		/// Gets or sets the value of the property 
		/// <see cref="IsLicensed"/>.
		/// </summary>
		public bool IsLicensed
		{
			get { return GetPropertyValue(() => IsLicensed); }
			private set { SetPropertyValue(() => IsLicensed, value); }
		}

		#endregion

		#region IsConfigured

		/// <summary>
		/// Gets or sets the value of the property 
		/// <see cref="IsConfigured"/>.
		/// </summary>
		public bool IsConfigured
		{
			get { return GetPropertyValue(() => IsConfigured); }
			private set { SetPropertyValue(() => IsConfigured, value); }
		}

		#endregion

		#region StreamStatus
		/// <summary>
		/// Gets or sets the value of the property 
		/// <see cref="StreamStatus"/>.
		/// </summary>
		public AnalyticsStreamPerimeterStatus StreamStatus
		{
			get { return GetPropertyValue(() => StreamStatus); }
			private set { SetPropertyValue(() => StreamStatus, value); }
		}
		#endregion

		#region ResolutionStatus
		/// <summary>
		/// Gets or sets the value of the property 
		/// <see cref="ResolutionStatus"/>.
		/// </summary>
		public AnalyticsStreamPerimeterResolutionStatus ResolutionStatus
		{
			get { return GetPropertyValue(() => ResolutionStatus); }
			private set { SetPropertyValue(() => ResolutionStatus, value); }
		}
		#endregion

		#region FpsStatus
		/// <summary>
		/// Gets or sets the value of the property 
		/// <see cref="FpsStatus"/>.
		/// </summary>
		public AnalyticsStreamPerimeterFpsStatus FpsStatus
		{
			get { return GetPropertyValue(() => FpsStatus); }
			private set { SetPropertyValue(() => FpsStatus, value); }
		}
		#endregion

		#region Protected methods
		protected override void AttachStreamEventHandlers(IStream stream)
		{
			base.AttachStreamEventHandlers(stream);

			IAnalyticsStreamPerimeter analyticsStreamPerimeter = stream as IAnalyticsStreamPerimeter;

			if (analyticsStreamPerimeter != null)
			{
				analyticsStreamPerimeter.OnLicensedStatusChanged += AnalyticsStream_OnLicensedStatusChanged;
				analyticsStreamPerimeter.OnConfiguredStatusChanged += AnalyticsStream_OnConfiguredStatusChanged;
				analyticsStreamPerimeter.OnStreamStatusChanged += AnalyticsStream_OnStreamStatusChanged;
				analyticsStreamPerimeter.OnResolutionStatusChanged += AnalyticsStream_OnResolutionStatusChanged;
				analyticsStreamPerimeter.OnFpsStatusChanged += AnalyticsStream_OnFpsStatusChanged;
			}
		}

		protected override void DetachStreamEventHandlers(IStream stream)
		{
			base.DetachStreamEventHandlers(stream);

			IAnalyticsStreamPerimeter analyticsStreamPerimeter = stream as IAnalyticsStreamPerimeter;

			if (analyticsStreamPerimeter != null)
			{
				analyticsStreamPerimeter.OnLicensedStatusChanged -= AnalyticsStream_OnLicensedStatusChanged;
				analyticsStreamPerimeter.OnConfiguredStatusChanged -= AnalyticsStream_OnConfiguredStatusChanged;
				analyticsStreamPerimeter.OnStreamStatusChanged -= AnalyticsStream_OnStreamStatusChanged;
				analyticsStreamPerimeter.OnResolutionStatusChanged -= AnalyticsStream_OnResolutionStatusChanged;
				analyticsStreamPerimeter.OnFpsStatusChanged -= AnalyticsStream_OnFpsStatusChanged;
			}
		}
		#endregion

		#region Private methods

		private void AnalyticsStream_OnLicensedStatusChanged(object sender, BooleanStatusEventArgs e)
		{
			this.dispatcher.SafeAccessAsync
			(
				() => this.IsLicensed = e.NewValue,
				() => !this.disposed
			);
		}

		private void AnalyticsStream_OnConfiguredStatusChanged(object sender, BooleanStatusEventArgs e)
		{
			this.dispatcher.SafeAccessAsync
			(
				() => this.IsConfigured = e.NewValue,
				() => !this.disposed
			);
		}

		private void AnalyticsStream_OnStreamStatusChanged(object sender, EnumStatusEventArgs<AnalyticsStreamPerimeterStatus> e)
		{
			this.dispatcher.SafeAccessAsync
			(
				() => this.StreamStatus = e.NewValue,
				() => !this.disposed
			);
		}

		private void AnalyticsStream_OnResolutionStatusChanged(object sender, EnumStatusEventArgs<AnalyticsStreamPerimeterResolutionStatus> e)
		{
			this.dispatcher.SafeAccessAsync
			(
				() => this.ResolutionStatus = e.NewValue,
				() => !this.disposed
			);
		}

		private void AnalyticsStream_OnFpsStatusChanged(object sender, EnumStatusEventArgs<AnalyticsStreamPerimeterFpsStatus> e)
		{
			this.dispatcher.SafeAccessAsync
			(
				() => this.FpsStatus = e.NewValue,
				() => !this.disposed
			);
		}
		#endregion

		#region Dispose

		/// <summary>
		/// Dispose the resources used by this instance.
		/// </summary>
		/// <param name="disposing">Indicates whether or not the garbage collector has already
		/// reclaimed the managed resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				this.disposed = true;
			}

			base.Dispose(disposing);
		}

		#endregion
	}
}
