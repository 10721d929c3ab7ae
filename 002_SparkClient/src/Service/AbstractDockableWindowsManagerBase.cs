/*
 * Coordinates the docked, floating, full-screen and popup views of a WPF client on top of an
 * AvalonDock DockingManager. Docked documents and tools live in the observable Docs and Tools
 * collections, while full-screen and popup quad view models are kept in private lists. Broker
 * subscriptions set up in the constructor close or prune entries in those lists when view models
 * close. Setup must run first, because docking, floating, layout save and load, and
 * floating-window lookups all go through the stored DockingManager and layout file name. Most
 * public operations run on the UI thread through the dispatcher before they touch views or
 * collections, and CleanUp, called from Dispose, closes the windows and empties all four
 * collections.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using log4net;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Spark.Client.Messaging;
using Spark.Client.Presentation;
using Spark.Client.Presentation.Alarms;
using Spark.Client.Presentation.Docking;
using Spark.Client.Sdk;
using Spark.Client.Utils.CommandLineHelpers;
using Spark.DAL;
using Spark.Localization;
using Spark.Membership;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.UserControls.Presentation.VideoMaps;
using Spark.UserControls.Presentation.VideoMaps.Models;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Messaging.UI;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Topics.Radical.ComponentModel.Messaging;
using Xceed.Wpf.AvalonDock.Layout;

namespace Spark.Client.Service
{
    /// <summary>
    /// Docs collection is already taken care of from now, we just need to add to this collection the new created contents
    /// </summary>    
    public abstract class AbstractDockableWindowsManagerBase : AbstractViewModel, IDockableWindowsManagerBase
    {
        
        /// <summary>
        /// Set once Dispose has run. The broker handlers and several dispatcher calls check it, so
        /// messages that arrive after teardown do nothing.
        /// </summary>
        bool disposed = false;
        /// <summary>
        /// True only while CleanUp's dispatched work runs. The ViewModelClosed and
        /// FullScreenViewModelClosed handlers check it and leave the tracking lists alone while it
        /// is set.
        /// </summary>
        bool isCleanUpInAction = false;

        /// <summary>
        /// Assigned in Setup. Every docking, floating, layout and floating-window lookup
        /// dereferences it, so those calls need Setup to have run first.
        /// </summary>
        protected Xceed.Wpf.AvalonDock.DockingManager dockingManager;
        /// <summary>
        /// Default layout file path, which Setup replaces. SaveLayout writes to it and
        /// LoadLayoutCore reads from it.
        /// </summary>
        protected string layoutFileName = "Layout.layout";

        protected readonly IViewResolver viewResolver;
        protected readonly IConventionsHandler conventions;
        protected readonly IMembership membership;
        protected readonly IViewModelResolver viewModelResolver;
        protected readonly IInitializeParametersResolver initializeParametersResolver;

        /// <summary>
        /// Full-screen view models registered by SwitchToFullScreen. Entries are removed by the
        /// ViewModelClosed handler and emptied by CleanUp.
        /// </summary>
        private List<FullScreenViewModel> fullScreenViewModels;
        /// <summary>
        /// Popup quad view models registered by ShowPopupQuad. They are closed through
        /// QuadPopupToClose, pruned by ViewModelClosed and cleared by CleanUp.
        /// </summary>
        private List<PopupQuadViewModel> Popups;
        //keep position of floating window every time we refresh layout   
        private Xceed.Wpf.AvalonDock.Controls.LayoutFloatingWindowControl floatingWin;
        /// <summary>
        /// Cascade origin for floating windows whose saved width is zero. Float places such a
        /// window at this point and then shifts the point by 30 in each direction.
        /// </summary>
        protected Point floatingWinPosition = new Point(400, 100);

        private static ILog log = LogManager.GetLogger(typeof(AbstractDockableWindowsManagerBase));

        protected AbstractDockableWindowsManagerBase(IMessageBroker broker,
                                                      IViewResolver viewResolver,
                                                      IConventionsHandler conventions,
                                                      ISmartDispatcher dispatcher,
                                                      IMembershipFactory membershipFactory,
                                                      IViewModelResolver viewModelResolver,
                                                      ISystemTouchSupported systemTouchSupported,
                                                      IInitializeParametersResolver initializeParametersResolver,
                                                      ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.initializeParametersResolver = initializeParametersResolver;
            this.viewResolver = viewResolver;
            this.conventions = conventions;
            // Membership is built once from the factory here and kept for the manager's lifetime.
            membership = membershipFactory.Create();
            this.viewModelResolver = viewModelResolver;

            fullScreenViewModels = new List<FullScreenViewModel>();
            Popups = new List<PopupQuadViewModel>();

            disposed = false;

            // Docs and Tools start as empty observable collections, and their setters are private
            // and not called in this class. The rest of the code only adds to, removes from or
            // clears these same instances.
            SetInitialPropertyValue(() => Docs, new ObservableCollection<AbstractDockableViewModel>());
            SetInitialPropertyValue(() => Tools, new ObservableCollection<AbstractDockableToolViewModel>());
            SetInitialPropertyValue(() => IamBusy, false);

            // Changing SetupMode pushes the new value into every current document, tool and
            // full-screen view model. Popups are not included, and items added later are not
            // updated by this handler.
            GetPropertyMetadata(() => SetupMode).OnChanged(pv =>
            {
                Docs.ForEach(x =>
                {
                    x.SetupMode = this.SetupMode;
                });

                Tools.ForEach(x =>
                {
                    x.SetupMode = this.SetupMode;
                });

                fullScreenViewModels.ForEach(x =>
                {
                    x.SetupMode = this.SetupMode;
                });
            });
            
            // QuadPopupToClose finds every popup tied to the message's map device item, closes its
            // window if one is found, and disposes the view model. The work is queued on the
            // dispatcher and gated on the manager not being disposed.
            this.broker.Subscribe<QuadPopupToClose>(this, (s, m) =>
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    // All is used as a loop here. The predicate always returns true, so every
                    // popup is visited instead of stopping at the first match. This handler does
                    // not remove the disposed popups from Popups.
                    Popups.All(x =>
                    {
                        if (x.MapDeviceDesignerItemViewModel == m.MapDeviceDesignerItemViewModel)
                        {

                            var popupView = conventions.GetViewOfViewModel(x) as Window;

                            if (popupView != null)
                            {
                                popupView.Close();
                            }

                            x.Dispose();
                        }

                        return true;
                    });

                }, () => !disposed);
            });

            // ViewModelClosed drops a closed full-screen or popup view model from its tracking
            // list, unless the manager is disposed or CleanUp is running.
            this.broker.Subscribe<ViewModelClosed>(this, (s, m) =>
            {
                this.dispatcher.SafeAccessAsync(() =>
                {
                    var viewModel = m.ViewModel;

                    if (!disposed && viewModel is FullScreenViewModel && !isCleanUpInAction)
                    {
                        fullScreenViewModels.Remove(viewModel as FullScreenViewModel);
                    }
                    else
                        if (!disposed && viewModel is PopupQuadViewModel && !isCleanUpInAction)
                        {
                            Popups.Remove(viewModel as PopupQuadViewModel);
                        }

                }, () => !disposed);
            });

            // FullScreenViewModelClosed compares the message's ContentID with each full-screen
            // model's QuadContainerId in string form. Each match has its inner framework view
            // model disposed, its window closed, and is then disposed itself.
            this.broker.Subscribe<FullScreenViewModelClosed>(this, (s, m) =>
            {
                if (!disposed && !isCleanUpInAction)
                {
                    this.dispatcher.SafeAccessAsync(() =>
                    {
                        // This loop only disposes and closes. It never removes entries from
                        // fullScreenViewModels.
                        fullScreenViewModels.ForEach(fullscreen =>
                        {
                            if (fullscreen.QuadContainerId.ToString() == m.ContentID)
                            {
                                Window fullScreenView = conventions.GetViewOfViewModel(fullscreen) as Window;
                                fullscreen.FrameworkElementViewModel?.Dispose();

                                if (fullScreenView != null)
                                {
                                    fullScreenView.Close();
                                }

                                fullscreen.Dispose();
                            }
                        });

                    }, () => !disposed);
                }
            });
        }

        #region partial user interface

        #region UI BINDINGS :

        /// <summary>
        /// Setting ActiveDocument runs ActivateDocument_OnChanged, which marks the new document
        /// active and clears the flag on the other documents.
        /// </summary>
        public object ActiveDocument
        {
            get { return GetPropertyValue(() => ActiveDocument); }
            set
            {
                SetPropertyValue(
                    () => ActiveDocument,
                    value,
                    pvc => ActivateDocument_OnChanged(pvc));
            }
        }

        /// <summary>
        /// Only this class and its subclasses can set the busy flag.
        /// </summary>
        public bool IamBusy
        {
            get { return GetPropertyValue(() => IamBusy); }
            protected set
            {
                SetPropertyValue(() => IamBusy, value);
            }
        }


        /// <summary>
        /// Proxies the DockingManager's theme. Reads return null and writes are dropped until Setup
        /// has stored a manager.
        /// </summary>
        public Xceed.Wpf.AvalonDock.Themes.Theme Theme
        {
            get
            {
                if (dockingManager == null) return null;

                return dockingManager.Theme;
            }

            set
            {
                if (dockingManager != null)
                    dockingManager.Theme = value;
            }
        }

        /// <summary>
        /// Bound collection of open documents. createDockableContent routes Document-category view
        /// models here and Tool-category ones into Tools.
        /// </summary>
        public ObservableCollection<AbstractDockableViewModel> Docs
        {
            get { return GetPropertyValue(() => Docs); }
            private set { SetPropertyValue(() => Docs, value); }
        }

        public ObservableCollection<AbstractDockableToolViewModel> Tools
        {
            get { return GetPropertyValue(() => Tools); }
            private set { SetPropertyValue(() => Tools, value); }
        }

        public bool SetupMode
        {
            get { return GetPropertyValue(() => SetupMode); }
            set { SetPropertyValue(() => SetupMode, value); }
        }

        #endregion

        /// <summary>
        /// Manually add the document that will be visible only to Setup user, please refer to the concrete implementation for actual implementatin usage.
        /// </summary>
        public virtual void ShowSetupView()
        { }

        /// <summary>
        /// Setups the Avalon framework with the specified layout
        /// </summary>
        /// <param name="dockingManager">The docking manager.</param>
        /// <param name="layoutFileName">Filename of the layout.</param>
        public virtual void Setup(Xceed.Wpf.AvalonDock.DockingManager dockingManager, string layoutFileName)
        {
            // Both values are stored before the theme is chosen, because the Theme setter writes
            // through dockingManager.
            this.dockingManager = dockingManager;
            this.layoutFileName = layoutFileName;

            //MOUSETOUCH - set the mousetouch specific theme
            switch (BootConfiguration.BootMode)
            {
                // Only the Full, ExportPlayer and Dashboard boot modes get the custom AvalonDock
                // theme. Every other mode keeps the manager's current theme.
                case ApplicationBootMode.Full:
                case ApplicationBootMode.ExportPlayer:
                case ApplicationBootMode.Dashboard:
                    Theme = new AvalonDock.Themes.Spark.SparkTheme();
                    break;

                case ApplicationBootMode.SingleCamera:
                case ApplicationBootMode.StepsControl:
                case ApplicationBootMode.QueueManagement:
                case ApplicationBootMode.None:
                default:
                    // Returning here has the same effect as break, since nothing follows the
                    // switch.
                    return; //gracefully exit, nothing do be done
            }
        }

        /// <summary>
        /// Activates document with the given content id
        /// </summary>
        /// <param name="contentId">The content id.</param>
        public void DockAsDocument(string contentId)
        {
            // Looks up the first layout content of any kind whose ContentId matches, and docks it
            // into the document pane. A missing id or any exception is only logged.
            dispatcher.SafeAccess(contentId, c =>
            {
                try
                {
                    var localDoc =
                        (from d in dockingManager.Layout.Descendents().OfType<Xceed.Wpf.AvalonDock.Layout.LayoutContent>()
                         where d.ContentId == contentId
                         select d).FirstOrDefault();
                    if (localDoc != null)
                    {
                        localDoc.DockAsDocument();
                    }
                    else
                    {
                        log.Error("Failed to dock content with ContentId = " + contentId + ". No elements with the specified ContentId was found.");
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Failed to dock content with ContentId = " + contentId + ". Details: " + ex.Message);                    
                }
            });
        }

        /// <summary>
        /// Activates document with the given content id
        /// </summary>
        /// <param name="contentId">The content id.</param>
        public void Dock(string contentId)
        {
            dispatcher.SafeAccess(contentId, c =>
            {
                try
                {
                    // Dock searches only anchorables, so a document with this ContentId is not
                    // found here. It then docks the anchorable back into its pane, and any failure
                    // is logged.
                    var localDoc =
                        (from d in dockingManager.Layout.Descendents().OfType<Xceed.Wpf.AvalonDock.Layout.LayoutAnchorable>()
                         where d.ContentId.Equals(contentId)
                         select d).FirstOrDefault();
                    if (localDoc != null)
                    {
                        localDoc.Dock();
                    }
                    else
                    {
                        log.Error(string.Format(Spark.Localization.Strings.FailedToDockContenteNoElementsFound, contentId));
                    }
                }
                catch (Exception ex)
                {
                    log.Error(string.Format(Spark.Localization.Strings.FailedToDockContentDetails, contentId, ex.Message));
                }
            });
        }

        /// <summary>
        /// Activates document with the given content id 
        /// </summary>
        /// <param name="contentId">The content id.</param>
        /// <param name="priority">The dispatcher priority.</param>
        public void Float(string contentId, DispatcherPriority priority = DispatcherPriority.Normal)
        {
            // Floats the matching content and closes popups owned by the main window. It then
            // sizes and positions the floating window from the saved layout, the cascade point or
            // the screen centre, and writes the final geometry back onto the layout content.
            dispatcher.SafeAccess(contentId, c =>
            {
                try
                {
                    var localDoc =
                        (from d in dockingManager.Layout.Descendents().OfType<Xceed.Wpf.AvalonDock.Layout.LayoutContent>()
                         where d.ContentId == contentId
                         select d).FirstOrDefault();
                    if (localDoc != null)
                    {
                        localDoc.Float();

                        //close popup full screens
                        foreach (PopupQuadViewModel popupVM in Popups)
                        {
                            // Only popups whose owner is the main window are closed. Popups owned
                            // by other floating or full-screen windows stay open.
                            Window popupView = popupVM.View as Window;
                            if (popupView.Owner == Application.Current.MainWindow)
                            {
                                popupView.Close();
                            }
                        }


                        //display floating win so that will move it if we can raiseafter set float position feature

                        floatingWin = dockingManager.GetFloatingWindowOfContent(contentId);

                        // floatingWin keeps the most recent floating window, so Dispose can detach
                        // the Loaded handler that may be attached below.
                        if (floatingWin != null)
                        {
                            //get physical screen size                        
                            Rect screenBounds = new Rect(0, 0, double.MaxValue, double.MaxValue);
                            // screenBounds starts at an unbounded size and shrinks to the screen
                            // with the smallest area. For example, with 1920x1080 and 1280x1024
                            // monitors, 1,310,720 is less than 2,073,600, so the bounds become
                            // 1280x1024.
                            foreach (System.Windows.Forms.Screen screen in System.Windows.Forms.Screen.AllScreens)
                            {
                                if (screen.Bounds.Width * screen.Bounds.Height < screenBounds.Width * screenBounds.Height)
                                {
                                    screenBounds.Width = screen.Bounds.Width;
                                    screenBounds.Height = screen.Bounds.Height;
                                }
                            }

                            AbstractDockableViewModel dockingViewModel = localDoc.Content as AbstractDockableViewModel;
                            if (dockingViewModel != null)
                            {
                                // The content's minimum size plus scroll bar and frame allowances
                                // can lower the bound further. For example, MinWidth 800,
                                // ScrollWidth 17 and a vertical border width of 4 give 800 + 17 +
                                // 12 = 829, which is below 1280, so 829 is used. The int cast
                                // drops any fraction.
                                screenBounds.Width = (int)Math.Min(screenBounds.Width, dockingViewModel.MinWidth + SystemParameters.ScrollWidth + SystemParameters.ResizeFrameVerticalBorderWidth * 3);
                                screenBounds.Height = (int)Math.Min(screenBounds.Height, dockingViewModel.MinHeight + SystemParameters.ScrollHeight + SystemParameters.WindowCaptionHeight + SystemParameters.ResizeFrameHorizontalBorderHeight);
                            }

                            // These minimums also become the default width and height of the
                            // position rectangle below.
                            floatingWin.MinWidth = screenBounds.Width;
                            floatingWin.MinHeight = screenBounds.Height;

                            //Get Parent position, which should be the Main Window...                            
                            if (Application.Current.MainWindow == null)
                                return;

                            // The start position is the main window's top-left corner at the
                            // minimum size. Without a main window Float stops just before this,
                            // with the minimum size applied but no position or geometry written
                            // back. Width and height stay at the minimum when the saved width is
                            // zero or there is no saved entry.
                            var position = new Rect(Application.Current.MainWindow.Left, Application.Current.MainWindow.Top, floatingWin.MinWidth, floatingWin.MinHeight);

                            //animation to maximize window at first container appearance
                            bool isMaximized = false;

                            //Get Client persistent window position                        
                            LayoutFloatingWindowPosition containerPosition = AvalonDockExtensions.Layout.GetFloatingWindowPosition(layoutFileName, contentId);
                            // When no saved entry exists for the content id, the window is centred
                            // on screen instead.
                            if (containerPosition != null)
                            {
                                // A saved width of zero places the window at the cascade point,
                                // and the point then moves on. Y goes 100, 130, 160, 190, 220 and
                                // returns to 100 when it reaches 250. X goes 400, 430 up to 970
                                // and returns to 400 when it reaches 1000. So Y repeats every 5
                                // windows and X every 20.
                                if (containerPosition.FloatingWidth == 0)
                                {
                                    position.X = floatingWinPosition.X;
                                    position.Y = floatingWinPosition.Y;
                                    floatingWinPosition.X += 30;
                                    floatingWinPosition.Y += 30;
                                    if (floatingWinPosition.Y % 250 == 0)
                                        floatingWinPosition.Y = 100;
                                    if (floatingWinPosition.X % 1000 == 0)
                                        floatingWinPosition.X = 400;
                                }
                                else
                                {
                                    // When the saved state is maximized, the stored size is
                                    // replaced by the minimum size, and FloatingWin_OnLoaded
                                    // maximizes the window once it has loaded.
                                    isMaximized = containerPosition.IsMaximized;
                                    if (containerPosition.IsMaximized)
                                    {
                                        containerPosition.FloatingWidth = floatingWin.MinWidth;
                                        containerPosition.FloatingHeight = floatingWin.MinHeight;
                                        floatingWin.Loaded += FloatingWin_OnLoaded;
                                    }
                                    //validate window position else we can have window with tiny size...                                                            
                                    validateWindowPosition(ref containerPosition, floatingWin.MinWidth, floatingWin.MinHeight);
                                    // The saved geometry is applied only after
                                    // validateWindowPosition may have reset it to the top-left
                                    // corner at the minimum size.
                                    position.X = containerPosition.FloatingLeft;
                                    position.Y = containerPosition.FloatingTop;
                                    position.Width = containerPosition.FloatingWidth;
                                    position.Height = containerPosition.FloatingHeight;
                                }

                                //adjust for DPI
                                var scaling = System.Windows.Forms.Screen.PrimaryScreen.Bounds.Width / SystemParameters.PrimaryScreenWidth;
                                // scaling is the ratio of the primary screen's physical pixels to
                                // WPF device-independent pixels. At 250% a 3840-pixel-wide screen
                                // reports 1536, which gives 2.5, so a saved left of 1000 becomes
                                // 400. Only Top and Left are divided by it, and the zero guard
                                // keeps the division defined.
                                if (scaling == 0)
                                    scaling = 1;
                                log.Info(String.Format("position.Top:{0}, position.Left:{1}, position.Width:{2}, position.Height:{3}, scaling:{4}",
                                                        position.Top, position.Left, position.Width, position.Height, scaling));

                                //adjust for UHD with DPI scaling of 250%, lead to floating window being disaplyed in the correct position
                                floatingWin.Top = position.Top / scaling;
                                floatingWin.Left = position.Left / scaling;
                            }
                            else
                            {
                                log.Error(String.Format(Spark.Localization.Strings.FailedToGetWindowPositionFromLayoutFile, contentId));
                                log.Info(String.Format("position.Top:{0}, position.Left:{1}, position.Width:{2}, position.Height:{3}",
                                                        position.Top, position.Left, position.Width, position.Height));

                                // With no saved entry, WPF centres the window on screen and its
                                // size stays at the minimum.
                                floatingWin.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                            }

                            floatingWin.Width = position.Width;
                            floatingWin.Height = position.Height;

                            // The final geometry is written back onto the layout content so the
                            // serializer stores it on the next SaveLayout. IsMaximized comes from
                            // the saved entry and is false otherwise.
                            localDoc.FloatingTop = floatingWin.Top;
                            localDoc.FloatingLeft = floatingWin.Left;
                            localDoc.FloatingWidth = floatingWin.Width;
                            localDoc.FloatingHeight = floatingWin.Height;
                            localDoc.IsMaximized = isMaximized;
                        }
                        else
                        {
                            // Reached when the docking manager returns no floating window for the
                            // content id.
                            log.Error(String.Format(Spark.Localization.Strings.FailedToGetWindowPositionFromLayoutFile, contentId));
                        }
                    }
                    else
                    {
                        log.Error(string.Format(Spark.Localization.Strings.FailedToDockContenteNoElementsFound, contentId));
                    }
                }
                catch (Exception ex)
                {
                    log.Error(string.Format(Spark.Localization.Strings.FailedToDockContentDetails, contentId, ex.Message), ex);
                }
            });
        }

        /// <summary>
        /// Attached by Float for content saved as maximized. It detaches itself first, so the
        /// window is maximized only on its first Loaded event.
        /// </summary>
        private void FloatingWin_OnLoaded(object sender, RoutedEventArgs e)
        {
            var loadedWin = sender as Window;
            if (loadedWin == null)
                return;
            loadedWin.Loaded -= FloatingWin_OnLoaded;
            loadedWin.WindowState = WindowState.Maximized;
        }

        /// <summary>
        /// Inserts a new given tile.
        /// </summary>
        /// <param name="abstractViewModel">The abstract view model.</param>
        public void InsertTile(AbstractViewModel abstractViewModel)
        {
            // The tile's QuadContainerId, as a string, picks the target: first a docked
            // QuadViewModel or AlarmsQuadViewModel, otherwise a popup whose inner quad has that
            // ContentId. If nothing matches, no tile is inserted, and more than one match makes
            // SingleOrDefault throw. The call is gated on a non-null view model and a manager that
            // is not disposed.
            dispatcher.SafeAccess(() =>
            {
                //Look in quads
                AbstractDockableViewModel quad = Docs.SingleOrDefault(vm => vm.ContentId == abstractViewModel.QuadContainerId.ToString());

                if (quad != null && quad is QuadViewModel)
                {
                    (quad as QuadViewModel).InsertTile(abstractViewModel);
                }
                else
                    if (quad != null && quad is AlarmsQuadViewModel)
                {
                    (quad as AlarmsQuadViewModel).InsertTile(abstractViewModel);
                }
                else
                {
                    // Look in popups
                    PopupQuadViewModel popupQuad = Popups.OfType<PopupQuadViewModel>().SingleOrDefault(vm => vm.QuadViewModel.ContentId == abstractViewModel.QuadContainerId.ToString());
                    if (popupQuad != null)
                    {
                        popupQuad.QuadViewModel.InsertTile(abstractViewModel);
                    }
                }
            }, () => !disposed && abstractViewModel != null);
        }

        /// <summary>
        /// Switches the given tile to full screen.
        /// </summary>
        /// <param name="QuadContainerId">The id of the quad containing the tile.</param>
        /// <param name="tileIndex">The index of the tile.</param>
        /// <param name="fullscreenViewModel">The full screen view model.</param>
        public void SwitchToFullScreen(Guid QuadContainerId, int tileIndex, FullScreenViewModel fullscreenViewModel)
        {
            // Empties the source tile, using the same lookup order as InsertTile, then registers
            // the full-screen model once. A second call with the same instance only empties the
            // tile again.
            dispatcher.SafeAccess(QuadContainerId, a =>
            {
                //Look in quads and popups, to empty the tile
                AbstractDockableViewModel quad = Docs.SingleOrDefault(vm => vm.ContentId == QuadContainerId.ToString());

                if (quad != null && quad is QuadViewModel)
                {
                    (quad as QuadViewModel).EmptyTile(tileIndex, true);
                }
                else
                    if (quad != null && quad is AlarmsQuadViewModel)
                {
                    (quad as AlarmsQuadViewModel).EmptyTile(tileIndex, true);
                }
                else
                {
                    PopupQuadViewModel popupQuad = Popups.OfType<PopupQuadViewModel>().SingleOrDefault(vm => vm.QuadViewModel.ContentId == QuadContainerId.ToString());
                    if (popupQuad != null)
                    {
                        popupQuad.QuadViewModel.EmptyTile(tileIndex, true);
                    }
                }

                if (!fullScreenViewModels.Contains(fullscreenViewModel))
                {
                    fullScreenViewModels.Add(fullscreenViewModel);

                    // The parent is searched only in Docs, so a tile that came from a popup quad
                    // closes no popups here.
                    AbstractDockableViewModel parentViewModel = this.Docs.FirstOrDefault(x => x.ContentId == QuadContainerId.ToString());

                    if (parentViewModel != null)
                    {
                        //close?? //updated, I need fullscreenpopup to float and not dock in main window when opening fullscreen
                        foreach (PopupQuadViewModel popupVM in Popups)
                        {
                            // When the parent quad is docked, popups owned by the main window are
                            // closed. When it floats, only popups owned by the parent's floating
                            // window are closed, and only if the parent is a QuadViewModel.
                            if (parentViewModel.IsFloating==false )
                            {
                                Window popupView = popupVM.View as Window;
                                if (popupView.Owner == Application.Current.MainWindow)
                                {
                                    popupView.Close();
                                }                                
                            }
                            else
                            {
                                QuadViewModel parentVM = parentViewModel as QuadViewModel;
                                if(parentVM!=null)
                                {
                                    var father = this.dockingManager.GetFloatingWindowOfContent(parentVM.ContentId);
                                    Window popupView = popupVM.View as Window;
                                    if (popupView!=null && popupView.Owner == father)
                                    {
                                        popupView.Close();
                                    }                                                                         
                                }
                            }
                        }                        
                    }
                }
            });
        }

        /// <summary>
        /// Sets the view unclickable / clickable for all not currently docked / selected objects. This relates to message "Open" from IPMessenger.
        /// </summary>
        /// <param name="senderVM">The sender view model.</param>
        /// <param name="enable">Enable or disable locking of views.</param>
        public void SetViewLockedForOpenMessage(AbstractViewModel senderVM, bool enable)
        {
            // A content view model (not a tool and not the main view model) locks or unlocks every
            // document and full-screen model outside its own quad. Any other sender affects only
            // floating documents and the full-screen models that belong to an open doc. enable
            // true clears IsLockedFromOpenMessage, and false sets it.
            if (senderVM != null && !(senderVM is AbstractDockableToolViewModel) && !(senderVM is MainViewModel))
            {
                Docs.ForEach(quadViewModel =>
                {
                    if (quadViewModel != null && quadViewModel.QuadContainerId != senderVM.QuadContainerId)
                    {
                        quadViewModel.IsLockedFromOpenMessage = !enable;
                    }
                });
                this.fullScreenViewModels.ForEach(viewModel =>
                {
                    // A full-screen model is changed only if some doc has its QuadContainerId as
                    // ContentId and that id differs from the sender's quad.
                    if (this.Docs.Any<AbstractDockableViewModel>((doc => doc.ContentId == viewModel.QuadContainerId.ToString() && doc.ContentId != senderVM.QuadContainerId.ToString())))
                        viewModel.IsLockedFromOpenMessage = !enable;
                });
            }
            else
            {
                this.Docs.ForEach(quadViewModel =>
                {
                    if (quadViewModel != null && quadViewModel.IsFloating)
                    {
                        quadViewModel.IsLockedFromOpenMessage = !enable;
                    }
                });
                this.fullScreenViewModels.ForEach(viewModel =>
                {
                    if (this.Docs.Any<AbstractDockableViewModel>((doc => doc.ContentId == viewModel.QuadContainerId.ToString())))
                        viewModel.IsLockedFromOpenMessage = !enable;
                });
            }
        }

        /// <summary>
        /// Gets the full screen view model from the matching doc or null
        /// </summary>
        /// <param name="contentID">The content id.</param>
        /// <returns></returns>
        public FullScreenViewModel GetFullScreenViewModelFromDoc(string contentID)
        {
            // Matches on the string form of QuadContainerId and returns the first match, or null
            // when there is none.
            return fullScreenViewModels.FirstOrDefault(x => x.QuadContainerId.ToString() == contentID);
        }

        /// <summary>
        /// Shows Popup Quad View
        /// </summary>
        /// <param name="message">Message</param>        
        public void ShowPopupQuad(ActivatePopupQuadViewRequested message)
        {
            // Either opens a new popup for the message's map device item or, if one already
            // exists, re-creates it in the new mode. If the mode is unchanged, it asks the
            // existing popup to blink instead.
            dispatcher.SafeAccess(QuadContainerId, a =>
            {
                if (message == null)
                {
                    log.Warn("message is null. Aborting showing popup quad.");
                    return;
                }

                // Popups are looked up by reference on the map device item, and the first match
                // wins.
                PopupQuadViewModel quadViewModel = Popups.FirstOrDefault(x => x.MapDeviceDesignerItemViewModel == message.MapDeviceDesignerItemViewModel);

                if (quadViewModel == null)
                {
                    // Only items whose parent layer is a MapLayerViewModel can open a new popup.
                    // For any other item nothing is shown.
                    var mapvm = message.MapDeviceDesignerItemViewModel.ParentLayerViewModel as MapLayerViewModel;

                    if (mapvm == null)
                    {
                        return;
                    }

                    // The popup is added to Popups only when its quad has tiles. Its
                    // QuadContainerId becomes the first tile's ContentUid, which InsertTile and
                    // SwitchToFullScreen later match against.
                    var _popupQuadView = viewResolver.GetView<PopupQuadView, PopupQuadViewModel>(vm =>
                    {
                        vm.Initialize(mapvm.ResourceMapLayer, message.Quad, message.AlarmDateTime, message.PopupMode);

                        if (message.Quad.Tiles.Any())
                        {
                            vm.QuadViewModel.QuadContainerId = message.Quad.Tiles.FirstOrDefault().ContentUid;
                            vm.MapDeviceDesignerItemViewModel = message.MapDeviceDesignerItemViewModel;
                            Popups.Add(vm);
                        }
                    });


                    // The owner stays null when the message carries an empty QuadContainerID.
                    // Otherwise a full-screen model for that id takes precedence, using its view's
                    // window, then the sender element's window, then the main window. Without one,
                    // a floating doc's window or else the main window is used.
                    Window owner = null;

                    if (message.QuadContainerID != Guid.Empty)
                    {
                        //Search in Full screen viewmodels
                        FullScreenViewModel fullscreen = fullScreenViewModels.FirstOrDefault(x => x.QuadContainerId == message.QuadContainerID);

                        if (fullscreen != null)
                        {
                            var view = fullscreen.FrameworkElementView;

                            if (view != null)
                            {
                                owner = Window.GetWindow(view);
                            }
                            else
                                if (message.Args.SenderElement != null)
                            {
                                owner = Window.GetWindow(message.Args.SenderElement);

                            }
                            else
                            {
                                owner = Window.GetWindow(Application.Current.MainWindow);
                            }
                        }
                        else
                        {
                            //check in docs...
                            AbstractDockableViewModel dockingViewModel = Docs.FirstOrDefault(x => x.ContentId == message.QuadContainerID.ToString());
                            if (dockingViewModel != null && dockingViewModel.IsFloating)
                            {
                                owner = dockingManager.GetFloatingWindowOfContent(dockingViewModel.ContentId);
                            }
                            else
                            {
                                owner = Window.GetWindow(Application.Current.MainWindow);
                            }
                        }
                    }

                    _popupQuadView.Owner = owner;

                    // The popup is pushed back inside the virtual screen. With VirtualScreenWidth
                    // 1920, a width of 600 and X 1500, 1500 + 600 = 2100 exceeds 1920, so X
                    // becomes 1320; the vertical check works the same way. The corrected point is
                    // stored back into the message.
                    if (message.Position.X + _popupQuadView.Width > System.Windows.SystemParameters.VirtualScreenWidth)
                    {
                        message.Position = new Point(System.Windows.SystemParameters.VirtualScreenWidth - _popupQuadView.Width, message.Position.Y);
                    }

                    if (message.Position.Y + _popupQuadView.Height > System.Windows.SystemParameters.VirtualScreenHeight)
                    {
                        message.Position = new Point(message.Position.X, System.Windows.SystemParameters.VirtualScreenHeight - _popupQuadView.Height);
                    }

                    _popupQuadView.Top = message.Position.Y;
                    _popupQuadView.Left = message.Position.X;
                    _popupQuadView.Show();
                }
                else
                {
                    // A mode change replaces the popup. A new one is built with the current
                    // window's owner and position and shown, then the old window is closed and its
                    // view model disposed and removed from Popups.
                    if (message.PopupMode != quadViewModel.PopupQuadMode)
                    {
                        var popupQuadViewModelView = conventions.GetViewOfViewModel(quadViewModel) as Window;

                        if (popupQuadViewModelView != null)
                        {
                            // The old view model is read from the window's DataContext, so
                            // disposal and removal act on whatever model that window is bound to.
                            var quadViewModel2 = popupQuadViewModelView.DataContext;
                            var screenwin = conventions.GetViewOfViewModel(quadViewModel2) as Window;

                            var _popupQuadView = viewResolver.GetView<PopupQuadView, PopupQuadViewModel>(vm =>
                            {
                                vm.Initialize((message.MapDeviceDesignerItemViewModel.ParentLayerViewModel as MapLayerViewModel).ResourceMapLayer, message.Quad, message.AlarmDateTime, message.PopupMode);

                                if (message.Quad.Tiles.Any())
                                {
                                    vm.QuadViewModel.QuadContainerId = message.Quad.Tiles.FirstOrDefault().ContentUid;
                                    vm.MapDeviceDesignerItemViewModel = message.MapDeviceDesignerItemViewModel;

                                    Popups.Add(vm);
                                }
                            });

                            if (screenwin != null)
                            {
                                _popupQuadView.Owner = screenwin.Owner;
                                _popupQuadView.Top = screenwin.Top;
                                _popupQuadView.Left = screenwin.Left;

                                _popupQuadView.Show();

                                popupQuadViewModelView.Close();
                            }

                            (quadViewModel2 as AbstractViewModel)?.Dispose();

                            Popups.Remove(quadViewModel2 as PopupQuadViewModel);
                        }
                    }
                    else
                        //the same mode we have a request in order to highlight the view
                        broker.Broadcast(this, new BlinkPopupQuadViewRequested(quadViewModel.QuadViewModel.QuadContainerId));
                }
            });
        }

        /// <summary>
        /// Activates the quad view.
        /// </summary>
        /// <typeparam name="X"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="quad">The quad.</param>
        /// <param name="actionOnQuadCreationBeforeActivation">
        /// Action to do on the quad before activation. Two parameters of the quad passed : the quad and the quad view model.
        /// Can be used to initialize the quad view model before using it.
        /// </param>            
        public virtual T ActivateQuadView<X, T>(X quad, Action<X, T> actionOnQuadCreationBeforeActivation)
            where X : IQuad
            where T : AbstractDockableViewModel
        {
            // Reuses the open document of type T whose ContentId is the quad's Uid, or creates one
            // through the interceptor overload of createDockableContent, and makes it the active
            // document. ret holds whatever the dispatched delegate assigned and stays null if the
            // delegate did not run.
            T ret = null;
            dispatcher.SafeAccess(quad, q =>
            {
                //Found in map layer...
                ret = this.Docs.OfType<T>().SingleOrDefault(vm => vm.ContentId == quad.Uid.ToString());
                if (ret == null)
                {
                    ret = this.createDockableContent(quad, actionOnQuadCreationBeforeActivation);
                }

                this.ActiveDocument = ret;
            });
            return ret;
        }

        /// <summary>
        /// Activates the alarms quad view.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="actionOnQuadCreationBeforeActivation">
        /// Action to do on the quad view model before activation.
        /// Can be used to initialize the quad view model before using it.
        /// </param>            
        public virtual T ActivateAlarmsQuadView<T>( Action<T> actionOnQuadCreationBeforeActivation)            
            where T : AbstractDockableViewModel
        {
            // Same pattern with the fixed AlarmsQuadView content id, so an existing alarms quad
            // document is reused.
            T ret = null;
            dispatcher.SafeAccess(() =>
            {
                ret = this.Docs.OfType<T>().SingleOrDefault(vm => vm.ContentId == DocsPanesContentIds.AlarmsQuadView.ToString());
                if (ret == null)
                {
                    ret = this.createDockableContent(actionOnQuadCreationBeforeActivation);
                }

                this.ActiveDocument = ret;
            });
            return ret;
        }

        /// <summary>
        /// Activates and Sets the First Position a specific docdock tool. 
        /// Creates it, adds it to the toolscollection and finally sets 
        /// it's active document and sets its first position
        /// </summary>
        /// <param name="ContentId">The tool ContentId</param>
        public virtual void ActivateAndsetFirstPositionTool(string ContentId)
        {
        }

        /// <summary>
        /// Activates the tool.
        /// </summary>
        /// <param name="ContentId">The content tool ContentId.</param>
        public virtual void ActivateTool(string ContentId)
        {
        }

        /// <summary>
        /// Notify active document change
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="pvc"></param>
        protected virtual void ActivateDocument_OnChanged<T>(PropertyValueChangedArgs<T> pvc)
        {
            // find the document in the list and make it active.
            if (pvc != null)
            {
                // Only Document-category items react. Assigning a tool changes the property
                // without touching any flags.
                AbstractDockableViewModel activeDoc = pvc.NewValue as AbstractDockableViewModel;

                if (activeDoc != null && activeDoc.DockingItemCategory == DockingItemCategory.Document)
                {
                    activeDoc.IsDocumentActive = true;

                    //Set all other documents to not active
                    DeactivateAllOpenedDocumentsButThis(activeDoc.ContentId);

                    // Listeners learn whether the alarms quad is now the focused document.
                    this.broker.Broadcast(this, new AlarmsQuadViewFocusUpdated(activeDoc is AlarmsQuadViewModel));
                }
            }
        }

        /// <summary>
        /// Hides the tool with the specified content id.
        /// </summary>
        /// <param name="ContentId">The content tool ContentId.</param>
        public virtual void HideTool(string ContentId)
        {
        }

        /// <summary>
        /// Hides the docked document.
        /// </summary>
        /// <param name="ContentId">The content id.</param>
        public void HideDocument(string ContentId)
        {
            // Removes the single doc with the given ContentId, disposes it, and picks a new active
            // document from the docs still selected, preferring docked ones. If none are selected,
            // the active document is cleared and an ActiveContentChanged with an empty id is
            // broadcast. Duplicate ids make SingleOrDefault throw InvalidOperationException, which
            // is logged.
            dispatcher.SafeAccess(() =>
            {
                try
                {
                    var doc = Docs.SingleOrDefault((v) => v?.ContentId == ContentId);

                    if (doc != null)
                    {
                        // The alarms focus flag is cleared before the alarms quad is removed.
                        if (doc is AlarmsQuadViewModel)
                        {
                            broker.Broadcast(this, new AlarmsQuadViewFocusUpdated(false));
                        }

                        // Removal happens before the new active document is chosen, so the closed
                        // doc is never among the selected candidates.
                        Docs.Remove(doc);

                        doc.Dispose();

                        var selected = Docs.Where(v => v?.IsSelected == true).ToList();
                        if (selected.Any())
                        {
                            try
                            {
                                // Docked selected docs win. A floating one is used only when every
                                // selected doc floats.
                                ActiveDocument = selected.FirstOrDefault(d => d.IsFloating == false);

                                if (ActiveDocument == null)
                                    ActiveDocument = selected.First();
                            }
                            catch (Exception)
                            {
                                ActiveDocument = selected.First();
                            }
                        }
                        else
                        {
                            ActiveDocument = null;
                            broker.Broadcast(this, new ActiveContentChanged(String.Empty));
                        }
                    }
                    else
                    {
                        log.Error(string.Format(Spark.Localization.Strings.FailedToHideDocument, ContentId));
                    }
                }
                catch (InvalidOperationException)
                {
                     log.Error(string.Format(Spark.Localization.Strings.FailedToHideDocument, ContentId));
                }
            });
        }

        /// <summary>
        /// Hides all visible documents.
        /// </summary>
        public void HideAllDocuments()
        {
            dispatcher.SafeAccess(() =>
            {
                try
                {
                    // A copy of Docs is iterated, because HideDocument removes entries from Docs.
                    foreach (var doc in this.Docs.ToList())
                    {
                        this.HideDocument(doc.ContentId);
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Exception occurs while trying to hide all docked docs.", ex);
                }
            });
        }

        /// <summary>
        /// Hides all visible docked documents, but this one.
        /// </summary>
        /// <param name="contentId">The content id to ignore.</param>
        public void HideAllDockedDocumentsButThis(string contentId)
        {
            dispatcher.SafeAccess(contentId, c =>
            {
                try
                {
                    foreach (AbstractDockableViewModel doc in this.Docs.ToList())
                    {
                        // Floating docs and the named one are kept, and null entries are skipped.
                        if (doc != null && !doc.IsFloating && doc.ContentId != contentId)
                        {
                            this.HideDocument(doc.ContentId);
                        }
                    }
                }
                catch (Exception ex)
                {
                    log.Error("Exception occurs while trying to hide all docked docs but this " + contentId, ex);
                }
            });
        }

        /// <summary>
        /// Clears IsDocumentActive on every doc. Any exception is swallowed.
        /// </summary>
        public void DeactivateAllOpenedDocuments()
        {
            dispatcher.SafeAccess(() =>
            {
                try
                {
                    Docs.ForEach(it =>
                    {
                        if (it != null && it.IsDocumentActive )
                        {
                            it.IsDocumentActive = false;
                        }
                    });
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Used by ActivateDocument_OnChanged so that only the newly activated document stays
        /// flagged active.
        /// </summary>
        public void DeactivateAllOpenedDocumentsButThis(string contentId)
        {
            dispatcher.SafeAccess(contentId, c =>
            {
                try
                {
                    Docs.ForEach(it =>
                    {
                        if (it != null && it.ContentId != contentId && it.IsDocumentActive)
                        {
                            it.IsDocumentActive = false;
                        }
                    });
                }
                catch (Exception)
                {
                }
            });
        }

        /// <summary>
        /// Saves the current layout.
        /// </summary>
        public virtual void SaveLayout()
        {
            //MOUSETOUCH - save only needed fields
            switch (BootConfiguration.BootMode)
            {
                // Only Full and Dashboard modes persist the layout. The serializer writes the
                // DockingManager's current layout to layoutFileName, and failures are logged, not
                // thrown.
                case ApplicationBootMode.Full:
                case ApplicationBootMode.Dashboard:                    
                    try
                    {
                        Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer xmlLayout = new Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer(dockingManager);
                        xmlLayout.Serialize(layoutFileName);
                    }
                    catch (UnauthorizedAccessException accessEx)
                    {
                        string details = String.Format(Spark.Localization.Strings.LayoutSaveError, accessEx.Message);
                        log.Error(details, accessEx);
                    }
                    catch (Exception ex)
                    {
                        //Error while saving layout can't do anything pretty clear concept to be fixed if it happened
                        string details = String.Format(Spark.Localization.Strings.LayoutSaveError, ex.Message);
                        log.Error(details, ex);
                    }
                    break;

                case ApplicationBootMode.SingleCamera:  //no need to save layout if one camera opened
                case ApplicationBootMode.ExportPlayer:  //no need to save layout if one camera opened (external player mode)                    
                case ApplicationBootMode.StepsControl:  //shouldn't really happen...
                case ApplicationBootMode.QueueManagement:  //shouldn't really happen...
                case ApplicationBootMode.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Loads last saved layout.
        /// </summary>
        public virtual void LoadLayout()
        {
            //MOUSETOUCH - load required fields only, check boot mode            
            switch (BootConfiguration.BootMode)
            {
                // Full, SingleCamera and Dashboard load the saved layout only when no workspace
                // file is named; when BootParameters names one, this branch loads nothing. With
                // non-null BootParameters, a null WorspaceFile also counts as named, since only
                // the empty string is compared.
                case ApplicationBootMode.Full:
                case ApplicationBootMode.SingleCamera:                
                case ApplicationBootMode.Dashboard:
                    if (BootConfiguration.BootParameters != null &&
                        BootConfiguration.BootParameters.WorspaceFile != String.Empty)
                    {
                        //load specified saved layout + applied saved mode                        
                    }
                    else
                    {
                        LoadLayoutCore(); //standard run load with saved layout                        
                    }
                    break;

                // ExportPlayer always loads the saved layout.
                case ApplicationBootMode.ExportPlayer:
                    {
                        LoadLayoutCore(); //only one view openned, loaded in sub-instance
                    }
                    break;

                case ApplicationBootMode.StepsControl:  //shouldn't happen...
                case ApplicationBootMode.QueueManagement:  //shouldn't happen...
                case ApplicationBootMode.None:
                default:
                    break;
            }
        }

        /// <summary>
        /// Called when [layout serializer layout serialization callback].
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Xceed.Wpf.AvalonDock.Layout.Serialization.LayoutSerializationCallbackEventArgs"/> instance containing the event data.</param>
        protected virtual void layoutSerializer_LayoutSerializationCallback(object sender, Xceed.Wpf.AvalonDock.Layout.Serialization.LayoutSerializationCallbackEventArgs e)
        {
            // Called for each content during deserialization. The saved ContentId is matched
            // against the live Docs and Tools, and a match becomes the content of the restored
            // layout element. An unmatched id is logged with the model's title and id.
            try
            {
                //Find first in D or T
                AbstractDockableViewModel doc = this.Docs.Union(this.Tools).FirstOrDefault(vm => vm.ContentId == e.Model.ContentId);

                if (doc != null)
                {
                    e.Content = doc;
                }
                else if(e!=null)
                {
                    log.Error(string.Format(Spark.Localization.Strings.LoadLayoutError, e.Model.Title, e.Model.ContentId, ""));
                }
                else
                {
                    log.Error(string.Format(Spark.Localization.Strings.LoadLayoutError, "", "", ""));
                }
            }
            catch (Exception ex)
            {
                if (e!=null)
                {
                    log.Error(string.Format(Spark.Localization.Strings.LoadLayoutError, e.Model.Title, e.Model.ContentId, ex.Message));
                }
                else
                {
                    log.Error(string.Format(Spark.Localization.Strings.LoadLayoutError, "", "", ex.Message));
                }
            }
        }

        /// <summary>
        /// Core load layout file method.
        /// </summary>
        private void LoadLayoutCore()
        {
            try
            {
                // The callback is attached before Deserialize so each restored element can be
                // bound to a view model. Only view models already in Docs or Tools can be matched,
                // so they have to exist before loading.
                Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer xmlLayout = new Xceed.Wpf.AvalonDock.Layout.Serialization.XmlLayoutSerializer(dockingManager);
                xmlLayout.LayoutSerializationCallback += layoutSerializer_LayoutSerializationCallback;
                xmlLayout.Deserialize(layoutFileName);
            }
            catch (NotImplementedException notImpEx)
            {
                //Load with defaults            
                string details = string.Format(Spark.Localization.Strings.LayoutLoadNotFound);
                log.Error(details, notImpEx);
            }
            catch (FileNotFoundException)
            {
                // A missing layout file is logged as a warning, not an error, and the current
                // layout is left as it is.
                string details = string.Format(Spark.Localization.Strings.LayoutLoadNotFound, layoutFileName);
                log.Warn(details);
            }
            catch (Exception ex)
            {
                string details = string.Format(Spark.Localization.Strings.LoadLayoutError, layoutFileName, ex.Message);
                log.Error(details, ex);
            }
        }

        /// <summary>
        /// Select the Layout from a saved file on the disk
        /// </summary>
        /// <param name="backuppedLayoutFileName">Tells the layout from where to restore the state to</param>
        public void RestoreLayout(string backuppedLayoutFileName)
        {
            //Overwrite backup current layout file to the active one
            File.Copy(backuppedLayoutFileName, this.layoutFileName, true);

            //close all
            this.HideAllDocuments();

            //Reloand layout (this time the user saved layout
            LoadLayout();
        }

        /// <summary>
        /// Creates all quad views (from quads).
        /// </summary>
        /// <param name="folders"></param>
        /// <typeparam name="X"></typeparam>
        /// <typeparam name="T"></typeparam>
        /// <param name="actionOnQuadCreationBeforeActivation"></param>
        protected virtual void createQuadViewsFromCollection<X, T>(IEnumerable<IFolder> folders, Action<X, T> actionOnQuadCreationBeforeActivation)
           where X : IQuad
           where T : AbstractDockableViewModel
        {
            // Depth-first walk: each folder's subfolders are processed before its own quads. Each
            // quad goes through ActivateQuadView, which reuses an open view or creates one, and
            // every quad must be of type X or the cast throws.
            folders.ForEach(folder =>
            {
                this.createQuadViewsFromCollection<X, T>(folder.Folders, actionOnQuadCreationBeforeActivation);

                folder.Quads.ForEach(quad =>
                {
                    // ActivateQuadView sets ActiveDocument on each call, so the last quad visited
                    // ends up active.
                    this.ActivateQuadView<X, T>((X)quad, actionOnQuadCreationBeforeActivation);
                });
            });
        }

        /// <summary>
        /// Creates a new Docked Content (tool or document), resolves it using the resolver and add it to the pool
        /// </summary>        
        protected virtual void createDockableContent<TViewModel>() where TViewModel : AbstractDockableViewModel
        {
            // Resolves a new view model and files it by category: Tool into Tools, Document into
            // Docs. Any other category throws NotImplementedException and nothing is added.
            TViewModel ret = viewModelResolver.GetViewModel<TViewModel>();

            switch (ret.DockingItemCategory)
            {
                case DockingItemCategory.Tool:
                    this.Tools.Add(ret as AbstractDockableToolViewModel);
                    break;
                case DockingItemCategory.Document:
                    this.Docs.Add(ret);
                    break;
                default:
                    throw new NotImplementedException("DockingItemCategory " + ret.DockingItemCategory + " not managed.");
            }
        }

        /// <summary>
        /// Creates a new Docking Content (tool or document) and resolves it using the resolver. Add it to the pool.
        /// The specified view model will be modified by a delegate call to the specified function.
        /// This function MAY NOT return another "TViewModel" than the initial one which has been declared by the caller
        /// It's ok to modify the view model only : it will be returned neverthereless.
        /// </summary>
        /// <typeparam name="TViewModel">The type of the view model.</typeparam>
        /// <param name="viewModelInterceptor">A delegate to be called by the function itself</param>
        protected virtual TViewModel createDockableContent<TViewModel>(Action<TViewModel> viewModelInterceptor) where TViewModel : AbstractDockableViewModel
        {
            TViewModel returnedViewmodel = viewModelResolver.GetViewModel<TViewModel>();

            // The interceptor runs before the view model is added, so it can set ContentId and
            // other state before anything bound to Docs or Tools sees it.
            viewModelInterceptor.Invoke(returnedViewmodel);

            switch (returnedViewmodel.DockingItemCategory)
            {
                case DockingItemCategory.Tool:
                    this.Tools.Add(returnedViewmodel as AbstractDockableToolViewModel);
                    break;
                case DockingItemCategory.Document:
                    this.Docs.Add(returnedViewmodel);
                    break;

                default:
                    throw new NotImplementedException("DockingItemCategory " + returnedViewmodel.DockingItemCategory + " not managed.");
            }

            return returnedViewmodel;
        }

        /// <summary>
        /// Creates a new Docking Content (tool or document) and resolves it using the resolver. Add it to the pool.
        /// The specified view model will be modified by a delegate call to the specified function.
        /// This function MAY NOT return another "TViewModel" than the initial one which has been declared by the caller
        /// It's ok to modify the view model only : it will be returned neverthereless.
        /// </summary>
        /// <typeparam name="TViewModelArg">A parameter of Type TViewModelArg</typeparam>      
        /// <typeparam name="TViewModel">The type of the view model.</typeparam>        
        /// <param name="viewModelInterceptorArg">The argument passed to the delegate</param>
        /// <param name="viewModelInterceptor">A delegate to be called by the function itself</param>
        protected virtual TViewModel createDockableContent<TViewModelArg, TViewModel>(TViewModelArg viewModelInterceptorArg, Action<TViewModelArg, TViewModel> viewModelInterceptor) where TViewModel : AbstractDockableViewModel
        {
            TViewModel returnedViewmodel = viewModelResolver.GetViewModel<TViewModel>();

            // Same as the previous overload, with an extra argument handed to the interceptor.
            // ActivateQuadView passes the quad here.
            viewModelInterceptor.Invoke(viewModelInterceptorArg, returnedViewmodel);

            switch (returnedViewmodel.DockingItemCategory)
            {
                case DockingItemCategory.Tool:
                    this.Tools.Add(returnedViewmodel as AbstractDockableToolViewModel);
                    break;
                case DockingItemCategory.Document:
                    this.Docs.Add(returnedViewmodel);
                    break;
                default:
                    throw new NotImplementedException("DockingItemCategory " + returnedViewmodel.DockingItemCategory + " not managed.");
            }

            return returnedViewmodel;
        }

        /// <summary>
        /// Gets the window dispalying the specific view model for a given one.
        /// </summary>
        /// <param name="contentViewModel"></param>
        /// <returns></returns>
        public Window GetWindowOfContent(AbstractViewModel contentViewModel)
        {
            // Finds the doc whose ContentId matches the view model's QuadContainerId. Floating
            // content that is not full screen maps to its floating window, full-screen content to
            // the full-screen window wrapping it, and anything else to its own view if that is a
            // Window. The main window is the fallback in every other case.
            AbstractDockableViewModel abdock = (from a in this.Docs where a != null && a.ContentId == contentViewModel.QuadContainerId.ToString() select a).FirstOrDefault();
            if (abdock != null && abdock.IsFloating && !contentViewModel.IsFullScreen)
            {
                return dockingManager.GetFloatingWindowOfContent(abdock.ContentId);
            }
            else
            {
                if (contentViewModel.IsFullScreen)
                {
                    // Full-screen models are matched by reference on FrameworkElementViewModel.
                    FullScreenViewModel fullscreen = fullScreenViewModels.FirstOrDefault(abc => abc.FrameworkElementViewModel == contentViewModel);
                    if (fullscreen != null)
                    {
                        return conventions.GetViewOfViewModel(fullscreen) as Window;
                    }
                }
                else
                {
                    Window win = conventions.GetViewOfViewModel(contentViewModel) as Window;
                    if (win != null)
                        return win;
                }
            }

            return Application.Current.MainWindow;
        }

        protected virtual bool isOneOfMineViewModel(object vm)
        {
            // Only documents are checked, not tools.
            return this.Docs.Contains(vm);
        }

        protected virtual string getViewName(IDevice device)
        {
            // Builds the name from the first two hyphen-separated groups of the Guid's string
            // form. For example, 12345678-9abc-def0-... gives "vw123456789abc".
            return "vw" + device.Uid.ToString().Split('-')[0] + device.Uid.ToString().Split('-')[1];
        }

        protected virtual string getViewName(IQuad quad)
        {
            return "vw" + quad.Uid.ToString().Split('-')[0] + quad.Uid.ToString().Split('-')[1];
        }

        protected void validateWindowPosition(ref LayoutFloatingWindowPosition windowPosition, double minWidth, double minHeight)
        {
            // Checks that the whole saved rectangle lies inside the virtual screen spanning all
            // monitors, with all values truncated to int. If it does not, the window moves to
            // (0,0) at the minimum size. For example, on a 1920x1080 virtual screen, a window at
            // left 1800 with width 400 ends at 2200 and is reset.
            System.Drawing.Rectangle screenTotalSize = new System.Drawing.Rectangle((int)SystemParameters.VirtualScreenLeft, (int)SystemParameters.VirtualScreenTop, (int)SystemParameters.VirtualScreenWidth, (int)SystemParameters.VirtualScreenHeight);

            System.Drawing.Rectangle testRectangle = new System.Drawing.Rectangle((int)windowPosition.FloatingLeft, (int)windowPosition.FloatingTop, (int)windowPosition.FloatingWidth, (int)windowPosition.FloatingHeight);

            if (!screenTotalSize.Contains(testRectangle))
            {
                //invalid position, reset to default...
                windowPosition.FloatingLeft = 0;
                windowPosition.FloatingTop = 0;
                windowPosition.FloatingWidth = minWidth;
                windowPosition.FloatingHeight = minHeight;
            }
        }

        /// <summary>
        /// Executed when quits the application. Clean up after yourself.
        /// </summary>        
        protected override void Dispose(bool disposing)
        {
            // Teardown runs once. The Loaded handler is detached from the last floating window,
            // and CleanUp runs before disposed is set, so CleanUp's work happens while the manager
            // still counts as live.
            if (!disposed)
            {
                if (disposing)
                {
                    if (floatingWin != null)
                    {
                        floatingWin.Loaded -= FloatingWin_OnLoaded;
                    }

                    //subscriptions were already done for created contents (quads) treatment even if not diplayed yet                        

                    //close all
                    CleanUp();
                }

                // Set even when disposing is false, so any later call does nothing.
                disposed = true;

                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Closes popup and full-screen windows, disposes every doc and tool, then clears all four
        /// collections. isCleanUpInAction is set around this work so the close handlers leave the
        /// lists alone.
        /// </summary>
        public virtual void CleanUp()
        {
            dispatcher.SafeAccess(() =>
            {
                isCleanUpInAction = true;

                foreach (var popup in Popups)
                {
                    var win = conventions.GetViewOfViewModel(popup) as Window;

                    // Popup view models are not disposed here; only their windows are closed.
                    win?.Close();
                }

                foreach (var fullVM in Docs)
                {
                    fullVM?.Dispose();
                }
                foreach (var fullVM in Tools)
                {
                    fullVM?.Dispose();
                }

                foreach (var fullscreen in fullScreenViewModels)
                {
                    var win = conventions.GetViewOfViewModel(fullscreen) as Window;

                    win?.Close();
                }

                // The lists are cleared only after every window has been closed and every doc and
                // tool disposed.
                fullScreenViewModels.Clear();

                Docs.Clear();
                Tools.Clear();
                Popups.Clear();

                isCleanUpInAction = false;
            });
        }

        #endregion
    }
}
