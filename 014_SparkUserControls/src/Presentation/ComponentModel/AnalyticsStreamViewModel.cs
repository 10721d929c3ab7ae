using System;
using System.Linq;
using log4net;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Players;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.Media;
using Spark.Utils;
using Spark.Utils.Services;

namespace Spark.UserControls.Presentation.ComponentModel
{
    /// <summary>
    /// Analytics stream base view model
    /// </summary>
    public abstract class AnalyticsStreamViewModel : StreamViewModel
	{
		private bool disposed = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="AnalyticsStreamViewModel"/> class.
		/// </summary>
		/// <param name="broker">broker</param>
		/// <param name="dispatcher">dispatcher</param>
		/// <param name="systemTouchSupported">systemTouchSupported</param>
		/// <param name="commonSettingsFactory">CommonSettings factory</param>
		protected AnalyticsStreamViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			SetInitialPropertyValue(() => AnalyticsStream, () => null);
			SetInitialPropertyValue(() => Id, string.Empty);

			GetPropertyMetadata(() => AnalyticsStream).OnChanged(pvc =>
			{
				EvaluatePlayerProperties();
			});
		}

		/// <summary>
		/// Initializes the specified stream.
		/// </summary>
		/// <param name="stream">The stream.</param>
		/// <param name="player">player</param>
		public override void Initialize(IStream stream, IFrameBufferPlayer player)
		{
			base.Initialize(stream, player);

			AnalyticsStream = Stream as IAnalyticsStream;
			Id = AnalyticsStream != null ? AnalyticsStream.Id : string.Empty;
		}

		/// <summary>
		/// Gets the analytics stream.
		/// </summary>
		public IAnalyticsStream AnalyticsStream
		{
			get { return GetPropertyValue(() => AnalyticsStream); }
			protected set { SetPropertyValue(() => AnalyticsStream, value); }
		}

		public string Id
        {
			get { return GetPropertyValue(() => Id); }
			protected set { SetPropertyValue(() => Id, value); }
        }

        /// <summary>
        /// Handles the AdditionalStreamStatusChanged event of the Player control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="Spark.Media.AdditionalMediaSourceStatusArgs"/> instance containing the event data.</param>
        protected override void Player_OnAdditionalStreamStatusChanged(object sender, AdditionalMediaSourceStatusArgs e)
		{
			if (disposed)
			{
				return;
			}

			if (Player is IPlaybackPlayer)
			{
				var offlineRecordedStream = AnalyticsStream != null ? AnalyticsStream.RecordedStreams.FirstOrDefault(rs => rs.Uid == e.MediaSourceUid) : null;

				// visibility depends on status the exception is Closed: it could be a missing recorded stream but note that the exception happens only with at least 1 recorded stream Opened
				PlayerStatus = offlineRecordedStream != null ? e.NewStatus : MediaSourceStatus.Closed;
			}
			else
			{
				base.Player_OnAdditionalStreamStatusChanged(sender, e);
			}
		}

		/// <summary>
		/// Handles the AdditionalStreamOutOfSync event of the Player control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Spark.Media.AdditionalMediaSourceOutOfSyncArgs"/> instance containing the event data.</param>
		protected override void Player_OnAdditionalStreamOutOfSync(object sender, AdditionalMediaSourceOutOfSyncArgs e)
		{
			if (disposed)
			{
				return;
			}

			if (Player is IPlaybackPlayer)
			{
				var offlineRecordedStream = AnalyticsStream != null ? AnalyticsStream.RecordedStreams.FirstOrDefault(rs => rs.Uid == e.MediaSourceUid) : null;
				if (offlineRecordedStream != null)
				{
					PlayerIsOutOfSync = e.IsOutOfSync;
					PlayerSyncTolerance = e.SyncTolerance;
				}
				else
				{
					PlayerIsOutOfSync = false;
					PlayerSyncTolerance = TimeSpan.Zero;
				}
			}
			else
			{
				base.Player_OnAdditionalStreamOutOfSync(sender, e);
			}
		}

		/// <summary>
		/// Player player status changes
		/// </summary>
		protected override void EvaluatePlayerProperties()
		{
			if (Player != null)
			{
				if (Player is IPlaybackPlayer)
				{
					var offlineRecordedStream = AnalyticsStream != null ? AnalyticsStream.RecordedStreams.FirstOrDefault() : null;
					if (offlineRecordedStream != null)
					{
						// visibility depends on status the exception is Closed: it could be a missing recorded stream but note that the exception happens only with at least 1 recorded stream Opened
						PlayerStatus = Player.GetAdditionalStreamStatus(offlineRecordedStream.Uid);
						PlayerIsOutOfSync = Player.IsAdditionalStreamOutOfSync(offlineRecordedStream.Uid);
						PlayerSyncTolerance = TimeSpan.Zero;
						PlayerOutOfSyncAvg = Player.GetAdditionalStreamOutOfSyncAvg(offlineRecordedStream.Uid);
					}
					else
					{
						// visibility depends on status the exception is Closed: it could be a missing recorded stream but note that the exception happens only with at least 1 recorded stream Opened
						PlayerStatus = MediaSourceStatus.Closed;
						PlayerIsOutOfSync = false;
						PlayerSyncTolerance = TimeSpan.Zero;
						PlayerOutOfSyncAvg = TimeSpan.Zero;
					}
				}
				else if (Player.SourceStreamUid != Uid)
				{
					// visibility depends on status the exception is Closed: the camera could be offline and the UI must alert the user but note that the exception happens only with at least 1 source and the recorded stream Opened
					PlayerStatus = Player.GetAdditionalStreamStatus(Uid);
					PlayerIsOutOfSync = Player.IsAdditionalStreamOutOfSync(Uid);
					PlayerSyncTolerance = TimeSpan.Zero;
					PlayerOutOfSyncAvg = Player.GetAdditionalStreamOutOfSyncAvg(Uid);
				}
				else
				{
					PlayerStatus = MediaSourceStatus.Closed;
					PlayerIsOutOfSync = false;
					PlayerSyncTolerance = TimeSpan.Zero;
					PlayerOutOfSyncAvg = TimeSpan.Zero;
				}
			}
			else
			{
				PlayerStatus = MediaSourceStatus.Closed;
				PlayerIsOutOfSync = false;
				PlayerSyncTolerance = TimeSpan.Zero;
				PlayerOutOfSyncAvg = TimeSpan.Zero;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				// Indicate that the instance has been disposed.
				disposed = true;
			}

			// Call base class implementation.
			base.Dispose(disposing);
		}
	}
}
