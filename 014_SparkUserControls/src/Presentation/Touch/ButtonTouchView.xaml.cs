/*
 * Wraps a button in a user control and exposes its settings as dependency properties that callers
 * can bind or style: content, click mode, command, description text and its visibility, enabled
 * state, and visibility when disabled. The constructor hooks the inner Button's tunnelling
 * left-button events, so IsPressed turns true on press and false on release and the pressed state
 * can be read or bound from outside. Each CLR property is a thin wrapper over GetValue and
 * SetValue on its registered property, so the dependency property system holds all of the state.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Spark.UserControls.Presentation.Touch
{
    /// <summary>
    /// Interaction logic for ButtonTouchView.xaml
    /// </summary>
    public partial class ButtonTouchView : UserControl
    {
        /// <summary>
        /// Starts false and is changed only by the preview mouse handlers below or by a caller; it
        /// has no change callback, so setting it has no side effect in this class.
        /// </summary>
        public static readonly DependencyProperty IsPressedProperty = DependencyProperty.Register("IsPressed", typeof(bool), typeof(ButtonTouchView), new PropertyMetadata(false));
        public static readonly DependencyProperty ClickModeProperty = DependencyProperty.Register("ClickMode", typeof(ClickMode), typeof(ButtonTouchView), new PropertyMetadata(ClickMode.Release));
        public static readonly DependencyProperty ButtonContentProperty = DependencyProperty.Register("ButtonContent", typeof(object), typeof(ButtonTouchView), new PropertyMetadata(null));
        public static readonly DependencyProperty DescriptionProperty = DependencyProperty.Register("Description", typeof(string), typeof(ButtonTouchView), new PropertyMetadata(string.Empty));
        public static readonly DependencyProperty IsDescriptionVisibleProperty = DependencyProperty.Register("IsDescriptionVisible", typeof(bool), typeof(ButtonTouchView), new PropertyMetadata(false));

        /// <summary>
        /// The metadata gives no default, so Command is null until it is set.
        /// </summary>
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register("Command", typeof(System.Windows.Input.ICommand), typeof(ButtonTouchView), new PropertyMetadata());

        /// <summary>
        /// Defaults to true; Button_IsEnabledChanged also writes it whenever that handler runs.
        /// </summary>
        public static readonly DependencyProperty IsButtonEnabledProperty = DependencyProperty.Register("IsButtonEnabled", typeof(bool), typeof(ButtonTouchView), new PropertyMetadata(true));

        public static readonly DependencyProperty VisibilityIfDisabledProperty = DependencyProperty.Register("VisibilityIfDisabled", typeof(Visibility), typeof(ButtonTouchView), new PropertyMetadata(Visibility.Visible));

        public ButtonTouchView()
        {
            // InitializeComponent must run first because it creates the Button field from the
            // markup; before that call the field is null and the subscriptions below would throw.
            this.InitializeComponent();
            // Preview events tunnel ahead of the bubbling MouseLeftButtonDown and
            // MouseLeftButtonUp, which a Button marks handled during its click logic, so
            // subscribing here still sees each press and release.
            this.Button.PreviewMouseLeftButtonDown += new MouseButtonEventHandler(Button_PreviewMouseLeftButtonDown);
            this.Button.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(Button_PreviewMouseLeftButtonUp);
        }

        private void Button_PreviewMouseLeftButtonUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.IsPressed = false;
        }

        private void Button_PreviewMouseLeftButtonDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            this.IsPressed = true;
        }

        public bool IsPressed
        {
            get
            {
                return (bool)GetValue(IsPressedProperty);
            }

            set
            {
                SetValue(IsPressedProperty, value);
            }
        }

        public ClickMode ClickMode
        {
            get
            {
                return (ClickMode)GetValue(ClickModeProperty);
            }

            set
            {
                SetValue(ClickModeProperty, value);
            }
        }

        public object ButtonContent
        {
            get
            {
                return GetValue(ButtonContentProperty);
            }

            set
            {
                SetValue(ButtonContentProperty, value);
            }
        }

        public string Description
        {
            get
            {
                return (string)GetValue(DescriptionProperty);
            }

            set
            {
                SetValue(DescriptionProperty, value);
            }
        }

        public bool IsDescriptionVisible
        {
            get
            {
                return (bool)GetValue(IsDescriptionVisibleProperty);
            }

            set
            {
                SetValue(IsDescriptionVisibleProperty, value);
            }
        }

        public System.Windows.Input.ICommand Command
        {
            get
            {
                return (System.Windows.Input.ICommand)GetValue(CommandProperty);
            }

            set
            {
                SetValue(CommandProperty, value);
            }
        }

        public bool IsButtonEnabled
        {
            get
            {
                return (bool)GetValue(IsButtonEnabledProperty);
            }

            set
            {
                SetValue(IsButtonEnabledProperty, value);
            }
        }

        private void Button_IsEnabledChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Copies the new IsEnabled value onto IsButtonEnabled; e.NewValue holds the boxed bool
            // that IsEnabled carries.
            IsButtonEnabled = (bool)e.NewValue;
        }

        public Visibility VisibilityIfDisabled
        {
            get
            {
                return (Visibility)GetValue(VisibilityIfDisabledProperty);
            }

            set
            {
                SetValue(VisibilityIfDisabledProperty, value);
            }
        }
    }
}
