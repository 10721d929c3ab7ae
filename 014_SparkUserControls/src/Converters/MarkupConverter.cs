using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Markup;

namespace Spark.UserControls.Converters
{
    /// <summary>
    /// A value converter usable directly as a markup extension; subclasses provide the instance and the conversions.
    /// </summary>
    public abstract class MarkupConverter : MarkupExtension, IValueConverter
    {
        protected abstract object Convert(object value, Type targetType, object parameter, CultureInfo culture);

        protected abstract object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);

        object IValueConverter.Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return Convert(value, targetType, parameter, culture);
        }

        object IValueConverter.ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return ConvertBack(value, targetType, parameter, culture);
        }
    }
}
