/*
 * Lets a command be attached to a DataGrid so that it runs whenever the grid's selection changes.
 * Setting the command hooks the grid's SelectionChanged event, and clearing it unhooks the event.
 * On each change, the grid's SelectedItems are wrapped in a DataGridSelectedItemsBehaviourArgs and
 * passed to the command, which runs only if CanExecute allows it.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Spark.UserControls.Behaviour
{
  public sealed class DataGridSelectedItemsBehaviour
  {
    public static readonly DependencyProperty DataGridSelectedItemsProperty =
      DependencyProperty.RegisterAttached("DataGridSelectedItems", typeof(ICommand), typeof(DataGridSelectedItemsBehaviour), new UIPropertyMetadata(DataGridSelectedItemsChanged));

    public static void SetDataGridSelectedItems(DependencyObject obj, ICommand value)
    {
      obj.SetValue(DataGridSelectedItemsProperty, value);
    }    

    /// <summary>
    /// Subscribes only when the value goes from null to a command, and unsubscribes only when it
    /// goes back to null. Replacing one command with another keeps the single existing handler,
    /// because the handler reads the current command when the event fires.
    /// </summary>
    private static void DataGridSelectedItemsChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var dg = target as DataGrid;

      if (dg == null)
        throw new System.InvalidOperationException("This behavior can be attached to UIElement item only that support 'MouseLeftButtonDown' event.");

      if (e.NewValue != null && e.OldValue == null)
        dg.SelectionChanged += Element_SelectionChanged;
      else if (e.NewValue == null && e.OldValue != null)
        dg.SelectionChanged -= Element_SelectionChanged;
    }   

    private static void Element_SelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      var dg = sender as DataGrid;
      ICommand command = (ICommand)dg.GetValue(DataGridSelectedItemsProperty);

      if (command != null)
      {
        var behaviourArgs = new DataGridSelectedItemsBehaviourArgs();
        // Assigns the grid's SelectedItems property directly, so the command sees the selection as
        // it stands after this change.
        behaviourArgs.SelectedItems = dg.SelectedItems;
        if (command.CanExecute(behaviourArgs))
          command.Execute(behaviourArgs);
      }
    }
  }

  public class DataGridSelectedItemsBehaviourArgs
  {
    public IList SelectedItems { get; set; }
  }
}
