/*
 * Tracks which map view models are showing each map layer resource, and decides which of them may
 * enter setup mode. Items are grouped by the layer's ResourceMapLayer.Uid in MapLayerListForGuid,
 * one MapLayerEditingItem per view model. Add and SetActive change the groups and broadcast
 * ResetEditingStatusLayer through the broker; Remove changes them silently. IsEnabledSetupMode
 * reads each group's order and active-quad flags, then stores the result on the item it checks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Topics.Radical.ComponentModel.Messaging;
using System.Collections.ObjectModel;

namespace Spark.UserControls.Presentation.VideoMaps
{
    public class MapLayerEditingItemManager
    {
        private ObservableCollection<MapLayerListForGuid> mapLayerListForGuid;
        private IMessageBroker broker;

        public MapLayerEditingItemManager(IMessageBroker broker)
        {
            this.broker = broker;
            mapLayerListForGuid = new ObservableCollection<MapLayerListForGuid>();
        }

        /// <summary>
        /// A new layer Guid starts a group seeded with this view model. A known Guid adds an item
        /// to the existing group. Either branch broadcasts, even when the group's Add ignores a
        /// duplicate view model.
        /// </summary>
        public void Add(MapLayerViewModel mapLayerViewModel)
        {
            if (mapLayerListForGuid.All(x => x.MapLayerGuid != mapLayerViewModel.ResourceMapLayer.Uid))
            {
                mapLayerListForGuid.Add(new MapLayerListForGuid(mapLayerViewModel));
                this.broker.Broadcast(this, new ResetEditingStatusLayer());
            }
            else
            {
                MapLayerListForGuid mapLayerFind = mapLayerListForGuid.FirstOrDefault(x => x.MapLayerGuid == mapLayerViewModel.ResourceMapLayer.Uid);
                if (mapLayerFind != null)
                {
                    MapLayerEditingItem mapLayerNew = new MapLayerEditingItem(mapLayerViewModel);
                    mapLayerFind.Add(mapLayerNew);
                    this.broker.Broadcast(this, new ResetEditingStatusLayer());
                }
            }
        }

        public void Remove(MapLayerViewModel mapLayerViewModel)
        {
            MapLayerListForGuid mapLayerFind = mapLayerListForGuid.FirstOrDefault(x => x.MapLayerGuid == mapLayerViewModel.ResourceMapLayer.Uid);
            if (mapLayerFind == null) { return; }

            // The whole group is dropped only when its single item belongs to this view model. If
            // that single item belongs to another view model, the else branch finds no match and
            // nothing changes.
            if (mapLayerFind.listMapLayerEditingItem.Count() == 1 && mapLayerFind.listMapLayerEditingItem.First().ViewModelUID == mapLayerViewModel.MapViewModelGuid)
            {
                mapLayerListForGuid.Remove(mapLayerFind);
            }
            else
            {
                MapLayerEditingItem mapLayerItemFind = mapLayerFind.listMapLayerEditingItem.FirstOrDefault(x => x.ViewModelUID == mapLayerViewModel.MapViewModelGuid);
                if (mapLayerItemFind != null)
                {
                    mapLayerFind.listMapLayerEditingItem.Remove(mapLayerItemFind);
                }
            }
        }

        /// <summary>
        /// Returns true when the layer is unknown, has a single viewer, or this view model is not
        /// in its group. Otherwise, an item with an active quad is enabled only if it is the first
        /// item whose QuadContainerId equals quadUID. An item with an inactive quad is disabled.
        /// </summary>
        public bool IsEnabledSetupMode(Guid resourceUid, Guid mapViewModelGuid, Guid quadUID)
        {
            MapLayerListForGuid mapLayerFind = mapLayerListForGuid.FirstOrDefault(x => x.MapLayerGuid == resourceUid);
            if (mapLayerFind == null) { return true; }

            if (mapLayerFind.listMapLayerEditingItem.Count() == 1)
            {
                return true;
            }
            else
            {
                MapLayerEditingItem mapLayerItemFind = mapLayerFind.listMapLayerEditingItem.FirstOrDefault(x => x.ViewModelUID == mapViewModelGuid);
                if (mapLayerItemFind == null) { return true; }

                if (mapLayerItemFind.IsActiveQuad)
                {
                    if (mapLayerFind.listMapLayerEditingItem.FirstOrDefault(x => x.MapLayerViewModel.QuadContainerId == quadUID) == mapLayerItemFind)
                    {
                        mapLayerItemFind.IsEnabledSetupMode = true;
                    }
                    else
                    {
                        mapLayerItemFind.IsEnabledSetupMode = false; 
                    }
                }
                else
                {
                    mapLayerItemFind.IsEnabledSetupMode = false;
                }

                // The first item added to the group wins when no item has an active quad. Example:
                // with items A (first) and B, both inactive, A gets true and B gets false.
                if (mapLayerFind.listMapLayerEditingItem.First().ViewModelUID == mapViewModelGuid)
                {
                    if (mapLayerFind.listMapLayerEditingItem.All(x => x.IsActiveQuad == false))
                    {
                        mapLayerItemFind.IsEnabledSetupMode = true;
                    }
                }

                return mapLayerItemFind.IsEnabledSetupMode;
            }
        }

        /// <summary>
        /// Does nothing, and broadcasts nothing, when the layer or the view model is unknown.
        /// </summary>
        public void SetActive(Guid resourceUid, Guid mapViewModelUid, bool active)
        {
            MapLayerListForGuid mapLayerFind = mapLayerListForGuid.FirstOrDefault(x => x.MapLayerGuid == resourceUid);
            if (mapLayerFind == null) { return;}

            MapLayerEditingItem mapLayerItemFind = mapLayerFind.listMapLayerEditingItem.FirstOrDefault(x => x.ViewModelUID == mapViewModelUid);
            if (mapLayerItemFind == null) { return;}

            mapLayerItemFind.IsActiveQuad = active;

            this.broker.Broadcast(this, new ResetEditingStatusLayer());
        }
    }

    /// <summary>
    /// The constructor seeds the group with its first item, so a group never exists empty. That
    /// first item is the one IsEnabledSetupMode falls back to.
    /// </summary>
    public class MapLayerListForGuid
    {
        public ObservableCollection<MapLayerEditingItem> listMapLayerEditingItem { get; set; }
        public Guid MapLayerGuid { get; set; }

        public MapLayerListForGuid(MapLayerViewModel mapLayerViewModel)
        {
            MapLayerGuid = mapLayerViewModel.ResourceMapLayer.Uid;

            listMapLayerEditingItem = new ObservableCollection<MapLayerEditingItem>();

            MapLayerEditingItem mapLayerNew = new MapLayerEditingItem(mapLayerViewModel);

            listMapLayerEditingItem.Add(mapLayerNew);
        }

        public void Add(MapLayerEditingItem mapLayerEditingItem)
        {
            // Items with an existing ViewModelUID are ignored, so each view model appears at most
            // once per group.
            if (listMapLayerEditingItem.All(x => x.ViewModelUID != mapLayerEditingItem.ViewModelUID))
            {
                listMapLayerEditingItem.Add(mapLayerEditingItem);
            }
        }
    }

    public class MapLayerEditingItem
    {
        public MapLayerEditingItem(MapLayerViewModel mapLayerViewModel)
        {
            this.MapLayerViewModel = mapLayerViewModel;
            // The Guid is copied once here, so later changes to the view model's MapViewModelGuid
            // are not reflected in ViewModelUID.
            this.ViewModelUID = mapLayerViewModel.MapViewModelGuid;
        }

        public MapLayerViewModel MapLayerViewModel { get; set; }
        public bool IsActiveQuad { get; set; }
        public Guid ViewModelUID { get; set; }
        /// <summary>
        /// Holds the last value computed by MapLayerEditingItemManager.IsEnabledSetupMode.
        /// </summary>
        public bool IsEnabledSetupMode { get; set; }
    }
}
