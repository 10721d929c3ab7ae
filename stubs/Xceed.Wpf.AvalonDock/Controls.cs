// Stand-in for AvalonDock's floating window controls: plain windows showing a floating part of the layout.
using System.Windows;
using Xceed.Wpf.AvalonDock.Layout;

namespace Xceed.Wpf.AvalonDock.Controls
{
    public abstract class LayoutFloatingWindowControl : Window
    {
        protected LayoutFloatingWindowControl(LayoutFloatingWindow model)
        {
            Model = model;
            ShowInTaskbar = false;
            WindowStartupLocation = WindowStartupLocation.Manual;
            Width = 400;
            Height = 300;
        }

        public LayoutFloatingWindow Model { get; private set; }
    }

    public class LayoutAnchorableFloatingWindowControl : LayoutFloatingWindowControl
    {
        public LayoutAnchorableFloatingWindowControl(LayoutFloatingWindow model) : base(model) { }
    }

    public class LayoutDocumentFloatingWindowControl : LayoutFloatingWindowControl
    {
        public LayoutDocumentFloatingWindowControl(LayoutFloatingWindow model) : base(model) { }
    }
}
