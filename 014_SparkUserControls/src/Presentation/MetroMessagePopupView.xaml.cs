using System;
using System.Windows;
using SharpDX.DirectInput;
using Spark.UserControls.Controls;
using Spark.UserControls.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Shows a framework element over its owner window until the content or its view model asks to close
    /// (CloseViewRequest); Enter and Escape from the keyboard run the enter and escape callbacks when they
    /// are allowed. A content shown with an enter callback brings its own buttons (the message box, the edit
    /// and export dialogs); one shown only to be closed (the details dialogs) gets a Close button that runs
    /// the escape callback. Once shown, the content's view model gets its view-shown callback.
    /// </summary>
    public partial class MetroMessagePopupView : SparkWindow
    {
        private readonly IMessageBroker broker;
        private readonly IKeyboard keyboard;
        private readonly FrameworkElement content;
        private readonly Func<bool> canEnter;
        private readonly Action enter;
        private readonly Func<bool> canEscape;
        private readonly Action escape;
        private bool closed;

        private MetroMessagePopupView(IMessageBroker broker, IKeyboard keyboard, FrameworkElement content, Func<bool> canEnter, Action enter, Func<bool> canEscape, Action escape)
        {
            InitializeComponent();

            this.broker = broker;
            this.keyboard = keyboard;
            this.content = content;
            this.canEnter = canEnter;
            this.enter = enter;
            this.canEscape = canEscape;
            this.escape = escape;

            contentHost.Content = content;
            closeButton.Visibility = enter == null && escape != null ? Visibility.Visible : Visibility.Collapsed;
            ContentRendered += (s, e) => (content.DataContext as IExpectViewShownCallback)?.OnViewShown();

            broker.Subscribe<CloseViewRequest>(this, InvocationModel.Safe, (s, m) =>
            {
                if (m.ViewOwner == content || m.ViewOwner == content.DataContext)
                {
                    ClosePopup();
                }
            });
            keyboard.OnKeyDown += Keyboard_OnKeyDown;

            Closed += MetroMessagePopupView_Closed;
        }

        /// <summary>Shows the content over the owner, sized width x height, and returns when the popup closes.</summary>
        public static void Show(IMessageBroker broker, IKeyboard keyboard, FrameworkElement content, Window owner, double width, double height,
            Func<bool> canEnter, Action enter, Func<bool> canEscape, Action escape)
        {
            var popup = new MetroMessagePopupView(broker, keyboard, content, canEnter, enter, canEscape, escape)
            {
                Owner = owner,
                Width = width,
                Height = height
            };

            popup.ShowDialog();
        }

        private void Keyboard_OnKeyDown(object sender, KeyPressedArgs e)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only the popup in front (the active one) answers the keys.
                if (closed || !IsActive)
                {
                    return;
                }

                if (e.Key == Key.Return && enter != null && (canEnter == null || canEnter()))
                {
                    enter();
                }
                else if (e.Key == Key.Escape)
                {
                    Escape();
                }
            }));
        }

        private void Escape()
        {
            if (escape != null && (canEscape == null || canEscape()))
            {
                escape();
            }
        }

        private void CloseButton_Click(object sender, RoutedEventArgs e)
        {
            Escape();
        }

        private void ClosePopup()
        {
            if (!closed)
            {
                Close();
            }
        }

        private void MetroMessagePopupView_Closed(object sender, EventArgs e)
        {
            closed = true;
            broker.Unsubscribe(this);
            keyboard.OnKeyDown -= Keyboard_OnKeyDown;
            contentHost.Content = null;
        }
    }
}
