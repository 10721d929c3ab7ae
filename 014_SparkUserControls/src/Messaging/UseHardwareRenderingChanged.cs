/*
 * Message reporting the new hardware rendering setting as a flag fixed at construction.
 */
namespace Spark.UserControls.Messaging
{
    public class UseHardwareRenderingChanged
    {
        public UseHardwareRenderingChanged(bool useHardwareRendering)
        {
            UseHardwareRendering = useHardwareRendering;
        }

        public bool UseHardwareRendering { get; private set; }
    }
}
