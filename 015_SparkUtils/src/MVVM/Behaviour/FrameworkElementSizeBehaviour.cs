/*
 * Lets a view pass an element's size to a command. Attaching an ICommand through
 * FrameworkElementSize hooks the element's SizeChanged event. On each resize, the handler builds
 * FrameworkElementSizeBehaviourArgs holding the element and its current size, and runs the command
 * if CanExecute allows. The command is read from the element when the event fires, so replacing
 * one command with another needs no new subscription.
 */
namespace Spark.Utils.MVVM.Behaviour
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    public class FrameworkElementSizeBehaviour
    {
        public static readonly DependencyProperty FrameworkElementSizeProperty =
            DependencyProperty.RegisterAttached("FrameworkElementSize", typeof(ICommand), typeof(FrameworkElementSizeBehaviour), new UIPropertyMetadata(FrameworkElementSizeChanged));

        public static void SetFrameworkElementSize(DependencyObject obj, ICommand value)
        {
            obj.SetValue(FrameworkElementSizeProperty, value);
        }

        /// <summary>
        /// Subscribes only when the value goes from null to a command, and unsubscribes only when
        /// it goes back to null; a swap between two non-null commands leaves the single handler in
        /// place.
        /// </summary>
        private static void FrameworkElementSizeChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = target as FrameworkElement;

            if (frameworkElement == null)
                throw new InvalidOperationException("This behavior can be attached to UIElement item only that support 'FrameworkElementSizeChangedBehaviour' event.");

            if (e.NewValue != null && e.OldValue == null)
            {
                frameworkElement.SizeChanged += element_SizeChanged;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                frameworkElement.SizeChanged -= element_SizeChanged;
            }
        }

        private static void element_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var frameworkElement = (FrameworkElement)sender;
            var command = (ICommand)frameworkElement.GetValue(FrameworkElementSizeProperty);
            if (command != null)
            {
                // Uses the laid-out ActualWidth and ActualHeight rather than the requested Width
                // and Height, so the command sees the size after layout.
                var size = new Size(frameworkElement.ActualWidth, frameworkElement.ActualHeight);
                var arg = new FrameworkElementSizeBehaviourArgs { Source = frameworkElement, FrameworkElementSize = size };
                if (command.CanExecute(arg))
                {
                    command.Execute(arg);
                }
            }
        }
    }

    public class FrameworkElementSizeBehaviourArgs
    {
        public FrameworkElement Source { get; set; }

        public Size FrameworkElementSize { get; set; } 
    }

}
