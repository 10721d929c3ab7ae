/*
 * Provides an attached ICommand property that reports touch-down and touch-up on a UIElement to
 * the command, together with a running finger count. Subscribing happens when a command is first
 * set, and unsubscribing when it is cleared to null. Each handler reads the current command from
 * the element at event time. The finger count is one static field shared by every element that
 * uses this behaviour: each PreviewTouchDown adds one, and a PreviewTouchUp sets it back to zero.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Spark.Utils.MVVM.Behaviour
{
    using log4net;

    public class TouchEventBehaviour
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TouchEventBehaviour));

        /// <summary>
        /// Static, so it is shared by all elements and all touch devices, with no link to a device
        /// id. Touch-downs on two different elements add to the same count.
        /// </summary>
        private static uint fingerCount;

        #region TouchEvent

        #region TouchEvent Property

        public static readonly DependencyProperty TouchEventProperty;

        static TouchEventBehaviour()
        {
            // No default is given, so the command starts as null and the first non-null command
            // counts as a null-to-value change.
            TouchEventProperty = DependencyProperty.RegisterAttached
                                 (
                                   "TouchEvent",
                                   typeof(ICommand),
                                   typeof(TouchEventBehaviour),
                                   new UIPropertyMetadata(TouchEventChanged)
                                 );
        }

        #endregion TouchEvent Property

        #region TouchDown Implementation

        public static void SetTouchEvent(DependencyObject obj, ICommand value)
        {
            obj.SetValue(TouchEventProperty, value);
        }

        private static void TouchEventChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = target as UIElement;

            if (element == null)
            {
                // Setting the property on something that is not a UIElement throws
                // InvalidOperationException.
                throw new InvalidOperationException("This behavior can be attached to UIElement item only that support 'TouchEvent' event.");
            }

            // The Preview events are used, so the command runs during tunnelling, before the
            // element or its children handle the bubbling TouchDown and TouchUp.
            if ((e.NewValue != null) && (e.OldValue == null))
            {
                element.PreviewTouchDown += element_PreviewTouchDown;
                element.PreviewTouchUp += element_PreviewTouchUp;
            }
            else if ((e.NewValue == null) && (e.OldValue != null))
            {
                element.PreviewTouchDown -= element_PreviewTouchDown;
                element.PreviewTouchUp -= element_PreviewTouchUp;
            }
        }

        private static void element_PreviewTouchUp(object sender, TouchEventArgs e)
        {
            // The count is reset before the argument object is built, so every Up reports
            // FingerCount 0.
            if (fingerCount > 0)
            {
                log.DebugFormat("element_PreviewTouchUp: fingerCount     = {0}", fingerCount);
                fingerCount = 0;
                log.DebugFormat("element_PreviewTouchUp: reset finger counter   = {0}", fingerCount);
            }

            ICommand cmd = (ICommand)((UIElement)sender).GetValue(TouchEventProperty);
            if (cmd != null)
            {
                // DateTime.Now gives the local clock time when the handler runs, not a timestamp
                // from the touch device.
                var args = new TouchEventBehaviourArgs
                           {
                               FingerCount = fingerCount,
                               TouchEventArgs = e,
                               TouchAction = TouchAction.Up,
                               DateTimeOfTouchEvent = DateTime.Now
                           };

                if (cmd.CanExecute(args))
                {
                    cmd.Execute(args);
                }
            }
        }

        private static void element_TouchLeave(object sender, TouchEventArgs e)
        {
            if (fingerCount > 0)
            {
                log.DebugFormat("element_TouchLeave: fingerCount     = {0}", fingerCount);
                fingerCount = 0;
                log.DebugFormat("element_TouchLeave: reset finger counter   = {0}", fingerCount);
            }

            ICommand cmd = (ICommand)((UIElement)sender).GetValue(TouchEventProperty);
            if (cmd != null)
            {
                var args = new TouchEventBehaviourArgs
                           {
                               FingerCount = fingerCount,
                               TouchEventArgs = e,
                               TouchAction = TouchAction.Up,
                               DateTimeOfTouchEvent = DateTime.Now
                           };

                if (cmd.CanExecute(args))
                {
                    cmd.Execute(args);
                }
            }
        }

        private static void element_PreviewTouchDown(object sender, TouchEventArgs e)
        {
            log.DebugFormat("element_PreviewTouchDown: fingerCount     = {0}", fingerCount);
            // Incremented before the args are built. Example: the first finger down reports 1, and
            // a second finger while the first is still down reports 2; lifting either finger then
            // resets the count to 0.
            fingerCount++;
            log.DebugFormat("element_PreviewTouchDown: fingerCount++   = {0}", fingerCount);

            // The command is read from the sender rather than captured at subscription, so a
            // command replaced later is used at once.
            ICommand cmd = (ICommand)((UIElement)sender).GetValue(TouchEventProperty);
            if (cmd != null)
            {
                var args = new TouchEventBehaviourArgs
                           {
                               FingerCount = fingerCount,
                               TouchEventArgs = e,
                               TouchAction = TouchAction.Down,
                               DateTimeOfTouchEvent = DateTime.Now
                           };

                if (cmd.CanExecute(args))
                {
                    cmd.Execute(args);
                }
            }
        }

        #endregion TouchDown Implementation
        #endregion
    }

    /// <summary>
    /// Data handed to CanExecute and Execute for each touch-down and touch-up. TouchEventArgs is
    /// the WPF event object itself, so a command can read the touch device or position from it.
    /// </summary>
    public class TouchEventBehaviourArgs
    {
        public uint FingerCount { get; set; }

        public TouchEventArgs TouchEventArgs { get; set; }

        public TouchAction TouchAction { get; set; }

        public DateTime DateTimeOfTouchEvent { get; set; }
    }
}
