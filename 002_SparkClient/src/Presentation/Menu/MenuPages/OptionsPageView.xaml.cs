/*
 * Fades the view's opacity from 0 to 1 over one second when its visibility changes to shown. It
 * fades from 1 to 0 over two seconds when hidden or collapsed. Both storyboards share one
 * completion handler.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Spark.Client.Presentation.Menu.MenuPages
{
    /// <summary>
    /// Interaction logic for OptionsPageView.xaml
    /// </summary>
    public partial class OptionsPageView
    {
        public OptionsPageView()
        {
            InitializeComponent();
            IsVisibleChanged += OptionsPageView_IsVisibleChanged;
        }

        void OptionsPageView_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // The branch is chosen by the view's own Visibility, not by e.NewValue. So an
            // IsVisible change caused by a parent, while Visibility stays Visible, takes the
            // fade-in path.
            if (Visibility == Visibility.Visible)
            {
                var story = new Storyboard();

                // The animation starts explicitly at 0, so every fade-in begins fully transparent
                // whatever the current opacity is.
                var opacityAminationMain = new DoubleAnimation(0,1,new Duration(TimeSpan.FromSeconds(1)));
                story.Children.Add(opacityAminationMain);
                Storyboard.SetTargetProperty(opacityAminationMain, new PropertyPath(OpacityProperty));
                Storyboard.SetTarget(opacityAminationMain, this);
                story.Completed += sb_Completed;
                story.Begin();
            }

            if (Visibility == Visibility.Hidden || Visibility == Visibility.Collapsed)
            {
                var story = new Storyboard();

                var opacityAminationMain = new DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(2)));
                story.Children.Add(opacityAminationMain);
                Storyboard.SetTargetProperty(opacityAminationMain, new PropertyPath(OpacityProperty));
                Storyboard.SetTarget(opacityAminationMain, this);
                story.Completed += sb_Completed;
                story.Begin();
            }
        }

        /// <summary>
        /// If the view was hidden or collapsed by the time a storyboard ends, it is left that way.
        /// Otherwise it is set to Visible.
        /// </summary>
        void sb_Completed(object sender, EventArgs e)
        {
            if (Visibility == Visibility.Hidden || Visibility == Visibility.Collapsed)
                return;
            Visibility = Visibility.Visible;
        }
    }
}
