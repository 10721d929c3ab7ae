/*
 * Shows an element only when a bound ObservableCollection<TileViewModel> holds at least one
 * non-null tile with IsTileActionEnable set. Null, another collection type, an empty collection or
 * all tiles disabled give Collapsed.
 */
using System;
using System.Windows.Data;
using System.Globalization;
using System.Collections.ObjectModel;
using System.Windows;
using Spark.UserControls.Presentation;

namespace Spark.Client.Converters
{
    internal class ObservableCollectionOfTileViewToVisibilityConverter : IValueConverter
    {

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The 'as' cast treats a List<TileViewModel> or any other collection type the same as
            // null.
            var collection = value as ObservableCollection<TileViewModel>;
            if (collection == null)
                return Visibility.Collapsed;

            // Returns at the first enabled tile, so only the tiles up to that one are inspected.
            foreach (var item in collection)
            {
                if (item != null)
                {
                    if(item.IsTileActionEnable) // if at least one elment has something inside
                        return Visibility.Visible;
                }
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }
}
