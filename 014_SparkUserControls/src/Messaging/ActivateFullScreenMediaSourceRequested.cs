/*
 * Message naming the device view model to show full screen; ViewModel is fixed at construction,
 * while FullScreenId stays Guid.Empty until set.
 */
using System;

namespace Spark.UserControls.Messaging
{
    public class ActivateFullScreenMediaSourceRequested
    {
        public ActivateFullScreenMediaSourceRequested(AbstractDeviceViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        public AbstractDeviceViewModel ViewModel
        {
            get;  private set;
        }

        public Guid FullScreenId
        {
            get;  set;
        }
    }
}
