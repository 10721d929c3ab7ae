/*
 * Routes a window's Closing event to the object stored in an attached property. That object must
 * implement IExpectWindowClosingCallback, and it receives the CancelEventArgs of the close.
 */
using System;
using System.Windows;
using System.ComponentModel;
using Spark.Utils.MVVM.ComponentModel;

namespace Spark.Utils.MVVM.Behaviour
{
    /// <summary>
    /// Wrap up for Closing of a Window.
    /// </summary>
    public class WindowClosingBehaviour
    {
        public static readonly DependencyProperty WindowClosingProperty = DependencyProperty.RegisterAttached("WindowClosing", typeof(Object), typeof(WindowClosingBehaviour),
            new UIPropertyMetadata(IsVisibleChanged));

        public static void SetWindowClosing(DependencyObject obj, object value)
        {
            obj.SetValue(WindowClosingProperty, value);
        }

        /// <summary>
        /// Despite its name, this is the change callback for WindowClosing. It throws for anything
        /// that is not a Window. It hooks Closing when a value first appears and unhooks it when
        /// the value returns to null.
        /// </summary>
        private static void IsVisibleChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var targetWindow = target as Window;
            if (targetWindow == null)
                throw new System.InvalidOperationException("This behavior can be attached to Window item only that support 'IsClosing' event.");

            if (e.NewValue != null && e.OldValue == null)
                targetWindow.Closing += element_Closing;
            else if (e.NewValue == null && e.OldValue != null)
                targetWindow.Closing -= element_Closing;
        }

        private static void element_Closing(object sender, CancelEventArgs e)
        {
            var senderElement = (UIElement)sender;
            // The value is looked up at close time. Passing the CancelEventArgs on lets
            // OnViewClosing set Cancel to keep the window open. A value that lacks the interface
            // makes the close throw instead.
            var callback = senderElement.GetValue(WindowClosingProperty) as IExpectWindowClosingCallback;

            if (callback != null)
                callback.OnViewClosing(e);
            else
                throw new System.InvalidOperationException("This behavior can be attached to a Window binded to a ViewModel which implements IExpectViewClosingCallback.");
        }
    }
}
