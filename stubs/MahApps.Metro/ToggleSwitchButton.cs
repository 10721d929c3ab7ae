// Stand-in for MahApps.Metro's ToggleSwitchButton: an on/off switch, a toggle button whose IsChecked flips on each click.
using System.Windows.Controls.Primitives;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://metro.mahapps.com/winfx/xaml/controls", "MahApps.Metro.Controls")]

namespace MahApps.Metro.Controls
{
    public class ToggleSwitchButton : ToggleButton
    {
    }
}
