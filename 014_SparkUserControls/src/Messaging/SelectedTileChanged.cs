/*
 * Message announcing the newly selected tile through its device view model, which cannot be
 * replaced after construction.
 */
using Spark.UserControls.Presentation.ComponentModel;

namespace Spark.UserControls.Messaging
{
    public class SelectedTileChanged
    {
        public SelectedTileChanged(AbstractDeviceViewModel abstractDeviceViewModel)
        {
            SelectedAbstractDeviceVM = abstractDeviceViewModel;
        }

        public AbstractDeviceViewModel SelectedAbstractDeviceVM { get; private set; }
    }
}
