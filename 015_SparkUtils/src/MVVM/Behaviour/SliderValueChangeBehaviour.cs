/*
 * Provides an attached ICommand property for a Slider that runs the command with the old and new
 * value each time the slider's value changes while the mouse is over it. The handler is added when
 * a command is first set and removed when the command is cleared to null. Swapping one command for
 * another keeps the single subscription, and the handler reads whichever command is set when the
 * event fires.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Spark.Utils.MVVM.Behaviour
{
    public class SliderValueChangeBehaviour
    {
        public static readonly DependencyProperty SliderValueChangeProperty = DependencyProperty.RegisterAttached("SliderValueChange", typeof(ICommand), typeof(SliderValueChangeBehaviour), new PropertyMetadata(SliderValueChanged));

        public static void SetSliderValueChange(DependencyObject obj, ICommand value)
        {
            obj.SetValue(SliderValueChangeProperty, value);
        }

        private static void SliderValueChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            Slider element = target as Slider;
            // Any target that is not a Slider throws InvalidOperationException.
            if (element == null)
            {
                throw new InvalidOperationException("This behavior can be attached to Slider item only that support 'ValueChanged' event.");
            }

            if ((e.NewValue != null) && (e.OldValue == null))
            {
                element.ValueChanged += element_ValueChanged;
            }
            else if ((e.NewValue == null) && (e.OldValue != null))
            {
                element.ValueChanged -= element_ValueChanged;
            }
        }

        /// <summary>
        /// Fires , if the value of the slider has been changed
        /// </summary>
        private static void element_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            var slider = (Slider)sender;
            // Changes made while the mouse is not over the slider, such as from a binding or from
            // code, run no command.
            if (slider.IsMouseOver == true)
            {
                // check that the value of the slider has been changed explicit , not by binding
                ICommand cmd = (ICommand)slider.GetValue(SliderValueChangeProperty);
                if (cmd != null)
                {
                    // Example: a drag from 10 to 12.5 passes OldValue 10 and NewValue 12.5.
                    // CanExecute gets the same object and can veto the call.
                    var args = new SliderValueChangeBehaviourArgs {
                        NewValue = e.NewValue,
                        OldValue = e.OldValue
                    };

                    if (cmd.CanExecute(args))
                    {
                        cmd.Execute(args);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Argument object handed to both CanExecute and Execute by the slider handler.
    /// </summary>
    public class SliderValueChangeBehaviourArgs
    {
        public double NewValue { get; set; }
        public double OldValue { get; set; }
    }
}
