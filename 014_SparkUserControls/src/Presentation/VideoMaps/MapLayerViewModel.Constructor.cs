/*
 * Sets up a map-layer designer view model when it is built. It seeds default property values, then
 * attaches change handlers that copy toolbar choices (font, style, colour, opacity, thickness)
 * onto whichever map items are selected. It also creates the commands for dropping devices,
 * drawing zones and perimeters, placing labels, removing items and clearing the selection. Styling
 * flows both ways: a MapObjectSelectedRequested message copies the selected items' styling back
 * into the toolbar properties, with resourceToUpdate lowered around the writes that must not reach
 * the items. Zone and perimeter drawing are driven by a sequence of drag messages (DrawPoint,
 * MovePoint, DrawLine) sent to the same command, which keep their progress in the movingLine and
 * drawing view model fields between calls. A MapLayerModified message for this layer refits the
 * canvas size and scale to the layer's image.
 */
namespace Spark.UserControls.Presentation.VideoMaps
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using System.Windows.Interop;
    using System.Windows.Media;
    using Spark.Client.Sdk;
    using Spark.DAL;
    using Spark.Localization;
    using Spark.UserControls.Messaging;
    using Spark.UserControls.Presentation.ComponentModel;
    using Spark.UserControls.Presentation.VideoMaps.Helpers;
    using Spark.UserControls.Presentation.VideoMaps.Models;
    using Spark.Utils;
    using Spark.Utils.Extensions;
    using Spark.Utils.MVVM;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Linq;
    using Topics.Radical.Model;
    using Topics.Radical.Observers;
    using Topics.Radical.Validation;
    using Topics.Radical.Windows.Input;
    using Topics.Radical.Windows.Presentation;
    using Topics.Radical.Windows.Presentation.ComponentModel;
    using IEntity = Spark.Client.Sdk.IEntity;
    using Spark.Utils.Services;

    public partial class MapLayerViewModel : AbstractMapLayerViewModel, IMapLayerViewModel, IExpectViewLoadedCallback
    {
        #region Fields

        // the resource of the MapLayer will be or not updated
        private bool resourceToUpdate = true;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MapLayerViewModel"/> class.
        /// </summary>
        /// <param name="broker">The service for broadcasting messages.</param>
        /// <param name="viewModelResolver">The service for resolving the View/ViewModel dependencies.</param>
        /// <param name="conventions">The conventions handler.</param>
        /// <param name="dispatcher">The <see cref="ISmartDispatcher"/> used to access the GUI thread.</param>
        /// <param name="clientSdkFactory">The interface used to access the client sdk factory</param>
        /// <param name="systemTouchSupported">The interface used to access touch properties provider</param>
        /// <param name="commonSettingsFactory">The interface used to access the application common setting</param>
        public MapLayerViewModel(
            IMessageBroker broker,
            IViewModelResolver viewModelResolver,
            IConventionsHandler conventions,
            ISmartDispatcher dispatcher,
            IClientSdkFactory clientSdkFactory,
            ISystemTouchSupported systemTouchSupported,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // The SDK client is built from the factory here, once per view model, rather than
            // being passed in ready-made.
            this.clientSdk = clientSdkFactory.Create();
            this.viewModelResolver = viewModelResolver;
            this.conventions = conventions;
            // Several CanExecute delegates and both broker subscriptions below test this field, so
            // once it turns true those commands report disabled and incoming messages are dropped.
            this.disposed = false;

            // These defaults are stored before any OnChanged handler below is registered, so none
            // of the handlers that push values onto selected items runs for them.
            this.SetInitialPropertyValue(() => this.IsBoldTextChecked, false);
            this.SetInitialPropertyValue(() => this.IsItalicTextChecked, false);
            this.SetInitialPropertyValue(() => this.IsUnderlineTextChecked, false);
            this.SetInitialPropertyValue(() => this.IsOutlinedTextChecked, false);
            // -1 is used as "no font size chosen": the SelectedFontSizeItem handler returns early
            // on exactly -1, so this starting value is never written to a label.
            this.SetInitialPropertyValue(() => this.SelectedFontSizeItem, -1f);
            // Thickness is held as uint here but is narrowed to ushort by the SelectedTicknessItem
            // handler when it is pushed onto shapes.
            this.SetInitialPropertyValue(() => this.SelectedTicknessItem, (uint)0);
            this.SetInitialPropertyValue(() => IsHomeMap, false);
            this.SetInitialPropertyValue(() => this.CanShowDeviceView, true);
            this.SetInitialPropertyValue(() => this.CanShowIOView, true);
            this.SetInitialPropertyValue(() => CanShowMapLayerView, false);
            this.SetInitialPropertyValue(() => this.IsHotZoneChecked, false);
            this.SetInitialPropertyValue(() => this.IsPerimeterDrawing, false);
            this.SetInitialPropertyValue(() => this.IsZoneDrawing, false);
            this.SetInitialPropertyValue(() => this.IsInsertTextChecked, false);
            this.SetInitialPropertyValue(() => CanRemoveSelectedObjects, false);
            // MapObjectItems holds every designer item shown on the canvas, including temporary
            // points and line segments that exist only while a zone or perimeter is being drawn.
            this.SetInitialPropertyValue(() => MapObjectItems, new ObservableCollection<MapItemSelectableDesignerBaseViewModel>());
            this.SetInitialPropertyValue(() => FontSizes, new ObservableCollection<float>());
            this.SetInitialPropertyValue(() => TicknessSizes, new ObservableCollection<uint>());
            // A scale of 1 is the starting point. The ImageWidth and ImageHeight handlers replace
            // it with an absolute ratio on the first non-zero image size and multiply it on later
            // changes.
            this.SetInitialPropertyValue(() => CanvasScaleX, 1);
            this.SetInitialPropertyValue(() => CanvasScaleY, 1);

            // The navigation tree starts closed. HierarchicalTreeViewMapItemMouseUpCommand closes
            // it again after a pick.
            this.SetInitialPropertyValue(() => IsOpenedNavigationTreeView, false);

            // The handler is attached to the collection instance created just above. The
            // subscription belongs to that instance, not to the property.
            this.MapObjectItems.CollectionChanged += new NotifyCollectionChangedEventHandler(this.MapObjectItems_CollectionChanged);

            // Outside setup mode, any attempt to turn IsToolbarTouchVisible on is reverted to
            // false straight away. In setup mode the new value stands.
            this.GetPropertyMetadata(() => IsToolbarTouchVisible).OnChanged(
                pcv =>
                {
                    if (this.SetupMode)
                    {
                        return;
                    }

                    // Resetting to false re-enters this handler with NewValue false, which falls
                    // through without a further assignment, so the revert cannot loop.
                    if (pcv.NewValue)
                    {
                        this.IsToolbarTouchVisible = false;
                    }
                });

            // Changing touch support only re-raises the notification for IsToolbarTouchVisible, so
            // bindings re-query that property. Its stored value is not changed here.
            this.GetPropertyMetadata(() => IsTouchControlEnable)
                .OnChanged(pcv =>
                {
                    this.OnPropertyChanged(() => IsToolbarTouchVisible);
                });

            // : change the botton right close content property
            this.GetPropertyMetadata(() => IsFullScreen)
                .OnChanged(pcv =>
                {
                    // Only the notification is raised. Bindings on CanCancelContent re-read it
                    // whenever full-screen mode toggles.
                    this.OnPropertyChanged(() => CanCancelContent);
                });

            // The view Width follows CanvasWidth unconditionally. The resource copy is written,
            // narrowed to ushort, only while resourceToUpdate is true.
            this.GetPropertyMetadata(() => CanvasWidth).OnChanged(pcv =>
            {
                this.Width = pcv.NewValue;
                if (this.resourceToUpdate)
                {
                    this.ResourceMapLayer.CanvasWidth = (ushort)pcv.NewValue;
                }
            });
            // Same as the width handler: Height always follows, and the resource's CanvasHeight is
            // written only while resourceToUpdate is true.
            this.GetPropertyMetadata(() => CanvasHeight).OnChanged(pcv =>
            {
                this.Height = pcv.NewValue;
                if (this.resourceToUpdate)
                {
                    this.ResourceMapLayer.CanvasHeight = (ushort)pcv.NewValue;
                }
            });
            // Re-centres the canvas horizontally in the grid. For example, grid 1000 and image 800
            // gives CanvasLeft 100. An image wider than the grid gives a negative offset, spilling
            // equally on both sides.
            this.GetPropertyMetadata(() => GridWidth).OnChanged(pcv => { this.CanvasLeft = (this.GridWidth - this.ImageWidth) / 2; });
            this.GetPropertyMetadata(() => GridHeight).OnChanged(pcv => { this.CanvasTop = (this.GridHeight - this.ImageHeight) / 2; });

            // The first non-zero width (old value 0) sets the scale absolutely. For example, image
            // 800 on canvas 1600 gives 0.5. Later changes scale it relatively: going from 800 to
            // 1200 multiplies 0.5 by 1.5, giving 0.75.
            this.GetPropertyMetadata(() => ImageWidth).OnChanged(pcv => { 
                if (pcv.OldValue == 0)
                {
                    this.CanvasScaleX = pcv.NewValue / this.CanvasWidth;
                }
                else
                {
                    this.CanvasScaleX *= (pcv.NewValue / pcv.OldValue);
                } 
                // The image size changed, so the horizontal centring offset is recomputed with the
                // same formula as the GridWidth handler.
                this.CanvasLeft = (this.GridWidth - this.ImageWidth) / 2;
            });
            // Vertical twin of the ImageWidth handler. The first non-zero height sets CanvasScaleY
            // to height divided by CanvasHeight, later changes multiply it by new over old, and
            // CanvasTop is recentred.
            this.GetPropertyMetadata(() => ImageHeight).OnChanged(pcv =>
            {
                if (pcv.OldValue == 0)
                {
                    this.CanvasScaleY = pcv.NewValue / this.CanvasHeight;
                }
                else
                {
                    this.CanvasScaleY *= (pcv.NewValue / pcv.OldValue);
                }
                this.CanvasTop = (this.GridHeight - this.ImageHeight) / 2;
                
            });

            // Bold is pushed to each selected label only while resourceToUpdate is true. Selected
            // items that are not labels are skipped, and with no label selected nothing is
            // written.
            this.GetPropertyMetadata(() => this.IsBoldTextChecked).OnChanged(pcv =>
            {      
                if (this.resourceToUpdate)
                {
                    // iterate all the selected TextLabels and change the Bold propery when IsBoldTextChecked change his value
                    this.MapObjectItems.Where(x => x is MapLabelDesignerItemViewModel && x.IsSelected)
                        .ForEach(item =>
                        {
                            ((MapLabelDesignerItemViewModel)item).Bold = pcv.NewValue;
                        });
                }
            });
            // Same pattern as bold: each selected label receives the new Italic value, unless
            // resourceToUpdate has been lowered.
            this.GetPropertyMetadata(() => this.IsItalicTextChecked).OnChanged(pcv =>
            {      
                if (this.resourceToUpdate)
                {
                    // iterate all the selected TextLabels and change the Italic propery when IsItalicTextChecked change his value
                    this.MapObjectItems.Where(x => x is MapLabelDesignerItemViewModel && x.IsSelected)
                        .ForEach(item =>
                        {
                            ((MapLabelDesignerItemViewModel)item).Italic = pcv.NewValue;
                        });
                }
            });
            // Same pattern again for Underlined on the selected labels.
            this.GetPropertyMetadata(() => this.IsUnderlineTextChecked).OnChanged(pcv =>
            {      
                if (this.resourceToUpdate)
                {
                    // iterate all the selected TextLabels and change the Underlined propery when IsUnderlineTextChecked change his value
                    this.MapObjectItems.Where(x => x is MapLabelDesignerItemViewModel && x.IsSelected)
                        .ForEach(item =>
                        {
                            ((MapLabelDesignerItemViewModel)item).Underlined = pcv.NewValue;
                        });
                }
            });           

            // Outlined is a double on the label, so the bool is converted: true becomes 1.0 and
            // false becomes 0.0.
            this.GetPropertyMetadata(() => this.IsOutlinedTextChecked).OnChanged(pcv =>
            {
                if (this.resourceToUpdate)
                {
                    // iterate all the selected TextLabels and change the Outlined propery when IsOutlinedTextChecked change his value
                    this.MapObjectItems.Where(x => x is MapLabelDesignerItemViewModel && x.IsSelected).ForEach(
                        item =>
                            {
                                ((MapLabelDesignerItemViewModel)item).Outlined = Convert.ToDouble(pcv.NewValue);
                            });
                }
            });

            // Values are written to the selected labels' FontSize, except the -1 sentinel, which
            // returns before the resourceToUpdate check.
            this.GetPropertyMetadata(() => this.SelectedFontSizeItem).OnChanged(pcv =>
                {
                    if (pcv.NewValue == -1)
                    {
                        return;
                    }

                    if (this.resourceToUpdate)
                    {
                    // iterate all the selected TextLabels and change the FontSizeItem propery when SelectedFontSizeItem change his value
                        this.MapObjectItems.Where(x => x is MapLabelDesignerItemViewModel && x.IsSelected)
                            .ForEach(item =>
                                {
                                    ((MapLabelDesignerItemViewModel)item).FontSize = pcv.NewValue;
                                });
                    }
                });

            // A null family is ignored. Otherwise the first entry of the family's FamilyNames
            // dictionary supplies the name string stored on each selected label.
            this.GetPropertyMetadata(() => this.SelectedFontFamilyItem).OnChanged(pcv =>
                {
                    if (pcv.NewValue != null)
                    {
                        if (this.resourceToUpdate)
                        {
                            // iterate all the selected TextLabels and change the FontFamilyName propery when SelectedFamilyItem change his value
                            this.MapObjectItems.Where(x => x is MapLabelDesignerItemViewModel && x.IsSelected)
                                .ForEach(item =>
                                {
                                    ((MapLabelDesignerItemViewModel)item).FontFamilyName = pcv.NewValue.FamilyNames.First().Value;
                                });
                        }
                    }    
                });

            // The selected colour is a key into ColorTable. A null key is skipped. A selected
            // label receives the looked-up colour as Foreground, and a selected shape receives it
            // as BackGroundColor.
            this.GetPropertyMetadata(() => this.SelectedColorItem).OnChanged(pcv =>
                {
                    if (pcv.NewValue != null)
                    {
                        if (this.resourceToUpdate)
                        {
                            this.MapObjectItems.Where(
                                x =>
                                (x is MapLabelDesignerItemViewModel || x is MapShapeDesignerItemViewModel)
                                && x.IsSelected)
                                .ForEach(item =>
                                {
                                    if (item is MapLabelDesignerItemViewModel)
                                    {
                                        ((MapLabelDesignerItemViewModel)item).Foreground = this.ColorTable[pcv.NewValue];
                                    }
                                    else if (item is MapShapeDesignerItemViewModel)
                                    {
                                        ((MapShapeDesignerItemViewModel)item).BackGroundColor = this.ColorTable[pcv.NewValue];
                                    }
                                });
                        }
                    }
                });

            // Opacity applies only to selected shapes. Labels keep theirs.
            this.GetPropertyMetadata(() => this.Opacity).OnChanged(pcv =>
                {
                    if (this.resourceToUpdate)
                    {
                        this.MapObjectItems.Where(x => x is MapShapeDesignerItemViewModel && x.IsSelected)
                            .ForEach(item =>
                                {
                                    if (item is MapShapeDesignerItemViewModel)
                                    {
                                        ((MapShapeDesignerItemViewModel)item).Opacity = pcv.NewValue;
                                    }
                                });
                    }
                });

            // The uint-to-ushort cast keeps the low 16 bits in an unchecked context, so 65536
            // would become 0. Values up to 65535 pass through unchanged.
            this.GetPropertyMetadata(() => this.SelectedTicknessItem).OnChanged(pcv =>
                {
                    if (this.resourceToUpdate)
                    {
                    // iterate all the selected shape and change the Tickness propery when SelectedTicknessItem change his value
                        this.MapObjectItems.Where(x => x is MapShapeDesignerItemViewModel && x.IsSelected)
                            .ForEach(item =>
                                {
                                    ((MapShapeDesignerItemViewModel)item).Tickness = (ushort)pcv.NewValue;
                                });
                    }
                });

            // Turning hot-zone mode on locks every current item (not selectable, not enabled),
            // signals drawing mode and clears the selection before any drawing starts.
            this.GetPropertyMetadata(() => this.IsHotZoneChecked).OnChanged(pcv =>
            {
                if (pcv.NewValue)
                {
                    this.MapObjectItems.ForEach(item =>
                        {
                            item.IsSelectable = false;
                            item.IsMapObjectEnabled = false;
                        });

                    this.FireOnDrawingMode();
                    this.ClearSelectedItemsCommand.Execute(this);
                }
                else
                {
                    // Turning it off ends both drawing modes, then removes whatever temporary
                    // segments a zone or perimeter drawing left on the canvas.
                    this.IsPerimeterDrawing = false;
                    this.IsZoneDrawing = false;

                    // if the parameter is true then we have any existing segments, we need to remove it
                    if (this.drawingMapCIASSiouxVM != null)
                    {
                        // Line segments are always taken off the canvas. Points and the drawing
                        // view model itself are discarded only when the drawing was never
                        // finalized, so a finished perimeter keeps its points.
                        if (this.drawingMapCIASSiouxVM.LinesVM != null)
                        {
                            this.drawingMapCIASSiouxVM.LinesVM.ForEach(lineVM => 
                            {
                                this.MapObjectItems.Remove(lineVM);
                            });

                            this.drawingMapCIASSiouxVM.LinesVM.Clear();
                        }

                        if (!this.drawingMapCIASSiouxVM.Finalized)
                        {
                            if (this.drawingMapCIASSiouxVM.PointsVM != null)
                            {
                                this.drawingMapCIASSiouxVM.PointsVM.ForEach(pointVM =>
                                    {
                                        this.MapObjectItems.Remove(pointVM);
                                    });

                                this.drawingMapCIASSiouxVM.PointsVM.Clear();
                            }

                            // It is disposed and then nulled, so a later call here skips it and a
                            // new DrawPoint starts from a fresh view model.
                            this.drawingMapCIASSiouxVM.Dispose();
                            this.drawingMapCIASSiouxVM = null;
                        }
                    }

                    // Same clean-up for a zone drawing: segments always go, and points plus the
                    // view model go only if the zone was not finalized.
                    if (this.drawingMapLayerReferenceVM != null)
                    {
                        if (this.drawingMapLayerReferenceVM.LinesVM != null)
                        {
                            this.drawingMapLayerReferenceVM.LinesVM.ForEach(lineVM =>
                            {
                                this.MapObjectItems.Remove(lineVM);
                            });

                            this.drawingMapLayerReferenceVM.LinesVM.Clear();
                        }

                        if (!this.drawingMapLayerReferenceVM.Finalized)
                        {
                            if (this.drawingMapLayerReferenceVM.PointsVM != null)
                            {
                                this.drawingMapLayerReferenceVM.PointsVM.ForEach(pointVM =>
                                {
                                    this.MapObjectItems.Remove(pointVM);
                                });

                                this.drawingMapLayerReferenceVM.PointsVM.Clear();
                            }

                            this.drawingMapLayerReferenceVM.Dispose();
                            this.drawingMapLayerReferenceVM = null;
                        }
                    }

                    // Every item becomes selectable and enabled again, undoing the lock applied
                    // when hot-zone mode was switched on.
                    this.MapObjectItems.ForEach(item =>
                    {
                        item.IsSelectable = true;
                        item.IsMapObjectEnabled = true;
                    });
                }
            });

            // Entering text-insert mode clears the selection first. The default style assignments
            // that follow then find no selected label, so they only reset the toolbar.
            this.GetPropertyMetadata(() => this.IsInsertTextChecked).OnChanged(pcv =>
                {
                    if (pcv.NewValue)
                    {
                        this.ClearSelectedItemsCommand.Execute(this);

                        // change the common text propeties (like used fontFamilyItem)
                        this.SelectedFontFamilyItem = new FontFamily("Arial");
                        // Default text style for a new label: Arial 14, with bold, italic,
                        // underline and outline all off.
                        this.SelectedFontSizeItem = 14;
                        this.IsBoldTextChecked = false;
                        this.IsItalicTextChecked = false;
                        this.IsUnderlineTextChecked = false;
                        this.IsOutlinedTextChecked = false;

                        // Notifications are raised explicitly, so bindings re-read these values
                        // even where an assignment left a value unchanged.
                        this.OnPropertyChanged(() => this.SelectedFontSizeItem);
                        this.OnPropertyChanged(() => this.SelectedFontFamilyItem);
                        this.OnPropertyChanged(() => this.IsBoldTextChecked);
                        this.OnPropertyChanged(() => this.IsItalicTextChecked);
                        this.OnPropertyChanged(() => this.IsUnderlineTextChecked);
                        this.OnPropertyChanged(() => this.IsOutlinedTextChecked);

                        // While inserting text, every item is deselected and locked, so a click
                        // places a label instead of picking an existing item.
                        this.MapObjectItems.ForEach(item =>
                            {
                                item.IsSelected = false;
                                item.IsSelectable = false;
                                item.IsMapObjectEnabled = false;
                            });
                    }
                    else
                    {
                        // Leaving text-insert mode unlocks each item again. The selection is left
                        // as it is.
                        this.MapObjectItems.ForEach(item =>
                            {
                                item.IsSelectable = true;
                                item.IsMapObjectEnabled = true;
                            });
                    }
                });

            // The container id is copied to each item present at the time of the change.
            PropertyObserver.For(this).Observe(m => m.QuadContainerId).Changed += (m, p) =>
            {
                this.MapObjectItems.ForEach(x => x.QuadContainerId = this.QuadContainerId);
            };

            // Reacts to the navigation tree selection only in setup mode, and only when old and
            // new items are both present and differ. This prevents a broadcast on the initial
            // population of the tree.
            this.SelectedTreeViewItemChanged = DelegateCommand.Create()
                .OnExecute(o =>
                    {
                        // guidHere is a fresh local on each call and still holds Guid.Empty at the
                        // check below, so that comparison only rejects a target layer with an
                        // empty Uid.
                        var guidHere = System.Guid.Empty;
                        RoutedPropertyChangedEventArgs<object> ev = o as RoutedPropertyChangedEventArgs<object>;
                        if (this.SetupMode && ev != null && ev.NewValue != null && ev.OldValue != null && ev.NewValue != ev.OldValue)
                        {
                            if (ev.NewValue is MapNavigateLayerTreeViewItemViewModel && (ev.NewValue as MapNavigateLayerTreeViewItemViewModel).MapLayer != null)
                            {
                                // The link is broadcast only when the picked node's layer differs
                                // from the current layer. Choosing the layer already shown sends
                                // nothing.
                                if (this.MapLayer != null && this.MapLayer.Uid != (ev.NewValue as MapNavigateLayerTreeViewItemViewModel).MapLayer.Uid && (ev.NewValue as MapNavigateLayerTreeViewItemViewModel).MapLayer.Uid != guidHere)
                                {
                                    guidHere = (ev.NewValue as MapNavigateLayerTreeViewItemViewModel).MapLayer.Uid;
                                   // MapLayerLink carries this map's view model guid and the
                                   // target layer Uid for whoever handles navigation.
                                   this.broker.Broadcast(this, new MapLayerLink(this.MapViewModelGuid, (ev.NewValue as MapNavigateLayerTreeViewItemViewModel).MapLayer.Uid));
                                   
                                }                                
                            }
                        }
                    }
                    )
            .OnCanExecute(o => true);

            // Closes the navigation tree on mouse-up. It is disabled once disposed.
            this.HierarchicalTreeViewMapItemMouseUpCommand = DelegateCommand.Create()
                .OnExecute(o => this.IsOpenedNavigationTreeView = false)
                .OnCanExecute(o => !this.disposed);

            // Dropping a widget switches off hot-zone and text-insert modes first. Their change
            // handlers unlock the items before the new widget is added.
            this.AddCIASWidgetCommand = DelegateCommand.Create()
                .OnExecute(dataParameter =>
                    {
                        this.IsHotZoneChecked = false;
                        this.IsInsertTextChecked = false;
                        var dropObject = dataParameter as MapDragObject;
                        this.AddNewCIASWidget(dropObject);
                    })
                                .OnCanExecute(o =>
                                {
                                    // CanExecute is true only for a sensor with a non-empty Uid
                                    // that has no widget on this layer yet. Any other non-null
                                    // object falls through to false.
                                    if (o == null)
                                    {
                                        return false;
                                    }

                                    ICIASSensor iSensor = null;

                                    if (o is ICIASSensor)
                                    {
                                        iSensor = o as ICIASSensor;
                                    }

                                    // Adding is allowed only in setup mode and not while hot-zone
                                    // drawing is active.
                                    if (!this.SetupMode || this.IsHotZoneChecked)
                                    {
                                        return false;
                                    }

                                    // MapLayer is dereferenced here without a null check, and a
                                    // null CIASWidgets list gives false.
                                    if (iSensor != null && iSensor.Uid != System.Guid.Empty && this.MapLayer.CIASWidgets != null && !this.MapLayer.CIASWidgets.Any(sensor => sensor.SensorID == iSensor.Uid))
                                    {
                                        return true;
                                    }
                                    else if (iSensor != null && this.MapLayer.CIASWidgets != null && this.MapLayer.CIASWidgets.FirstOrDefault(sensor => sensor.SensorID == iSensor.Uid) != null && this.MapObjectItems != null)
                                    {
                                        // When the sensor is already placed, its canvas item is
                                        // found and selected as a side effect, and false is
                                        // returned. Dragging an existing sensor therefore
                                        // highlights it instead of adding a duplicate.
                                        var mapObjectVM = this.MapObjectItems.FirstOrDefault(mapObject => 
                                        { 
                                            if (mapObject is MapDeviceBaseDesignerItemViewModel)
                                            {
                                                IMapCIAS widget = (mapObject as MapDeviceBaseDesignerItemViewModel).Resource as IMapCIAS;
                                                return widget != null && widget.SensorID == iSensor.Uid;
                                            }
                                            else
                                            {
                                                return false;
                                            }
                                        });

                                        // Returning false after selecting ends the CanExecute
                                        // check with the existing item highlighted.
                                        if (mapObjectVM != null)
                                        {
                                            mapObjectVM.IsSelected = true;

                                            // stop further search
                                            return false;
                                        }
                                    }

                                    return false;
                                });
         
            // Radar counterpart of the widget command. It has the same mode checks and duplicate
            // handling, matched against the layer's CIASRadars and
            // MapDeviceCIASRadarDesignerItemViewModel items by SensorID.
            this.AddCIASRadarCommand = DelegateCommand.Create()
                .OnExecute(dataParameter =>
                {
                    this.IsHotZoneChecked = false;
                    this.IsInsertTextChecked = false;
                    var dropObject = dataParameter as MapDragObject;
                    this.AddNewCIASRadar(dropObject);
                })
                            .OnCanExecute(o =>
                            {
                                if (o == null)
                                {
                                    return false;
                                }

                                ICIASSensor iSensor = null;

                                if (o is ICIASSensor)
                                {
                                    iSensor = o as ICIASSensor;
                                }

                                if (!this.SetupMode || this.IsHotZoneChecked)
                                {
                                    return false;
                                }

                                // New radar only if no radar on this layer already uses this
                                // sensor's Uid. An empty Uid is rejected.
                                if (iSensor != null && iSensor.Uid != System.Guid.Empty && this.MapLayer.CIASRadars != null && !this.MapLayer.CIASRadars.Any(sensor => sensor.SensorID == iSensor.Uid))
                                {
                                    return true;
                                }
                                else if (iSensor != null && this.MapLayer.CIASRadars != null && this.MapLayer.CIASRadars.FirstOrDefault(sensor => sensor.SensorID == iSensor.Uid) != null && this.MapObjectItems != null)
                                {
                                    var mapObjectVM = this.MapObjectItems.FirstOrDefault(mapObject =>
                                    {
                                        if (mapObject is MapDeviceCIASRadarDesignerItemViewModel)
                                        {
                                            IMapCIASRadar widget = (mapObject as MapDeviceCIASRadarDesignerItemViewModel).Resource as IMapCIASRadar;
                                            return widget.SensorID == iSensor.Uid;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    });

                                    if (mapObjectVM != null)
                                    {
                                        mapObjectVM.IsSelected = true;

                                        // stop further search
                                        return false;
                                    }
                                }

                                return false;
                            });

            // Barrier counterpart of the widget command, checked against the layer's CIASBarriers
            // and MapDeviceCIASBarrierDesignerItemViewModel items.
            this.AddCIASBarrierCommand = DelegateCommand.Create()
                .OnExecute(dataParameter =>
                {
                    this.IsHotZoneChecked = false;
                    this.IsInsertTextChecked = false;
                    var dropObject = dataParameter as MapDragObject;
                    this.AddNewCIASBarrier(dropObject);
                })
                            .OnCanExecute(o =>
                            {
                                if (o == null)
                                {
                                    return false;
                                }

                                ICIASSensor iSensor = null;

                                if (o is ICIASSensor)
                                {
                                    iSensor = o as ICIASSensor;
                                }

                                if (!this.SetupMode || this.IsHotZoneChecked)
                                {
                                    return false;
                                }

                                // A barrier is accepted only for a non-empty sensor Uid not yet
                                // present among the layer's barriers.
                                if (iSensor != null && iSensor.Uid != System.Guid.Empty && this.MapLayer.CIASBarriers != null && !this.MapLayer.CIASBarriers.Any(sensor => sensor.SensorID == iSensor.Uid))
                                {
                                    return true;
                                }
                                else if (iSensor != null && this.MapLayer.CIASBarriers != null && this.MapLayer.CIASBarriers.FirstOrDefault(sensor => sensor.SensorID == iSensor.Uid) != null && this.MapObjectItems != null)
                                {
                                    var mapObjectVM = this.MapObjectItems.FirstOrDefault(mapObject =>
                                    {
                                        if (mapObject is MapDeviceCIASBarrierDesignerItemViewModel)
                                        {
                                            IMapCIASBarrier widget = (mapObject as MapDeviceCIASBarrierDesignerItemViewModel).Resource as IMapCIASBarrier;
                                            return widget.SensorID == iSensor.Uid;
                                        }
                                        else
                                        {
                                            return false;
                                        }
                                    });

                                    if (mapObjectVM != null)
                                    {
                                        mapObjectVM.IsSelected = true;

                                        // stop further search
                                        return false;
                                    }
                                }

                                return false;
                            });

            // Execute accepts drops whose content is an IVideoInput or an IDevice. CanExecute
            // below only recognises IVideoInput, matched on SourceID.
            this.AddVideoCamCommand = DelegateCommand.Create()
                .OnExecute(dataParameter =>
                    {
                        this.IsHotZoneChecked = false;
                        this.IsInsertTextChecked = false;
                        var dropObject = dataParameter as MapDragObject;

                        // A non-MapDragObject parameter gives null and the drop is ignored.
                        if (dropObject != null)
                        {
                            if (dropObject.Content is IVideoInput || dropObject.Content is IDevice)
                            {
                                this.AddNewVideoCam(dropObject);
                            }
                        }
                    })
                                .OnCanExecute(o =>
                                    {
                                        // All three refusals are combined here: a null parameter,
                                        // not in setup mode, or hot-zone drawing active.
                                        if (o == null || !this.SetupMode || this.IsHotZoneChecked)
                                        {
                                            return false;
                                        }

                                        // A camera is accepted when its input Uid is non-empty and
                                        // no layer camera has it as SourceID. An already placed
                                        // camera is selected instead, below.
                                        if (o is IVideoInput && (o as IVideoInput).Uid != System.Guid.Empty && this.MapLayer.VideoCams != null
                                            && !this.MapLayer.VideoCams.Any(device => device.SourceID == (o as IVideoInput).Uid))
                                        {
                                            return true;
                                        }
                                        else if (o is IVideoInput && this.MapLayer.VideoCams != null && this.MapLayer.VideoCams.FirstOrDefault(device => device.SourceID == (o as IVideoInput).Uid) != null && this.MapObjectItems != null)
                                        {
                                            var mapObjectVM = this.MapObjectItems.FirstOrDefault(mapObject =>
                                            {
                                                if (mapObject is MapDeviceVideoCamDesignerItemViewModel)
                                                {
                                                    IMapVideoCam videoCamVM = (mapObject as MapDeviceVideoCamDesignerItemViewModel).Resource as IMapVideoCam;
                                                    return videoCamVM.SourceID == (o as IVideoInput).Uid;
                                                }
                                                else
                                                {
                                                    return false;
                                                }
                                            });

                                            if (mapObjectVM != null)
                                            {
                                                mapObjectVM.IsSelected = true;

                                                // stop further search
                                                return false;
                                            }
                                        }

                                        return false;
                                    });

            // IO outputs follow the same add-or-select pattern, keyed by AuxOutputID and matched
            // against MapIODesignerItemViewModel items.
            this.AddIOSensorCommand = DelegateCommand.Create()
                .OnExecute(dataParameter =>
                    {
                        this.IsHotZoneChecked = false;
                        this.IsInsertTextChecked = false;
                        var dropObject = dataParameter as MapDragObject;

                        if (dropObject != null)
                        {
                            // Only IAuxOutput content is added. Other drop content is ignored
                            // without error.
                            if (dropObject.Content is IAuxOutput)
                            {
                                this.AddNewIOSensor(dropObject);
                            }
                        }      
                    })
                                .OnCanExecute(o =>
                                    {
                                        if (o == null || !this.SetupMode || this.IsHotZoneChecked)
                                        {
                                            return false;
                                        }

                                        // Accepted only for a non-empty output Uid not yet linked
                                        // to an IO sensor on this layer.
                                        if (o is IAuxOutput && (o as IAuxOutput).Uid != System.Guid.Empty && this.MapLayer.IOSensors != null 
                                            && !this.MapLayer.IOSensors.Any(device => device.AuxOutputID == (o as IAuxOutput).Uid))
                                        {
                                            return true;
                                        }
                                        else if (o is IAuxOutput && this.MapLayer.IOSensors != null && this.MapLayer.IOSensors.FirstOrDefault(device => device.AuxOutputID == (o as IAuxOutput).Uid) != null && this.MapObjectItems != null)
                                        {
                                            var mapObjectVM = this.MapObjectItems.FirstOrDefault(mapObject =>
                                            {
                                                if (mapObject is MapIODesignerItemViewModel)
                                                {
                                                    IMapIOSensor ioSensorVM = (mapObject as MapIODesignerItemViewModel).Resource as IMapIOSensor;
                                                    return ioSensorVM.AuxOutputID == (o as IAuxOutput).Uid;
                                                }
                                                else
                                                {
                                                    return false;
                                                }
                                            });

                                            if (mapObjectVM != null)
                                            {
                                                mapObjectVM.IsSelected = true;

                                                // stop further search
                                                return false;
                                            }
                                        }

                                        return false;
                                    });

            // Zone drawing runs as a sequence of calls: one DrawPoint starts the zone, MovePoint
            // calls drag the rubber-band line, and each DrawLine commits a segment until one with
            // IsLastPoint closes the zone. CanExecute requires hot-zone mode and no perimeter in
            // progress.
            this.AddDrawZoneItemCommand = DelegateCommand.Create()
                .OnExecute(dataParameter =>
                    {
                        var dropObject = dataParameter as MapDragObject;

                        // Anything other than a MapDragObject is ignored.
                        if (dropObject == null)
                        {
                            return;
                        }

                        if (dropObject.Content is DrawPoint)
                        {
                            this.IsZoneDrawing = true;
                            // On the first drawing movingLine may still be null, and removing null
                            // from the collection finds nothing and leaves it unchanged.
                            this.MapObjectItems.Remove(this.movingLine);
                            // Each DrawPoint creates a new reference view model and overwrites the
                            // field. A zone is expected to start only once per drawing.
                            this.drawingMapLayerReferenceVM = this.viewModelResolver.GetViewModel<MapLayerReferenceDesignerItemViewModel>();
                            // The rubber-band line starts with zero length, from the start point
                            // to itself, until MovePoint moves its end.
                            this.movingLine = this.drawingMapLayerReferenceVM.AddLine(((DrawPoint)dropObject.Content).Point, ((DrawPoint)dropObject.Content).Point, this);
                            this.MapObjectItems.Add(this.movingLine);
                            this.MapObjectItems.Add(this.drawingMapLayerReferenceVM.AddDrawingPoint(((DrawPoint)dropObject.Content).Point, ((DrawPoint)dropObject.Content).IsStartPoint));
                        }
                        else if (dropObject.Content is MovePoint)
                        {
                            // MovePoint assumes a DrawPoint has already created movingLine. It
                            // only moves the line's end and adds nothing to the canvas.
                            this.movingLine.EndPoint = ((MovePoint)dropObject.Content).Point;
                        }
                        else if (dropObject.Content is DrawLine)
                        {
                            DrawLine lines = (DrawLine)dropObject.Content;
                            // Committed segments are inserted at the front of the collection,
                            // ahead of the points and the moving line already in it.
                            this.MapObjectItems.Insert(0, this.drawingMapLayerReferenceVM.AddLine(lines.StartPoint, lines.EndPoint, this));

                            // Before the last point, a new zero-length moving line is started at
                            // the segment's end and a point marker is added there.
                            if (!lines.IsLastPoint)
                            {
                                this.MapObjectItems.Remove(this.movingLine);
                                this.movingLine = this.drawingMapLayerReferenceVM.AddLine(((DrawLine)dropObject.Content).EndPoint, ((DrawLine)dropObject.Content).EndPoint, this);
                                this.MapObjectItems.Add(this.movingLine);
                                this.MapObjectItems.Add(this.drawingMapLayerReferenceVM.AddDrawingPoint(lines.EndPoint, false));
                            }
                            else
                            {
                                // remove moving line
                                this.MapObjectItems.Remove(this.movingLine);

                                // initialize the zone
                                this.drawingMapLayerReferenceVM.Initialize(
                                    this.MapLayer.CreateMapLayerReference("NewMapLayerReference_" + Guid.NewGuid().ToString()),
                                    this, AlarmMode.Normal);

                                // recalculate the position and size of MapLayerReference
                                this.drawingMapLayerReferenceVM.EndDrawing();

                                // clear selection & common propertis as color font thickness...
                                this.ClearSelectedItemsCommand.Execute(null);
                                // After the zone is built, the first point loses its start marker
                                // and every committed segment is removed from both the canvas and
                                // the view model, leaving the points and the zone object.
                                this.drawingMapLayerReferenceVM.PointsVM.First().IsStartPoint = false;
                                this.drawingMapLayerReferenceVM.LinesVM.ForEach(line =>
                                                            {
                                                                this.MapObjectItems.Remove(line);
                                                            });
                                this.drawingMapLayerReferenceVM.LinesVM.Clear();

                                // add map reference layer to other objects                      
                                this.MapObjectItems.Add(this.drawingMapLayerReferenceVM);

                                // set common properties
                                this.drawingMapLayerReferenceVM.Finalized = true;
                                // Finalized was set just above, so the hot-zone-off handler keeps
                                // this zone and its points. It only ends zone drawing and unlocks
                                // the items.
                                this.IsHotZoneChecked = false;
                                this.IsZoneDrawing = false;
                                // Thickness is copied from the new zone's pen size while nothing
                                // is selected, so the thickness handler finds no selected shape to
                                // write to.
                                this.SelectedTicknessItem = this.drawingMapLayerReferenceVM.ResourceMapLayerReference.Shape.PenSize;
                                // The finished zone ends up as the single selected item.
                                this.drawingMapLayerReferenceVM.IsSelected = true;
                                this.OnPropertyChanged(() => this.SelectedTicknessItem);
                            }
                        }
                    })
                .OnCanExecute(o => this.IsHotZoneChecked && !this.IsPerimeterDrawing);

            // Perimeter drawing follows the same DrawPoint, MovePoint, DrawLine sequence as zones.
            // At the end it also creates a layer resource for the related sensor, adds a label and
            // broadcasts DeviceUpdated.
            this.AddDrawPerimeterItemCommand = DelegateCommand.Create()
                .OnExecute(dataParameter =>
                    {
                        var dropObject = dataParameter as MapDragObject;

                        if (dropObject == null)
                        {
                            return;
                        }

                        // The start point enters hot-zone mode, which locks items and clears the
                        // selection, before the perimeter begins.
                        if (dropObject.Content is DrawPoint)
                        {
                            // indicate the beginning of a perimeter drawing
                            this.IsHotZoneChecked = true;
                            // Setting IsPerimeterDrawing makes CanExecute refuse further sensor
                            // drops until this perimeter is finished.
                            this.IsPerimeterDrawing = true;
                            this.drawingMapCIASSiouxVM = this.viewModelResolver.GetViewModel<MapDeviceCIASSiouxDesignerItemViewModel>();
                            // The sensor arrives in the DrawPoint's Data. Its Uid and Name are
                            // used only when the perimeter closes, so a non-sensor Data value
                            // leaves RelatedSensor null.
                            this.drawingMapCIASSiouxVM.RelatedSensor = (dropObject.Content as DrawPoint).Data as ICIASSensor;
                            this.movingLine = this.drawingMapCIASSiouxVM.AddLine(((DrawPoint)dropObject.Content).Point, ((DrawPoint)dropObject.Content).Point, this);
                            this.MapObjectItems.Add(this.movingLine);
                            this.MapObjectItems.Add(this.drawingMapCIASSiouxVM.AddDrawingPoint((dropObject.Content as DrawPoint).Point, true));
                        }
                        else if (dropObject.Content is MovePoint)
                        {
                            // As with zones, MovePoint only drags the end of the current
                            // rubber-band line.
                            this.movingLine.EndPoint = ((MovePoint)dropObject.Content).Point;
                        }
                        else if (dropObject.Content is DrawLine)
                        {
                            DrawLine lines = (DrawLine)dropObject.Content;

                            // Unlike zones, committed perimeter segments are appended after the
                            // new moving line instead of being inserted at the front.
                            if (!lines.IsLastPoint)
                            {
                                this.MapObjectItems.Remove(this.movingLine);
                                this.movingLine = this.drawingMapCIASSiouxVM.AddLine(((DrawLine)dropObject.Content).EndPoint, ((DrawLine)dropObject.Content).EndPoint, this);
                                this.MapObjectItems.Add(this.movingLine);
                                this.MapObjectItems.Add(this.drawingMapCIASSiouxVM.AddLine(lines.StartPoint, lines.EndPoint, this));
                                this.MapObjectItems.Add(this.drawingMapCIASSiouxVM.AddDrawingPoint(lines.EndPoint, false));
                            }
                            else
                            {
                                // remove moving line
                                this.MapObjectItems.Remove(this.movingLine);
                                // Finalized is set before hot-zone mode is switched off below, so
                                // that handler keeps the perimeter's points and view model.
                                this.drawingMapCIASSiouxVM.Finalized = true;
                                // The layer resource is created only now, when the perimeter is
                                // closed. An abandoned drawing leaves nothing on the layer.
                                IMapCIASSioux ciasSioux = this.MapLayer.CreateCIASSioux(this.drawingMapCIASSiouxVM.RelatedSensor.Uid, this.drawingMapCIASSiouxVM.RelatedSensor.Name);

                                // initialize the sixous
                                this.drawingMapCIASSiouxVM.Initialize(
                                    ciasSioux,
                                    this);

                                // Calculate baries position
                                this.drawingMapCIASSiouxVM.EndDrawing();

                                // add label
                                this.drawingMapCIASSiouxVM.AddLabel();

                                // clear selection & common propertis as color font thickness...
                                this.ClearSelectedItemsCommand.Execute(null);
                                // As for zones, the start marker is cleared and the segment lines
                                // are removed, leaving the points, the perimeter object and its
                                // label.
                                this.drawingMapCIASSiouxVM.PointsVM.First().IsStartPoint = false;
                                this.drawingMapCIASSiouxVM.LinesVM.ForEach(line =>
                                {
                                    this.MapObjectItems.Remove(line);
                                });
                                this.drawingMapCIASSiouxVM.LinesVM.Clear();

                                // add map reference layer to other objects                              
                                this.MapObjectItems.Add(this.drawingMapCIASSiouxVM);
                                // The label view model is a separate canvas item, added alongside
                                // its perimeter.
                                this.MapObjectItems.Add(this.drawingMapCIASSiouxVM.LabelVM);

                                // set common properties
                                this.IsHotZoneChecked = false;
                                // The hot-zone-off handler above has already cleared this, so the
                                // assignment repeats that state.
                                this.IsPerimeterDrawing = false;
                                // The thickness is copied before the perimeter is selected, so it
                                // is not pushed onto any shape.
                                this.SelectedTicknessItem = this.drawingMapCIASSiouxVM.Tickness;
                                this.drawingMapCIASSiouxVM.IsSelected = true;
                                this.OnPropertyChanged(() => this.SelectedTicknessItem);

                                // give the chance other clients (maps) know that ciasSioux was updated 
                                this.broker.Broadcast(this, new DeviceUpdated(ciasSioux));                                
                            }
                        }
                    })
                .OnCanExecute(o =>                     
                        {
                            // In setup mode, outside zone drawing, a null parameter is accepted
                            // during a perimeter drawing so the drawing calls can proceed. A
                            // sensor drop during that time is refused.
                            if (!this.SetupMode || this.IsZoneDrawing)
                            {
                                return false;
                            }

                            // we can start a new perimeter
                            if (this.IsPerimeterDrawing && o == null)
                            {
                                // A null parameter during perimeter drawing is the continuation
                                // case, not a new sensor drop.
                                return true;
                            }

                            // we are currently drawing a perimter, do not accept new perimeters before finishing this perimeter
                            if (this.IsPerimeterDrawing && o != null)
                            {
                                return false;
                            }

                            // A new perimeter is accepted for a sensor with a non-empty Uid not
                            // yet on this layer. An existing one is selected instead and false is
                            // returned.
                            if (o is ICIASSensor && (o as ICIASSensor).Uid != System.Guid.Empty && this.MapLayer.CIASSiouxs != null && !this.MapLayer.CIASSiouxs.Any(sensor => sensor.SensorID == (o as ICIASSensor).Uid))
                            {
                                return true;
                            }
                            else if (o is ICIASSensor && this.MapLayer.CIASSiouxs != null && this.MapLayer.CIASSiouxs.FirstOrDefault(sensor => sensor.SensorID == (o as ICIASSensor).Uid) != null && this.MapObjectItems != null)
                            {
                                var mapObjectVM = this.MapObjectItems.FirstOrDefault(mapObject =>
                                {
                                    if (mapObject is MapDeviceCIASSiouxDesignerItemViewModel)
                                    {
                                        IMapCIASSioux ciasSioux = (mapObject as MapDeviceCIASSiouxDesignerItemViewModel).Resource;
                                        return ciasSioux.SensorID == (o as ICIASSensor).Uid;
                                    }
                                    else
                                    {
                                        return false;
                                    }
                                });

                                if (mapObjectVM != null)
                                {
                                    mapObjectVM.IsSelected = true;

                                    // stop further search
                                    return false;
                                }
                            }

                            return false;
                        });

            // Places a label at the clicked point while text-insert mode is on, then mirrors its
            // style into the toolbar and selects it.
            this.AddLabelItemCommand = DelegateCommand.Create()
                .OnExecute(dataParameter =>
                    {
                        var dropObject = dataParameter as MapDragObject;

                        if (dropObject == null)
                        {
                            return;
                        }

                        if (dropObject.Content is DrawPoint)
                        {
                            DrawPoint point = (DrawPoint)dropObject.Content;
                            // The alias is made unique with a new GUID. The position passed here
                            // is replaced a few lines below.
                            IMapLabel mapLabel = this.MapLayer.CreateLabel("LabelAlias_" + Guid.NewGuid().ToString(), "", new System.Windows.Point(0, 0));

                            // If the layer returns no label, nothing is added and text-insert mode
                            // stays on.
                            if (mapLabel == null)
                            {
                                return;
                            }

                            // Text comes from the localized resources. The colour is black, and
                            // angles and grip size are zero.
                            mapLabel.Text = Strings.Text;
                            mapLabel.AngularSize = 0;
                            mapLabel.ForegroundColor = Colors.Black;
                            mapLabel.GripSize = 0;
                            // Convert.ToInt16 rounds half to even, so 10.5 becomes 10 and 11.5
                            // becomes 12. Coordinates beyond the short range throw
                            // OverflowException.
                            mapLabel.Position = new System.Windows.Point(Convert.ToInt16(point.Point.X), Convert.ToInt16(point.Point.Y));
                            mapLabel.RotationAngle = 0;

                            MapLabelDesignerItemViewModel label = this.viewModelResolver.GetViewModel<MapLabelDesignerItemViewModel>();
                            label.Initialize(mapLabel, this);

                            // The toolbar takes the new label's style. Text-insert mode deselected
                            // every item earlier, so the handlers find no selected label to write
                            // back to.
                            this.IsBoldTextChecked = label.Resource.Bold;
                            this.IsItalicTextChecked = label.Resource.Italic;
                            this.IsUnderlineTextChecked = label.Resource.Underlined;
                            this.IsOutlinedTextChecked = label.Resource.Outlined;

                            this.SelectedFontSizeItem = label.Resource.FontSize;
                            this.SelectedFontFamilyItem = new FontFamily(label.Resource.FontFamilyName);
                            this.OnPropertyChanged(() => this.IsBoldTextChecked);
                            this.OnPropertyChanged(() => this.IsItalicTextChecked);
                            this.OnPropertyChanged(() => this.IsUnderlineTextChecked);
                            this.OnPropertyChanged(() => this.IsOutlinedTextChecked);
                            this.OnPropertyChanged(() => this.SelectedFontSizeItem);
                            this.OnPropertyChanged(() => this.SelectedFontFamilyItem);

                            this.MapObjectItems.Add(label);

                            // Leaving text-insert mode unlocks the items through its handler
                            // before the new label is selected.
                            this.IsInsertTextChecked = false;
                            label.IsSelected = true;
                 
                        }
                    })
                .OnCanExecute(o =>
                    {
                        // Available only in text-insert mode.
                        return this.IsInsertTextChecked;
                    }); ;
            
            #region remove command

            // Removes the item from both the layer resource and the canvas, according to its type.
            // CanExecute needs at least one selected device, shape, or label without a parent.
            this.RemoveItemCommand = DelegateCommand.Create()
               .OnExecute(viewModel =>
               {
                   // The type checks are separate ifs rather than else-ifs, so each branch whose
                   // type the view model matches runs.
                   if (viewModel is MapDeviceCIASSiouxDesignerItemViewModel)
                   {
                       MapDeviceCIASSiouxDesignerItemViewModel mapDeviceCIASSiouxDesignerItemVM = (MapDeviceCIASSiouxDesignerItemViewModel)viewModel;
                       this.MapLayer.RemoveCIASSioux(mapDeviceCIASSiouxDesignerItemVM.Resource);
                       // Removing by predicate also drops items whose ParentObjectViewModel is the
                       // removed item, so attached children leave with it.
                       this.MapObjectItems.Remove(p => p == viewModel || p.ParentObjectViewModel == viewModel);

                       // give the chance other clients (maps) know that ciasSioux was updated 
                       this.broker.Broadcast(this, new DeviceUpdated(mapDeviceCIASSiouxDesignerItemVM.Resource));
                   }

                   if (viewModel is MapDeviceCIASWidgetDesignerItemViewModel)
                   {
                       MapDeviceCIASWidgetDesignerItemViewModel mapDeviceCIASWidgetDesignerItemVM = (MapDeviceCIASWidgetDesignerItemViewModel)viewModel;                       
                       this.MapLayer.RemoveCIASWidget(mapDeviceCIASWidgetDesignerItemVM.Resource as IMapCIASWidget);
                       this.MapObjectItems.Remove(p => p == viewModel || p.ParentObjectViewModel == viewModel);

                       // give the chance other clients (maps) know that ciasSioux was updated 
                       this.broker.Broadcast(this, new DeviceUpdated(mapDeviceCIASWidgetDesignerItemVM.Resource));
                   }

                   if (viewModel is MapDeviceCIASBarrierDesignerItemViewModel)
                   {
                       MapDeviceCIASBarrierDesignerItemViewModel mapDeviceCIASBarrierDesignerItemVM = (MapDeviceCIASBarrierDesignerItemViewModel)viewModel;
                       this.MapLayer.RemoveCIASBarrier(mapDeviceCIASBarrierDesignerItemVM.Resource as IMapCIASBarrier);
                       // Barriers, radars and cameras also drop the children of their ShapeVM, not
                       // only their own children.
                       this.MapObjectItems.Remove(p => p == viewModel || p.ParentObjectViewModel == viewModel || p.ParentObjectViewModel == mapDeviceCIASBarrierDesignerItemVM.ShapeVM);

                       // give the chance other clients (maps) know that ciasSioux was updated 
                       this.broker.Broadcast(this, new DeviceUpdated(mapDeviceCIASBarrierDesignerItemVM.Resource));
                   }

                   if (viewModel is MapDeviceCIASRadarDesignerItemViewModel)
                   {
                       MapDeviceCIASRadarDesignerItemViewModel mapDeviceCIASRadarDesignerItemVM = (MapDeviceCIASRadarDesignerItemViewModel)viewModel;
                       this.MapLayer.RemoveCIASRadar(mapDeviceCIASRadarDesignerItemVM.Resource as IMapCIASRadar);
                       this.MapObjectItems.Remove(p => p == viewModel || p.ParentObjectViewModel == viewModel || p.ParentObjectViewModel == mapDeviceCIASRadarDesignerItemVM.ShapeVM);

                       // give the chance other clients (maps) know that ciasSioux was updated 
                       this.broker.Broadcast(this, new DeviceUpdated(mapDeviceCIASRadarDesignerItemVM.Resource));
                   }

                   if (viewModel is MapDeviceVideoCamDesignerItemViewModel)
                   {
                       MapDeviceVideoCamDesignerItemViewModel mapDeviceDesignerItemVM = (MapDeviceVideoCamDesignerItemViewModel)viewModel;
                       this.MapLayer.RemoveVideoCam(mapDeviceDesignerItemVM.Resource as IMapVideoCam);
                       this.MapObjectItems.Remove(p => p == viewModel || p.ParentObjectViewModel == viewModel || p.ParentObjectViewModel == mapDeviceDesignerItemVM.ShapeVM);

                       // give the chance other clients (maps) know that ciasSioux was updated 
                       this.broker.Broadcast(this, new DeviceUpdated(mapDeviceDesignerItemVM.Resource));
                   }

                   // IO sensors are removed without a broadcast, unlike the device branches above.
                   if (viewModel is MapIODesignerItemViewModel)
                   {
                       MapIODesignerItemViewModel mapIOVM = (MapIODesignerItemViewModel)viewModel;
                       this.MapLayer.RemoveIOSensor(mapIOVM.Resource as IMapIOSensor);
                       this.MapObjectItems.Remove(p => p == viewModel || p.ParentObjectViewModel == viewModel);
                   }

                   // Layer references broadcast MapLayerReferenceChanged instead of DeviceUpdated.
                   if (viewModel is MapLayerReferenceDesignerItemViewModel)
                   {
                       MapLayerReferenceDesignerItemViewModel mapLayerReferenceVM = (MapLayerReferenceDesignerItemViewModel)viewModel;
                       this.MapLayer.RemoveMapLayerReference(mapLayerReferenceVM.ResourceMapLayerReference);
                       this.MapObjectItems.Remove(p => p == viewModel || p.ParentObjectViewModel == viewModel);

                       // give the chance other clients (maps) know that map layer was updated 
                       this.broker.Broadcast(this, new MapLayerReferenceChanged());
                   }

                   // A label with a parent belongs to a device or perimeter and is left in place.
                   // Only free-standing labels are removed here.
                   if (viewModel is MapLabelDesignerItemViewModel)
                   {
                       if (((MapLabelDesignerItemViewModel)viewModel).ParentObjectViewModel == null)
                       {
                           this.MapLayer.RemoveLabel(((MapLabelDesignerItemViewModel)viewModel).Resource);
                           this.MapObjectItems.Remove(p => p == viewModel || p.ParentObjectViewModel == viewModel);
                       }
                   }

                   // notify changes if using approprieted mapLayerDesigner or mapLayerDesignerSetting
                   this.OnPropertyChanged(() => CanUpdateColorObject);
                   // The Can* properties are re-raised after any removal, because the toolbar's
                   // enabled tools depend on what remains selected.
                   this.OnPropertyChanged(() => CanUpdateLabelObject);
                   this.OnPropertyChanged(() => CanUpdateOpacityObject);
                   this.OnPropertyChanged(() => CanUpdateTicknessObject);
                   this.OnPropertyChanged(() => CanShowMapLayerView);
               })
               .OnCanExecute(o =>
                    this.SelectedMapObjectItems.Any(item =>
                        item is MapDeviceBaseDesignerItemViewModel ||
                        item is MapShapeDesignerItemViewModel ||
                        (item is MapLabelDesignerItemViewModel && ((MapLabelDesignerItemViewModel)item).ParentObjectViewModel == null)
                    )
                );

            #endregion

            // Deselects every item. It returns without action if the collection is null.
            // CanExecute limits it to setup mode outside text-insert and hot-zone modes.
            this.ClearSelectedItemsCommand = DelegateCommand.Create()
                .OnExecute(deviceVM =>
                {
                    // The collection is read once into a local, so the null check and the loop act
                    // on the same instance.
                    var mapObjectItems = this.MapObjectItems;

                    if (mapObjectItems == null)
                    {
                        return;
                    }

                    mapObjectItems.ForEach(item =>
                    {
                        item.IsSelected = false;
                    });

                })
                .OnCanExecute(o => { return this.SetupMode && !this.IsInsertTextChecked && !this.IsHotZoneChecked; });

            // Handled asynchronously on the UI dispatcher and ignored once disposed. Each branch
            // chooses which toolbar values to load from how many shapes, labels and IO items are
            // selected.
            this.broker.Subscribe<MapObjectSelectedRequested>(this, InvocationModel.Default, (s, m) =>

                this.dispatcher.SafeAccessAsync(() =>
                {
                    // Messages about items on other layers are ignored.
                    if (m.MapObject.ParentLayerViewModel == this)
                    {
                        // The shape count is computed once for the first branch. The later
                        // branches recount.
                        int shapesSelected = SelectedMapObjectItems.Count(x => x is MapShapeDesignerItemViewModel);
                        // Exactly one shape and no label: colour, opacity and thickness are loaded
                        // from that shape. With resourceToUpdate on, the handlers write the same
                        // values back to it.
                        if (shapesSelected == 1 && !SelectedMapObjectItems.Any(x => x is MapLabelDesignerItemViewModel))
                        {
                            var shape = (MapShapeDesignerItemViewModel)SelectedMapObjectItems.FirstOrDefault(x => x is MapShapeDesignerItemViewModel);
                            // ColorTable is searched by value. When no entry matches,
                            // FirstOrDefault yields a default pair whose null Key the colour
                            // handler skips.
                            this.SelectedColorItem = ColorTable.FirstOrDefault(x => x.Value == shape.BackGroundColor).Key;
                            this.Opacity = shape.Opacity;
                            this.Tickness = shape.Tickness;
                            this.SelectedTicknessItem = shape.Tickness;
                        }
                        else if (SelectedMapObjectItems.Count(x => x is MapShapeDesignerItemViewModel) == 1
                            && SelectedMapObjectItems.Count(x => x is MapLabelDesignerItemViewModel) == 1)
                        {
                            // The empty colour key is set with resourceToUpdate off, so the colour
                            // handler never looks it up. The flag is raised again before the shape
                            // and label values are loaded.
                            this.resourceToUpdate = false;
                            this.SelectedColorItem = string.Empty;
                            this.resourceToUpdate = true;
                            // One shape plus one label: the shape's opacity and thickness are
                            // loaded, then the label's text style.
                            var shape = (MapShapeDesignerItemViewModel)SelectedMapObjectItems.FirstOrDefault(x => x is MapShapeDesignerItemViewModel);
                            this.Opacity = shape.Opacity;
                            this.Tickness = shape.Tickness;
                            this.SelectedTicknessItem = shape.Tickness;

                            var label = (MapLabelDesignerItemViewModel)SelectedMapObjectItems.FirstOrDefault(x => x is MapLabelDesignerItemViewModel);
                            this.IsBoldTextChecked = label.Resource.Bold;
                            this.IsItalicTextChecked = label.Resource.Italic;
                            this.IsUnderlineTextChecked = label.Resource.Underlined;
                            this.IsOutlinedTextChecked = label.Resource.Outlined;
                            this.SelectedFontSizeItem = label.Resource.FontSize;
                            this.SelectedFontFamilyItem = new FontFamily(label.Resource.FontFamilyName);
                            this.OnPropertyChanged(() => this.IsBoldTextChecked);
                            this.OnPropertyChanged(() => this.IsItalicTextChecked);
                            this.OnPropertyChanged(() => this.IsUnderlineTextChecked);
                            this.OnPropertyChanged(() => this.IsOutlinedTextChecked);
                            this.OnPropertyChanged(() => this.SelectedFontSizeItem);
                            this.OnPropertyChanged(() => this.SelectedFontFamilyItem);
                        }
                        else if (!SelectedMapObjectItems.Any(x => x is MapShapeDesignerItemViewModel)
                            && SelectedMapObjectItems.Count(x => x is MapLabelDesignerItemViewModel) == 1)
                        {
                            // A lone label, with no shape selected: the colour is found by reverse
                            // lookup of its Foreground, along with its text style.
                            var label = (MapLabelDesignerItemViewModel)SelectedMapObjectItems.FirstOrDefault(x => x is MapLabelDesignerItemViewModel);
                            this.SelectedColorItem = ColorTable.FirstOrDefault(x => x.Value == label.Foreground).Key;                                
                            this.IsBoldTextChecked = label.Resource.Bold;
                            this.IsItalicTextChecked = label.Resource.Italic;
                            this.IsUnderlineTextChecked = label.Resource.Underlined;
                            this.IsOutlinedTextChecked = label.Resource.Outlined;
                            this.SelectedFontSizeItem = label.Resource.FontSize;
                            this.SelectedFontFamilyItem = new FontFamily(label.Resource.FontFamilyName);
                            this.OnPropertyChanged(() => this.IsBoldTextChecked);
                            this.OnPropertyChanged(() => this.IsItalicTextChecked);
                            this.OnPropertyChanged(() => this.IsUnderlineTextChecked);
                            this.OnPropertyChanged(() => this.IsOutlinedTextChecked);
                            this.OnPropertyChanged(() => this.SelectedFontSizeItem);
                            this.OnPropertyChanged(() => this.SelectedFontFamilyItem);                             
                        }
                        else if (SelectedMapObjectItems.Count(x => x is MapIODesignerItemViewModel) == 1
                            && SelectedMapObjectItems.Count(x => x is MapLabelDesignerItemViewModel) == 1)
                        {
                            // An IO item with its label: the label's colour and text style drive
                            // the toolbar.
                            var itemLabel = (MapLabelDesignerItemViewModel)SelectedMapObjectItems.FirstOrDefault(x => x is MapLabelDesignerItemViewModel);
                            this.SelectedColorItem = ColorTable.FirstOrDefault(x => x.Value == itemLabel.Foreground).Key;
                            this.IsBoldTextChecked = itemLabel.Resource.Bold;
                            this.IsItalicTextChecked = itemLabel.Resource.Italic;
                            this.IsUnderlineTextChecked = itemLabel.Resource.Underlined;
                            this.IsOutlinedTextChecked = itemLabel.Resource.Outlined;
                            this.SelectedFontSizeItem = itemLabel.Resource.FontSize;
                            this.SelectedFontFamilyItem = new FontFamily(itemLabel.Resource.FontFamilyName);
                            this.OnPropertyChanged(() => this.IsBoldTextChecked);
                            this.OnPropertyChanged(() => this.IsItalicTextChecked);
                            this.OnPropertyChanged(() => this.IsUnderlineTextChecked);
                            this.OnPropertyChanged(() => this.IsOutlinedTextChecked);
                            this.OnPropertyChanged(() => this.SelectedFontSizeItem);
                            this.OnPropertyChanged(() => this.SelectedFontFamilyItem);
                        }
                        else
                        {
                            // Any other mix, including an empty selection, resets the toolbar with
                            // resourceToUpdate off, so the defaults are not written to the
                            // selected items.
                            this.resourceToUpdate = false;
                            this.InitializeColorProperties();
                            this.InitializeLabelProperties();
                            this.resourceToUpdate = true;
                        }
                       
                        // Notifications are raised for every branch, so the toolbar and tool
                        // availability refresh even when values did not change.
                        this.OnPropertyChanged(() => this.SelectedColorItem);
                        this.OnPropertyChanged(() => this.Opacity);
                        this.OnPropertyChanged(() => this.Tickness);
                        this.OnPropertyChanged(() => this.CanRemoveSelectedObjects);
                        this.OnPropertyChanged(() => this.CanUpdateLabelObject);
                        this.OnPropertyChanged(() => this.CanUpdateColorObject);
                        this.OnPropertyChanged(() => this.CanUpdateOpacityObject);
                        this.OnPropertyChanged(() => this.CanUpdateTicknessObject);
                        this.OnPropertyChanged(() => this.CanShowMapLayerView);
                    }
                },
                () => !this.disposed)
                );

            // Refits the canvas after this layer's image changes. The last-known ratio chooses
            // which canvas side to keep.
            this.broker.Subscribe<MapLayerModified>(this, InvocationModel.Default, (s, m) =>
                this.dispatcher.SafeAccessAsync(
                    () =>
                    {
                        // Only messages for this layer's Uid are handled.
                        if (this.MapLayer != null && this.MapLayer.Uid == m.MapLayer.Uid)
                        {
                            // Both operands are cast to double, so the division keeps fractions. A
                            // zero height gives Infinity or NaN instead of an exception.
                            var origImageRatio = (double)this.ResourceMapLayer.ImageWidth / (double)this.ResourceMapLayer.ImageHeight;

                            // The layer is re-initialized from its resource, and the ratio taken
                            // above is kept for the comparison below.
                            base.Initialize(this.ResourceMapLayer);

                            // If the previous ratio is at least the current one, the width stays
                            // and the height follows. For example, width 1280 and image 1024×768
                            // give height 1280×768/1024 = 960. Otherwise the height stays and the
                            // width follows.
                            if (this.imageRatio >= origImageRatio)
                            {
                                this.CanvasHeight = this.CanvasWidth * this.ResourceMapLayer.ImageHeight / this.ResourceMapLayer.ImageWidth;
                            }
                            else
                            {
                                this.CanvasWidth = this.CanvasHeight * this.ResourceMapLayer.ImageWidth / this.ResourceMapLayer.ImageHeight;
                            }

                            // Width and Height are set explicitly, because only one canvas
                            // dimension changed above and only its handler ran.
                            this.Width = this.CanvasWidth;
                            this.Height = this.CanvasHeight;
                            // The scale is recomputed absolutely here as image size over canvas
                            // size, instead of the incremental update in the ImageWidth handler.
                            this.CanvasScaleX = this.ImageWidth / this.CanvasWidth;
                            this.CanvasScaleY = this.ImageHeight / this.CanvasHeight;
                            // After the size change, the references' positions are reset through
                            // ResetMapLayerReferencesPositions.
                            this.ResetMapLayerReferencesPositions();

                            // In setup mode, every item becomes selectable again and point markers
                            // are made visible.
                            if (this.SetupMode)
                            {
                                this.MapObjectItems.ForEach(item =>
                                {
                                    item.IsSelectable = true;
                                    if (item is MapPointDesignerItemViewModel)
                                    {
                                        ((MapPointDesignerItemViewModel)item).IsVisible = true;
                                    }
                                });
                            }

                            // The ratio is stored for comparison on the next modification.
                            this.imageRatio = origImageRatio;
                        }
                    }, ()=>!this.disposed));
           
        }

        #endregion
    }
}
