/*
 * Visual-tree lookups on a DependencyObject, such as the element under the mouse or a named child.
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

        /// <summary>
        /// Walks the VisualTreeHelper children, depth first, and returns the first one of type T
        /// whose Name is childName (any child of type T when childName is empty), or null.
        /// </summary>
        public static T FindChild<T>(this DependencyObject parent, string childName) where T : DependencyObject
        {
            if (parent == null)
            {
                return null;
            }

            int count = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < count; i++)
            {
                var child = VisualTreeHelper.GetChild(parent, i);
                var element = child as FrameworkElement;
                if (child is T && (string.IsNullOrEmpty(childName) || (element != null && element.Name == childName)))
                {
                    return (T)child;
                }

                var found = FindChild<T>(child, childName);
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
