/*
 * Base class for stream resources that publish three runtime statuses: connected, receiving, and
 * frames per second received. The properties read and write these statuses through the Resource
 * status helpers. FireOnStatusChanged routes each status change to the matching typed event and
 * then passes it on to the base class. The PlayersFactory given at construction is kept for
 * derived classes.
 */
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using System.Linq.Expressions;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    abstract class Stream : Resource, IStream
    {
        #region Properties

        [ElementName("connected")]
        public bool IsStreamConnected
        {
            get { return GetBooleanStatusValue(() => IsStreamConnected, false); }
            set { SetBooleanStatusValue(() => IsStreamConnected, value); }
        }

        [ElementName("receiving")]
        public bool IsStreamReceiving
        {
            get { return GetBooleanStatusValue(() => IsStreamReceiving, false); }
            set { SetBooleanStatusValue(() => IsStreamReceiving, value); }
        }

        [ElementName("fps")]
        public long StreamReceivingFps
        {
            get { return GetSignedStatusValue(() => StreamReceivingFps, 0); }
            set { SetSignedStatusValue(() => StreamReceivingFps, value); }
        }

        public event BooleanStatusEventHandler OnStreamConnectedStatusChanged;
        public event BooleanStatusEventHandler OnStreamReceivingStatusChanged;
        public event SignedStatusEventHandler OnStreamReceivingFpsStatusChanged;

        #endregion

        /// <summary>
        /// Protected and readonly so subclasses can use it; it is set only in the constructor.
        /// </summary>
        protected readonly PlayersFactory playersFactory;

        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            // At most one typed event fires, for the first name that matches; a status with none
            // of these names raises no event here but still reaches the base handler.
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
        /// <summary>
        /// The initial values mark the stream as connected and receiving, with a frame rate of
        /// zero.
        /// </summary>
        internal override void SetInitialStatusesValues()
        {
            IsStreamConnected = true;
            IsStreamReceiving = true;
            StreamReceivingFps = 0;
        }

        protected Stream(ResourcesFactory resourcesFactory, PlayersFactory playersFactory) : base(resourcesFactory)
        {
            this.playersFactory = playersFactory;
        }
    }
}
