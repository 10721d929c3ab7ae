/*
 * Acts as a draggable vertex handle for a map shape. The handle is square, sized by touch mode,
 * and keeps its centre Point in step with Top and Left. Each change of Point is written back into
 * the bound IMapVertex as 16-bit coordinates. Initialize binds a vertex and centres the box on it;
 * SetDrawingPoint places the box the same way without a vertex, so nothing is written back.
 * Visibility is derived: the handle is hidden while locked or while its related resource is
 * expired, and otherwise shows a stored value that follows IsSelectable.
 */
namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    using System;
    using System.Windows;
    using Client.Sdk;
    using DAL;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Observers;
    using Utils;
    using Utils.Services;

    /// <summary>
    /// class MapPointDesignerItemViewModel View Model
    /// </summary>
    public class MapPointDesignerItemViewModel : MapItemSelectableDesignerBaseViewModel, IDisposable
    {
        /// <summary>
        /// 釋放物件
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Map point size
        /// </summary>
        private const double MAP_POINT_SIZE = 16d;

        /// <summary>
        /// Map point size on touch screens
        /// </summary>
        private const double MAP_POINT_TOUCH_SIZE = 26d;

        /// <summary>
        /// IMapVertex
        /// </summary>
        protected IMapVertex ResourceMapVertex;

        /// <summary>
        /// Initializes a new instance of the MapPointDesignerItemViewModel class
        /// </summary>
        /// <param name="broker">event broker</param>
        /// <param name="dispatcher">dispatch worker</param>
        /// <param name="systemTouchSupported">touch is support</param>
        /// <param name="commonSettingsFactory">common settings</param>
        public MapPointDesignerItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.disposed = false;
            // Touch screens get a larger 26-unit handle instead of 16 units, so the point is
            // easier to hit with a finger.
            if (this.IsTouchControlEnable)
            {
                this.SetInitialPropertyValue(() => Width, MAP_POINT_TOUCH_SIZE);
                this.SetInitialPropertyValue(() => Height, MAP_POINT_TOUCH_SIZE);
            }
            else
            {
                this.SetInitialPropertyValue(() => Width, MAP_POINT_SIZE);
                this.SetInitialPropertyValue(() => Height, MAP_POINT_SIZE);
            }

            this.SetInitialPropertyValue(() => IsExpiredRelatedResource, false);
            this.SetInitialPropertyValue(() => IsVisible, true);
            this.SetInitialPropertyValue(() => IsPointLocked, false);
            this.SetInitialPropertyValue(() => IsMoveable, true);
            this.SetInitialPropertyValue(() => IsResizeable, false);
            this.SetInitialPropertyValue(() => IsRoteable, false);

            // IsVisible's getter reads these two flags, so a change to either raises IsVisible's
            // change notice and bindings re-read the derived value.
            GetPropertyMetadata(() => IsExpiredRelatedResource).OnChanged(pcv =>
            {
                this.OnPropertyChanged(() => IsVisible);
            });

            GetPropertyMetadata(() => IsPointLocked).OnChanged(pcv =>
            {
                this.OnPropertyChanged(() => IsVisible);
            });

            this.GetPropertyMetadata(() => Point).OnChanged(
                pcv =>
                {
                    // Points placed only by SetDrawingPoint have no vertex, so their moves are not
                    // written anywhere.
                    if (this.ResourceMapVertex != null)
                    {
                        // Convert.ToInt16 rounds to the nearest integer, with halves going to the
                        // even neighbour: 12.5 becomes 12 and 13.5 becomes 14. It throws
                        // OverflowException outside -32768 to 32767.
                        this.ResourceMapVertex.PointX = Convert.ToInt16(pcv.NewValue.X);
                        this.ResourceMapVertex.PointY = Convert.ToInt16(pcv.NewValue.Y);
                    }
                });

            // Switching touch mode at run time resizes the handle between the two sizes.
            PropertyObserver.For(this).Observe(vm => vm.IsTouchControlEnable).PropertyChanged += (s, e) =>
                {
                    if (this.IsTouchControlEnable)
                    {
                        Width = MAP_POINT_TOUCH_SIZE;
                        Height = MAP_POINT_TOUCH_SIZE;
                    }
                    else
                    {
                        Width = MAP_POINT_SIZE;
                        Height = MAP_POINT_SIZE;
                    }
                };

            PropertyObserver.For(this).Observe(vm => vm.Top).PropertyChanged += (s, e) =>
                {
                    // The centre is Top/Left plus half the size. For example, Left 92, Top 42 and
                    // size 16 give Point (100,50). This is the inverse of the placement in
                    // Initialize.
                    Point = new Point(Left + (Width / 2), Top + (Height / 2));
                };

            PropertyObserver.For(this).Observe(vm => vm.Left).PropertyChanged += (s, e) =>
                {
                    Point = new Point(Left + (Width / 2), Top + (Height / 2));
                };

            PropertyObserver.For(this).Observe(vm => vm.IsSelectable).PropertyChanged += (s, e) =>
            {
                // Handles are shown only while they can be selected. IsPointLocked and
                // IsExpiredRelatedResource can still hide them.
                this.IsVisible = this.IsSelectable;
            };
        }

        /// <summary>
        /// initialize View Model
        /// </summary>
        /// <param name="vertex">map vertex</param>
        /// <param name="parent">parent layer view model</param>
        /// <param name="parentObjectvm">parent Object View Model</param>
        public void Initialize(IMapVertex vertex, IMapLayerViewModel parent, MapItemSelectableDesignerBaseViewModel parentObjectvm)
        {
            // The base set-up with the parent and owner runs first, then the vertex is bound.
            this.Initialize(parent, parentObjectvm);
            this.ResourceMapVertex = vertex;
            this.SetInitialPropertyValue(() => Point, new Point(vertex.PointX, vertex.PointY));
            // Top and Left are set so the box is centred on the vertex. For example, vertex
            // (100,50) with size 16 gives Top 42 and Left 92.
            this.SetInitialPropertyValue(() => Top, Point.Y - (Height / 2));
            this.SetInitialPropertyValue(() => Left, Point.X - (Width / 2));
        }

        /// <summary>
        /// Sets a value for drawing point
        /// </summary>
        /// <param name="point">drawing point</param>
        public void SetDrawingPoint(Point point)
        {
            // The placement matches Initialize but needs no vertex, so it can be used for a point
            // that is still being drawn.
            this.SetInitialPropertyValue(() => Point, point);
            this.SetInitialPropertyValue(() => Top, Point.Y - (Height / 2));
            this.SetInitialPropertyValue(() => Left, Point.X - (Width / 2));
        }

        /// <summary>
        /// gets or sets a value indicating whether for expired related resource
        /// </summary>
        public bool IsExpiredRelatedResource
        {
            get { return GetPropertyValue(() => IsExpiredRelatedResource); }
            set { SetPropertyValue(() => IsExpiredRelatedResource, value); }
        }

        /// <summary>
        /// gets or sets point
        /// </summary>
        public Point Point
        {
            get { return GetPropertyValue(() => Point); }
            set { SetPropertyValue(() => Point, value); }
        }

        /// <summary>
        /// gets or sets a value indicating whether is visible
        /// </summary>
        public bool IsVisible
        {
            get
            {
                // A lock or an expired resource overrides the stored value without changing it, so
                // the stored value shows again once both flags clear.
                if (this.IsPointLocked || this.IsExpiredRelatedResource)
                {
                    return false;
                }

                return GetPropertyValue(() => IsVisible);
            }

            set { SetPropertyValue(() => IsVisible, value); }
        }

        /// <summary>
        /// gets or sets a value indicating whether is point locked
        /// </summary>
        public bool IsPointLocked
        {
            get { return GetPropertyValue(() => IsPointLocked); }
            set { SetPropertyValue(() => IsPointLocked, value); }
        }

        /// <summary>
        /// gets or sets a value indicating whether isStartPoint
        /// </summary>
        public bool IsStartPoint
        {
            get { return GetPropertyValue(() => IsStartPoint); }
            set { SetPropertyValue(() => IsStartPoint, value); }
        }

        protected override void Dispose(bool disposing)
        {
            // Only the flag is set here; the base class's Dispose is called on every call.
            if (!this.disposed)
            {
                this.disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
