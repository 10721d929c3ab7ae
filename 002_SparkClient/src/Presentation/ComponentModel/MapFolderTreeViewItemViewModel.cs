using System;
using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;

namespace Spark.Client.Presentation.ComponentModel
{
    /// <summary>
    /// Tree item of a map folder, with its sub-folders and map layers.
    /// </summary>
    public class MapFolderTreeViewItemViewModel : HierarchicalTreeViewItemViewModel
    {
        private readonly IViewModelResolver viewModelResolver;

        public MapFolderTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
            this.SetInitialPropertyValue(() => this.MapFolder, () => null);
        }

        public void Initialize(HierarchicalTreeViewItemViewModel parent, IMapFolder mapFolder, bool recursive)
        {
            Initialize(parent, mapFolder, Guid.Empty, recursive);
        }

        public void Initialize(HierarchicalTreeViewItemViewModel parent, IMapFolder mapFolder, Guid idItemToSelected, bool recursive)
        {
            ClearChildren();

            if (idItemToSelected != Guid.Empty)
            {
                this.Initialize(parent, mapFolder.Name, mapFolder.Uid, idItemToSelected);
            }
            else
            {
                this.Initialize(parent, mapFolder.Name, mapFolder.Uid);
            }

            this.MapFolder = mapFolder;

            if (recursive)
            {
                mapFolder.MapFolders.ForEach(f =>
                {
                    var folderItem = this.viewModelResolver.GetViewModel<MapFolderTreeViewItemViewModel>();
                    folderItem.Initialize(this, f, idItemToSelected, recursive);
                    this.Children.Add(folderItem);
                });

                mapFolder.MapLayers.ForEach(l =>
                {
                    var layerItem = this.viewModelResolver.GetViewModel<MapLayerTreeViewItemViewModel>();
                    layerItem.Initialize(this, l, idItemToSelected);
                    this.Children.Add(layerItem);
                });
            }
        }

        public override bool IsSelected
        {
            get { return this.GetPropertyValue(() => this.IsSelected); }
            set
            {
                this.SetPropertyValue(() => this.IsSelected, value, pvc =>
                {
                    if (value)
                    {
                        this.broker.Broadcast(this, new DeactivateAllOpenDocumentsRequested());
                    }
                });
            }
        }

        public IMapFolder MapFolder
        {
            get { return this.GetPropertyValue(() => this.MapFolder); }
            private set { this.SetPropertyValue(() => this.MapFolder, value); }
        }
    }
}
