/*
 * Provides an attached bool property that, while true on a UIElement, marks every
 * ManipulationBoundaryFeedback event of that element as handled. The change callback adds the
 * handler when the value becomes true and removes it when it becomes false. WPF calls it only when
 * the value actually changes, so setting true twice does not add the handler twice.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Spark.Utils.MVVM.Behaviour
{
    public class ManipulationBoundaryFeedbackBehaviour
    {
        public static readonly DependencyProperty ManipulationBoundaryFeedbackProperty;

        // Using a DependencyProperty as the backing store for ManipulationBoundaryFeedback.  This enables animation, styling, binding, etc...
        static ManipulationBoundaryFeedbackBehaviour()
        {
            // The metadata sets no default value, so the bool starts as false and the callback
            // first runs when true is set.
            ManipulationBoundaryFeedbackProperty = DependencyProperty.RegisterAttached
                                                       (
                                                         "ManipulationBoundaryFeedback",
                                                         typeof(Boolean),
                                                         typeof(ManipulationBoundaryFeedbackBehaviour),
                                                         new PropertyMetadata(ManipulationBoundaryFeedbackChanged)
                                                       );
        }

        public static Boolean GetManipulationBoundaryFeedback(DependencyObject obj)
        {
            return (Boolean)obj.GetValue(ManipulationBoundaryFeedbackProperty);
        }

        public static void SetManipulationBoundaryFeedback(DependencyObject obj, Boolean value)
        {
            obj.SetValue(ManipulationBoundaryFeedbackProperty, value);
        }

        // This method is invoked when the attached ManipulationBoundaryFeedback property is changed.
        private static void ManipulationBoundaryFeedbackChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Setting the property on a DependencyObject that is not a UIElement throws
            // InvalidOperationException, since the handler is added through UIElement.
            UIElement element = d as UIElement;
            if (element == null)
            {
                throw new InvalidOperationException("This behavior can be attached to UIElement item only that support 'TouchEvent' event.");
            }

            if (true == (Boolean)e.NewValue)
            {
                element.ManipulationBoundaryFeedback += element_ManipulationBoundaryFeedback;
            }
            else if (false == (Boolean)e.NewValue)
            {
                element.ManipulationBoundaryFeedback -= element_ManipulationBoundaryFeedback;
            }
        }

        private static void element_ManipulationBoundaryFeedback(object sender, ManipulationBoundaryFeedbackEventArgs e)
        {
            // Handling the event stops WPF from passing boundary feedback on to the window, so the
            // window is not shifted when a pan runs past the end of its content.
            e.Handled = true;
        }
    }
}
