/*
 * Keeps the alarm state of map objects in line with the alarms manager. For each navigation tree
 * item, it clears the alarm flags of layer references. It then looks up the active alarm item of
 * each sensor and camera on the layer by source id, copies its time and count or clears them, and
 * broadcasts an AlarmMapLayerReference for each alarmed object before recursing into child items.
 * A refresh runs on Initialize, on each alarm status change (passing its OnLoad flag) and on each
 * DeviceUpdated message. The last two are queued on the dispatcher and skipped after disposal.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Spark.Client.Sdk;
using Spark.Client.Sdk.Alarms;
using Spark.DAL;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    public class MapsAlarmsManagerViewModel : AbstractViewModel
    {        
        readonly IAlarmsManager alarmsManager;
        /// <summary>
        /// Queued refreshes check this flag, so no refresh runs after Dispose.
        /// </summary>
        bool disposed;
        
        public MapsAlarmsManagerViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, Spark.Utils.Services.ISystemTouchSupported systemTouchSupported, IAlarmsManager alarmsManager, Spark.DAL.ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
            this.alarmsManager = alarmsManager;
            // Subscribed here and removed in Dispose when disposing is true.
            alarmsManager.OnAlarmResourceStatusChanged += AlarmsManager_OnAlarmResourceStatusChanged;
            disposed = false;
            this.NavigationMapLayers = null;

            // A device update triggers a refresh with onload false, so camera alarms found then
            // are marked as live.
            broker.Subscribe<DeviceUpdated>(this, InvocationModel.Default, ((s, m) => 
            {
                this.dispatcher.SafeAccessAsync(() => { SetAlarmsStatus(); }, () => !disposed);                    
            }));
        }
        /// <summary>
        /// Keeps the passed collection itself, so later refreshes walk whatever items it holds at
        /// that time. Until this is called, every refresh does nothing.
        /// </summary>
        public void Initialize(ObservableCollection<MapNavigateLayerTreeViewItemViewModel> navigationMapLayers)
        {
            this.NavigationMapLayers = navigationMapLayers;
            SetAlarmsStatus();
        }

        public ObservableCollection<MapNavigateLayerTreeViewItemViewModel> NavigationMapLayers { get; private set; }


        /// <summary>
        /// Does nothing while no tree is set. onload is passed through unchanged to every level of
        /// the recursion.
        /// </summary>
        private void SetAlarmsStatus(bool onload = false)
        {
            if (this.NavigationMapLayers != null)
            {                
                this.NavigationMapLayers.ForEach(x => SetMapLayerAlarmObjects(x, onload));
            }
        }


        /// <summary>
        /// Handles one tree item and then its subtree; a null item or a missing layer stops only
        /// that branch.
        /// </summary>
        private void SetMapLayerAlarmObjects(MapNavigateLayerTreeViewItemViewModel item, bool onLoad)
        {
            if (item == null)
                return;

            if (item.MapLayer == null)
                return;

            IEnumerable<IMapLayerReference> layerReferences = item.MapLayer.MapLayerReferences;
            if (layerReferences != null)
            {
                // Layer references are only ever cleared here, on every pass, whatever alarms are
                // active.
                layerReferences.ForEach(reference => { reference.IsAlarmed = false; });
            }

            IEnumerable<IMapCIASWidget> sensorsWidget = item.MapLayer.CIASWidgets;
            if (sensorsWidget != null)
            {
                // Same pattern for widgets, Siouxs, barriers and radars: a matching alarm item
                // sets the time, the count and the alarmed flag; no match clears all three. If
                // alarmsManager is null, the sensors are left unchanged.
                sensorsWidget.ForEach(sensor =>
                {
                    if (alarmsManager != null)
                    {
                        var cias = alarmsManager.GetAlarmedAlarmItemBySourceUid(sensor.SensorID);
                        if (cias != null)                           
                        {
                            sensor.LastAlarmDatetime = cias.LatestAlarmSignalTime;
                            sensor.NumActiveAlarms = cias.TotalOnGoingAlarmsCount;
                            sensor.IsAlarmed = true;

                            List<IMapLayer> alarmLayers = new List<IMapLayer>();
                            alarmLayers.Add(item.MapLayer);
                            // This is sent on every refresh for each object that is still alarmed,
                            // so receivers get repeats. The layer list holds only this item's
                            // layer.
                            this.broker.Broadcast(this, new AlarmMapLayerReference(true, sensor, item.MapLayer, alarmLayers));

                        }
                        else
                        {
                            sensor.LastAlarmDatetime = null;
                            sensor.NumActiveAlarms = 0;
                            sensor.IsAlarmed = false;                           
                        }
                    }
                });
            }

            IEnumerable<IMapCIASSioux> sensorsSioux = item.MapLayer.CIASSiouxs;
            if (sensorsSioux != null)
            {
                sensorsSioux.ForEach(sensor =>
                {
                    if (alarmsManager != null)
                    {
                        var cias = alarmsManager.GetAlarmedAlarmItemBySourceUid(sensor.SensorID);
                        if (cias != null)
                        {
                            sensor.LastAlarmDatetime = cias.LatestAlarmSignalTime;
                            sensor.NumActiveAlarms = cias.TotalOnGoingAlarmsCount;
                            sensor.IsAlarmed = true;

                            List<IMapLayer> alarmLayers = new List<IMapLayer>();
                            alarmLayers.Add(item.MapLayer);
                            this.broker.Broadcast(this, new AlarmMapLayerReference(true, sensor, item.MapLayer, alarmLayers));
                        }
                        else
                        {
                            sensor.LastAlarmDatetime = null;
                            sensor.NumActiveAlarms = 0;
                            sensor.IsAlarmed = false;
                        }
                    }
                });
            }

            IEnumerable<IMapCIASBarrier> sensorsBarrier =  item.MapLayer.CIASBarriers;
            if (sensorsBarrier != null)
            {
                sensorsBarrier.ForEach(sensor =>
                {
                    if (alarmsManager != null)
                    {
                        var cias = alarmsManager.GetAlarmedAlarmItemBySourceUid(sensor.SensorID);
                        if (cias != null)
                        {
                            sensor.LastAlarmDatetime = cias.LatestAlarmSignalTime;
                            sensor.NumActiveAlarms = cias.TotalOnGoingAlarmsCount;
                            sensor.IsAlarmed = true;

                            List<IMapLayer> alarmLayers = new List<IMapLayer>();
                            alarmLayers.Add(item.MapLayer);
                            this.broker.Broadcast(this, new AlarmMapLayerReference(true, sensor, item.MapLayer, alarmLayers));
                        }
                        else
                        {
                            sensor.LastAlarmDatetime = null;
                            sensor.NumActiveAlarms = 0;
                            sensor.IsAlarmed = false;
                        }
                    }
                });
            }

            IEnumerable<IMapCIASRadar> sensorsRadar = item.MapLayer.CIASRadars;
            if (sensorsRadar != null)
            {
                sensorsRadar.ForEach(sensor =>
                {
                    if (alarmsManager != null)
                    {
                        var cias = alarmsManager.GetAlarmedAlarmItemBySourceUid(sensor.SensorID);
                        if (cias != null)
                        {
                            sensor.LastAlarmDatetime = cias.LatestAlarmSignalTime;
                            sensor.NumActiveAlarms = cias.TotalOnGoingAlarmsCount;
                            sensor.IsAlarmed = true;

                            List<IMapLayer> alarmLayers = new List<IMapLayer>();
                            alarmLayers.Add(item.MapLayer);
                            this.broker.Broadcast(this, new AlarmMapLayerReference(true, sensor, item.MapLayer, alarmLayers));
                        }
                        else
                        {
                            sensor.LastAlarmDatetime = null;
                            sensor.NumActiveAlarms = 0;
                            sensor.IsAlarmed = false;
                        }
                    }
                });
            }

            IEnumerable<IMapVideoCam> videocams = item.MapLayer.VideoCams;
            if (videocams != null)
            {
                videocams.ForEach(videoCam =>
                {
                    if (alarmsManager != null)
                    {
                        // Cameras are matched by SourceID, not by SensorID, and also carry the
                        // IsAlarmedLive flag.
                        var cias = alarmsManager.GetAlarmedAlarmItemBySourceUid(videoCam.SourceID);
                        if (cias != null)
                        {
                            videoCam.LastAlarmDatetime = cias.LatestAlarmSignalTime;
                            videoCam.NumActiveAlarms = cias.TotalOnGoingAlarmsCount;
                            // Alarms present at load are marked as not live; for example, a status
                            // change with OnLoad true sets IsAlarmedLive to false even though
                            // IsAlarmed is true.
                            videoCam.IsAlarmedLive = !onLoad;
                            videoCam.IsAlarmed = true;

                            this.broker.Broadcast(this, new AlarmMapLayerReference(true, videoCam, item.MapLayer, new List<IMapLayer>() { item.MapLayer }));
                        }
                        else
                        {
                            videoCam.LastAlarmDatetime = null;
                            videoCam.NumActiveAlarms = 0;
                            // With no alarm item, both the alarmed flag and the live flag are
                            // cleared.
                            videoCam.IsAlarmed = false;
                            videoCam.IsAlarmedLive = false;
                        }
                    };
                    
                });              
            }

            ObservableCollection<MapHierarchicalTreeViewItemViewModel> childs = item.Children;
            if (childs != null)
            {
                // Recursion is depth-first. Children that are not
                // MapNavigateLayerTreeViewItemViewModel become null through the as cast and are
                // skipped by the null check.
                childs.ForEach(child => SetMapLayerAlarmObjects(child as MapNavigateLayerTreeViewItemViewModel, onLoad));
            }
        }

        void AlarmsManager_OnAlarmResourceStatusChanged(object sender, AlarmManagerAlarmResourceStatusChangedArgs e)
        {
            // Forwards the event's OnLoad flag so that the live flag on cameras reflects whether
            // the alarms came from the initial load.
            dispatcher.SafeAccessAsync(() => { SetAlarmsStatus(e.OnLoad); }, () => !disposed);       
        }

        /// <summary>
        /// Unsubscribes from the alarms manager only when disposing is true, but always releases
        /// the tree and sets the flag so queued refreshes stop.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    alarmsManager.OnAlarmResourceStatusChanged -= AlarmsManager_OnAlarmResourceStatusChanged;
                }

                this.NavigationMapLayers = null;

                disposed = true;
            }
            base.Dispose(disposing);
        }
    }
}
