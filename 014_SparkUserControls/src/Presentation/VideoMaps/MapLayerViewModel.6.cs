/*
 * Yields every visual descendant of a given type by walking the WPF visual tree depth-first, and
 * yields nothing for a null root.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace Spark.UserControls.Presentation.VideoMaps
{
    public partial class MapLayerViewModel
    {
        private static IEnumerable<T> FindVisualChildren<T>(DependencyObject depObj) where T : DependencyObject
        {
            if (depObj == null)
            {
                yield break;
            }

            for (int index = 0; index < VisualTreeHelper.GetChildrenCount(depObj); index++)
            {
                DependencyObject child = VisualTreeHelper.GetChild(depObj, index);
                if (child != null && child is T)
                {
                    yield return (T)child;
                }

                // Recursion runs for every child, including matches, so a match's own matching
                // descendants follow it in the result.
                foreach (T descendant in FindVisualChildren<T>(child))
                {
                    yield return descendant;
                }
            }
        }
    }
}
