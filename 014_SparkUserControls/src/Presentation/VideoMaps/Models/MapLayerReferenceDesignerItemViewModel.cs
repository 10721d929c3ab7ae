/*
 * Shows a map-layer-reference shape on a map layer. The shape links to another map layer by id,
 * shows that layer's name in a separate label item, reflects an alarm state, and broadcasts a link
 * message when asked to follow the link. The constructor wires change handlers. The public
 * Initialize stores the resource and picks the alarm source, then runs the base set-up and the
 * private Initialize, which resolves the linked layer's name and creates the label view model.
 * Later changes to LinkedMapLayer write the id back to the resource, rebuild the label and
 * broadcast MapLayerReferenceChanged. Moves and selection of the shape are passed on to the label.
 * A disposed flag stops resizing, linking and alarm updates after disposal.
 */
namespace Spark.UserControls.Presentation.VideoMaps.Models
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media;
    using Client.Sdk;
    using DAL;
    using Localization;
    using Messaging;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Observers;
    using Utils;
    using Utils.MVVM;
    using Utils.MVVM.Behaviour;
    using Utils.Services;

    /// <summary>
    /// class MapLayerReferenceDesignerItemViewModel view model
    /// </summary>
    public class MapLayerReferenceDesignerItemViewModel : MapShapeDesignerItemViewModel
    {
        /// <summary>
        /// Client sdk client object
        /// </summary>
        private readonly IClientSdk clientSdk;

        /// <summary>
        /// 是否釋放物件
        /// </summary>
        private bool disposed;

        // field for View Model Resolver
        private IViewModelResolver viewModelRes;

        public MapLayerReferenceDesignerItemViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, IViewModelResolver viewModelResolver, IClientSdkFactory clientSdkFactory, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, viewModelResolver, systemTouchSupported, commonSettingsFactory)
        {
            
            this.viewModelRes = viewModelResolver;
            this.disposed = false;
            
            // One SDK client is created per instance and used for every linked-layer name lookup
            // in this class.
            this.clientSdk = clientSdkFactory.Create();
            this.SetInitialPropertyValue(() => Top, 0);
            this.SetInitialPropertyValue(() => Left, 0);

            // The handler writes the new id into the resource first, so the resource and the view
            // model agree before the name lookup and the label rebuild that follow.
            GetPropertyMetadata(() => LinkedMapLayer).OnChanged(pcv =>
                {
                    this.ResourceMapLayerReference.MapLayerRefID = pcv.NewValue;

                    this.IsLinked = true;
                    var resource = this.clientSdk.GetResource<IMapLayer>(pcv.NewValue);
                    this.LinkedMapLayerName = resource.Name;

                    // This must run after LinkedMapLayerName is set, because the label's text and
                    // alias are copied from that name.
                    AddLayerReferenceLabel();

                    // broadcast link child map layer mesage
                    this.broker.Broadcast(this, new MapLayerReferenceChanged());

                    // notify
                    OnPropertyChanged(() => IsLinked);
                    OnPropertyChanged(() => LinkedMapLayerName);
                });

            // Old and new values are both passed on so the label can be shifted by the difference
            // rather than set to an absolute position.
            GetPropertyMetadata(() => TopPoints).OnChanged(
                pcv => this.CascadeNotificationTopPoints(pcv.OldValue, pcv.NewValue));

            GetPropertyMetadata(() => LeftPoints).OnChanged(
                pcv => this.CascadeNotificationLeftPoints(pcv.OldValue, pcv.NewValue));

            GetPropertyMetadata(() => IsSelected).OnChanged(
                pcv => this.CascadeNotificationIsSelectedChanged(pcv.NewValue));

            // Once the item is finalized, its connecting lines are dropped.
            PropertyObserver.For(this)
                .Observe(vm => vm.Finalized)
                .PropertyChanged += (s, e) =>
                    {
                        if (Finalized == true)
                        {
                            this.LinesVM.Clear();
                        }
                    };

            // Keeps the label's selectability in step with the shape's selectability, but only
            // when a label exists.
            PropertyObserver.For(this)
                .Observe(vm => vm.IsSelectable)
                .PropertyChanged += (s, e) =>
                    {
                        if (this.LabelVM != null)
                        {
                            this.LabelVM.IsSelectable = this.IsSelectable;
                        }
                    };

            // Only an unlinked reference re-reads the localized "no layer linked" text; a linked
            // reference shows the layer's own name, which does not depend on culture. If the
            // resource is null, the ?. yields null, which never equals Guid.Empty, so nothing
            // happens.
            PropertyObserver.For(this).Observe(vm => vm.SelectedCulture)
                .Changed += (s, e) =>
                    {
                        if (this.ResourceMapLayerReference?.MapLayerRefID == Guid.Empty)
                        {
                            this.LinkedMapLayerName = Strings.NoMapLayerLinked;
                        }
                    };
        }

        /// <summary>
        /// The alarm event may arrive off the UI thread, so the update goes through the dispatcher,
        /// with a check on the disposed flag passed alongside it.
        /// </summary>
        private void ResourceMapLayerReference_OnSetAlarmStatus(object sender, ResourceAlarmEventArgs e)
        {
            dispatcher.SafeAccessAsync(() => this.IsAlarmed = e.IsAlarmed, () => !this.disposed);
        }

        /// <summary>
        /// Shows a map layer reference: its shape, the layer it links and its alarm state as the alarm mode asks
        /// (as the map devices do).
        /// </summary>
        public void Initialize(IMapLayerReference mapLayerReference, IMapLayerViewModel parent, AlarmMode alarmMode)
        {
            // Detaches from the previous reference's alarm event so that re-initializing does not
            // leave an old resource pushing alarm changes into this item.
            if (this.ResourceMapLayerReference != null)
            {
                this.ResourceMapLayerReference.OnSetAlarmStatus -= ResourceMapLayerReference_OnSetAlarmStatus;
            }

            this.ResourceMapLayerReference = mapLayerReference;
            this.AlarmMode = alarmMode;

            // Only Normal mode takes the starting state from the resource and subscribes to later
            // changes. The other two modes fix the value and never subscribe, so later alarm
            // events from the resource have no effect. Any other enum value leaves IsAlarmed as it
            // was.
            switch (alarmMode)
            {
                case AlarmMode.Normal:
                    this.SetInitialPropertyValue(() => IsAlarmed, mapLayerReference.IsAlarmed);
                    mapLayerReference.OnSetAlarmStatus += ResourceMapLayerReference_OnSetAlarmStatus;
                    break;
                case AlarmMode.AlwaysNotAlarmed:
                    this.SetInitialPropertyValue(() => IsAlarmed, false);
                    break;
                case AlarmMode.AlwaysAlarmed:
                    this.SetInitialPropertyValue(() => IsAlarmed, true);
                    break;
            }

            base.Initialize(mapLayerReference.Shape, parent);
            // The private Initialize runs last because it reads ResourceMapLayerReference, which
            // is assigned above.
            this.Initialize();
        }

        /// <summary>
        /// Outside setup mode, this hides the vertex grips and then sets the link state. An
        /// unlinked reference returns early without creating a label, so LabelVM stays null and
        /// every label cascade below skips it.
        /// </summary>
        private void Initialize()
        {
            var mapLayerVM = this.ParentLayerViewModel as MapLayerViewModel;

            // If the parent is missing or is not a MapLayerViewModel, the expression is null
            // rather than false, so the points stay visible.
            if (mapLayerVM?.SetupMode == false)
            {
                // All is used only for its side effect; the lambda always returns true, so every
                // point is visited and hidden.
                PointsVM.All(
                    x =>
                        {
                            x.IsVisible = false;
                            return true;
                        });
            }

            // Default.
            this.SetInitialPropertyValue(() => IsLinked, true);

            // A Guid.Empty id is how the resource marks "no linked layer".
            if (this.ResourceMapLayerReference.MapLayerRefID == Guid.Empty)
            {
                this.SetInitialPropertyValue(() => IsLinked, false);
                this.SetInitialPropertyValue(() => LinkedMapLayerName, Strings.NoMapLayerLinked);
                return;
            }
            else
            {
                this.SetInitialPropertyValue(() => LinkedMapLayer, ResourceMapLayerReference.MapLayerRefID);

                var resource = this.clientSdk.GetResource<IMapLayer>(this.ResourceMapLayerReference.MapLayerRefID);
                this.SetInitialPropertyValue(() => this.LinkedMapLayerName, resource.Name);
            }

            // Unlike in AddLayerReferenceLabel, the label here is created but not added to the
            // parent's MapObjectItems.
            this.LabelVM = viewModelRes.GetViewModel<MapLabelDesignerItemViewModel>();

            this.LabelVM.Initialize(this.ResourceMapLayerReference.Label, this.ParentLayerViewModel, this);
            this.LabelVM.IsSelectable = this.IsSelectable;
        }

        /// <summary>
        /// map layer reference 
        /// </summary>
        public IMapLayerReference ResourceMapLayerReference { get; private set; }

        /// <summary>
        /// Gets a value indicating whether whether can link map layer
        /// </summary>
        public bool CanLinkMapLayer => !this.IsSelectable && this.IsLinked && !disposed;

        /// <summary>
        /// Link map layer
        /// </summary>
        /// <param name="args">point arguments</param>
        public void LinkMapLayer(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            // Sends a MapLayerLink message carrying the map's guid and the linked layer id. After
            // disposal the call does nothing.
            if (!this.disposed)
            {
                var vm = this.ParentLayerViewModel as MapLayerViewModel;

                this.broker.Broadcast(this, new MapLayerLink(vm.MapViewModelGuid, this.LinkedMapLayer));
            }
        }

        /// <summary>
        /// Rewrites the label resource with fixed styling and a position below the shape, then
        /// replaces the label view model with a fresh one built from that resource.
        /// </summary>
        public void AddLayerReferenceLabel()
        {
            this.ResourceMapLayerReference.Label.Alias = this.LinkedMapLayerName;
            this.ResourceMapLayerReference.Label.Text = this.LinkedMapLayerName;
            this.ResourceMapLayerReference.Label.AngularSize = 0;
            this.ResourceMapLayerReference.Label.RotationAngle = 0;
            this.ResourceMapLayerReference.Label.FontFamilyName = "Arial";
            this.ResourceMapLayerReference.Label.FontSize = 16;
            this.ResourceMapLayerReference.Label.ForegroundColor = Colors.Black;
            this.ResourceMapLayerReference.Label.Bold = false;
            this.ResourceMapLayerReference.Label.Italic = false;
            this.ResourceMapLayerReference.Label.Underlined = false;
            this.ResourceMapLayerReference.Label.GripSize = this.ResourceMapLayerReference.GripSize;
            // The label sits 20 left of the lowest vertex (the one with the greatest PointY) and
            // 20 below it. For vertices (10,5), (40,30) and (70,30), the maximum Y is 30 and the
            // first vertex with that Y is (40,30), so the label goes at (20,50). Vertexes must not
            // be empty, because Max throws on an empty sequence.
            this.ResourceMapLayerReference.Label.Position = new Point(
                this.ResourceMapLayerReference.Shape.Vertexes.FirstOrDefault(
                    point =>
                    point.PointY ==
                    this.ResourceMapLayerReference.Shape.Vertexes.Max(p => p.PointY)).PointX - 20,
                this.ResourceMapLayerReference.Shape.Vertexes.Max(point => point.PointY) + 20);

            // The old label is removed from the parent's items and disposed before its replacement
            // is made, so the layer never holds two labels for one reference.
            if (this.LabelVM != null)
            {
                this.ParentLayerViewModel.MapObjectItems.Remove(this.LabelVM);
                this.LabelVM.Dispose();
            }

            this.LabelVM = viewModelRes.GetViewModel<MapLabelDesignerItemViewModel>();

            this.LabelVM.Initialize(this.ResourceMapLayerReference.Label, this.ParentLayerViewModel, this);
            // Adding the label to the parent's MapObjectItems is what puts it on the layer
            // alongside the shape.
            this.ParentLayerViewModel.MapObjectItems.Add(this.LabelVM);
            this.LabelVM.IsSelectable = this.IsSelectable;
            this.LabelVM.IsSelected = this.IsSelected;
        }

        /// <summary>
        /// gets or sets the value indicating whether whether is linked
        /// </summary>
        public bool IsLinked
        {
            get { return GetPropertyValue(() => IsLinked); }
            set { SetPropertyValue(() => IsLinked, value); }
        }
        
        /// <summary>
        /// gets or sets the id of the linked map layer
        /// </summary>
        public Guid LinkedMapLayer
        {
            get { return GetPropertyValue(() => LinkedMapLayer); }
            set { SetPropertyValue(() => LinkedMapLayer, value); }
        }

        /// <summary>
        /// gets or sets the name of the linked map layer
        /// </summary>
        public string LinkedMapLayerName
        {
            get { return GetPropertyValue(() => LinkedMapLayerName); }
            set { SetPropertyValue(() => LinkedMapLayerName, value); }
        }

        /// <summary>
        /// gets or sets label ViewModel
        /// </summary>
        public MapLabelDesignerItemViewModel LabelVM
        {
            get { return this.GetPropertyValue(() => LabelVM); }
            set { this.SetPropertyValue(() => LabelVM, value); }
        }

        public override double Height
        {
            get { return base.Height; }
            set
            {
                // After disposal, size changes are ignored.
                if (!this.disposed)
                {
                    base.Height = value;
                }
            }
        }

        public override double Width
        {
            get { return base.Width; }
            set
            {
                if (!this.disposed)
                {
                    base.Width = value;
                }
            }
        }

        protected override void CascadeNotificationIsSelectedChanged(bool newValue)
        {
            // The label's selection follows the shape's selection before the base class handles
            // its own cascade.
            if (this.LabelVM != null)
            {
                this.LabelVM.IsSelected = newValue;
            }

            base.CascadeNotificationIsSelectedChanged(newValue);
        }

        /// <summary>
        /// set labelVM top changed event
        /// </summary>
        /// <param name="oldValue">old top points value</param>
        /// <param name="newValue">new top points value</param>
        protected override void CascadeNotificationTopPoints(double oldValue, double newValue)
        {
            if (this.LabelVM != null)
            {
                // The label moves by the same amount as the shape. For example, if TopPoints goes
                // from 100 to 112, the label's Top grows by 12.
                this.LabelVM.Top += newValue - oldValue;
            }

            base.CascadeNotificationTopPoints(oldValue, newValue);
        }
        
        /// <summary>
        /// set labelVM left changed event
        /// </summary>
        /// <param name="oldValue">old left points value</param>
        /// <param name="newValue">new left points value</param>
        protected override void CascadeNotificationLeftPoints(double oldValue, double newValue)
        {
            if (this.LabelVM != null)
            {
                this.LabelVM.Left += newValue - oldValue;
            }

            base.CascadeNotificationLeftPoints(oldValue, newValue);
        }

        /// <summary>
        /// releases relevant event
        /// </summary>
        /// <param name="disposing">whether disposing</param>
        protected override void Dispose(bool disposing)
        {
            // Unsubscribing and releasing the label and alarm handler happen only on the first
            // call and only when disposing. A repeated call just forwards to the base class.
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.broker.Unsubscribe(this);
                    this.LabelVM?.Dispose();
                    if (this.ResourceMapLayerReference != null)
                    {
                        this.ResourceMapLayerReference.OnSetAlarmStatus -= ResourceMapLayerReference_OnSetAlarmStatus;
                    }
                }

                // The flag is set before base.Dispose and Release, so from here on the Height,
                // Width and LinkMapLayer guards, and the alarm dispatch check, all see the item as
                // disposed.
                this.disposed = true;

                base.Dispose(disposing);
                Release();
            }
            else
            {
                base.Dispose(disposing);
            }
        }
    }
}
