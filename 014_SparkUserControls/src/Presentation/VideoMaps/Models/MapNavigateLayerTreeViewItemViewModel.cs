using System.Collections.Generic;
using System.Linq;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    /// <summary>
    /// A map layer in the maps' navigation tree; under it, the layers its layer references lead to
    /// (a layer already on the path from the home layer is not repeated, so references that loop end there).
    /// </summary>
    public class MapNavigateLayerTreeViewItemViewModel : MapHierarchicalTreeViewItemViewModel
    {
        private readonly ICommonSettingsFactory commonSettingsFactory;

        public MapNavigateLayerTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.commonSettingsFactory = commonSettingsFactory;
            SetInitialPropertyValue(() => IsSelectable, true);
            SetInitialPropertyValue(() => IsMapObjectEnabled, true);
        }

        public void Initialize(MapNavigateLayerTreeViewItemViewModel parent, IMapLayer mapLayer)
        {
            ParentObjectViewModel = parent;
            MapLayer = mapLayer;
            EntityUid = mapLayer.Uid;
            Name = mapLayer.Name;

            var path = new List<IMapLayer>();
            for (var node = this; node != null; node = node.ParentObjectViewModel)
            {
                path.Add(node.MapLayer);
            }

            foreach (var reference in mapLayer.MapLayerReferences ?? Enumerable.Empty<IMapLayerReference>())
            {
                var referencedLayer = mapLayer.Client != null ? mapLayer.Client.GetResource<IMapLayer>(reference.MapLayerRefID) : null;
                if (referencedLayer == null || path.Any(l => l != null && l.Uid == referencedLayer.Uid))
                {
                    continue;
                }

                var child = new MapNavigateLayerTreeViewItemViewModel(broker, dispatcher, systemTouchSupported, commonSettingsFactory);
                child.Initialize(this, referencedLayer);
                Children.Add(child);
            }
        }

        public IMapLayer MapLayer
        {
            get { return GetPropertyValue(() => MapLayer); }
            private set { SetPropertyValue(() => MapLayer, value); }
        }

        public MapNavigateLayerTreeViewItemViewModel ParentObjectViewModel
        {
            get { return GetPropertyValue(() => ParentObjectViewModel); }
            private set { SetPropertyValue(() => ParentObjectViewModel, value); }
        }

        public bool IsSelectable
        {
            get { return GetPropertyValue(() => IsSelectable); }
            set { SetPropertyValue(() => IsSelectable, value); }
        }

        public bool IsMapObjectEnabled
        {
            get { return GetPropertyValue(() => IsMapObjectEnabled); }
            set { SetPropertyValue(() => IsMapObjectEnabled, value); }
        }
    }
}
