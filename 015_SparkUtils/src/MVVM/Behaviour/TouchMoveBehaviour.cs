/*
 * Provides two independent attached ICommand properties, TouchMove and PreviewTouchMove. Each one
 * forwards the matching touch-move event of a UIElement to its command, together with the event
 * object and the local time of the call. For both, the handler is added when a command is first
 * set and removed when it is set back to null. Replacing one command with another keeps the single
 * subscription, and the handler reads the current command from the element at each event.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Spark.Utils.MVVM.Behaviour
{
    using log4net;

    public class TouchMoveBehaviour
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(TouchMoveBehaviour));

        #region TouchMove

        /// <summary>
        /// No default is given, so the command starts as null and the first set counts as a
        /// null-to-command change.
        /// </summary>
        public static readonly DependencyProperty TouchMoveProperty = DependencyProperty.RegisterAttached("TouchMove", typeof(ICommand), typeof(TouchMoveBehaviour), new UIPropertyMetadata(TouchMoveChanged));

        public static void SetTouchMove(DependencyObject obj, ICommand value)
        {
            obj.SetValue(TouchMoveProperty, value);
        }

        private static void TouchMoveChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = target as UIElement;
            // Setting either property on something that is not a UIElement throws
            // InvalidOperationException.
            if (element == null)
            {
                throw new InvalidOperationException("This behavior can be attached to UIElement item only that support 'TouchMove' event.");
            }

            if ((e.NewValue != null) && (e.OldValue == null))
            {
                element.TouchMove += element_TouchMove;
            }
            else if ((e.NewValue == null) && (e.OldValue != null))
            {
                element.TouchMove -= element_TouchMove;
            }
        }

        private static void element_TouchMove(object sender, TouchEventArgs e)
        {
            // TouchMove bubbles, so a child element that marks the event handled keeps this
            // handler from running.
            ICommand cmd = (ICommand)((UIElement)sender).GetValue(TouchMoveProperty);
            if (cmd != null)
            {
                var args = new TouchMoveBehaviourArgs
                           {
                               TouchEventArgs = e,
                               DateTimeOfTouchEvent = DateTime.Now
                           };
                // CanExecute and Execute get the same argument object. If CanExecute returns
                // false, the move is simply skipped.
                if (cmd.CanExecute(args))
                {
                    cmd.Execute(args);
                }
            }
        }

        #endregion

        #region PreviewTouchMove

        /// <summary>
        /// Runs in the tunnelling phase, before TouchMove. Each property has its own command and
        /// handler, so both can be set on one element and each receives every move.
        /// </summary>
        public static readonly DependencyProperty PreviewTouchMoveProperty = DependencyProperty.RegisterAttached(
                                                                                                                  "PreviewTouchMove",
                                                                                                                  typeof(ICommand),
                                                                                                                  typeof(TouchMoveBehaviour),
                                                                                                                  new UIPropertyMetadata(PreviewTouchMoveChanged));

        public static void SetPreviewTouchMove(DependencyObject obj, ICommand value)
        {
            obj.SetValue(PreviewTouchMoveProperty, value);
        }

        private static void PreviewTouchMoveChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = target as UIElement;
            if (element == null)
            {
                throw new InvalidOperationException("This behavior can be attached to UIElement item only that support 'TouchMove' event.");
            }

            if ((e.NewValue != null) && (e.OldValue == null))
            {
                element.PreviewTouchMove += element_PreviewTouchMove;
            }
            else if ((e.NewValue == null) && (e.OldValue != null))
            {
                element.PreviewTouchMove -= element_PreviewTouchMove;
            }
        }

        private static void element_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            ICommand cmd = (ICommand)((UIElement)sender).GetValue(PreviewTouchMoveProperty);
            if (cmd != null)
            {
                // A new argument object is built for every move event, so a command must not rely
                // on keeping one instance between calls.
                var args = new PreviewTouchMoveBehaviourArgs
                           {
                               TouchEventArgs = e,
                               DateTimeOfTouchEvent = DateTime.Now
                           };
                if (cmd.CanExecute(args))
                {
                    cmd.Execute(args);
                }
            }
        }

        #endregion
    }

    /// <summary>
    /// Argument type for the bubbling TouchMove command; it has the same fields as the preview type
    /// below, so a command can tell the two events apart only by type.
    /// </summary>
    public class TouchMoveBehaviourArgs
    {
        public TouchEventArgs TouchEventArgs { get; set; }

        public DateTime DateTimeOfTouchEvent { get; set; }
    }

    public class PreviewTouchMoveBehaviourArgs
    {
        public TouchEventArgs TouchEventArgs { get; set; }

        public DateTime DateTimeOfTouchEvent { get; set; }
    }
}
