/*
 * Finds the TreeViewItem that contains a given visual element, such as the target of a mouse
 * click.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Spark.Utils.Extensions
{
    public static class TreeViewExtensions
    {
        /// <summary>
        /// Climbs VisualTreeHelper parents, starting from the element itself, and stops at the
        /// nearest TreeViewItem, which is the innermost one for nested items. Returns null if the
        /// walk reaches the root or a parent that is not a UIElement.
        /// </summary>
        public static TreeViewItem GetTreeViewItemFromUIElement(this TreeView treeView, UIElement element)
        {
            if (element == null)
            {
                throw new ArgumentNullException("element");
            }

            UIElement tempElement = element; 
            while ((tempElement != null) && !(tempElement is TreeViewItem))
            {
                tempElement = VisualTreeHelper.GetParent(tempElement) as UIElement; 
            }

            return tempElement as TreeViewItem; 
        }
    }
}
