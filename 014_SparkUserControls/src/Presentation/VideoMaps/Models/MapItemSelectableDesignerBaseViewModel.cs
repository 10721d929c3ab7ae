/*
 * Base view model for map items in the designer: position, size, alignment, capability flags,
 * selection and alarm state, all held in the change-notifying property store. The constructor sets
 * defaults and registers two change reactions. Turning IsSelectable off also clears IsSelected,
 * and a change to IsAlarmed recomputes whether the alarm counter is shown. Selection changes are
 * announced to others on the message broker, and Initialize attaches the item to its layer and,
 * optionally, to a parent item.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using Spark.DAL;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Utils.MVVM.Behaviour;
using Topics.Radical.Model;
using Spark.Client.Sdk;
using Spark.UserControls.Messaging;

namespace Spark.UserControls.Presentation.VideoMaps.Models {
    public abstract class MapItemSelectableDesignerBaseViewModel : AbstractViewModel, IMapItemSelectableDesignerBaseViewModel {
        public MapItemSelectableDesignerBaseViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory) {
            // The parent references start as null through a value factory. Initialize fills them
            // in later.
            SetInitialPropertyValue(() => ParentObjectViewModel, () => null);
            SetInitialPropertyValue(() => ParentLayerViewModel, () => null);
            SetInitialPropertyValue(() => IsMoveable, true);
            SetInitialPropertyValue(() => IsResizeable, true);
            SetInitialPropertyValue(() => IsResizing, false);
            // Items are not rotatable or selectable by default. Subclasses such as the rotatable
            // item switch these flags on.
            SetInitialPropertyValue(() => IsRoteable, false);
            SetInitialPropertyValue(() => IsSelectable, false);
            SetInitialPropertyValue(() => IsSelected, false);
            SetInitialPropertyValue(() => IsAlarmed, false);
            SetInitialPropertyValue(() => IsMapObjectEnabled, true);
            SetInitialPropertyValue(() => Height, 0.0);
            // Keeps the rule that an item cannot stay selected once it stops being selectable.
            GetPropertyMetadata(() => IsSelectable).OnChanged(
                pcv => {
                    if (!pcv.NewValue)
                        IsSelected = false;
                }
            );

            GetPropertyMetadata(() => IsAlarmed).OnChanged(OnIsAlarmedChanged);
        }

        /// <summary>
        /// The alarm counter is shown only in Normal alarm mode and only while the item is alarmed.
        /// In any other mode it stays hidden. AlarmMode does not raise notifications itself, so a
        /// change to it takes effect only at the next IsAlarmed change.
        /// </summary>
        protected virtual void OnIsAlarmedChanged(PropertyValueChangedArgs<bool> pvc) {
            if (AlarmMode == AlarmMode.Normal)
                IsNumAlarmsVisible = pvc.NewValue;
            else
                IsNumAlarmsVisible = false;

            OnPropertyChanged(() => IsNumAlarmsVisible);
        }

        /// <summary>
        /// Both parents are overwritten on every call. Their setters are protected, so outside code
        /// sets them only through this method.
        /// </summary>
        public void Initialize(IMapLayerViewModel parent, MapItemSelectableDesignerBaseViewModel parentObjectvm) {
            ParentLayerViewModel = parent;
            ParentObjectViewModel = parentObjectvm;
        }

        public MapItemSelectableDesignerBaseViewModel ParentObjectViewModel {
            get { return GetPropertyValue(() => ParentObjectViewModel); }
            protected set { SetPropertyValue(() => ParentObjectViewModel, value); }
        }

        public IMapLayerViewModel ParentLayerViewModel {
            get { return GetPropertyValue(() => ParentLayerViewModel); }
            protected set { SetPropertyValue(() => ParentLayerViewModel, value); }
        }

        public bool IsSelected {
            get { return GetPropertyValue(() => IsSelected); }
            // A non-selectable item always stores false. However, the broadcast below carries the
            // requested value and is sent on every assignment. For example, setting true on a
            // non-selectable item stores false but still broadcasts true.
            set {
                if (!IsSelectable) {
                    SetPropertyValue(() => IsSelected, false);
                }
                else {
                    SetPropertyValue(() => IsSelected, value);
                }

                broker.Broadcast(this, new MapObjectSelectedRequested(this, value));
            }
        }

        public bool IsMapObjectEnabled {
            get { return GetPropertyValue(() => IsMapObjectEnabled); }
            set { SetPropertyValue(() => IsMapObjectEnabled, value); }
        }

        public bool IsMoveable {
            get { return GetPropertyValue(() => IsMoveable); }
            set { SetPropertyValue(() => IsMoveable, value); }
        }

        public bool IsResizeable {
            get { return GetPropertyValue(() => IsResizeable); }
            set { SetPropertyValue(() => IsResizeable, value); }
        }

        public bool IsResizing {
            get { return GetPropertyValue(() => IsResizing); }
            set { SetPropertyValue(() => IsResizing, value); }
        }

        public bool IsRoteable {
            get { return GetPropertyValue(() => IsRoteable); }
            set { SetPropertyValue(() => IsRoteable, value); }
        }

        public bool IsSelectable {
            get { return GetPropertyValue(() => IsSelectable); }
            set { SetPropertyValue(() => IsSelectable, value); }
        }

        public bool IsAlarmed {
            get { return GetPropertyValue(() => IsAlarmed); }
            set { SetPropertyValue(() => IsAlarmed, value); }
        }

        public bool IsNumAlarmsVisible {
            get { return GetPropertyValue(() => IsNumAlarmsVisible); }
            set { SetPropertyValue(() => IsNumAlarmsVisible, value); }
        }

        /// <summary>
        /// A plain auto-property: assigning it raises no change notification.
        /// </summary>
        public AlarmMode AlarmMode { get; set; }

        public ushort GripSize {
            get { return GetPropertyValue(() => GripSize); }
            set { SetPropertyValue(() => GripSize, value); }
        }

        /// <summary>
        /// Left, Top, Width and Height are virtual so that derived items can intercept position and
        /// size changes.
        /// </summary>
        public virtual double Left {
            get { return GetPropertyValue(() => Left); }
            set { SetPropertyValue(() => Left, value); }
        }

        public virtual double Top {
            get { return GetPropertyValue(() => Top); }
            set { SetPropertyValue(() => Top, value); }
        }

        public virtual double Width {
            get { return GetPropertyValue(() => Width); }
            set { SetPropertyValue(() => Width, value); }
        }

        public virtual double Height {
            get { return GetPropertyValue(() => Height); }
            set { SetPropertyValue(() => Height, value); }
        }

        public double MinWidth {
            get { return GetPropertyValue(() => MinWidth); }
            set { SetPropertyValue(() => MinWidth, value); }
        }

        public double MinHeight {
            get { return GetPropertyValue(() => MinHeight); }
            set { SetPropertyValue(() => MinHeight, value); }
        }

        public HorizontalAlignment HorizontalAlignment {
            get { return GetPropertyValue(() => HorizontalAlignment); }
            set { SetPropertyValue(() => HorizontalAlignment, value); }
        }

        public VerticalAlignment VerticalAlignment {
            get { return GetPropertyValue(() => VerticalAlignment); }
            set { SetPropertyValue(() => VerticalAlignment, value); }
        }
    }
}
