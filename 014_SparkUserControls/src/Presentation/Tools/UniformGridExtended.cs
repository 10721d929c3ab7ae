/*
 * A UniformGrid whose children mirror an ObservableCollection of controls set through ItemsSource.
 * When the property changes, the collection-changed subscription moves from the old collection to
 * the new one and Children is refilled. After that, any change to the collection clears Children
 * and re-adds every control in collection order, rather than applying only the change.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Collections.ObjectModel;
using System.Collections.Specialized;

namespace Spark.UserControls.Presentation.Tools
{
    public class UniformGridExtended : UniformGrid
    {
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register("ItemsSource", typeof(ObservableCollection<Control>), typeof(UniformGridExtended), new PropertyMetadata(OnItemsSourceChanged));
        public ObservableCollection<Control> ItemsSource
        {
            get { return (ObservableCollection<Control>)base.GetValue(ItemsSourceProperty); }
            protected set { base.SetValue(ItemsSourceProperty, value); }
        }

        private static void OnItemsSourceChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            UniformGrid owner = d as UniformGrid;

            if (e.OldValue != e.NewValue)
            {
                ObservableCollection<Control> newControls = (e.NewValue as ObservableCollection<Control>);
                ObservableCollection<Control> oldControls = (e.OldValue as ObservableCollection<Control>);
                UniformGridExtended grid = (UniformGridExtended)d;
                if (oldControls != null)
                    oldControls.CollectionChanged -= grid.OnItemsCollectionChanged;
                if (newControls != null)
                    newControls.CollectionChanged += grid.OnItemsCollectionChanged;

                // Clearing before adding means no control is added while it is still a child here;
                // a null new collection leaves the grid empty.
                owner.Children.Clear();
                if(newControls!=null)
                    foreach (var control in newControls)
                    {
                        owner.Children.Add(control);
                    }
            }
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            Children.Clear();
            foreach (var control in (ObservableCollection<Control>)sender)
            {
                Children.Add(control);
            }
        }
    }
}
