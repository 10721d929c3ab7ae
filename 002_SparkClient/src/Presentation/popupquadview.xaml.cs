/*
 * Makes a popup window keep its own normal bounds across WPF state changes. On maximize it fills
 * the working area of the screen that holds the window. On restore it reapplies the saved Top,
 * Left, Width and Height. Bounds are saved only when the window leaves the Normal state.
 */
using Spark.UserControls.Controls;
using System.Windows;
using System;
using System.Windows.Forms;
using System.Windows.Interop;

namespace Spark.Client.Presentation
{
    /// <summary>
    /// Interaction logic for PopupQuadView.xaml
    /// </summary>
    public partial class PopupQuadView : SparkWindow
    {
        private double minimizeTop;
        private double minimizeLeft;
        private double minimizeWidth;
        private double minimizeHeight;
        /// <summary>
        /// Remembers the last state, so going from Minimized to Maximized does not overwrite the
        /// saved normal bounds.
        /// </summary>
        private WindowState previousState = WindowState.Normal;

        public PopupQuadView() : base()
        {
            // Default size if the window is restored before any bounds were saved; the saved Top
            // and Left default to 0.
            minimizeWidth = 300;
            minimizeHeight = 300;
            StateChanged += new EventHandler(MainConfigurationView_StateChanged);

            InitializeComponent();
        }

        private void MainConfigurationView_StateChanged(object sender, EventArgs e)
        {
            if (this.WindowState == WindowState.Maximized)
            {
                //save previous state;
                var wa = Screen.FromHandle(new WindowInteropHelper(this).Handle).WorkingArea;
                if (this.previousState == WindowState.Normal)
                {
                    this.minimizeTop = this.Top;
                    this.minimizeLeft = this.Left;
                    this.minimizeHeight = this.Height;
                    this.minimizeWidth = this.Width;
                }
                this.Top = wa.Y;
                this.Left = wa.X;
                this.Width = wa.Width;
                this.Height = wa.Height;
            }
            if (this.WindowState == WindowState.Normal)
            {
                this.Top = this.minimizeTop;
                this.Left = this.minimizeLeft;
                this.Width = this.minimizeWidth;
                this.Height = this.minimizeHeight;
            }
            if (this.WindowState == WindowState.Minimized && this.previousState == WindowState.Normal)
            {
                this.minimizeTop = this.Top;
                this.minimizeLeft = this.Left;
                this.minimizeHeight = this.Height;
                this.minimizeWidth = this.Width;
            }
            this.previousState = this.WindowState;
        }
    }
}
