namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    using System.Windows;
    using Client.Sdk;
    using DAL;
    using Topics.Radical.ComponentModel.Messaging;
    using Utils;
    using Utils.Services;

    /// <summary>
    /// class MapLineDesignerItemViewModel View Model
    /// </summary>
    public class MapLineDesignerItemViewModel : MapItemSelectableDesignerBaseViewModel
    {
        /// <summary>
        /// Initializes a new instance of the MapLineDesignerItemViewModel class
        /// </summary>
        /// <param name="broker">event broker</param>
        /// <param name="dispatcher">dispatch worker</param>
        /// <param name="systemTouchSupported">touch is support</param>
        /// <param name="commonSettingsFactory">common settings</param>
        public MapLineDesignerItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.SetInitialPropertyValue(() => IsMoveable, false);
            this.SetInitialPropertyValue(() => IsResizeable, false);
            this.SetInitialPropertyValue(() => IsRoteable, false);
            this.SetInitialPropertyValue(() => IsSelectable, false);
            this.SetInitialPropertyValue(() => IsSelected, false);
            this.SetInitialPropertyValue(() => Top, 0);
            this.SetInitialPropertyValue(() => Left, 0);
        }

        /// <summary>
        /// initialize View Model
        /// </summary>
        /// <param name="startPoint">start point</param>
        /// <param name="endPoint">end point</param>
        /// <param name="parent">parent layer view model</param>
        public void Initialize(Point startPoint, Point endPoint, IMapLayerViewModel parent)
        {
            this.Initialize(parent, null);
            this.SetInitialPropertyValue(() => Width, (parent as MapLayerViewModel).Width);
            this.SetInitialPropertyValue(() => Height, (parent as MapLayerViewModel).Height);
            this.SetInitialPropertyValue(() => StartPoint, startPoint);
            this.SetInitialPropertyValue(() => EndPoint, endPoint);
        }

        /// <summary>
        /// gets or sets start point
        /// </summary>
        public Point StartPoint
        {
            get { return GetPropertyValue(() => StartPoint); }
            set { SetPropertyValue(() => StartPoint, value); }
        }

        /// <summary>
        /// gets or sets end point
        /// </summary>
        public Point EndPoint
        {
            get { return GetPropertyValue(() => EndPoint); }
            set { SetPropertyValue(() => EndPoint, value); }
        }
    }
}
