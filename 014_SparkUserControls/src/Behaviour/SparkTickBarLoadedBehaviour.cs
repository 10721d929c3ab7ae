using System.Windows;
using System.Windows.Input;
using Spark.UserControls.Presentation.Tools;

namespace Spark.UserControls.Behaviour
{
  /// <summary>
  /// Hands the timeline's tick bar to the command set on it (the playback tile's SparkTickBarLoaded) when the tick bar
  /// is loaded and when it is unloaded.
  /// </summary>
  public sealed class SparkTickBarLoadedBehaviour
  {
    public static readonly DependencyProperty SparkTickBarLoadedProperty =
      DependencyProperty.RegisterAttached("SparkTickBarLoaded", typeof(ICommand), typeof(SparkTickBarLoadedBehaviour), new UIPropertyMetadata(SparkTickBarLoadedChanged));

    public static void SetSparkTickBarLoaded(DependencyObject obj, ICommand value)
    {
      obj.SetValue(SparkTickBarLoadedProperty, value);
    }

    private static void SparkTickBarLoadedChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
    {
      var tickBar = target as SparkTickBar;

      if (tickBar == null)
        throw new System.InvalidOperationException("This behavior can be attached to SparkTickBar item only that support 'Loaded' and 'Unloaded' events.");

      if (e.NewValue != null && e.OldValue == null)
      {
        tickBar.Loaded += TickBar_Loaded;
        tickBar.Unloaded += TickBar_Unloaded;
      }
      else if (e.NewValue == null && e.OldValue != null)
      {
        tickBar.Loaded -= TickBar_Loaded;
        tickBar.Unloaded -= TickBar_Unloaded;
      }
    }

    private static void TickBar_Loaded(object sender, RoutedEventArgs e)
    {
      Execute((SparkTickBar)sender, true);
    }

    private static void TickBar_Unloaded(object sender, RoutedEventArgs e)
    {
      Execute((SparkTickBar)sender, false);
    }

    private static void Execute(SparkTickBar tickBar, bool isLoaded)
    {
      ICommand command = (ICommand)tickBar.GetValue(SparkTickBarLoadedProperty);

      if (command != null)
      {
        var behaviourArgs = new SparkTickBarLoadedBehaviourArgs();
        behaviourArgs.SparkTickBarInstance = tickBar;
        behaviourArgs.IsLoaded = isLoaded;
        if (command.CanExecute(behaviourArgs))
          command.Execute(behaviourArgs);
      }
    }
  }
}
