/*
 * Registers a string attached property, LinkSource, that any DependencyObject can carry and read
 * back through the static getter and setter; the empty change callback means setting it only
 * stores the value.
 */
using System.Windows;
using System.Windows.Controls;
namespace Spark.Utils.MVVM.AttachedProperties
{
    public static class WebBrowserHelper
    {
        /// <summary>
        /// Defaults to null, so GetLinkSource returns null until a value is set.
        /// </summary>
        public static readonly DependencyProperty LinkSourceProperty =
            DependencyProperty.RegisterAttached("LinkSource", typeof(string), typeof(WebBrowserHelper),
                new UIPropertyMetadata(null, new PropertyChangedCallback(LinkSourcePropertyChanged)));

        public static string GetLinkSource(DependencyObject obj)
        {
            return (string)obj.GetValue(LinkSourceProperty);
        }

        public static void SetLinkSource(DependencyObject obj, string value)
        {
            obj.SetValue(LinkSourceProperty, value);
        }

        public static void LinkSourcePropertyChanged(DependencyObject o,DependencyPropertyChangedEventArgs e)
        {

        }
    }
}
