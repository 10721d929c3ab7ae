/*
 * Holds the bindable state of a map layer editor: drawing-tool settings (fonts, colors, opacity,
 * thickness), layout sizes and scales, toolbar toggles, and the context-menu actions that act on
 * the selected map items. Most properties are stored through GetPropertyValue/SetPropertyValue
 * rather than backing fields. Every context-menu Can* flag is derived from SelectedMapObjectItems,
 * which filters MapObjectItems by IsSelected on each read. Actions go out through the broker:
 * Broadcast for view requests, and Dispatch for message boxes whose Result is read right after the
 * call. FontSizes and TicknessSizes must already hold collections before InitializeFontsAndColors
 * fills them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using System.Windows.Shapes;

using Topics.Radical;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.ComponentModel;
using Topics.Radical.Windows;
using Topics.Radical.Linq;
using Topics.Radical.Validation;

using Spark.Localization;

using Spark.UserControls.Messaging;

using Spark.Client.Sdk;
using Spark.Interop.MediaData;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Spark.UserControls.Presentation.VideoMaps.Models;

using Spark.Utils;
using Spark.Utils.MVVM.Behaviour;
using System.ServiceModel;

using Point = System.Windows.Point;
using System.Reflection;
using Spark.UserControls.Presentation.ComponentModel;

namespace Spark.UserControls.Presentation.VideoMaps
{
    public partial class MapLayerViewModel : AbstractMapLayerViewModel, IMapLayerViewModel, IExpectViewLoadedCallback
    {


        #region Fields

        public event EventHandler<FullScreenEventArgs> SwitchToFullScreen;
        public event EventHandler CancelContentEvent;
        public event EventHandler OnDrawingMode;

        #endregion

        #region constructor

        /// <summary>
        /// Resets the color tools: an empty color selection, half-transparent opacity (0.5) and a
        /// stroke thickness of 4.
        /// </summary>
        private void InitializeColorProperties()
        {
            SelectedColorItem = string.Empty;
            Opacity = 0.5;
            Tickness = 4.0f;

            // Notifications are raised only after all three values are assigned, so a listener
            // reacting to any one of them already sees the other two reset.
            OnPropertyChanged(() => SelectedColorItem);
            OnPropertyChanged(() => Opacity);
            OnPropertyChanged(() => Tickness);
        }


        /// <summary>
        /// Fills the fixed choice lists by appending, so the collections must exist beforehand, and
        /// a second call would add every size again as a duplicate.
        /// </summary>
        private void InitializeFontsAndColors()
        {
            // Sixteen ascending sizes from 8 to 72, in steps of one, then two, then wider jumps
            // (28 to 36 to 48 to 72).
            FontSizes.Add(8);
            FontSizes.Add(9);
            FontSizes.Add(10);
            FontSizes.Add(11);
            FontSizes.Add(12);
            FontSizes.Add(14);
            FontSizes.Add(16);
            FontSizes.Add(18);
            FontSizes.Add(20);
            FontSizes.Add(22);
            FontSizes.Add(24);
            FontSizes.Add(26);
            FontSizes.Add(28);
            FontSizes.Add(36);
            FontSizes.Add(48);
            FontSizes.Add(72);

            // Twenty thickness choices: every whole value from 0 to 16, then 18, 24 and 32; the
            // int literals convert implicitly to the collection's uint type.
            TicknessSizes.Add(0);
            TicknessSizes.Add(1);
            TicknessSizes.Add(2);
            TicknessSizes.Add(3);
            TicknessSizes.Add(4);
            TicknessSizes.Add(5);
            TicknessSizes.Add(6);
            TicknessSizes.Add(7);
            TicknessSizes.Add(8);
            TicknessSizes.Add(9);
            TicknessSizes.Add(10);
            TicknessSizes.Add(11);
            TicknessSizes.Add(12);
            TicknessSizes.Add(13);
            TicknessSizes.Add(14);
            TicknessSizes.Add(15);
            TicknessSizes.Add(16);
            TicknessSizes.Add(18);
            TicknessSizes.Add(24);
            TicknessSizes.Add(32);

            // ColorTable is replaced, not cleared, so each call starts from an empty dictionary.
            ColorTable = new Dictionary<string, Color>();
            // Each public property of Colors is keyed by its own name, and that name is parsed
            // back by ColorConverter, e.g. "Red" maps to the Colors.Red value; the names are
            // unique, so Add never sees a duplicate key.
            foreach (var prop in typeof(Colors).GetProperties())
                ColorTable.Add(prop.Name, (Color)ColorConverter.ConvertFromString(prop.Name));
        }

        #endregion Constructor

        #region Commands

        /// <summary>
        /// The setters are private, so only this class can assign these commands; RemoveItemCommand
        /// is invoked per item by RemoveSelectedObjects.
        /// </summary>
        public ICommand AddIOSensorCommand { get; private set; }
        public ICommand AddCIASWidgetCommand { get; private set; }
        public ICommand AddCIASRadarCommand { get; private set; }
        public ICommand AddCIASBarrierCommand { get; private set; }
        public ICommand AddVideoCamCommand { get; private set; }
        public ICommand AddDrawZoneItemCommand { get; private set; }
        public ICommand AddDrawPerimeterItemCommand { get; private set; }
        public ICommand AddLabelItemCommand { get; private set; }
        public ICommand RemoveItemCommand { get; private set; }
        public ICommand ClearSelectedItemsCommand { get; private set; }
        public IMapLayer ResourceMapLayer { get; private set; }
        public Guid MapViewModelGuid { get; set; }
        public string TileContentID { get; set; }

        #endregion Commands

        
        /// <summary>
        /// The getter hides the touch toolbar outside setup mode or while the quad is in playback,
        /// and only otherwise defers to the base value. For example, SetupMode true with playback
        /// false returns the base value, while playback true returns false whatever the base holds.
        /// </summary>
        public override bool IsToolbarTouchVisible
        {
            get
            {
                if (!this.SetupMode || this.IsQuadInPlaybackMode)
                {
                    return false;
                }
                else
                {
                    return base.IsToolbarTouchVisible;
                }
            }
            set
            {
                // The setter always writes to the base, so a value stored while hidden is returned
                // again once setup mode is on and playback is off.
                base.IsToolbarTouchVisible = value;
            }
        }

        /// <summary>
        /// Built fresh on every read, so it reflects IsSelected at that moment and is a detached
        /// list; removing items from MapObjectItems doesn't change a list already taken. A null
        /// MapObjectItems makes Where throw.
        /// </summary>
        public List<MapItemSelectableDesignerBaseViewModel> SelectedMapObjectItems
        {
            get
            {
                return MapObjectItems.Where(x => x.IsSelected).ToList();
            }
        }

        /// <summary>
        /// All designer items on the layer; every selection-based Can* property reads through this
        /// collection.
        /// </summary>
        public ObservableCollection<MapItemSelectableDesignerBaseViewModel> MapObjectItems
        {
            get
            {
                return GetPropertyValue(() => MapObjectItems);
            }
            set
            {
                SetPropertyValue(() => MapObjectItems, value);
            }
        }

        #region ImageContextMenu
        /*********************************** Image Context Menu ***********************************/

        /*********************************************** Images on Map ***********************************************/
        public bool CanChangeImage
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Both drawing toggles are cleared before the edit request is sent.
        /// </summary>
        public void ChangeImage()
        {
            IsHotZoneChecked = false;
            IsInsertTextChecked = false;

            // In full screen the parent map view model is the sender, otherwise this layer; the
            // cast to object gives both branches of the conditional a common type. The request
            // carries the layer and its parent's Uid.
            broker.Broadcast(
                   IsFullScreen ? (object)ParentMapViewModel : this,
                   new ShowEditMapLayerViewRequest(MapLayer.ParentUid, MapLayer));
        }

        /*********************************************** Sensor on Map ***********************************************/

        public bool CanShowDeviceView
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Refused in full screen: a message box is shown through the parent and the method returns
        /// without broadcasting the request.
        /// </summary>
        public void ShowDeviceView()
        {
            if (IsFullScreen)
            {
                var question = new ShowMetroMessageBoxInsideWindow
                    (
                    Strings.UnableInFullScreenMode,
                    Strings.Question,
                    MessageBoxButton.OK,
                    MessageBoxImage.Hand
                    );

                // Sent with the parent as target, matching the full-screen sender used in
                // ChangeImage.
                broker.Dispatch(ParentMapViewModel, question);

                return;
            }

            broker.Broadcast(this, new ShowDeviceViewRequest());
        }

        public bool CanShowIOView
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Broadcasts the same ShowDeviceViewRequest as ShowDeviceView, but with no full-screen
        /// check.
        /// </summary>
        public void ShowIOView()
        {
            broker.Broadcast(this, new ShowDeviceViewRequest());
        }

        /*********************************************** MapLayer Reference on Map ***********************************************/
        public bool CanShowMapLayerView
        {
            get
            {
                // True when at least one selected item is a map layer reference; false on an empty
                // selection.
                return this.SelectedMapObjectItems.Any((x => x is MapLayerReferenceDesignerItemViewModel));
            }
        }

        public void ShowMapLayerView()
        {
            broker.Broadcast(this, new ShowMapLayerViewRequest());
        }

        /*********************************************** Label on Map ***********************************************/

        public bool CanUpdateLabelObject
        {
            get
            {
                return this.SelectedMapObjectItems.Any((x => x is MapLabelDesignerItemViewModel));
            }
        }

        /*********************************************** Label/Shape on Map ***********************************************/
        public bool CanUpdateColorObject
        {
            get
            {
                // Color applies to labels and shapes; opacity and thickness below apply to shapes
                // and FOV items instead, so a lone label can change color but not opacity.
                return this.SelectedMapObjectItems.Any((x => x is MapLabelDesignerItemViewModel || x is MapShapeDesignerItemViewModel));
            }
        }

        /*********************************************** Shape on Map ***********************************************/

        public bool CanUpdateOpacityObject
        {
            get
            {
                // Each Any call re-reads SelectedMapObjectItems, so the selection is filtered
                // twice per evaluation.
                return ( (SelectedMapObjectItems.Any(x => x is MapDeviceFOVDesignerItemViewModel ))
                        || (SelectedMapObjectItems.Any(x=> x is MapShapeDesignerItemViewModel)) );
            }
        }


        public bool CanUpdateTicknessObject
        {
            get
            {
                // Same rule as CanUpdateOpacityObject: at least one FOV item or shape in the
                // selection.
                return ((SelectedMapObjectItems.Any(x => x is MapDeviceFOVDesignerItemViewModel))
                       || (SelectedMapObjectItems.Any(x => x is MapShapeDesignerItemViewModel)));
            }
        }

        /*********************************************** Delete Objects from Map ***********************************************/

        public bool CanRemoveSelectedObjects
        {
            get
            {
                // Any selected device enables removal; shapes and labels count only when they have
                // no ParentObjectViewModel. For example, a selection holding just a shape whose
                // parent is set gives false, and adding one device makes it true.
                return (SelectedMapObjectItems.Any(item => item is MapDeviceBaseDesignerItemViewModel))
                        || (SelectedMapObjectItems.Any(item => item is MapShapeDesignerItemViewModel && item.ParentObjectViewModel == null))
                        || (SelectedMapObjectItems.Any(item => item is MapLabelDesignerItemViewModel && (item as MapLabelDesignerItemViewModel).ParentObjectViewModel == null));
            }
        }

        /// <summary>
        /// Asks for confirmation and removes items only on Yes; the sender follows the same
        /// full-screen rule as ChangeImage.
        /// </summary>
        public void RemoveSelectedObjects()
        {
            var question = new ShowMetroMessageBoxInsideWindow
                (
                Strings.QuestionDeleteItems,
                Strings.Question,
                MessageBoxButton.YesNo,
                MessageBoxImage.Question
                );
            
            // Result is read immediately after Dispatch returns, so the handler must fill it in
            // during this call; if it is never set, the Yes branch is skipped.
            broker.Dispatch(
                (IsFullScreen ? (object)ParentMapViewModel : this),
                question);

            if (question.Result == MessageBoxResult.Yes)
            {
                // Iterates the snapshot list, so RemoveItemCommand can alter MapObjectItems
                // without breaking the loop; every selected item is passed, whatever its type or
                // parent.
                SelectedMapObjectItems.ForEach(item => RemoveItemCommand.Execute(item));

                // CanRemoveSelectedObjects has no stored value, so its change is announced by hand
                // once the selection has shrunk.
                OnPropertyChanged(() => CanRemoveSelectedObjects);
            }
        }
        /************************************ END ~ Context Menu ******************************************/
        #endregion

        public FontFamily SelectedFontFamilyItem
        {
            get
            {
                return GetPropertyValue(() => SelectedFontFamilyItem); 
            }
            set 
            { 
                SetPropertyValue(()=>SelectedFontFamilyItem, value);
            }
        }

        /// <summary>
        /// Font sizes are floats, matching SelectedFontSizeItem.
        /// </summary>
        public ObservableCollection<float> FontSizes
        {
            get
            {
                return GetPropertyValue(() => FontSizes);
            }
            set
            {
                SetPropertyValue(() => FontSizes, value);
            }
        }

        /// <summary>
        /// Thickness choices are uint, matching SelectedTicknessItem, while Tickness itself is a
        /// float.
        /// </summary>
        public ObservableCollection<uint> TicknessSizes
        {
            get
            {
                return GetPropertyValue(() => TicknessSizes);
            }
            set
            {
                SetPropertyValue(() => TicknessSizes, value);
            }
        }

        /// <summary>
        /// A color name string; InitializeColorProperties resets it to an empty string.
        /// </summary>
        public string SelectedColorItem
        {
            get       
            {
                return GetPropertyValue(() => SelectedColorItem); 
            }
            set
            {
                SetPropertyValue(() => SelectedColorItem, value);
            }
        }

        public float SelectedFontSizeItem
        {
            get
            {
                return GetPropertyValue(() => SelectedFontSizeItem);
            }
            set
            {
                SetPropertyValue(() => SelectedFontSizeItem, value);
            }
        }


        public uint SelectedTicknessItem
        {
            get
            {
                return GetPropertyValue(() => SelectedTicknessItem);
            }
            set
            {
                SetPropertyValue(() => SelectedTicknessItem, value);
            }
        }

        /// <summary>
        /// Set to 0.5 by InitializeColorProperties.
        /// </summary>
        public double Opacity
        {
            get
            {
                return GetPropertyValue(() => Opacity);
            }
            set
            {
                SetPropertyValue(() => Opacity, value);
            }
        }

        /// <summary>
        /// Stroke thickness as a float, set to 4.0 by InitializeColorProperties.
        /// </summary>
        public float Tickness
        {
            get
            {
                return GetPropertyValue(() => Tickness);
            }
            set
            {
                SetPropertyValue(() => Tickness, value);
            }
        }

        /// <summary>
        /// The setter stores the new tree and then marks the node for the current layer's Uid as
        /// selected, so a replaced tree shows this layer highlighted.
        /// </summary>
        public ObservableCollection<MapNavigateLayerTreeViewItemViewModel> NavigationMapLayers
        {
            get
            {
                return GetPropertyValue(() => NavigationMapLayers);
            }
            set
            {
                SetPropertyValue(() => NavigationMapLayers, value);
                // Selection is skipped when there is no layer or when the search finds no matching
                // node.
                if (MapLayer != null)
                {
                    var navigateLayer = TreeviewItemSearch(MapLayer.Uid, null);
                    if (navigateLayer != null)
                        navigateLayer.IsSelected = true;
                }
            }
        }

        /// <summary>
        /// Protected setter: only this class or derived ones can assign the command.
        /// </summary>
        public ICommand SelectedTreeViewItemChanged
        {
            get
            {
                return GetPropertyValue(() => SelectedTreeViewItemChanged);
            }
            protected set
            {
                SetPropertyValue(() => SelectedTreeViewItemChanged, value);
            }
        }

        public ICommand HierarchicalTreeViewMapItemMouseUpCommand
        {
            get
            {
                return GetPropertyValue(() => HierarchicalTreeViewMapItemMouseUpCommand);
            }
            protected set
            {
                SetPropertyValue(() => HierarchicalTreeViewMapItemMouseUpCommand, value);
            }
        }

        /// <summary>
        /// Plain stored layout values; the image and grid sizes are written by ImageSizeChanged and
        /// GridSizeChanged.
        /// </summary>
        public double Height
        {
            get { return GetPropertyValue(() => Height); }
            set { SetPropertyValue(() => Height, value); }
        }

        public double Width
        {
            get { return GetPropertyValue(() => Width); }
            set { SetPropertyValue(() => Width, value); }
        }

        public double CanvasHeight
        {
            get { return GetPropertyValue(() => CanvasHeight); }
            set { SetPropertyValue(() => CanvasHeight, value); }
        }

        public double CanvasWidth
        {
            get { return GetPropertyValue(() => CanvasWidth); }
            set { SetPropertyValue(() => CanvasWidth, value); }
        }

        public double ImageHeight
        {
            get { return GetPropertyValue(() => ImageHeight); }
            set { SetPropertyValue(() => ImageHeight, value); }
        }

        public double ImageWidth
        {
            get { return GetPropertyValue(() => ImageWidth); }
            set { SetPropertyValue(() => ImageWidth, value); }
        }

        public double GridHeight
        {
            get { return GetPropertyValue(() => GridHeight); }
            set { SetPropertyValue(() => GridHeight, value); }
        }

        public double GridWidth
        {
            get { return GetPropertyValue(() => GridWidth); }
            set { SetPropertyValue(() => GridWidth, value); }
        }

        /// <summary>
        /// Ignored once disposed, so late scaling callbacks after disposal don't write to the
        /// property store.
        /// </summary>
        public double CanvasScaleX
        {
            get { return GetPropertyValue(() => CanvasScaleX); }
            set
            {
                if (!disposed)
                    SetPropertyValue(() => CanvasScaleX, value);
            }
        }

        /// <summary>
        /// Same disposal guard as CanvasScaleX.
        /// </summary>
        public double CanvasScaleY
        {
            get { return GetPropertyValue(() => CanvasScaleY); }
            set
            {
                if (!disposed)
                    SetPropertyValue(() => CanvasScaleY, value);
            }
        }

        public double CanvasTop
        {
            get { return GetPropertyValue(() => CanvasTop); }
            set { SetPropertyValue(() => CanvasTop, value); }
        }

        public double CanvasLeft
        {
            get { return GetPropertyValue(() => CanvasLeft); }
            set { SetPropertyValue(() => CanvasLeft, value); }
        }


        /// <summary>
        /// Used as the message sender and target in full-screen mode instead of this layer.
        /// </summary>
        public AbstractViewModel ParentMapViewModel
        {
            get { return GetPropertyValue(() => ParentMapViewModel); }
            set { SetPropertyValue(() => ParentMapViewModel, value); }
        }


        /// <summary>
        /// Copies the element's reported size into ImageHeight and ImageWidth; nothing is written
        /// after disposal.
        /// </summary>
        public virtual void ImageSizeChanged(FrameworkElementSizeBehaviourArgs args)
        {
            if (!disposed)
            {
                ImageHeight = args.FrameworkElementSize.Height;
                ImageWidth = args.FrameworkElementSize.Width;
            }
        }

        /// <summary>
        /// Same as ImageSizeChanged, for the grid.
        /// </summary>
        public virtual void GridSizeChanged(FrameworkElementSizeBehaviourArgs args)
        {
            if (!disposed)
            {
                GridHeight = args.FrameworkElementSize.Height;
                GridWidth = args.FrameworkElementSize.Width;
            }
        }

        /// <summary>
        /// Private setter: only this class can change it.
        /// </summary>
        public bool IsHomeMap
        {
            get { return GetPropertyValue(() => IsHomeMap); }
            private set { SetPropertyValue(() => IsHomeMap, value); }
        }

        /// <summary>
        /// Open state of the font, size, thickness and color drop-downs, each stored independently.
        /// </summary>
        public bool IsFontDropDownOpen
        {
            get
            {
                return GetPropertyValue(() => IsFontDropDownOpen);
            }
            set
            {
                SetPropertyValue(() => IsFontDropDownOpen, value);
            }
        }

        public bool IsFontSizeDropDownOpen
        {
            get
            {
                return GetPropertyValue(() => IsFontSizeDropDownOpen);
            }
            set
            {
                SetPropertyValue(() => IsFontSizeDropDownOpen, value);
            }
        }

        public bool IsTicknessDropDownOpen
        {
            get
            {
                return GetPropertyValue(() => IsTicknessDropDownOpen);
            }
            set
            {
                SetPropertyValue(() => IsTicknessDropDownOpen, value);
            }
        }

        public bool IsColorDropDownOpen
        {
            get
            {
                return GetPropertyValue(() => IsColorDropDownOpen);
            }
            set
            {
                SetPropertyValue(() => IsColorDropDownOpen, value);
            }
        }

        /// <summary>
        /// Turning hot-zone mode on first turns text insertion off, which makes the two mutually
        /// exclusive. Turning it off leaves the other flag alone; the nested setter receives false
        /// and so never calls back, which prevents a loop.
        /// </summary>
        public bool IsHotZoneChecked
        {
            get
            {
                return GetPropertyValue(()=>IsHotZoneChecked);
            }
            set
            {
                if (value)
                    IsInsertTextChecked = false;

                SetPropertyValue(()=>IsHotZoneChecked, value);
            }
        }

        /// <summary>
        /// Perimeter and zone drawing flags aren't tied to the hot-zone and text toggles here.
        /// </summary>
        public bool IsPerimeterDrawing
        {
            get
            {
                return GetPropertyValue(() => IsPerimeterDrawing);
            }
            set
            {
                SetPropertyValue(() => IsPerimeterDrawing, value);
            }
        }

        public bool IsZoneDrawing
        {
            get
            {
                return GetPropertyValue(() => IsZoneDrawing);
            }
            set
            {
                SetPropertyValue(() => IsZoneDrawing, value);
            }
        }

        /// <summary>
        /// Mirror of IsHotZoneChecked: on clears hot-zone mode, off changes nothing else.
        /// </summary>
        public bool IsInsertTextChecked
        {
            get
            {
                return GetPropertyValue(() => IsInsertTextChecked);
            }
            set
            {
                if (value)
                    IsHotZoneChecked = false;

                SetPropertyValue(() => IsInsertTextChecked, value);
            }
        }

        /// <summary>
        /// Bold, italic and underline are independent flags with no mutual exclusion.
        /// </summary>
        public bool IsBoldTextChecked
        {
            get
            {
                return GetPropertyValue(() => IsBoldTextChecked);
            }
            set
            {
                SetPropertyValue(() => IsBoldTextChecked, value);
            }
        }

        public bool IsItalicTextChecked
        {
            get
            {
                return GetPropertyValue(() => IsItalicTextChecked);
            }
            set
            {
                SetPropertyValue(() => IsItalicTextChecked, value);
            }
        }

        public bool IsUnderlineTextChecked
        {
            get
            {
                return GetPropertyValue(() => IsUnderlineTextChecked);
            }
            set
            {
                SetPropertyValue(() => IsUnderlineTextChecked, value);
            }
        }
    }
}
