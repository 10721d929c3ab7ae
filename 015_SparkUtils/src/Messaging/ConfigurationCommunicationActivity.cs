/*
 * Two message classes: a data-free signal that devices changed, and a notice carrying the new WPF
 * Stretch mode for images.
 */
namespace Spark.Utils.Messaging
{
    public class DeviceChanged
    {
        public DeviceChanged()
        {
        }
    }

    public class ImageStretchConfigurationChanged
    {
        public ImageStretchConfigurationChanged(System.Windows.Media.Stretch imageStretch)
        {
            ImageStretch = imageStretch;
        }

        public System.Windows.Media.Stretch ImageStretch { get; set; }
    }
}
