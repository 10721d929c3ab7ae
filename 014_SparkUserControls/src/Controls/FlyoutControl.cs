using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;

namespace Spark.UserControls.Controls
{
    /// <summary>
    /// A panel with a close button over its body that opens (IsOpen) over the area it stands in. Opened while
    /// standing nowhere, it lays itself over the main window, or over the screen's work area (ShowInWorkArea).
    /// With IsDisposeAfterClose the body is let go when it closes.
    /// </summary>
    public class FlyoutControl : UserControl
    {
        public static readonly DependencyProperty IsOpenProperty = DependencyProperty.Register(
            "IsOpen", typeof(bool), typeof(FlyoutControl),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((FlyoutControl)d).OnIsOpenChanged()));

        public static readonly DependencyProperty BodyProperty = DependencyProperty.Register(
            "Body", typeof(object), typeof(FlyoutControl), new PropertyMetadata(null));

        public static readonly DependencyProperty ShowInWorkAreaProperty = DependencyProperty.Register(
            "ShowInWorkArea", typeof(bool), typeof(FlyoutControl), new PropertyMetadata(false));

        public static readonly DependencyProperty IsDisposeAfterCloseProperty = DependencyProperty.Register(
            "IsDisposeAfterClose", typeof(bool), typeof(FlyoutControl), new PropertyMetadata(false));

        private Popup popup;

        public FlyoutControl()
        {
            var closeButton = new Button { Content = "\u2715", HorizontalAlignment = HorizontalAlignment.Right };
            closeButton.Click += (s, e) => IsOpen = false;
            DockPanel.SetDock(closeButton, Dock.Top);

            var body = new ContentPresenter();
            body.SetBinding(ContentPresenter.ContentProperty, new Binding("Body") { Source = this });

            var panel = new DockPanel();
            panel.Children.Add(closeButton);
            panel.Children.Add(body);

            Content = new Border { Background = SystemColors.ControlBrush, Child = panel };
            Visibility = Visibility.Collapsed;
        }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            set { SetValue(IsOpenProperty, value); }
        }

        public object Body
        {
            get { return GetValue(BodyProperty); }
            set { SetValue(BodyProperty, value); }
        }

        /// <summary>true: over the screen's work area; false: over the main window.</summary>
        public bool ShowInWorkArea
        {
            get { return (bool)GetValue(ShowInWorkAreaProperty); }
            set { SetValue(ShowInWorkAreaProperty, value); }
        }

        public bool IsDisposeAfterClose
        {
            get { return (bool)GetValue(IsDisposeAfterCloseProperty); }
            set { SetValue(IsDisposeAfterCloseProperty, value); }
        }

        private void OnIsOpenChanged()
        {
            if (IsOpen)
            {
                if (Parent == null && VisualTreeHelper.GetParent(this) == null)
                {
                    OpenOverWindow();
                }

                Visibility = Visibility.Visible;
                return;
            }

            Visibility = Visibility.Collapsed;

            if (popup != null)
            {
                popup.IsOpen = false;
                popup.Child = null;
                popup = null;
            }

            if (IsDisposeAfterClose)
            {
                Body = null;
            }
        }

        private void OpenOverWindow()
        {
            var mainWindow = Application.Current != null ? Application.Current.MainWindow : null;
            var target = mainWindow != null ? mainWindow.Content as FrameworkElement : null;

            popup = new Popup { StaysOpen = true };

            if (ShowInWorkArea || target == null)
            {
                var area = SystemParameters.WorkArea;
                popup.Placement = PlacementMode.Absolute;
                popup.HorizontalOffset = area.Left;
                popup.VerticalOffset = area.Top;
                Width = area.Width;
                Height = area.Height;
            }
            else
            {
                popup.Placement = PlacementMode.Relative;
                popup.PlacementTarget = target;
                Width = target.ActualWidth;
                Height = target.ActualHeight;
            }

            popup.Child = this;
            popup.IsOpen = true;
        }
    }
}
