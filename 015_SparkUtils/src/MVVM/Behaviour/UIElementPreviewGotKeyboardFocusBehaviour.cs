/*
 * Provides an attached ICommand property that hands each PreviewGotKeyboardFocus event of a
 * UIElement straight to the command. The WPF KeyboardFocusChangedEventArgs object itself is passed
 * as the parameter. The handler is added when a command is first set and removed when it is
 * cleared. Changing between two non-null commands keeps the one subscription.
 */
using System;
using System.Windows;
using System.Windows.Input;

namespace Spark.Utils.MVVM.Behaviour
{
    public class UIElementPreviewGotKeyboardFocusBehaviour
    {
        /// <summary>
        /// Registered under the name PreviewGotKeyboardFocus, which is the name the setter and
        /// markup use, while the field carries a longer name.
        /// </summary>
        public static readonly DependencyProperty PreviewGotKeyboardFocusCommandProperty = DependencyProperty.RegisterAttached("PreviewGotKeyboardFocus", typeof(ICommand), typeof(UIElementPreviewGotKeyboardFocusBehaviour), new UIPropertyMetadata(PreviewGotKeyboardFocusPropertyChanged));

        public static void SetPreviewGotKeyboardFocus(DependencyObject obj, ICommand value)
        {
            obj.SetValue(PreviewGotKeyboardFocusCommandProperty, value);
        }

        private static void PreviewGotKeyboardFocusPropertyChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            UIElement element = target as UIElement;
            if (element == null)
            {
                throw new InvalidOperationException("This behavior can be attached to UIElement item only that support 'PreviewGotKeyboardFocus' event.");
            }

            if ((e.NewValue != null) && (e.OldValue == null))
            {
                element.PreviewGotKeyboardFocus += element_PreviewGotKeyboardFocus;
            }
            else if ((e.NewValue == null) && (e.OldValue != null))
            {
                element.PreviewGotKeyboardFocus -= element_PreviewGotKeyboardFocus;
            }
        }

        private static void element_PreviewGotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            ICommand cmd = (ICommand)((UIElement)sender).GetValue(PreviewGotKeyboardFocusCommandProperty);
            // The args are passed unchanged, so the command sees the old and new focused elements
            // and can mark the event handled.
            if ((cmd != null) && (cmd.CanExecute(e)))
            {
                cmd.Execute(e);
            }
        }
    }
}
