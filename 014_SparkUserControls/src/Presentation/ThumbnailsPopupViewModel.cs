/*
 * Holds the values a thumbnail popup binds to: the element it is placed against, the time under
 * the mouse, the image to show, a horizontal content offset and a width. All values are stored
 * through the base class's property store, which is seeded in the constructor. Every setter except
 * ContentHorizontalOffset goes through SetPropertyValueSafeAsync. ContentHorizontalOffset uses
 * SetPropertyValue and gets no initial value here.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// ThumbnailsPopupViewModel
    /// </summary>
    public class ThumbnailsPopupViewModel : AbstractViewModel
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThumbnailsPopupViewModel"/> class.
        /// </summary>
        /// <param name="broker">broker</param>
        /// <param name="dispatcher">Main gui dispatcher</param>
        /// <param name="systemTouchSupported">systemTouchSupported</param>
        /// <param name="commonSettingsFactory">commonSettingsFactory</param>
        public ThumbnailsPopupViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, Spark.DAL.ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // DateTime.MinValue is the starting time before any mouse position has been mapped to
            // a time.
            SetInitialPropertyValue(() => TimeOnMousePosition, DateTime.MinValue);
            // The target and image start as null, supplied through factory lambdas rather than
            // plain values.
            SetInitialPropertyValue(() => PlacementTarget, () => null);
            SetInitialPropertyValue(() => Image, () => null);
        }

        /// <summary>
        /// PlacementTarget
        /// </summary>
        public UIElement PlacementTarget
        {
            get
            {
                return GetPropertyValue(() => PlacementTarget);
            }

            set
            {
                SetPropertyValueSafeAsync(() => PlacementTarget, value);
            }
        }

        /// <summary>
        /// TimeOnMousePosition
        /// </summary>
        public DateTime TimeOnMousePosition
        {
            get
            {
                return GetPropertyValue(() => TimeOnMousePosition);
            }

            set
            {
                SetPropertyValueSafeAsync(() => TimeOnMousePosition, value);
            }
        }

        /// <summary>
        /// Image
        /// </summary>
        public ImageSource Image
        {
            get
            {
                return GetPropertyValue(() => Image);
            }

            set
            {
                SetPropertyValueSafeAsync(() => Image, value);
            }
        }

        /// <summary>
        /// ContentHorizontalOffset
        /// </summary>
        public double ContentHorizontalOffset
        {
            get
            {
                return GetPropertyValue(() => ContentHorizontalOffset);
            }

            set
            {
                // This is the only setter here that uses SetPropertyValue instead of
                // SetPropertyValueSafeAsync.
                SetPropertyValue(() => ContentHorizontalOffset, value);
            }
        }

        /// <summary>
        /// Width
        /// </summary>
        public double Width
        {
            get
            {
                return GetPropertyValue(() => Width);
            }

            set
            {
                SetPropertyValueSafeAsync(() => Width, value);
            }
        }
    }
}
