/*
 * Holds the bindable state of a media source encoder (its identifier, name, tag list and stream)
 * in property-store values that start empty from the constructor. Initialize then copies the
 * identifier and name from a stream, or resets them when given null, clears the tags in place and
 * stores the stream, raising change notifications through the base view model.
 */
using System;
using System.Collections.Generic;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.ComponentModel
{
    public abstract class MediaSourceEncoderViewModel : AbstractViewModel, IEquatable<MediaSourceEncoderViewModel>
    {
        #region Construction

        public MediaSourceEncoderViewModel(IMessageBroker broker, ISmartDispatcher dispatcher,
                                           ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => Uid, Guid.Empty);
            SetInitialPropertyValue(() => Name, string.Empty);
            // Each instance gets its own list, which Initialize later clears rather than replaces.
            SetInitialPropertyValue(() => Tags, new List<VideoStreamTags>());
            SetInitialPropertyValue(() => Stream, () => null);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Tags is emptied even when a stream is given, so any tags must be added after this call.
        /// </summary>
        public virtual void Initialize(IStream stream)
        {
            if (stream != null)
            {
                Uid = stream.Uid;
                Name = stream.Name;
            }
            else
            {
                Uid = Guid.Empty;
                Name = string.Empty;
            }

            // The list is cleared in place rather than replaced, so the property reference stays
            // the same and its setter is never called; the explicit notification below is what
            // tells bindings to refresh.
            Tags.Clear();
            OnPropertyChanged(() => Tags);
            Stream = stream;
        }
        #endregion

        #region Public Properties

        public Guid Uid
        {
            get { return GetPropertyValue(() => Uid); }
            protected set { SetPropertyValue(() => Uid, value); }
        }

        public string Name
        {
            get { return GetPropertyValue(() => Name); }
            protected set { SetPropertyValue(() => Name, value); }
        }

        public List<VideoStreamTags> Tags
        {
            get { return GetPropertyValue(() => Tags); }
            protected set { SetPropertyValue(() => Tags, value); }
        }

        public IStream Stream
        {
            get { return GetPropertyValue(() => Stream); }
            protected set { SetPropertyValue(() => Stream, value); }
        }
        #endregion

        #region IEquatable

        public bool Equals(MediaSourceEncoderViewModel other)
        {
            if (other != null && Uid == other.Uid && string.Equals(Name, other.Name))
                return true;

            return false;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as MediaSourceEncoderViewModel);
        }

        /// <summary>
        /// Hashes Uid and Name together, so instances with the same identifier and name yield the
        /// same code.
        /// </summary>
        public override int GetHashCode()
        {
            return HashCodeHelper.GetHashCode(new object[] { Uid, Name });
        }
        #endregion
    }
}
