/*
 * Provides an attached bool property that, while true on a DataGrid, gives every column a width of
 * one star each time the grid loads and each time its selection changes. The change callback adds
 * both handlers when the value turns true and removes them when it turns false. WPF runs the
 * callback only on an actual change, so setting true twice does not add the handlers twice.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace Spark.Utils.MVVM.Behaviour
{
    public class DataGridMinWidthToAutoBehaviour
    {
        public static readonly DependencyProperty DataGridMinWidthToAutoProperty =
            DependencyProperty.RegisterAttached("DataGridMinWidthToAuto",
                                                typeof(bool),
                                                typeof(DataGridMinWidthToAutoBehaviour),
                                                new UIPropertyMetadata(false, WireUpLoadedEvent));

        public static bool GetDataGridMinWidthToAuto(DependencyObject obj)
        {
            return (bool)obj.GetValue(DataGridMinWidthToAutoProperty);
        }

        public static void SetDataGridMinWidthToAuto(DependencyObject obj, bool value)
        {
            obj.SetValue(DataGridMinWidthToAutoProperty, value);
        }

        public static void WireUpLoadedEvent(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The direct cast throws InvalidCastException if the property is set on anything that
            // is not a DataGrid.
            var dataGrid = (DataGrid)d;

            if ((bool)e.NewValue)
            {
                dataGrid.Loaded += SetMinWidths;
                dataGrid.SelectionChanged += Grid_SelectionChanged;
            }
            else
            {
                dataGrid.Loaded -= SetMinWidths;
                dataGrid.SelectionChanged -= Grid_SelectionChanged;
            }
        }

        static void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dataGrid = (DataGrid)sender;

            if (dataGrid != null)
            {
                foreach (DataGridColumn dataGridColumn in dataGrid.Columns)
                {
                    // Equal star widths split the grid's free width evenly; for example, three
                    // columns in 600 pixels get about 200 each. A width the user dragged is reset
                    // on the next selection change.
                    dataGridColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                }
            }
        }

        public static void SetMinWidths(object source, EventArgs e)
        {
            var dataGrid = (DataGrid)source;

            if (dataGrid != null)
            {
                foreach (DataGridColumn dataGridColumn in dataGrid.Columns)
                {
                    // Loaded applies the same equal star widths once the columns exist, before any
                    // selection has happened.
                    dataGridColumn.Width = new DataGridLength(1, DataGridLengthUnitType.Star);
                }
            }
        }
    }
}
