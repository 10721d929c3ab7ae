/*
 * Turns a connection flag into a brush: the application's SrkForeground brush when true and
 * SrkBlackC0 when false. White and black are used when those resources are missing or are not
 * SolidColorBrush. One-way only.
 */
using System;
using System.Windows.Data;
using System.Windows.Media;
using System.Globalization;
using Spark.Client.Presentation.ComponentModel;
using System.Windows;

namespace Spark.Client.Converters
{
    internal class IsConnectedToBrushConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The direct cast throws on null or a non-bool value, so the binding source must be a
            // bool.
            bool status = (bool)value;
            var foreground = Application.Current.Resources["SrkForeground"] as SolidColorBrush;
            if (foreground == null)
            {
                foreground = new SolidColorBrush(Colors.White);
            }

            // The 'as' cast gives null for a resource of another brush type, which also triggers
            // the black fallback.
            var background = Application.Current.Resources["SrkBlackC0"] as SolidColorBrush;
            if (background == null)
            {
                background = new SolidColorBrush(Colors.Black);
            }

            if (status)
            {
                return foreground;
            }
            else
            {
                return background;
            }
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
