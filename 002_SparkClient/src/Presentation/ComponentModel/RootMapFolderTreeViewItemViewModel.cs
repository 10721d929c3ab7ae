using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;


namespace Spark.Client.Presentation.ComponentModel
{

    /// <summary>
    /// A RootMapFolderTreeViewItemViewModel for the RootMapFolderTreeViewItemViewModelModel
    /// </summary>
    internal class RootMapFolderTreeViewItemViewModel : GhostMapFolderTreeViewItemViewModel, IRootFolderTreeViewItem
    {

        /// <summary>
        /// Initializes a new instance of the <see cref="RootMapFolderTreeViewItemViewModel" /> class.
        /// </summary>
        /// <param name="broker">The message broker.</param>
        /// <param name="dispatcher">The dispatcher.</param>
        /// <param name="systemTouchSupported">The system touch supported service</param>
        /// <param name="viewModelResolver">The view-model resolver.</param>
        /// <param name="commonSettingsFactory">The common settings factory.</param>
        public RootMapFolderTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, viewModelResolver, commonSettingsFactory)
        {
        }
    }
}
