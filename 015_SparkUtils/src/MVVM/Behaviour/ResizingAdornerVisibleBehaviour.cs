/*
 * Provides an attached bool property that, when switched to true on a ContentResizingAdorner, sets
 * the adorner's IsAdornerVisible to true. This happens right away if the adorner is already
 * loaded, and again on each later Loaded event. Switching the property back to false removes the
 * Loaded handler but does not set IsAdornerVisible back to false.
 */
using System.Windows;
using Spark.Utils.MVVM.Adorners;

namespace Spark.Utils.MVVM.Behaviour
{
    public class ResizingAdornerVisibleBehaviour
    {
        public static readonly DependencyProperty ResizingAdornerVisibleProperty =
            DependencyProperty.RegisterAttached("ResizingAdornerVisible", typeof(bool), typeof(ResizingAdornerVisibleBehaviour),
                                                new PropertyMetadata(false, ResizingAdornerVisiblePropertyChanged));

        public static bool GetResizingAdornerVisible(DependencyObject obj)
        {
            return (bool)obj.GetValue(ResizingAdornerVisibleProperty);
        }

        public static void SetResizingAdornerVisible(DependencyObject obj, bool value)
        {
            obj.SetValue(ResizingAdornerVisibleProperty, value);
        }

        private static void ResizingAdornerVisiblePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var resizingAdorner = d as ContentResizingAdorner;
            // Both values are compared, so the handler is added only on a false-to-true change and
            // removed only on a true-to-false change.
            if ((bool)e.NewValue == true && (bool)e.OldValue == false)
            {
                resizingAdorner.Loaded += resizingAdorner_Loaded;
                // Loaded has already fired for an adorner that is loaded, so the flag is set here
                // directly as well.
                if (resizingAdorner.IsLoaded)
                {
                    resizingAdorner.IsAdornerVisible = true;
                }
            }
            else if ((bool)e.NewValue == false && (bool)e.OldValue == true)
            {
                resizingAdorner.Loaded -= resizingAdorner_Loaded;
            }
        }

        private static void resizingAdorner_Loaded(object sender, RoutedEventArgs e)
        {
            var resizingAdorner = sender as ContentResizingAdorner;
            if (resizingAdorner != null)
            {
                resizingAdorner.IsAdornerVisible = true;
            }
        }
    }
}
