/*
 * Passes a bound value through unchanged in both directions when it is an
 * AbstractDockableViewModel. Any other value returns Binding.DoNothing, so WPF leaves the other
 * side of the binding as it was.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using Spark.UserControls;

namespace Spark.Client.Converters
{
    internal class ActiveDocumentConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is AbstractDockableViewModel)
                return value as AbstractDockableViewModel;
            else
                return Binding.DoNothing;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // ConvertBack mirrors Convert, so a null value also gives DoNothing rather than
            // clearing the source.
            if (value is AbstractDockableViewModel)
                return value as AbstractDockableViewModel;
            else
                return Binding.DoNothing;
        }

        #endregion //IValueConverter Members
    }
}
