/*
 * Forwards the three phases of a Thumb drag to a single command stored in an attached property.
 * Setting the property to a command hooks DragStarted, DragDelta and DragCompleted, and clearing
 * it to null unhooks them. Each handler reads the command afresh from the Thumb and wraps the
 * event data in a ThumbDragBehaviourArgs, whose DragStarted and DragCompleted flags tell the
 * phases apart. The command runs only when its CanExecute agrees.
 */
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls.Primitives;

namespace Spark.Utils.MVVM.Behaviour
{
    /// <summary>
    /// Generic ThumbVisualHelper behavior
    /// </summary>
    public sealed class ThumbDragBehaviour
    {
        /// <summary>
        /// The attached property holds the ICommand and defaults to null. Its change callback fires
        /// only when the stored value actually changes.
        /// </summary>
        public static readonly DependencyProperty ThumbDragProperty =
            DependencyProperty.RegisterAttached("ThumbDrag", typeof(ICommand), typeof(ThumbDragBehaviour),
            new UIPropertyMetadata(ThumbDragChanged));

        public static void SetThumbDrag(DependencyObject obj, ICommand value)
        {
            obj.SetValue(ThumbDragProperty, value);
        }

        /// <summary>
        /// Handlers are added only on a change from null to a command and removed only on a change
        /// from a command to null. Swapping one command for another touches no handlers, which
        /// still works because each handler looks the command up at event time. Removing with a
        /// fresh delegate succeeds because delegates to the same static method compare equal.
        /// </summary>
        private static void ThumbDragChanged(DependencyObject sender, DependencyPropertyChangedEventArgs e)
        {
            var target = sender as Thumb;
            if (target == null)
                throw new System.InvalidOperationException("This behavior can be attached to UIElement item only that support 'ThumbDrag' event.");

            if (e.NewValue != null && e.OldValue == null)
            {
                target.DragStarted += new DragStartedEventHandler(Thumb_DragStarted);
                target.DragDelta += new DragDeltaEventHandler(Thumb_DragDelta);
                target.DragCompleted += new DragCompletedEventHandler(Thumb_DragCompleted);
            }

            else if (e.NewValue == null && e.OldValue != null)
            {
                target.DragStarted -= new DragStartedEventHandler(Thumb_DragStarted);
                target.DragDelta -= new DragDeltaEventHandler(Thumb_DragDelta);
                target.DragCompleted -= new DragCompletedEventHandler(Thumb_DragCompleted);
            }
        }

        private static void Thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            ICommand command = (ICommand)((UIElement)sender).GetValue(ThumbDragProperty);
            // Completion always reports zero change. A receiver that needs the total distance must
            // keep its own running sum from the delta calls.
            ThumbDragBehaviourArgs args = new ThumbDragBehaviourArgs()
            {
                DragCompleted = true,
                DragStarted = false,
                HorizzontalChange = 0,
                VerticalChange = 0
            };

            if (command.CanExecute(args))
            {
                command.Execute(args);
            }
        }

        private static void Thumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            ICommand command = (ICommand)((UIElement)sender).GetValue(ThumbDragProperty);
            // The changes are copied unaltered from the event. IsDragStarted keeps its default of
            // false here and on completion, so only the start call carries it.
            ThumbDragBehaviourArgs args = new ThumbDragBehaviourArgs()
            {
                DragCompleted = false,
                DragStarted = false,
                HorizzontalChange = e.HorizontalChange,
                VerticalChange = e.VerticalChange
            };

            if (command.CanExecute(args))
            {
                command.Execute(args);
            }
        }

        private static void Thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            Thumb thumb = (Thumb)sender;
            ICommand command = (ICommand)thumb.GetValue(ThumbDragProperty);

            bool isDragStarted = true;
            // The drag counts as started on the Thumb only when the press point lies inside its
            // box. For a 20 by 10 Thumb, an offset of (25, 5) is outside, so IsDragStarted is
            // false while DragStarted stays true.
            if ((e.HorizontalOffset < 0) || (e.VerticalOffset < 0) ||
                (e.HorizontalOffset > thumb.ActualWidth) || (e.VerticalOffset > thumb.ActualHeight))
            {
                isDragStarted = false;
            }

            ThumbDragBehaviourArgs args = new ThumbDragBehaviourArgs()
            {
                IsDragStarted = isDragStarted,
                DragStarted = true,
                DragCompleted = false,
                HorizzontalChange = 0,
                VerticalChange = 0
            };

            if (command.CanExecute(args))
            {
                command.Execute(args);
            }
        }
    }

    public class ThumbDragBehaviourArgs
    {
        /// <summary>
        /// Length of the Thumb horizontal change
        /// </summary>
        public double HorizzontalChange { get; set; }

        /// <summary>
        /// Length of the Thumb vertical change
        /// </summary>
        public double VerticalChange { get; set; }

        public bool DragStarted { get; set; }

        public bool DragCompleted { get; set; }

        /// <summary>
        /// Returns true if the start of the drag operation occured on the Thumb and not outside of it.
        /// </summary>
        public bool IsDragStarted { get; set; }
    }
}
