using System.Windows;

namespace Spark.UserControls.Behaviour
{
    /// <summary>
    /// Arguments of a request to show a tile full screen: the element to show.
    /// </summary>
    public class FullScreenBehaviorArgs
    {
        public UIElement SenderElement { get; set; }
    }
}
