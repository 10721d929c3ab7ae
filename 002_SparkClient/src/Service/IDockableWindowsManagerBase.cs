/*
 * Contract for the service that owns the AvalonDock layout. Setup binds it to a DockingManager and
 * a layout file. It exposes open documents and tools as observable collections. It takes the dock,
 * float, hide, activate and full-screen requests that message handlers forward by ContentId. It
 * also reports busy state and raises property-change notifications.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Threading;
using Spark.Client.Sdk;
using Spark.Utils.BusyManagement;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;


namespace Spark.Client.Service
{
    public interface IDockableWindowsManagerBase : ICanBeBusy, INotifyPropertyChanged
    {
        Window GetWindowOfContent(AbstractViewModel contentViewModel);
        void Setup(Xceed.Wpf.AvalonDock.DockingManager dockingManager, string layoutFileName);
        void DeactivateAllOpenedDocuments();
        void DeactivateAllOpenedDocumentsButThis(string contentId);
        Xceed.Wpf.AvalonDock.Themes.Theme Theme { get; set; }
        void HideAllDockedDocumentsButThis(string contentId);
        void ShowSetupView();

        #region Events
        void DockAsDocument(string contentId);
        void Dock(string contentId);
        /// <summary>
        /// Priority defaults to Normal; FloatRequestedHandler passes the priority carried by its
        /// message.
        /// </summary>
        void Float(string contentId, DispatcherPriority priority = DispatcherPriority.Normal);
        void ActivateTool(string ContentId);
        void ActivateAndsetFirstPositionTool(string ContentId);
        void HideTool(string ContentId);
        /// <summary>
        /// The action receives the quad and the view model of type T created for it, so the caller
        /// can configure that view model. The quad handler uses it to call Initialize.
        /// </summary>
        T ActivateQuadView<X, T>(X quad,System.Action<X,T> actionOnQuadCreationBeforeActivation)
            where X : IQuad
            where T : AbstractDockableViewModel;
        T ActivateAlarmsQuadView<T>(System.Action<T> actionOnQuadCreationBeforeActivation)
            where T : AbstractDockableViewModel;
        void InsertTile(AbstractViewModel abstractViewModel);
        /// <summary>
        /// tileIndex is the tile's position inside the quad container identified by
        /// QuadContainerId.
        /// </summary>
        void SwitchToFullScreen(System.Guid QuadContainerId,int tileIndex, FullScreenViewModel fullscreenViewModel);
        void ShowPopupQuad(ActivatePopupQuadViewRequested message);
        void HideDocument(string ContentId);
        void HideAllDocuments();
        void CleanUp();
        /// <summary>
        /// Declared directly rather than through IDisposable, so a using block cannot take this
        /// interface type.
        /// </summary>
        void Dispose();
        void LoadLayout();
        void SaveLayout();
        void RestoreLayout(string backuppedLayoutFileName);
        #endregion //Events

        ObservableCollection<AbstractDockableViewModel> Docs { get; }
        ObservableCollection<AbstractDockableToolViewModel> Tools { get; }
        bool SetupMode { get; set;}
        FullScreenViewModel GetFullScreenViewModelFromDoc(string contentID);
        void SetViewLockedForOpenMessage(AbstractViewModel senderVM, bool enable);
    }
}
