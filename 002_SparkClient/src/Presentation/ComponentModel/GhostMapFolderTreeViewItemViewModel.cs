using System;
using System.Collections.Generic;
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
    /// Tree item holding map folders and map layers without being one (the public maps of the directory service).
    /// </summary>
    public class GhostMapFolderTreeViewItemViewModel : HierarchicalTreeViewItemViewModel
    {
        private readonly IViewModelResolver viewModelResolver;

        public GhostMapFolderTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
        }

        public void Initialize(string name, Guid entityUid, IEnumerable<IMapFolder> mapFolders, IEnumerable<IMapLayer> mapLayers, Guid idItemToSelected)
        {
            Initialize(null, name, entityUid, Guid.Empty);

            ClearChildren();

            if (mapFolders != null)
            {
                mapFolders.ForEach(f =>
                {
                    var viewModel = viewModelResolver.GetViewModel<MapFolderTreeViewItemViewModel>();
                    viewModel.Initialize(this, f, idItemToSelected, true);
                    Children.Add(viewModel);
                });
            }

            if (mapLayers != null)
            {
                mapLayers.ForEach(l =>
                {
                    var viewModel = viewModelResolver.GetViewModel<MapLayerTreeViewItemViewModel>();
                    viewModel.Initialize(this, l, idItemToSelected);
                    Children.Add(viewModel);
                });
            }
        }

        public override bool IsSelected
        {
            get { return GetPropertyValue(() => IsSelected); }
            set
            {
                SetPropertyValue(() => IsSelected, value, pvc =>
                {
                    if (value)
                    {
                        this.broker.Broadcast(this, new DeactivateAllOpenDocumentsRequested());
                    }
                });
            }
        }
    }
}
