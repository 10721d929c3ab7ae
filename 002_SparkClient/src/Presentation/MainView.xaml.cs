/*
 * Keeps the window's last normal-state position and size, recorded only while the user drags or
 * resizes it with the left button held. When the window is maximized, its bounds are set to the
 * current monitor's working area, converted by the scale factor. When it returns to normal, the
 * saved geometry is put back. The two recording handlers and the state handler share the four
 * normal* fields.
 */
using System;
using System.Windows.Input;
using System.Windows.Interop;
using Topics.Radical.ComponentModel;
using Spark.Interop.MediaData;
using Spark.UserControls.Controls;
using Spark.Utils.Extensions;

namespace Spark.Client.Presentation
{
    public partial class MainView
    {
        /// <summary>
        /// A Top or Left of -1 means no position has been recorded yet. Width and Height start at
        /// 800x600.
        /// </summary>
        double normalTop, normalLeft, normalWidth, normalHeight;

        public MainView()
        {
            normalTop = -1; normalLeft = -1; normalWidth = 800; normalHeight = 600;
            SizeChanged += MainView_SizeChanged;
            StateChanged += MainConfigurationView_StateChanged;
            LocationChanged += MainView_LocationChanged;
            InitializeComponent();
        }

        void MainView_LocationChanged(object sender, EventArgs e)
        {
            // Moves made while the left button is up are not recorded, such as those the state
            // handler makes when it sets Top and Left.
            if (WindowState == System.Windows.WindowState.Normal && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                normalTop = Top;
                normalLeft = Left;
                normalHeight = Height;
                normalWidth = Width;
            }
        }

        void MainView_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (WindowState == System.Windows.WindowState.Normal && Mouse.LeftButton == MouseButtonState.Pressed)
            {
                normalTop = Top;
                normalLeft = Left;
                normalHeight = Height;
                normalWidth = Width;
            }
        }

        void MainConfigurationView_StateChanged(object sender, EventArgs e)
        {
            // The screen is found from the native window handle, and its working area is computed
            // once for both branches.
            var workingArea = System.Windows.Forms.Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea;
            if (WindowState == System.Windows.WindowState.Maximized)
            {
                // A null factor counts as 1. For example, a working-area width of 1920 with a
                // horizontal factor of 1.5 gives Width 1280.
                var factor = this.GetWindowsScaleFactor();
                var vertical = factor != null ? factor.VerticalScaleFactor : 1;
                var horizontal = factor != null ? factor.HorizontalScaleFactor : 1;

                Top = workingArea.Y / vertical;
                Left = workingArea.X / horizontal;
                Width = workingArea.Width / horizontal;
                Height = workingArea.Height / vertical;
            }
            if (WindowState == System.Windows.WindowState.Normal)
            {
                // If no position was ever recorded, the window is placed at the working area's
                // origin.
                this.Top = normalTop == -1 ? workingArea.Y : normalTop;
                this.Left = normalLeft == -1 ? workingArea.X : normalLeft;
                this.Width = normalWidth;
                this.Height = normalHeight;
            }
        }
    }
}
