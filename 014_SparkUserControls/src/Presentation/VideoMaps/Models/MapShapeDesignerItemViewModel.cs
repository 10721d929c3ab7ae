/*
 * View model for one editable polygon on a map layer, wrapping an IMapShape. It keeps the shape's
 * corners three ways: one child point view model per vertex in PointsVM, a Points collection
 * relative to LeftPoints/TopPoints, and PointsForOverview holding each point's absolute Left/Top.
 * Change handlers registered in the constructor push pen size, opacity and fill colour into the
 * shape, and carry offsets, rotation, selection and expiry down to every point. Initialize(shape,
 * parent, ...) must run before Tickness, Opacity or BackGroundColor change, because those handlers
 * write to the shape. A shape drawn interactively is built with AddDrawingPoint calls and then
 * EndDrawing, which creates the vertices.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Topics.Radical;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Observers;
using Topics.Radical.Validation;
using Spark.Localization;
using Spark.UserControls.Presentation.VideoMaps.ItemDecorator;
using Spark.DAL;
using Spark.Client.Sdk;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;

using Spark.Utils.Services;

namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    /// <summary>
    /// Owns the point and line view models it obtains from the resolver, and disposes and clears
    /// them in Dispose(bool).
    /// </summary>
    public class MapShapeDesignerItemViewModel : MapItemSelectableDesignerBaseViewModel, IDisposable
    {
        private bool disposed = false;
        /// <summary>
        /// Fallback size used by Initialize when the parent layer reports a canvas width of zero or
        /// less.
        /// </summary>
        private const double CANVAS_WIDTH = 1920;
        /// <summary>
        /// Fallback height, used the same way when the parent layer's CanvasHeight is not positive.
        /// </summary>
        private const double CANVAS_HEIGHT = 1048;

        /// <summary>
        /// allow to resolve more viewmodels by vievmodelextensions
        /// </summary>
        protected readonly IViewModelResolver modelResolver;

        /// <summary>
        /// Set by Initialize; until then it is null, and the Tickness, Opacity and BackGroundColor
        /// handlers would throw if they fired.
        /// </summary>
        protected IMapShape ResourceMapShape; 
        
        public MapShapeDesignerItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, IViewModelResolver viewModelResolver, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            modelResolver = viewModelResolver;

            this.SetInitialPropertyValue(() => IsConnected, false);
            this.SetInitialPropertyValue(() => IsAlarmStatus, false);
            this.SetInitialPropertyValue(() => IsCIASSensor, false);
            this.SetInitialPropertyValue(() => IsPreAlarmed, false);
            this.SetInitialPropertyValue(() => IsTamper, false);
            this.SetInitialPropertyValue(() => IsNoAnswer, false);
            this.SetInitialPropertyValue(() => IsFault, false);
            this.SetInitialPropertyValue(() => IsExpiredRelatedResource, false);

            this.SetInitialPropertyValue(() => IsMoveable, false);
            this.SetInitialPropertyValue(() => IsResizeable, false);
            this.SetInitialPropertyValue(() => IsRoteable, false);

            this.SetInitialPropertyValue<bool>(() => Finalized, false);

            // The collections start empty so that Initialize, through AddPoint, and
            // AddDrawingPoint can append to them.
            this.SetInitialPropertyValue<PointCollection>(() => Points, new PointCollection());
            this.SetInitialPropertyValue<ObservableCollection<MapPointDesignerItemViewModel>>(() => PointsVM, new ObservableCollection<MapPointDesignerItemViewModel>());
            this.SetInitialPropertyValue<ObservableCollection<MapLineDesignerItemViewModel>>(() => LinesVM, new ObservableCollection<MapLineDesignerItemViewModel>());

            // All with a predicate that always returns true visits every element, so it works as a
            // for-each here and below.
            this.GetPropertyMetadata(() => IsExpiredRelatedResource).OnChanged(pcv =>
            {
                PointsVM.All(point =>
                {
                    point.IsExpiredRelatedResource = pcv.NewValue;
                    return true;
                });
            });

            // The uint is cast to ushort, so in an unchecked context a value above 65535 wraps
            // around rather than being clamped.
            this.GetPropertyMetadata(() => Tickness).OnChanged(pcv =>
            {
                 ResourceMapShape.PenSize = (ushort)pcv.NewValue;
            });

            // Opacity is a fraction but the shape stores a percentage: 0.3 becomes 30, and 0.305
            // gives 30.5, which is truncated to 30.
            this.GetPropertyMetadata(() => Opacity).OnChanged(pcv =>
            {
                 ResourceMapShape.Opacity = (ushort)(pcv.NewValue * 100);
            });

            // Writes the colour to the shape and rebuilds the bound brush, because the brush is
            // not derived from the colour automatically.
            this.GetPropertyMetadata(() => BackGroundColor).OnChanged(pcv =>
            {
                 ResourceMapShape.FillColor = BackGroundColor;
                 this.BrushBackGroundColor = new SolidColorBrush(pcv.NewValue);
                 this.OnPropertyChanged(() => BrushBackGroundColor);
            });

            // Moves every point by the change in TopPoints: going from 100 to 130 moves each point
            // down 30.
            this.GetPropertyMetadata(() => TopPoints).OnChanged(pcv =>
            {
                    CascadeNotificationTopPoints(pcv.OldValue, pcv.NewValue);
            });

            this.GetPropertyMetadata(() => LeftPoints).OnChanged(pcv =>
            {
                CascadeNotificationLeftPoints(pcv.OldValue, pcv.NewValue);
            });

            // Rotates by the difference only. Going from 10 to 25 turns the points a further 15
            // about (CenterX, CenterY), then rebuilds both point collections.
            this.GetPropertyMetadata(() => Angle).OnChanged(pcv =>
            {
                this.RotateShape(pcv.NewValue - pcv.OldValue);
                this.RefreshShape();
            });

            PropertyObserver.For(this).Observe(vm => vm.IsSelectable).PropertyChanged += (s, e) =>
            {
                PointsVM.All(x =>
                {
                    x.IsSelectable = this.IsSelectable;
                    return true;
                });
            };

            // Goes through a virtual method so subclasses can change how selection reaches the
            // points.
            PropertyObserver.For(this).Observe(vm => vm.IsSelected).PropertyChanged += (s, e) =>
            {
                CascadeNotificationIsSelectedChanged(this.IsSelected);
            };
        }

        /// <summary>
        /// Call once after construction. When the owner is a field-of-view device, Angle is first
        /// seeded with that device's RotationAngle.
        /// </summary>
        public void Initialize(IMapShape shape, IMapLayerViewModel parent, MapItemSelectableDesignerBaseViewModel parentObjectvm = null)
        {
            base.Initialize(parent, parentObjectvm);
            this.ResourceMapShape = shape;
            if (parentObjectvm != null && parentObjectvm is MapDeviceFOVDesignerItemViewModel)
            {
                this.SetInitialPropertyValue<double>(() => Angle, (parentObjectvm as MapDeviceFOVDesignerItemViewModel).RotationAngle);
            }
            Initialize();
        }

        /// <summary>
        /// Expects ParentLayerViewModel to be a MapLayerViewModel; any other type makes the as-cast
        /// null and the property read throws.
        /// </summary>
        private void Initialize()
        {
            #region Shape Initialisation
            if ((this.ParentLayerViewModel as MapLayerViewModel).CanvasWidth > 0)
            {
                this.SetInitialPropertyValue<double>(() => Width, (this.ParentLayerViewModel as MapLayerViewModel).CanvasWidth);
            }
            else
            {
                this.SetInitialPropertyValue<double>(() => Width, CANVAS_WIDTH);
            }

            if ((this.ParentLayerViewModel as MapLayerViewModel).CanvasHeight > 0)
            {
                this.SetInitialPropertyValue<double>(() => Height, (this.ParentLayerViewModel as MapLayerViewModel).CanvasHeight);
            }
            else
            {
                this.SetInitialPropertyValue<double>(() => Height, CANVAS_HEIGHT);
            }

            // A field-of-view owner with no vertices gets the four default vertices. Otherwise, a
            // shape with no vertices and AngularSize 0 gets yellow fill at 30 percent with no pen,
            // and AngularSize 1 stops that branch from matching the same shape again.
            if (this.ParentObjectViewModel != null && this.ParentObjectViewModel is MapDeviceFOVDesignerItemViewModel && ResourceMapShape.Vertexes.Count() == 0)
            {
                SetDefaultDeviceShape(this.ResourceMapShape);
            }
            else if (ResourceMapShape.Vertexes.Count() == 0 && ResourceMapShape.AngularSize == 0)
                //managed map = built with points found inside VertexesWPF
            {
                ResourceMapShape.FillColor = Colors.Yellow;
                ResourceMapShape.Opacity = (ushort)30;
                ResourceMapShape.Opacity = (ushort)30;
                ResourceMapShape.PenSize = (ushort)0;
                ResourceMapShape.AngularSize = (ushort)1;
            }

            // Turns each stored vertex into a point view model and a Points entry, in vertex
            // order.
            ResourceMapShape.Vertexes.All(vertex =>
                {
                    AddPoint(vertex);
                    return true;
                });

            // Only R, G and B are copied; any alpha in FillColor is dropped, and transparency
            // comes from Opacity instead.
            this.SetInitialPropertyValue<Color>(() => BackGroundColor, Color.FromRgb(ResourceMapShape.FillColor.R, ResourceMapShape.FillColor.G, ResourceMapShape.FillColor.B));

            this.SetInitialPropertyValue<Brush>(() => BrushBackGroundColor, new SolidColorBrush(BackGroundColor));

            // Turns the stored percentage back into a fraction, so 30 gives 0.3.
            this.SetInitialPropertyValue<double>(() => Opacity, ResourceMapShape.Opacity / 100.0);
            this.SetInitialPropertyValue<uint>(() => Tickness, ResourceMapShape.PenSize);
            #endregion

            // The overview uses each point view model's Left/Top, not the relative coordinates
            // used for Points.
            this.SetInitialPropertyValue(() => PointsForOverview, new PointCollection());
            
            PointsVM.All(x =>
            {
                this.PointsForOverview.Add(new Point(x.Left, x.Top));
                return true;
            });
        }

        /// <summary>
        /// Finishes an interactive drawing. For each point view model a vertex is created on the
        /// shape, and the point is initialized with it only when CreateVertex returns one. Setting
        /// Tickness to 4 then writes PenSize 4 through the handler.
        /// </summary>
        public void EndDrawing()
        {
            PointsVM.All(pointVM =>
            {
                // Convert.ToInt16 rounds half to even (12.5 gives 12, 13.5 gives 14) and throws
                // OverflowException outside -32768 to 32767.
                IMapVertex vertex = this.ResourceMapShape.CreateVertex(Convert.ToInt16(pointVM.Point.X), Convert.ToInt16(pointVM.Point.Y));
                if (vertex != null)
                {
                    pointVM.Initialize(vertex, ParentLayerViewModel, this);
                }
                return true;
            });

            this.Tickness = 4;
        }

        /// <summary>
        /// Points keeps the raw coordinate while the point view model gets the rounded one. No
        /// vertex exists until EndDrawing.
        /// </summary>
        public MapPointDesignerItemViewModel AddDrawingPoint(Point point, bool isStartPoint = false)
        {
            Points.Add(point);

            MapPointDesignerItemViewModel point_vm = modelResolver.GetViewModel<MapPointDesignerItemViewModel>();
            point_vm.SetDrawingPoint(new Point(Convert.ToInt16(point.X), Convert.ToInt16(point.Y)));
            point_vm.IsSelected = false;
            point_vm.IsStartPoint = isStartPoint;

            PointsVM.Add(point_vm);

            return point_vm;
        }

        //fonction for managed map
        public MapPointDesignerItemViewModel AddPoint(IMapVertex vertex)
        {
            Points.Add(new Point(vertex.PointX, vertex.PointY));


            MapPointDesignerItemViewModel point_vm = modelResolver.GetViewModel<MapPointDesignerItemViewModel>();
            point_vm.Initialize(vertex, ParentLayerViewModel, this);
            point_vm.IsSelected = false;

            PointsVM.Add(point_vm);
            return point_vm;
        }

        /// <summary>
        /// The line is attached to the layer passed in, which can differ from this item's
        /// ParentLayerViewModel.
        /// </summary>
        public MapLineDesignerItemViewModel AddLine(Point startPoint, Point endPoint, IMapLayerViewModel parentVM)
        {
            MapLineDesignerItemViewModel line_vm = modelResolver.GetViewModel<MapLineDesignerItemViewModel>();
            line_vm.Initialize(startPoint, endPoint, parentVM);
            LinesVM.Add(line_vm);
            return line_vm;
        }

        /// <summary>
        /// Moves one corner to follow the owner's new height. Top alignment moves PointsVM[0] to
        /// top - 8, Bottom alignment moves PointsVM[3] to top + height - 8, and any other alignment
        /// changes nothing. The Bottom case needs at least four points.
        /// </summary>
        public void RefreshHeight(double top, double height)
        {
            if (this.ParentObjectViewModel.VerticalAlignment == VerticalAlignment.Top)
            {
                // The corner's centre is first rotated by -Angle about (CenterX, CenterY), so the
                // new Top is applied in the unrotated frame.
                Point new_final_point = VectorExtentions.Rotate(new Point(PointsVM[0].Left + PointsVM[0].Width / 2, PointsVM[0].Top + PointsVM[0].Height / 2), -Angle, new Point(CenterX, CenterY));
                PointsVM[0].Left = new_final_point.X - PointsVM[0].Width / 2;
                PointsVM[0].Top = new_final_point.Y - PointsVM[0].Height / 2;
                // Only the unrotated Left is kept; Top is replaced with the target value.
                PointsVM[0].Top = top - 8;
                // Rotating back by Angle puts the corner into the shape's current orientation; the
                // centre is converted back to a top-left position using Width/2 and Height/2.
                new_final_point = VectorExtentions.Rotate(new Point(PointsVM[0].Left + PointsVM[0].Width / 2, PointsVM[0].Top + PointsVM[0].Height / 2), Angle, new Point(CenterX, CenterY));
                PointsVM[0].Left = new_final_point.X - PointsVM[0].Width / 2;
                PointsVM[0].Top = new_final_point.Y - PointsVM[0].Height / 2;
            }
            else if (this.ParentObjectViewModel.VerticalAlignment == VerticalAlignment.Bottom)
            {
                Point new_final_point = VectorExtentions.Rotate(new Point(PointsVM[3].Left + PointsVM[3].Width / 2, PointsVM[3].Top + PointsVM[3].Height / 2), -Angle, new Point(CenterX, CenterY));
                PointsVM[3].Left = new_final_point.X - PointsVM[3].Width / 2;
                PointsVM[3].Top = new_final_point.Y - PointsVM[3].Height / 2;
                PointsVM[3].Top = top + height - 8;
                new_final_point = VectorExtentions.Rotate(new Point(PointsVM[3].Left + PointsVM[3].Width / 2, PointsVM[3].Top + PointsVM[3].Height / 2), Angle, new Point(CenterX, CenterY));
                PointsVM[3].Left = new_final_point.X - PointsVM[3].Width / 2;
                PointsVM[3].Top = new_final_point.Y - PointsVM[3].Height / 2;
            }
        }

        /// <summary>
        /// Each point's centre is rotated about (CenterX, CenterY) and its size is kept. The result
        /// is always true, including for an empty PointsVM.
        /// </summary>
        public bool RotateShape(double deltaRotationAngle)
        {
            return PointsVM.All(x =>
                {
                    // The centre is used rather than Left/Top so the point turns in place about
                    // its middle.
                    Point newPoint = VectorExtentions.Rotate(new Point(x.Left + x.Width / 2, x.Top + x.Height / 2), deltaRotationAngle, new Point(CenterX, CenterY));
                    x.Left = newPoint.X - x.Width / 2;
                    x.Top = newPoint.Y - x.Height / 2;
                    return true;
                });
        }

        public bool CanRotateShape(double centerX, double centerY, double deltaRotationAngle)
        {
            return true;
        }

        /// <summary>
        /// Rebuilds Points relative to LeftPoints/TopPoints: a point at (250,180) with offsets
        /// (200,100) becomes (50,80). PointsForOverview is rebuilt from absolute Left/Top.
        /// </summary>
        public void RefreshShape()
        {
            Points = new PointCollection();
            foreach (MapPointDesignerItemViewModel mapPoint in PointsVM)
            {
                Points.Add(new Point(mapPoint.Point.X - LeftPoints, mapPoint.Point.Y - TopPoints));
            }

            PointsForOverview = new PointCollection();
            PointsVM.All(x =>
            {
                PointsForOverview.Add(new Point(x.Left, x.Top));
                return true;
            });
            // Raised after filling because adding to a collection does not replace the property
            // value.
            OnPropertyChanged(() => PointsForOverview);
            OnPropertyChanged(() => Points);
        }

        public bool IsCIASSensor
        {
            get { return GetPropertyValue(() => IsCIASSensor);}
            set { SetPropertyValue(() => IsCIASSensor, value); }
        }

        public bool IsAlarmStatus
        {
            get { return GetPropertyValue(() => IsAlarmStatus); }
            set { SetPropertyValue(() => IsAlarmStatus, value); }
        }

        public bool IsPreAlarmed
        {
            get { return GetPropertyValue(() => IsPreAlarmed); }
            set { SetPropertyValue(() => IsPreAlarmed, value);  }
        }
        public bool IsTamper
        {
            get { return GetPropertyValue(() => IsTamper); }
            set { SetPropertyValue(() => IsTamper, value); }
        }
        public bool IsNoAnswer
        {
            get { return GetPropertyValue(() => IsNoAnswer); }
            set { SetPropertyValue(() => IsNoAnswer, value); }
        }
        public bool IsFault
        {
            get { return GetPropertyValue(() => IsFault); }
            set { SetPropertyValue(() => IsFault,value); }
        }

        /// <summary>
        /// Setting this runs the handler that updates the shape's FillColor and
        /// BrushBackGroundColor.
        /// </summary>
        public Color BackGroundColor
        {
            get { return GetPropertyValue(() => BackGroundColor); }
            set
            {
                SetPropertyValue(() => BackGroundColor, value);
            }
        }

        public Brush BrushBackGroundColor
        {
            get { return GetPropertyValue(() => BrushBackGroundColor); }
            set
            {
                SetPropertyValue(() => BrushBackGroundColor, value);
            }
        }
               
        /// <summary>
        /// A fraction from 0 to 1; the handler stores it on the shape as a percentage.
        /// </summary>
        public double Opacity
        {
            get { return GetPropertyValue(() => Opacity); }
            set
            {
                SetPropertyValue(() => Opacity, value);
            }
        }

        /// <summary>
        /// Pen size. The handler copies it to the shape, and EndDrawing sets it to 4.
        /// </summary>
        public uint Tickness
        {
            get { return GetPropertyValue(() => Tickness); }
            set
            {
                SetPropertyValue(() => Tickness, value);
            }
        }

        /// <summary>
        /// Coordinates relative to LeftPoints/TopPoints, rebuilt by RefreshShape.
        /// </summary>
        public PointCollection Points
        {
            get { return GetPropertyValue(() => Points); }
            set
            {
                SetPropertyValue(() => Points, value);
            }
        }

        public PointCollection PointsForOverview
        {
            get { return GetPropertyValue(() => PointsForOverview); }
            set
            {
                SetPropertyValue(() => PointsForOverview, value);
            }
        }

        public ObservableCollection<MapPointDesignerItemViewModel> PointsVM
        {
            get { return GetPropertyValue(() => PointsVM); }
            set { SetPropertyValue(() => PointsVM, value); }
        }

        public ObservableCollection<MapLineDesignerItemViewModel> LinesVM
        {
            get { return GetPropertyValue(() => LinesVM); }
            set { SetPropertyValue(() => LinesVM, value); }
        }

        public IMapShape Shape
        {
            get { return GetPropertyValue(() => Shape); }
            set { SetPropertyValue(() => Shape, value); }
        }

        public bool Finalized
        {
            get { return GetPropertyValue(() => Finalized); }
            set { SetPropertyValue(() => Finalized, value); }
        }

        public bool IsConnected
        {
            get { return GetPropertyValue(() => IsConnected); }
            set { SetPropertyValue(() => IsConnected, value); }
        }

        public bool IsExpiredRelatedResource
        {
            get { return GetPropertyValue(() => IsExpiredRelatedResource); }
            set { SetPropertyValue(() => IsExpiredRelatedResource, value); }
        }

        /// <summary>
        /// Adds four vertices to the right of the owner object, at x = Left + Width and x = Left +
        /// Width + 400. For Left 100, Width 40 and Top 200 they are (140,200), (540,120), (540,310)
        /// and (140,250). The short casts truncate any fraction.
        /// </summary>
        private void SetDefaultDeviceShape(IMapShape shape)
        {
            shape.AngularSize = (ushort)0;
            shape.FillColor = Colors.Yellow;
            shape.Opacity = (ushort)50;
            shape.PenColor = Colors.Yellow;
            shape.PenSize = (ushort)4;
            shape.CreateVertex((short)(this.ParentObjectViewModel.Width + 0 + this.ParentObjectViewModel.Left), (short)(this.ParentObjectViewModel.Top));
            shape.CreateVertex((short)(this.ParentObjectViewModel.Width + 400 + this.ParentObjectViewModel.Left), (short)(-80 + this.ParentObjectViewModel.Top));
            shape.CreateVertex((short)(this.ParentObjectViewModel.Width + 400 + this.ParentObjectViewModel.Left), (short)(110 + this.ParentObjectViewModel.Top));
            shape.CreateVertex((short)(this.ParentObjectViewModel.Width + 0 + this.ParentObjectViewModel.Left), (short)(this.ParentObjectViewModel.Top + 50));
        }
               
        /// <summary>
        /// The offset subtracted in RefreshShape; changing it moves every point by the delta.
        /// </summary>
        public double LeftPoints
        {
            get { return GetPropertyValue(() => LeftPoints); }
            set { SetPropertyValue(() => LeftPoints, value); }
        }

        public double TopPoints
        {
            get { return GetPropertyValue(() => TopPoints); }
            set { SetPropertyValue(() => TopPoints, value); }
        }

        public double Angle
        {
            get { return GetPropertyValue(() => Angle); }
            set { SetPropertyValue(() => Angle, value); }
        }

        /// <summary>
        /// Pivot used by RotateShape and RefreshHeight.
        /// </summary>
        public double CenterX 
        {
            get { return GetPropertyValue(() => CenterX); }
            set { SetPropertyValue(() => CenterX, value); }
        }

        public double CenterY
        {
            get { return GetPropertyValue(() => CenterY); }
            set { SetPropertyValue(() => CenterY, value); }
        }

        /// <summary>
        /// True only when the owner is a video camera view model that itself allows live view.
        /// </summary>
        public bool CanOpenLiveView
        {
            get
            {
                return (this.ParentObjectViewModel is MapDeviceVideoCamDesignerItemViewModel && (this.ParentObjectViewModel as MapDeviceVideoCamDesignerItemViewModel).CanOpenLiveView);
            }
        }

        /// <summary>
        /// Forwards to the owning camera; for any other owner it does nothing.
        /// </summary>
        public void OpenLiveView(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            if (this.ParentObjectViewModel is MapDeviceVideoCamDesignerItemViewModel)
            {
                (this.ParentObjectViewModel as MapDeviceVideoCamDesignerItemViewModel).OpenLiveView(args);
            }
        }

        #region protected methods and fields
        /// <summary>
        /// Tickness is raised again so that bindings reading it are re-evaluated whenever selection
        /// changes.
        /// </summary>
        protected virtual void CascadeNotificationIsSelectedChanged(bool newValue)
        {
            this.OnPropertyChanged(() => Tickness);
            PointsVM.All(x =>
            {
                x.IsSelected = newValue;
                return true;
            });
        }

        /// <summary>
        /// Shifts each point by newValue - oldValue and rebuilds the overview in the same pass.
        /// </summary>
        protected virtual void CascadeNotificationTopPoints(double oldValue, double newValue)
        {
            PointsForOverview = new PointCollection();
            PointsVM.All(x =>
            {
                x.Top = x.Top + (newValue - oldValue);
                PointsForOverview.Add(new Point(x.Left, x.Top));
                return true;
            });
            this.OnPropertyChanged(() => PointsForOverview);
        }

        /// <summary>
        /// Same as the vertical version, applied to Left.
        /// </summary>
        protected virtual void CascadeNotificationLeftPoints(double oldValue, double newValue)
        {
            PointsForOverview = new PointCollection();
            PointsVM.All(x =>
            {
                x.Left = x.Left + (newValue - oldValue);
                PointsForOverview.Add(new Point(x.Left, x.Top));
                return true;
            });
            this.OnPropertyChanged(() => PointsForOverview);
        }
        #endregion

        #region IDisposable
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The flag stops the children from being disposed twice, while base.Dispose still runs
            // on every call.
            if (!this.disposed)
            {
                // get rid of managed resources
                if (disposing)
                {
                    if (this.PointsVM != null)
                    {
                        this.PointsVM.ForEach(pvm => pvm.Dispose());
                        this.PointsVM.Clear();
                    }
                    if (this.LinesVM != null)
                    {
                        this.LinesVM.ForEach(lvm => lvm.Dispose());
                        this.LinesVM.Clear();
                    }
                }
                this.disposed = true;
            }
            base.Dispose(disposing);
        }
        #endregion
    }
}
