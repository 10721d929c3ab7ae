using System;
using Spark.Client.Messaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.Client.Presentation.ComponentModel
{
    /// <summary>
    /// Tree item of a map layer: selecting it asks for the map layer's view.
    /// </summary>
    public class MapLayerTreeViewItemViewModel : HierarchicalTreeViewItemViewModel
    {
        public MapLayerTreeViewItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.SetInitialPropertyValue(() => this.MapLayer, () => null);
        }

        public void Initialize(HierarchicalTreeViewItemViewModel parent, IMapLayer mapLayer)
        {
            Initialize(parent, mapLayer, Guid.Empty);
        }

        public void Initialize(HierarchicalTreeViewItemViewModel parent, IMapLayer mapLayer, Guid idItemToSelected)
        {
            this.MapLayer = mapLayer;

            if (idItemToSelected != Guid.Empty)
            {
                this.Initialize(parent, mapLayer.Name, mapLayer.Uid, idItemToSelected);
            }
            else
            {
                this.Initialize(parent, mapLayer.Name, mapLayer.Uid);
            }

            UpdateMapLayerIconTemplate();
        }

        /// <summary>
        /// Shows the layer's name as it stands now (after its image or name changed).
        /// </summary>
        public void UpdateMapLayerIconTemplate()
        {
            if (this.MapLayer != null)
            {
                this.Name = this.MapLayer.Name;
            }
        }

        public override bool IsSelected
        {
            get { return this.GetPropertyValue(() => this.IsSelected); }
            set
            {
                this.SetPropertyValue(() => this.IsSelected, value, pvc =>
                {
                    if (value && this.MapLayer != null)
                    {
                        this.broker.Broadcast(this, new ActivateMapLayerViewRequested { MapLayer = this.MapLayer });
                    }
                });
            }
        }

        public IMapLayer MapLayer
        {
            get { return this.GetPropertyValue(() => this.MapLayer); }
            private set { this.SetPropertyValue(() => this.MapLayer, value); }
        }
    }
}
