namespace Spark.Client.Presentation.ComponentModel
{
    using System;
    using System.Linq.Expressions;
    using Spark.Client.Messaging;
    using Spark.Client.Sdk;
    using Spark.DAL;
    using Spark.UserControls.Messaging;
    using Spark.Utils;
    using Spark.Utils.MVVM;
    using Spark.Utils.Services;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Linq;
    using Topics.Radical.Model;

    /// <summary>
    /// <see cref="HierarchicalTreeViewItemViewModel"/> for a folder.
    /// </summary>
    public class FolderTreeViewItemViewModel : HierarchicalTreeViewItemViewModel
    {
        private readonly IViewModelResolver viewModelResolver;
        #region fields

        private bool disposed;

        #endregion

        #region constructors

        /// <summary>
        /// Creates a new <see cref="FolderTreeViewItemViewModel"/> instance.
        /// </summary>
        public FolderTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
            this.disposed = false;

            this.SetInitialPropertyValue(() => this.Folder, () => null);
        }

        #endregion

        #region public methods

        /// <summary>
        /// Initializes the <see cref="FolderTreeViewItemViewModel"/> instance with given parent folder and given <see cref="IFolder"/>.
        /// </summary>
        /// <param name="parent">The parent folder.</param>
        /// <param name="folder">The folder instance to represent by this <see cref="FolderTreeViewItemViewModel"/> instance.</param>
        /// <param name="idItemToSelected">The unique id of the item that must be expanded.</param>
        /// <param name="recursive">Perform recursive initialization.</param>
        public void Initialize(HierarchicalTreeViewItemViewModel parent, IFolder folder, Guid idItemToSelected, bool recursive)
        {
            ClearChildren();

            if (idItemToSelected != Guid.Empty)
            {
                this.Initialize(parent, folder.Name, folder.Uid, idItemToSelected);
            }
            else
            {
                this.Initialize(parent, folder.Name, folder.Uid);
            }

            if (this.Folder != null)
            {
                this.Folder.OnResourceChanged -= this.Folder_OnResourceChanged;
            }

            this.Folder = folder;

            if (this.Folder != null)
            {
                this.Folder.OnResourceChanged += this.Folder_OnResourceChanged;
            }

            if (recursive)
            {
                folder.Folders.ForEach(f =>
                    {
                        FolderTreeViewItemViewModel folderItem = this.viewModelResolver.GetViewModel<FolderTreeViewItemViewModel>();
                        if (idItemToSelected != Guid.Empty)
                        {
                            folderItem.Initialize(this, f, idItemToSelected, recursive);
                        }
                        else
                        {
                            folderItem.Initialize(this, f, recursive);
                        }

                        this.Children.Add(folderItem);
                    });

                folder.Quads.ForEach(q =>
                    {
                        QuadTreeViewItemViewModel quadItem = this.viewModelResolver.GetViewModel<QuadTreeViewItemViewModel>();

                        quadItem.Initialize(this, q);

                        this.Children.Add(quadItem);
                    });
            }
        }

        void Folder_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            var folder = e.Resource as IFolder;

            if (folder == null || folder.Name == this.Name)
            {
                return;
            }

            broker.Broadcast(this, new ShowMessageOnConfigurationChanged(folder));
            broker.Broadcast(this, new HierarchicalItemChanged(folder));
        }

        /// <summary>
        /// Initializes the <see cref="FolderTreeViewItemViewModel"/> instance with given parent folder and given <see cref="IFolder"/>.
        /// </summary>
        /// <param name="parent">The parent folder.</param>
        /// <param name="folder">The folder instance to represent by this <see cref="FolderTreeViewItemViewModel"/> instance.</param>
        /// <param name="recursive">Perform recursive initialization.</param>
        public void Initialize(HierarchicalTreeViewItemViewModel parent, IFolder folder, bool recursive)
        {
            this.Initialize(parent, folder, Guid.Empty, recursive);
        }

        #endregion

        #region properties

        /// <summary>
        /// True if the item is selected, false till.
        /// </summary>
        public override Boolean IsSelected
        {
            get
            {
                return this.GetPropertyValue(() => this.IsSelected);
            }
            set
            {
                this.SetPropertyValue(() => this.IsSelected, value,
                    pvc =>
                    {
                        if (value)
                        {
                            this.broker.Broadcast(this, new DeactivateAllOpenDocumentsRequested());
                        }
                    });
            }
        }

        /// <summary>
        /// The folder represented by this view model.
        /// </summary>
        public IFolder Folder
        {
            get
            {
                return this.GetPropertyValue(() => this.Folder);
            }
            private set
            {
                this.SetPropertyValue(() => this.Folder, value);
            }
        }

        #endregion

        #region overrides

        /// <summary>
        /// Disposes the state associated with this <see cref="FolderTreeViewItemViewModel"/> instance.
        /// </summary>
        /// <param name="disposing"><b>true</b> if this method was called from the <see cref="Entity.Dispose()"/> method, <b>false</b> otherwise.</param>
        protected override void Dispose(Boolean disposing)
        {
            if (!this.disposed)
            {
                if (disposing && this.Folder != null)
                {
                    this.Folder.OnResourceChanged -= this.Folder_OnResourceChanged;
                }

                this.disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion

    }
}
