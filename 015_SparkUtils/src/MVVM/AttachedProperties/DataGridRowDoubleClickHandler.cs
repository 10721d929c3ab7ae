/*
 * Lets a DataGrid's MethodName attached property turn a double-click on a selected row into a
 * reflection call of that named public method on the grid's DataContext. Setting the property on a
 * grid builds a handler instance. That instance attaches one shared delegate to each row as the
 * grid loads it and detaches it as the row unloads.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Reflection;
namespace Spark.Utils.MVVM.AttachedProperties
{
    public sealed class DataGridRowDoubleClickHandler : FrameworkElement
    {
        /// <summary>
        /// The change callback acts only when the property is set on a DataGrid. On any other
        /// element the string is stored but has no effect.
        /// </summary>
        public static readonly DependencyProperty MethodNameProperty =
            DependencyProperty.RegisterAttached(
                "MethodName", typeof(string), typeof(DataGridRowDoubleClickHandler),
                new PropertyMetadata(
                    (o, e) =>
                    {
                        DataGrid grid = o as DataGrid;
                        if (grid != null && e.OldValue == null)
                            new DataGridRowDoubleClickHandler(grid);
                    }));

        private readonly DataGrid dataGrid;
        private readonly MouseButtonEventHandler handler;
        public DataGridRowDoubleClickHandler(DataGrid dataGrid)
        {
            this.dataGrid = dataGrid;
            // One delegate instance is kept in a field so DataGrid_OnUnloadingRow can remove the
            // same reference it added; a new lambda there would not match and would remove
            // nothing.
            handler = (sender, args) =>
            {
                DataGridRow row = sender as DataGridRow;
                if (row != null && row.IsSelected)
                {
                    // The name is read at click time, not when the handler is built, so the
                    // current property value decides which method runs.
                    string method = GetMethodName(dataGrid);

                    // GetMethod searches public methods of the data object's runtime type by name.
                    // Invoke with null arguments means the method must take no parameters.
                    MethodInfo mi = dataGrid.DataContext.GetType().GetMethod(method);
                    if (mi == null)
                        throw new MissingMethodException(method);
                    mi.Invoke(dataGrid.DataContext, null);
                }
            };

            dataGrid.LoadingRow += DataGrid_OnLoadingRow;
            dataGrid.UnloadingRow += DataGrid_OnUnloadingRow;

            Unloaded += OnUnloaded;
        }

        public static string GetMethodName(DataGrid dataGrid)
        {
            return (string)dataGrid.GetValue(MethodNameProperty);
        }

        public static void SetMethodName(DataGrid dataGrid, string value)
        {
            dataGrid.SetValue(MethodNameProperty, value);
        }
        private void DataGrid_OnLoadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.MouseDoubleClick += handler;
        }
        private void DataGrid_OnUnloadingRow(object sender, DataGridRowEventArgs e)
        {
            e.Row.MouseDoubleClick -= handler;
        }
        /// <summary>
        /// Removes both grid subscriptions and this Unloaded subscription, so the handler stops
        /// receiving LoadingRow and UnloadingRow for new rows.
        /// </summary>
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            dataGrid.LoadingRow -= DataGrid_OnLoadingRow;
            dataGrid.UnloadingRow -= DataGrid_OnUnloadingRow;
            Unloaded -= OnUnloaded;
        }
    }
}
