using System;

namespace Spark.UserControls.Messaging
{
    /// <summary>
    /// Message Broker Message Class to Request Activation of a FullscreenMapViewModel
    /// to be shown in the FullscreenContainer
    /// </summary>
    public class ActivateFullScreenMapViewRequested
    {
        #region Constructor
        public ActivateFullScreenMapViewRequested(AbstractTileBaseViewModel viewModel)
        {
            ViewModel = viewModel;
        }

        #endregion Constructor

        public AbstractTileBaseViewModel ViewModel { get; private set; }

        public Guid FullScreenId { get; set; }
    }
}
