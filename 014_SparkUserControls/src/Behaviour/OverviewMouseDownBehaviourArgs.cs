using System.Windows;
using System.Windows.Input;

namespace Spark.UserControls.Behaviour
{
    /// <summary>
    /// Arguments of a mouse button on the pan-and-zoom overview: where, in the overview, and the button state.
    /// </summary>
    public class OverviewMouseDownBehaviourArgs
    {
        public Point MousePosition { get; set; }

        public MouseButtonState ButtonPressed { get; set; }

        public object OriginalSource { get; set; }
    }
}
