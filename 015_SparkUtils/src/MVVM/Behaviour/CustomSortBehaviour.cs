using System;
using System.Collections;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Linq;
using System.ComponentModel;
using System.Windows.Data;
using Topics.Radical.ComponentModel;
using log4net;

namespace Spark.Utils.MVVM.Behaviour
{
    /// <summary>
    /// This class enables the enables the applications to apply custom sorters on their data.
    /// </summary>
    public class CustomSortBehaviour
    {
        /// <summary>
        /// Reference to the logger for this class.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(CustomSortBehaviour));

        /// <summary>
        /// Using a DependencyProperty as the backing store for ColumnComparer. 
        /// This enables animation, styling, binding, etc...
        /// </summary>
        private static readonly DependencyProperty ColumnComparerProperty =
                              DependencyProperty.RegisterAttached("ColumnComparer", typeof(ColumnComparer),
                                                                  typeof(CustomSortBehaviour),
                                                                  new PropertyMetadata(null));
        /// <summary>
        /// Using a DependencyProperty as the backing store for CustomSorter.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty CustomSorterProperty =
                              DependencyProperty.RegisterAttached("CustomSorter", typeof(IComparer),
                                                                  typeof(CustomSortBehaviour),
                                                                  new PropertyMetadata(null,
                                                                        new PropertyChangedCallback(OnComparerChanged)));
        /// <summary>
        /// Using a DependencyProperty as the backing store for AllowCustomSort.  This enables animation, styling, binding, etc...
        /// </summary>
        public static readonly DependencyProperty AllowCustomSortProperty =
                              DependencyProperty.RegisterAttached("AllowCustomSort", typeof(bool),
                                                                  typeof(CustomSortBehaviour),
                                                                  new UIPropertyMetadata(false,
                                                                        new PropertyChangedCallback(OnAllowCustomSortChanged)));

        /// <summary>
        /// Sets the value if custom comparer in the GridColumn.
        /// </summary>
        /// <param name="gridColumn">The grid column for which value needs required.</param>
        /// <param name="value">Comparer that must be a value on the column.</param>
        public static void SetCustomSorter(DataGridColumn gridColumn, IComparer value)
        {
            gridColumn.SetValue(CustomSorterProperty, value);
        }
        /// <summary>
        /// Sets whether custom sorting is allowed for a DataGrid.
        /// </summary>
        /// <param name="grid">The data grid for which the option needs to be set.</param>
        /// <param name="value">True/false.</param>
        public static void SetAllowCustomSort(DataGrid grid, bool value)
        {
            grid.SetValue(AllowCustomSortProperty, value);
        }
        /// <summary>
        /// Gets the custom comparer for a DataGrid Column.
        /// </summary>
        /// <param name="gridColumn">The column for the required.</param>
        /// <returns>IComparer instance.</returns>
        public static IComparer GetCustomSorter(DataGridColumn gridColumn)
        {
            return (IComparer)gridColumn.GetValue(CustomSorterProperty);
        }
        /// <summary>
        /// Gets a boolean value that denotes if custom sorting is allowed or not.
        /// </summary>
        /// <param name="grid">The grid to get the value from.</param>
        /// <returns>True/false.</returns>
        public static bool GetAllowCustomSort(DataGrid grid)
        {
            return (bool)grid.GetValue(AllowCustomSortProperty);
        }
        /// <summary>
        /// Event fired when the value of the Comparer changes.
        /// </summary>
        /// <param name="d">Dependency Object.</param>
        /// <param name="e">Event Args.</param>
        static void OnComparerChanged(DependencyObject d,
                                            DependencyPropertyChangedEventArgs e)
        {
            try
            {
                DataGridColumn gridPolicy = (DataGridColumn)d;
                ColumnComparer columnComparer = new ColumnComparer((IComparer)e.NewValue, gridPolicy);
                gridPolicy.SetValue(ColumnComparerProperty, columnComparer);
            }
            catch (Exception ex)
            {
                log.ErrorFormat(string.Format("Error in OnComparerChanged Method. Details: {0}", ex.Message));
            }
        }
        /// <summary>
        /// Event fired when the AllowCustomSort parameter changes.
        /// </summary>
        /// <param name="d">Dependency Object.</param>
        /// <param name="e">Event Args.</param>
        static void OnAllowCustomSortChanged(DependencyObject d,
                                                   DependencyPropertyChangedEventArgs e)
        {
            DataGrid grid = d as DataGrid;
            if (grid == null)
                return;
            bool oldValue = (bool)e.OldValue, newValue = (bool)e.NewValue;
            if ((oldValue == false) && (newValue == true))
            {
                grid.Sorting += new DataGridSortingEventHandler(HandleCustomSorting);
            }
            else
            {
                grid.Sorting -= new DataGridSortingEventHandler(HandleCustomSorting);
            }
        }
        /// <summary>
        /// Handles the Sorting event of the CustomSortDataGrid control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.Windows.Controls.DataGridSortingEventArgs"/> instance containing the event data.</param>
        static void HandleCustomSorting(object sender, DataGridSortingEventArgs e)
        {
            DataGrid dataGrid = sender as DataGrid;
            if (dataGrid == null || !GetAllowCustomSort(dataGrid))
            {
                return;
            }
            if (GetCustomSorter(e.Column) == null)
                return;

            ColumnComparer comparer = (ColumnComparer)e.Column.GetValue(ColumnComparerProperty);

            if (dataGrid.ItemsSource is IEntityView)
            {
                try
                {
                    var entityViewType = dataGrid.ItemsSource.GetType().GetGenericArguments().FirstOrDefault();
                    var method = typeof(Comparer).GetMethod("Create", new Type[] { comparer.GetType() });
                    if (method != null)
                    {
                        var entityItemViewType = typeof(IEntityItemView<>).MakeGenericType(new Type[] { entityViewType });
                        var genericMethod = method.MakeGenericMethod(entityItemViewType);
                        var objCreateRes = genericMethod.Invoke(null, new object[] { comparer });
                        var iev = typeof(IEntityView<>).MakeGenericType(entityViewType);

                        var applySort = iev.GetMethod("ApplySort");

                        if (applySort != null)
                        {
                            applySort.Invoke(dataGrid.ItemsSource, new object[] { objCreateRes });
                            // a sort was applied
                            e.Handled = true;

                            //need to set sort icon!!!
                            if (e.Column.SortDirection != ListSortDirection.Ascending)
                            {
                                e.Column.SortDirection = ListSortDirection.Ascending;
                            }
                            else
                            {
                                e.Column.SortDirection = ListSortDirection.Descending;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Error in HandleCustomSorting while applying the custom sort to the entity view.", ex);
                    e.Handled = false;
                }
            }
            else
            {
                var defaultView = CollectionViewSource.GetDefaultView(dataGrid.ItemsSource) as ListCollectionView;
                if (defaultView == null)
                {
                    log.ErrorFormat("Error in HandleCustomSorting. The DataGrid's ItemsSource property must be of type ListCollectionView");
                    return;
                }

                e.Handled = true;

                //need to set sort icon!!!
                if (e.Column.SortDirection != ListSortDirection.Ascending)
                {
                    e.Column.SortDirection = ListSortDirection.Ascending;
                }
                else
                {
                    e.Column.SortDirection = ListSortDirection.Descending;
                }

                defaultView.CustomSort = comparer;
            }
        }
    }
}
