/*
 * Reports a window's activation state to a command. Attaching an ICommand through WindowActive
 * hooks the window's Activated and Deactivated events. Each event reads Window.IsActive at that
 * moment and, if CanExecute allows, passes it to the command in WindowActivatedBehaviourArgs. Both
 * events take the same path, so the command tells them apart only by IsActive.
 */
namespace Spark.Utils.MVVM.Behaviour
{
    using System;
    using System.Windows;
    using System.Windows.Input;

    public class WindowActivatedBehaviour
    {
        public static readonly DependencyProperty WindowActive =
            DependencyProperty.RegisterAttached("WindowActive", typeof(ICommand), typeof(WindowActivatedBehaviour), new UIPropertyMetadata(WindowActiveChanged));

        public static void SetWindowActive(DependencyObject obj, ICommand value)
        {
            obj.SetValue(WindowActive, value);
        }

        private static void WindowActiveChanged(DependencyObject target, DependencyPropertyChangedEventArgs e)
        {
            var window = target as Window;

            if (!(target is Window))
                throw new InvalidOperationException("This behavior can be attached to Window item only.");

            // Removing both handlers before adding them keeps one subscription per window even
            // when one command replaces another. Removing a handler that was never added does
            // nothing.
            window.Activated -= Element_Activated;
            window.Deactivated -= Element_Deactivated;

            // Setting the property to null stops here and leaves the window unhooked.
            if (e.NewValue == null)
                return;

            window.Activated += Element_Activated;

            window.Deactivated += Element_Deactivated;
        }

        private static void Element_Activated(object sender, EventArgs e)
        {
            var window = sender as Window;
            if (window != null)
            {
                launchOnActivatedChangeCommand(window);
            }
        }

        private static void Element_Deactivated(object sender, EventArgs e)
        {
            var window = sender as Window;
            if (window != null)
            {
                launchOnActivatedChangeCommand(window);
            }
        }

        private static void launchOnActivatedChangeCommand(Window window)
        {
            var command = (ICommand)window.GetValue(WindowActive);
            if (command != null)
            {
                var arg = new WindowActivatedBehaviourArgs { IsActive = window.IsActive };
                if (command.CanExecute(arg))
                {
                    command.Execute(arg);
                }
            }
        }

        public class WindowActivatedBehaviourArgs
        {
            public bool IsActive { get; set; }
        }
    }
}
