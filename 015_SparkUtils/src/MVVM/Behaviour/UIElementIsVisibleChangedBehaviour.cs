/*
 * Reports each change of an element's IsVisible to a command held in an attached property. A
 * non-null value hooks IsVisibleChanged, and null unhooks it. The handler passes the new
 * visibility and the element to the command when CanExecute allows.
 */
using System.Windows;
using System.Windows.Input;

namespace Spark.Utils.MVVM.Behaviour
{
    /// <summary>
    /// Wrap up for IsVisible of a UIElement.
    /// </summary>
    public class UIElementIsVisibleChangedBehaviour
    {
        /// <summary>
        /// The property is declared as object, but the handler casts the value to ICommand, so the
        /// stored value must be a command.
        /// </summary>
        public static readonly DependencyProperty IsVisibleChangedProperty =
            DependencyProperty.RegisterAttached("IsVisibleChanged", typeof(object), typeof(UIElementIsVisibleChangedBehaviour),
            new UIPropertyMetadata(IsVisibleChanged));

        public static void SetIsVisibleChanged(DependencyObject obj, object value)
        {
            obj.SetValue(IsVisibleChangedProperty, value);
        }

        /// <summary>
        /// Anything that is not a UIElement throws. Otherwise the handler is added only on a change
        /// from null to a value and removed only on a change back to null, so replacing one command
        /// with another keeps the single subscription.
        /// </summary>
        private static void IsVisibleChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            UIElement targetElement = target as UIElement;
            if (targetElement == null)
                throw new System.InvalidOperationException("This behavior can be attached to UIElement item only that support 'IsVisibleChanged' event.");

            if (e.NewValue != null && e.OldValue == null)
            {
                targetElement.IsVisibleChanged += element_IsVisibleChanged;
            }

            else if (e.NewValue == null && e.OldValue != null)
            {
                targetElement.IsVisibleChanged -= element_IsVisibleChanged;
            }
        }

        private static void element_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            var command = (ICommand)((UIElement)sender).GetValue(IsVisibleChangedProperty);
            // NewValue of IsVisibleChanged is a boxed bool, so the cast holds. IsVisible also
            // follows the element's ancestors: an element whose parent panel is hidden reports
            // false even if its own Visibility is Visible.
            var args = new UIElementIsVisibleChangedBehaviourArgs
            {
                IsVisible = (bool)e.NewValue,
                Sender = sender
            };

            if (command.CanExecute(args))
            {
                command.Execute(args);
            }
        }
    }

    /// <summary>
    /// Holder for UIElementIsVisibleChangedBehaviour args.
    /// </summary>
    public class UIElementIsVisibleChangedBehaviourArgs
    {
        public bool IsVisible { get; set; }

        public object Sender { get; set; }
    }
}
