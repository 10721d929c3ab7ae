using System.Windows;

namespace Spark.UserControls.Messaging
{
    public class ShowFrameworkElementInsideFlyoutControl
    {
        public ShowFrameworkElementInsideFlyoutControl(string header, FrameworkElement content, bool showInWorkArea)
        {
            Header = header;
            Content = content;
            ShowInWorkArea = showInWorkArea;
        }
        
        public string Header { get; set; }
        public FrameworkElement Content { get; set; }

        /// <summary>
        /// Sets, where the Flyout should be loaded
        /// true=in WorkArea
        /// false=in MainWindow as overlay
        /// </summary>
        public bool ShowInWorkArea { get; set; }
    }
}
