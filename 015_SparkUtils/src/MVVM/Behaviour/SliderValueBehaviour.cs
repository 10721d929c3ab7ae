/*
 * Reports slider values to a command only while the user presses the left mouse button on the
 * slider. Attaching an ICommand through SliderValue hooks the slider's preview left-button down
 * and up events, and those in turn add and remove a ValueChanged handler. Value changes made by
 * bindings or code outside such a press are therefore not forwarded. Each forwarded change passes
 * the new value in SliderValueBehaviourArgs, and the command runs only if CanExecute allows.
 */
namespace Spark.Utils.MVVM.Behaviour
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;

    public class SliderValueBehaviourArgs
    {
        public double Value { get; set; }
    }

    public class SliderValueBehaviour
    {
        public static readonly DependencyProperty SliderValueProperty =
            DependencyProperty.RegisterAttached(
            "SliderValue",
            typeof(ICommand),
            typeof(SliderValueBehaviour),
            new PropertyMetadata(SliderValueChanged));

        public static void SetSliderValue(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SliderValueProperty, value);
        }

        /// <summary>
        /// As with the other attached behaviours, mouse hooks are added only on a change from null
        /// to a command and removed only on a change from a command to null.
        /// </summary>
        private static void SliderValueChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var frameworkElement = target as Slider;

            if (frameworkElement == null)
                throw new InvalidOperationException("This behavior can be attached to Slider item only that support 'ValueChanged' event.");

            if (e.NewValue != null && e.OldValue == null)
            {
                // Tunnelling preview events reach these handlers before the slider's own parts
                // process the press or release.
                frameworkElement.PreviewMouseLeftButtonDown += element_MouseLeftButtonDown;
                frameworkElement.PreviewMouseLeftButtonUp += element_MouseLeftButtonUp;
            }
            else if (e.NewValue == null && e.OldValue != null)
            {
                frameworkElement.PreviewMouseLeftButtonDown -= element_MouseLeftButtonDown;
                frameworkElement.PreviewMouseLeftButtonUp -= element_MouseLeftButtonUp;
            }
        }

        private static void element_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var item = sender as Slider;
            if (!(sender is Slider))
                throw new InvalidOperationException("This behavior can be attached to Slider item only that support 'ValueChanged' event.");

            // From here until the button is released, each ValueChanged from this slider goes
            // through element_ValueChanged.
            item.ValueChanged += element_ValueChanged;
        }

        private static void element_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var item = sender as Slider;
            if (!(sender is Slider))
                throw new InvalidOperationException("This behavior can be attached to Slider item only that support 'ValueChanged' event.");

            item.ValueChanged -= element_ValueChanged;
        }

        private static void element_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var sliderTarget = (Slider)sender;

            // Changes are forwarded only while the pointer is over the slider, so a drag that
            // leaves the control stops sending values until the pointer returns.
            if (sliderTarget.IsMouseOver)
            {
                var command = (ICommand)sliderTarget.GetValue(SliderValueProperty);

                if (command != null)
                {
                    var arg = new SliderValueBehaviourArgs { Value = e.NewValue };
                    if (command.CanExecute(arg))
                    {
                        command.Execute(arg);
                    }
                }
            }
        }
    }
}
