using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using log4net;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Input;
using Spark.Client.Messaging;
using Spark.Client.Presentation.ComponentModel;
using Spark.Client.Presentation.Docking;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;

namespace Spark.Client.Presentation
{
    /// <summary>
    /// Pane of the quads and their folders, as the directory service holds them: the tree of folders and quads
    /// (a quad item opens its quad), and the requests for a new or edited folder or quad under the selection.
    /// </summary>
    public class QuadListViewModel : AbstractDockableToolViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(QuadListViewModel));

        private readonly IViewModelResolver viewModelResolver;
        private readonly IClientSdk clientSdk;
        private readonly IDirectoryServiceModule directoryServiceModule;

        public QuadListViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            ISystemTouchSupported systemTouchSupported,
            IViewModelResolver viewModelResolver,
            IClientSdkFactory clientSdkFactory,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;

            this.SetInitialPropertyValue(() => RootFolders, new ObservableCollection<GhostFolderTreeViewItemViewModel>());
            this.SetInitialPropertyValue(() => Title, Strings.Folders);
            this.SetInitialPropertyValue(() => ContentId, ToolPanesContentIds.QuadList.ToString());
            this.SetInitialPropertyValue(() => MinHeight, 500);
            this.SetInitialPropertyValue(() => MinWidth, 300);

            clientSdk = clientSdkFactory.Create();
            if (clientSdk != null)
            {
                directoryServiceModule = clientSdk.GetActiveDirectoryServiceModule();
            }

            SelectedTreeViewItemChanged = DelegateCommand.Create().OnExecute(o =>
            {
                var e = o as RoutedPropertyChangedEventArgs<object>;
                if (e != null)
                {
                    SelectedItem = e.NewValue;
                }
            });

            broker.Subscribe<NewFolderAdded>(this, InvocationModel.Safe, (s, m) => Initialize());
            broker.Subscribe<NewQuadAdded>(this, InvocationModel.Safe, (s, m) => Initialize());
        }

        public ObservableCollection<GhostFolderTreeViewItemViewModel> RootFolders
        {
            get { return GetPropertyValue(() => RootFolders); }
            private set { SetPropertyValue(() => RootFolders, value); }
        }

        public object SelectedItem
        {
            get { return GetPropertyValue(() => SelectedItem); }
            set { SetPropertyValue(() => SelectedItem, value); }
        }

        public ICommand SelectedTreeViewItemChanged { get; private set; }

        /// <summary>
        /// Builds the tree again from the directory service's folders and quads.
        /// </summary>
        public void Initialize()
        {
            RootFolders.Clear();
            if (directoryServiceModule == null)
            {
                log.Error("No directory service module is online");
                return;
            }

            var root = viewModelResolver.GetViewModel<RootFolderTreeViewItemViewModel>();
            root.Initialize(Strings.Folders, directoryServiceModule.Uid, directoryServiceModule.Folders, directoryServiceModule.Quads);
            RootFolders.Add(root);
        }

        /// <summary>Id of the folder the selection stands for (the root's when nothing or a root is selected).</summary>
        private Guid SelectedFolderUid
        {
            get
            {
                var folder = SelectedItem as FolderTreeViewItemViewModel;
                if (folder != null)
                    return folder.Folder.Uid;
                var quad = SelectedItem as QuadTreeViewItemViewModel;
                if (quad != null)
                    return quad.Quad.ParentUid;
                return Guid.Empty;
            }
        }

        public bool CanShowNewFolderView { get { return directoryServiceModule != null; } }

        public void ShowNewFolderView()
        {
            broker.Broadcast(this, new ShowNewFolderViewRequest(SelectedFolderUid));
        }

        public bool CanShowNewQuadView { get { return directoryServiceModule != null; } }

        public void ShowNewQuadView()
        {
            broker.Broadcast(this, new ShowNewQuadViewRequest(SelectedFolderUid));
        }

        public bool CanEditFolder { get { return SelectedItem is FolderTreeViewItemViewModel; } }

        public void EditFolder()
        {
            var folder = SelectedItem as FolderTreeViewItemViewModel;
            if (folder != null)
                broker.Broadcast(this, new ShowEditFolderViewRequest(folder.Folder.ParentUid, folder.Folder));
        }

        public bool CanEditQuad { get { return SelectedItem is QuadTreeViewItemViewModel; } }

        public void EditQuad()
        {
            var quad = SelectedItem as QuadTreeViewItemViewModel;
            if (quad != null)
                broker.Broadcast(this, new ShowEditQuadViewRequest(quad.Quad.ParentUid, quad.Quad));
        }
    }
}
