/*
 * Message reporting a switch of WPF bitmap scaling mode, e.g. from LowQuality to HighQuality, with
 * both values read-only after construction.
 */
using System.Windows.Media;

namespace Spark.UserControls.Messaging
{
    public class SelectedBitmapScalingModeChanged
    {
        public SelectedBitmapScalingModeChanged(BitmapScalingMode oldValue, BitmapScalingMode newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public BitmapScalingMode OldValue { get; private set; }
        public BitmapScalingMode NewValue { get; private set; }
    }
}
