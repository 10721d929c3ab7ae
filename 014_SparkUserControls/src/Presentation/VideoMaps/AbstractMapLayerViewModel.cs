using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM.Behaviour;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation.VideoMaps
{
    /// <summary>
    /// Base of a map layer shown in a tile: the layer, its background image, its pan and zoom, the pinned
    /// toolbar, and the hooks the layer's editor overrides (cancel the tile content, toolbar and touch events).
    /// </summary>
    public abstract class AbstractMapLayerViewModel : AbstractTileBaseViewModel
    {
        private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(AbstractMapLayerViewModel));

        protected AbstractMapLayerViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            SetInitialPropertyValue(() => MapLayer, () => null);
            SetInitialPropertyValue(() => FullFrame, () => null);
            SetInitialPropertyValue(() => ZoomLevel, 1.0);
            SetInitialPropertyValue(() => TopLeftZoommedSource, new Point(0, 0));
            SetInitialPropertyValue(() => RoiImage, Rect.Empty);
            SetInitialPropertyValue(() => IsPinToolbar, false);

            GetPropertyMetadata(() => MapLayer).AddCascadeChangeNotifications(() => MapLayerName);
            GetPropertyMetadata(() => IsToolbarVisible).OnChanged(pvc => CascadeNotificationToolBarVisibleChanged(this, EventArgs.Empty));
        }

        /// <summary>Shows the layer: its name as title and its background image.</summary>
        public virtual void Initialize(IMapLayer mapLayer)
        {
            MapLayer = mapLayer;
            Title = mapLayer != null ? mapLayer.Name : string.Empty;
            FullFrame = LoadImage(mapLayer);
        }

        public IMapLayer MapLayer
        {
            get { return GetPropertyValue(() => MapLayer); }
            set { SetPropertyValue(() => MapLayer, value); }
        }

        /// <summary>The name of the layer shown.</summary>
        public string MapLayerName
        {
            get { return MapLayer != null ? MapLayer.Name : string.Empty; }
        }

        /// <summary>The layer's background image, at its full size.</summary>
        public BitmapSource FullFrame
        {
            get { return GetPropertyValue(() => FullFrame); }
            protected set { SetPropertyValue(() => FullFrame, value); }
        }

        public double ZoomLevel
        {
            get { return GetPropertyValue(() => ZoomLevel); }
            set { SetPropertyValue(() => ZoomLevel, value); }
        }

        /// <summary>Top-left corner of the zoomed part, in percent of the image.</summary>
        public Point TopLeftZoommedSource
        {
            get { return GetPropertyValue(() => TopLeftZoommedSource); }
            set { SetPropertyValue(() => TopLeftZoommedSource, value); }
        }

        /// <summary>The zoomed part of the image, in percent of the image.</summary>
        public Rect RoiImage
        {
            get { return GetPropertyValue(() => RoiImage); }
            set { SetPropertyValue(() => RoiImage, value); }
        }

        /// <summary>The toolbar stays shown.</summary>
        public bool IsPinToolbar
        {
            get { return GetPropertyValue(() => IsPinToolbar); }
            set { SetPropertyValue(() => IsPinToolbar, value); }
        }

        public virtual bool CanCancelContent
        {
            get { return false; }
        }

        /// <summary>Drops the layer from its tile.</summary>
        public virtual void CancelContent()
        {
        }

        /// <summary>Called each time the toolbar is shown or hidden.</summary>
        protected virtual void CascadeNotificationToolBarVisibleChanged(object sender, EventArgs e)
        {
        }

        public virtual void TouchEvent(TouchEventBehaviourArgs args)
        {
        }

        private static BitmapSource LoadImage(IMapLayer mapLayer)
        {
            if (mapLayer == null || string.IsNullOrEmpty(mapLayer.BkImagePath) || !File.Exists(mapLayer.BkImagePath))
            {
                return null;
            }

            try
            {
                var image = new BitmapImage();
                image.BeginInit();
                image.CacheOption = BitmapCacheOption.OnLoad;
                image.UriSource = new Uri(mapLayer.BkImagePath, UriKind.Absolute);
                image.EndInit();
                image.Freeze();
                return image;
            }
            catch (Exception ex)
            {
                log.Error(string.Format("Failed to load the image of map layer {0}", mapLayer.Name), ex);
                return null;
            }
        }
    }
}
