/*
 * Code-behind for a WPF Popup whose content comes from its XAML; the constructor only loads that
 * markup through InitializeComponent.
 */
using System.Windows;
using System.Windows.Controls;

namespace Spark.UserControls.Presentation.Tools.ContextMenu
{
    /// <summary>
    /// Interaction logic for CameraPlaybackToolbarContextMenuView.xaml
    /// </summary>
    public partial class CameraPlaybackToolbarContextMenuView : System.Windows.Controls.Primitives.Popup
    {
        public CameraPlaybackToolbarContextMenuView()
        {
            InitializeComponent();
        }
    }
}
