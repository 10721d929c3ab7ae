/*
 * Builds the item view models shown on a map layer and keeps them in step with setup mode and
 * alarm state. Initialize records the layer and its sizes, then walks each kind of object on the
 * layer. For each object it resolves a designer view model, picks an alarm mode from the monitored
 * alarm list, and appends the item and its shape, points and label to MapObjectItems. Setup mode
 * changes and the view-loaded callback adjust selectability and can open live views for alarmed
 * cameras. ResetMapLayerReferencesPositions rebuilds only the map layer reference items, and a
 * reference counts as alarmed when a reachable child layer holds a monitored camera.
 */
namespace Spark.UserControls.Presentation.VideoMaps
{
    using System;
    using System.Collections.Generic;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Threading;
    using System.Windows.Controls;
    using Spark.Client.Sdk;
    using Spark.UserControls.Presentation.VideoMaps.Models;
    using Spark.Utils.Extensions;
    using Spark.Utils.MVVM;
    using Topics.Radical;
    using Topics.Radical.Linq;
    using Topics.Radical.Model;
    using Topics.Radical.Windows.Presentation.ComponentModel;


    #region .   Interface   .

    public partial class MapLayerViewModel : AbstractMapLayerViewModel, IMapLayerViewModel, IExpectViewLoadedCallback
    {
        #region | Public  Methods      .
        /// <summary>
        /// Disposes items only when the change is a Remove that carries OldItems; every other
        /// action, such as Replace or Add, leaves items untouched.
        /// </summary>
        private void MapObjectItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Remove && e.OldItems != null)
            {
                // OfType skips removed items that do not implement IDisposable, so mixed item
                // types can share the collection.
                e.OldItems.OfType<IDisposable>().ForEach(vm => vm.Dispose());
            }
        }
        // Handles the setup mode change.
        protected override void SetupMode_OnChanged(PropertyValueChangedArgs<bool> pvc)
        {
            // Runs on every switch in either direction: the navigation tree, both toolbars and the
            // hot zone toggle are turned off, and each assignment is followed by an explicit
            // notification so bound controls refresh.
            IsOpenedNavigationTreeView = false;
            OnPropertyChanged(() => IsOpenedNavigationTreeView);

            IsToolbarVisible = false;
            OnPropertyChanged(() => IsToolbarVisible);
            
            IsToolbarTouchVisible = false;
            OnPropertyChanged(() => IsToolbarTouchVisible);

            IsHotZoneChecked = false;
            OnPropertyChanged(() => IsHotZoneChecked);

            // Items become selectable only while the new value is true, and point designer items
            // are shown only in setup mode, so leaving setup hides the editing handles.
            MapObjectItems.ForEach(item =>
                {
                    item.IsSelectable = pvc.NewValue;
                    if (item is MapPointDesignerItemViewModel)
                    {
                        ((MapPointDesignerItemViewModel)item).IsVisible = pvc.NewValue;
                    }
                }
            );
            // Clears the selection so nothing selected in one mode carries over into the other.
            ClearSelectedItemsCommand.Execute(this);
            // On leaving setup mode the alarm popups are reopened; OpenPopupsFromAlarm still
            // checks the setting and SetupMode itself before doing anything.
            if (pvc.NewValue == false)
            {
                OpenPopupsFromAlarm();
            }
            // The base handler runs after all local state has been reset.
            base.SetupMode_OnChanged(pvc);
        }

        // Initializes viewmodel from the selected map layer.
        public void Initialize(
                        IMapLayer mapLayer,
                        string tileContentID,
                        ushort index,
                        IEnumerable<IAlarmResource> sourceIDListToMonitorAlarms,
                        bool isHomeMap = true)
        {
            // The stored list is read again by ResetMapLayerReferencesPositions, so the alarm mode
            // chosen for reference items there follows the same list given here.
            this.sourceIDListToMonitorAlarms = sourceIDListToMonitorAlarms;
            // Existing items are cleared first so a repeated Initialize does not duplicate every
            // object.
            MapObjectItems.Clear();
            TileContentID = tileContentID;
            TilePositionInQuadContainer = index;
            ResourceMapLayer = mapLayer;
            this.resourceToUpdate = true;
            IsHomeMap = isHomeMap;
            // Floating-point division: a 1920 by 1080 image gives a ratio of about 1.78, and a
            // zero height gives infinity or NaN instead of an exception.
            imageRatio = (double)(ResourceMapLayer.ImageWidth) / (double)(ResourceMapLayer.ImageHeight);

            InitializeFontsAndColors();
            base.Initialize(mapLayer);

            #region SetCanvas, image & SiteMapHolder Sizes
            // All four sizes come from the canvas dimensions, so the image size is set equal to
            // the canvas size; the layer's own image dimensions only feed imageRatio.
            base.SetInitialPropertyValue(() => CanvasWidth, (double)ResourceMapLayer.CanvasWidth);
            base.SetInitialPropertyValue(() => CanvasHeight, (double)ResourceMapLayer.CanvasHeight);
            base.SetInitialPropertyValue(() => Width, this.CanvasWidth);
            base.SetInitialPropertyValue(() => Height, this.CanvasHeight);

            base.SetInitialPropertyValue(() => ImageWidth, this.CanvasWidth);
            base.SetInitialPropertyValue(() => ImageHeight, this.CanvasHeight);
            #endregion
            // Sioux 
            MapLayer.CIASSiouxs
                .ForEach((IMapCIASSioux sioux) =>
                {
                    // Alarm mode rule used for each device kind: a null list gives Normal, a
                    // sensor ID present in the list gives AlwaysAlarmed, anything else gives
                    // AlwaysNotAlarmed. With a list holding Uid A, a sioux with SensorID A is
                    // AlwaysAlarmed and one with B is AlwaysNotAlarmed; an empty but non-null list
                    // makes every sioux AlwaysNotAlarmed.
                    var vm = viewModelResolver.GetViewModel<MapDeviceCIASSiouxDesignerItemViewModel>();
                    if (sourceIDListToMonitorAlarms == null)
                    {
                        vm.Initialize(sioux, this, AlarmMode.Normal);
                    }
                    else if (sourceIDListToMonitorAlarms.Any(x => x.Uid == sioux.SensorID))
                    {
                        vm.Initialize(sioux, this, AlarmMode.AlwaysAlarmed);
                    }
                    else
                    {
                        vm.Initialize(sioux, this, AlarmMode.AlwaysNotAlarmed);
                    }

                    // The device item goes in first, then its point items, then its label, and the
                    // collection keeps that add order.
                    MapObjectItems.Add(vm);
                    vm.PointsVM.ForEach(x =>
                    {
                        MapObjectItems.Add(x);
                    });
                    MapObjectItems.Add(vm.LabelVM);
                });
            // Barrier
            MapLayer.CIASBarriers
                .ForEach((IMapCIASBarrier barrier) =>
                {
                    // Barriers follow the same rule keyed on SensorID but add only the device item
                    // and its label, with no points.
                    var vm = viewModelResolver.GetViewModel<MapDeviceCIASBarrierDesignerItemViewModel>();
                    if (sourceIDListToMonitorAlarms == null)
                    {
                        vm.Initialize(barrier, this, AlarmMode.Normal);
                    }
                    else if (sourceIDListToMonitorAlarms.Any(x => x.Uid == barrier.SensorID))
                    {
                        vm.Initialize(barrier, this, AlarmMode.AlwaysAlarmed);
                    }
                    else
                    {
                        vm.Initialize(barrier, this, AlarmMode.AlwaysNotAlarmed);
                    }

                    MapObjectItems.Add(vm);
                    MapObjectItems.Add(vm.LabelVM);
                });
            // Edge
            MapLayer.CIASWidgets
                .ForEach((IMapCIASWidget sensor) =>
                {
                    // Widgets use the same SensorID rule and, like barriers, add only the item and
                    // its label.
                    var vm = viewModelResolver.GetViewModel<MapDeviceCIASWidgetDesignerItemViewModel>();
                    if (sourceIDListToMonitorAlarms == null)
                    {
                        vm.Initialize(sensor, this, AlarmMode.Normal);
                    }
                    else if (sourceIDListToMonitorAlarms.Any(x => x.Uid == sensor.SensorID))
                    {
                        vm.Initialize(sensor, this, AlarmMode.AlwaysAlarmed);
                    }
                    else
                    {
                        vm.Initialize(sensor, this, AlarmMode.AlwaysNotAlarmed);
                    }

                    MapObjectItems.Add(vm);
                    MapObjectItems.Add(vm.LabelVM);
                });
            // Radar
            MapLayer.CIASRadars
                .ForEach((IMapCIASRadar radar) =>
                {
                    // Radars add the device, its shape, the shape's points and then the label, in
                    // that order.
                    var vm = viewModelResolver.GetViewModel<MapDeviceCIASRadarDesignerItemViewModel>();
                    if (sourceIDListToMonitorAlarms == null)
                    {
                        vm.Initialize(radar, this, AlarmMode.Normal);
                    }
                    else if (sourceIDListToMonitorAlarms.Any(x => x.Uid == radar.SensorID))
                    {
                        vm.Initialize(radar, this, AlarmMode.AlwaysAlarmed);
                    }
                    else
                    {
                        vm.Initialize(radar, this, AlarmMode.AlwaysNotAlarmed);
                    }

                    MapObjectItems.Add(vm);
                    MapObjectItems.Add(vm.ShapeVM);
                    vm.ShapeVM.PointsVM.ForEach(x =>
                    {
                        MapObjectItems.Add(x);
                    });
                    MapObjectItems.Add(vm.LabelVM);
                });
            // VideoCam
            MapLayer.VideoCams
                .ForEach((IMapVideoCam videocam) =>
                {
                    // Cameras are matched on SourceID rather than SensorID, the same key
                    // OpenPopupsFromAlarm and the reference search use.
                    var vm = viewModelResolver.GetViewModel<MapDeviceVideoCamDesignerItemViewModel>();
                    if (sourceIDListToMonitorAlarms == null)
                    {
                        vm.Initialize(videocam, this, AlarmMode.Normal);
                    }
                    else if (sourceIDListToMonitorAlarms.Any(x => x.Uid == videocam.SourceID))
                    {
                        vm.Initialize(videocam, this, AlarmMode.AlwaysAlarmed);
                    }
                    else
                    {
                        vm.Initialize(videocam, this, AlarmMode.AlwaysNotAlarmed);
                    }
                    // Each camera receives this layer's QuadContainerId after its own Initialize
                    // call.
                    vm.QuadContainerId = QuadContainerId;
                    MapObjectItems.Add(vm);
                    MapObjectItems.Add(vm.ShapeVM);
                    vm.ShapeVM.PointsVM.ForEach(x =>
                    {
                        MapObjectItems.Add(x);
                    });
                    MapObjectItems.Add(vm.LabelVM);
                });
            // IO
            MapLayer.IOSensors
                .ForEach((IMapIOSensor iosensor) =>
                {
                    var vm = viewModelResolver.GetViewModel<MapIODesignerItemViewModel>();
                    // IO sensors get no alarm mode argument, so the monitored list has no effect
                    // on them.
                    vm.Initialize(iosensor, this);
                    MapObjectItems.Add(vm);
                    MapObjectItems.Add(vm.LabelVM);
                });
            // Maplayer Reference            
            MapLayer.MapLayerReferences
                .ForEach((IMapLayerReference mapLayerReference) =>
                {
                    var vm = viewModelResolver.GetViewModel<MapLayerReferenceDesignerItemViewModel>();
                    // A reference is AlwaysAlarmed when the layer it points to, or any layer
                    // reachable from it, holds a camera whose SourceID is in the monitored list.
                    if (sourceIDListToMonitorAlarms == null)
                    {
                        vm.Initialize(mapLayerReference, this, AlarmMode.Normal);
                    }
                    else if (GetMapLayerAlarmOStatusForAlarmMode(MapLayer, mapLayerReference, sourceIDListToMonitorAlarms))
                    {
                        vm.Initialize(mapLayerReference, this, AlarmMode.AlwaysAlarmed);
                    }
                    else
                    {
                        vm.Initialize(mapLayerReference, this, AlarmMode.AlwaysNotAlarmed);
                    }
                    MapObjectItems.Add(vm);
                    vm.PointsVM.ForEach(x =>
                    {
                        MapObjectItems.Add(x);
                    });
                    // The label is added only for linked references, while the points are added
                    // either way.
                    if (vm.IsLinked)
                    {
                        MapObjectItems.Add(vm.LabelVM);
                    }
                });
            // Map layer text
            MapLayer.Labels
                .ForEach((IMapLabel mapLayerLabel) =>
                {
                    var vm = viewModelResolver.GetViewModel<MapLabelDesignerItemViewModel>();
                    // Labels are initialized with a null third argument instead of an alarm mode.
                    vm.Initialize(mapLayerLabel, this, null);
                    MapObjectItems.Add(vm);
                }
            );

            // One notification after the whole bulk add, since the collection instance itself did
            // not change.
            OnPropertyChanged(() => MapObjectItems);
            // Outside setup mode every item, including shapes, points and labels, is made
            // unselectable, whatever each item's own Initialize set.
            if (!SetupMode)
            {
                MapObjectItems.ForEach(item =>
                {
                    item.IsSelectable = false;
                });
            }
        }

        // Handler of the view loaded callback, opens the alarm popups.
        public void OnViewLoaded()
        {
            // Opens popups once the view exists, so live views have a loaded view to appear over.
            OpenPopupsFromAlarm();
        }

        // Opens popup for alarm.
        public void OpenPopupsFromAlarm()
        {
            // Does nothing when the application setting disables popups on map open, or while in
            // setup mode.
            if (!Spark.DAL.Properties.Settings.Default.OpenPopupOnOpenMap
                || SetupMode)
            {
                return;
            }
            // Video camera
            MapObjectItems.OfType<MapDeviceVideoCamDesignerItemViewModel>().Where(x => x.Resource.IsAlarmed && x.AlarmMode == AlarmMode.Normal).ForEach(x =>
            {
                // Only cameras in Normal mode whose resource is currently alarmed are opened;
                // cameras forced to AlwaysAlarmed or AlwaysNotAlarmed by the monitored list are
                // skipped.
                x.OpenLiveViewFromAlarm();
            });
        }

        // Resets positions and references of maplayers after changing of quad containers
        public void ResetMapLayerReferencesPositions()
        {
            // Children whose parent is a reference item are removed first, then the reference
            // items; removing only the references would leave their children in the collection.
            MapObjectItems.Remove(p => p.ParentObjectViewModel is MapLayerReferenceDesignerItemViewModel);
            MapObjectItems.Remove(p => p is MapLayerReferenceDesignerItemViewModel);
            MapLayer.MapLayerReferences
                .ForEach((IMapLayerReference mapLayerReference) =>
                {
                    var vm = viewModelResolver.GetViewModel<MapLayerReferenceDesignerItemViewModel>();
                    if (sourceIDListToMonitorAlarms == null)
                    {
                        vm.Initialize(mapLayerReference, this, AlarmMode.Normal);
                    }
                    else if (GetMapLayerAlarmOStatusForAlarmMode(MapLayer, mapLayerReference, sourceIDListToMonitorAlarms))
                    {
                        vm.Initialize(mapLayerReference, this, AlarmMode.AlwaysAlarmed);
                    }
                    else
                    {
                        vm.Initialize(mapLayerReference, this, AlarmMode.AlwaysNotAlarmed);
                    }
                    // Unlike Initialize, selectability and point visibility are set here directly
                    // from SetupMode, and the label is added before the points.
                    vm.IsSelectable = SetupMode;
                    MapObjectItems.Add(vm);
                    if (vm.IsLinked)
                    {
                        MapObjectItems.Add(vm.LabelVM);
                    }
                    vm.PointsVM.ForEach(x =>
                    {
                        x.IsVisible = SetupMode;
                        MapObjectItems.Add(x);
                    });
                });
            OnPropertyChanged(() => MapObjectItems);
            // In setup mode every item in the collection, not only the rebuilt references, becomes
            // selectable and enabled.
            if (SetupMode)
            {
                MapObjectItems.ForEach(item =>
                {
                    item.IsSelectable = true;
                    item.IsMapObjectEnabled = true;
                });
            }
        }

        #endregion

        #region | Private Methods      .
        /// <summary>
        /// Seeds the visited set with the starting layer's Uid so a chain that loops back to it
        /// stops instead of recursing forever.
        /// </summary>
        private bool GetMapLayerAlarmOStatusForAlarmMode(IMapLayer fatherMapLayer, IMapLayerReference mapLayerReference, IEnumerable<IAlarmResource> sourceIDListToMonitorAlarms)
        {
            return GetMapLayerAlarmOStatusForAlarmMode(fatherMapLayer, mapLayerReference, sourceIDListToMonitorAlarms, new HashSet<object> { fatherMapLayer.Uid });
        }

        private bool GetMapLayerAlarmOStatusForAlarmMode(IMapLayer fatherMapLayer, IMapLayerReference mapLayerReference, IEnumerable<IAlarmResource> sourceIDListToMonitorAlarms, HashSet<object> visitedLayers)
        {
            //Protection infinite loop
            if (fatherMapLayer.Uid == mapLayerReference.MapLayerRefID)
            {
                // A reference pointing straight back at its own layer is never alarmed.
                return false;
            }

            // The child layer is fetched by its ID through the client SDK on each call, once per
            // reference visited.
            var childLayer = clientSdk.GetResource<IMapLayer>(mapLayerReference.MapLayerRefID);

            // HashSet.Add returns false for a Uid already seen, so a cycle such as A to B to A
            // ends, and a layer reachable by two paths is searched only once.
            if (childLayer == null || !visitedLayers.Add(childLayer.Uid))
            {
                return false;
            }

            // The join keeps cameras whose SourceID equals some alarm resource Uid; Any stops at
            // the first match.
            var childMapLayerArlarms = childLayer.VideoCams.Join(sourceIDListToMonitorAlarms, dev => dev.SourceID, alarmResource => alarmResource.Uid, (dev, alarmResource) => dev);

            if (childMapLayerArlarms.Any())
            {
                return true;
            }

            // Depth-first search that returns true at the first matching descendant: if A
            // references B, B references C and C holds a monitored camera, A's reference to B is
            // alarmed.
            foreach (var childMapLayerReference in childLayer.MapLayerReferences)
            {
                var bCheckChildren = GetMapLayerAlarmOStatusForAlarmMode(childLayer, childMapLayerReference, sourceIDListToMonitorAlarms, visitedLayers);
                if (bCheckChildren == true)
                {
                    return bCheckChildren;
                }
            }

            // Reached when no camera in the reachable subtree matches, or every child reference
            // was skipped.
            return false;
        }
        // Initializes label properties.
        private void InitializeLabelProperties()
        {
            // Resets the text styling toggles, sets the font size index to -1 and clears the font
            // family, then raises notifications for each.
            IsBoldTextChecked = false;
            IsItalicTextChecked = false;
            IsUnderlineTextChecked = false;
            IsOutlinedTextChecked = false;

            SelectedFontSizeItem = -1;
            SelectedFontFamilyItem = null;

            OnPropertyChanged(() => IsBoldTextChecked);
            OnPropertyChanged(() => IsItalicTextChecked);
            OnPropertyChanged(() => IsUnderlineTextChecked);
            OnPropertyChanged(() => IsOutlinedTextChecked);
            OnPropertyChanged(() => SelectedFontSizeItem);
            OnPropertyChanged(() => SelectedFontFamilyItem);

            // These properties are only notified, not assigned, so their values are recomputed by
            // their getters.
            OnPropertyChanged(() => CanUpdateOpacityObject);
            OnPropertyChanged(() => CanUpdateTicknessObject);
            OnPropertyChanged(() => CanShowMapLayerView);
        }
        #endregion
    }
    #endregion Interface
}
