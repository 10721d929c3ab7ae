/*
 * Provides an attached bool property that scrolls a ScrollViewer back to its top whenever it
 * raises Loaded while the property is true. Only a setter is provided. The change callback adds
 * the Loaded handler on a false-to-true change and removes it on a true-to-false change.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Spark.Utils.MVVM.Behaviour
{
    public class ScrollViewerScrollToTopBehaviour
    {
        public static readonly DependencyProperty ScrollViewerScrollToTopProperty = DependencyProperty.RegisterAttached(
                                                                                                                          "ScrollViewerScrollToTop",
                                                                                                                          typeof(bool),
                                                                                                                          typeof(ScrollViewerScrollToTopBehaviour),
                                                                                                                          new UIPropertyMetadata(ScrollViewerLoadedChanged));

        public static void SetScrollViewerScrollToTop(DependencyObject obj, bool value)
        {
            obj.SetValue(ScrollViewerScrollToTopProperty, value);
        }

        private static void ScrollViewerLoadedChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The metadata gives no default, so the bool defaults to false. OldValue is therefore
            // false on the first set and both unboxing casts succeed.
            var newValue = (bool)e.NewValue;
            var oldValue = (bool)e.OldValue;
            var element = d as ScrollViewer;

            // Any target that is not a ScrollViewer throws InvalidOperationException.
            if (element == null)
            {
                throw new InvalidOperationException("This behavior can be attached to UIElement item only that support 'Loaded' event.");
            }

            if (newValue && !oldValue)
            {
                element.Loaded += element_Loaded;
            }
            else if (!newValue & oldValue)
            {
                element.Loaded -= element_Loaded;
            }
        }

        /// <summary>
        /// Runs on every Loaded, so a ScrollViewer that is taken out of the tree and shown again is
        /// scrolled to the top each time.
        /// </summary>
        private static void element_Loaded(object sender, RoutedEventArgs e)
        {
            ((ScrollViewer)sender).ScrollToTop();
        }
    }
}
