/*
 * Visual-tree lookups on a DependencyObject, such as the element under the mouse.
 */
using System.Windows;
using System.Windows.Media;

namespace Spark.Utils.Extensions
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Climbs VisualTreeHelper parents, starting from the element itself, and returns the
        /// nearest one of type T, or null when the walk reaches the root.
        /// </summary>
        public static T FindAncestor<T>(this DependencyObject element) where T : DependencyObject
        {
            DependencyObject current = element;
            while ((current != null) && !(current is T))
            {
                current = VisualTreeHelper.GetParent(current);
            }

            return current as T;
        }
    }
}
