/*
 * Builds and restores the client's docked workspace. When a UserLoggedIn message arrives,
 * InitializeCore clears the old state, creates the dockable view models for the current boot mode
 * and loads the saved AvalonDock layout. During that load, the serialization callback matches each
 * serialized pane to an existing tool, an alarms quad view, or a quad found through the client SDK
 * directory service. It cancels panes it cannot resolve and queues panes that were saved as
 * floating, so they can be floated once loading ends. Tool show, hide and activate requests run
 * through the dispatcher and do nothing once the manager is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using Spark.Client.Messaging;
using Spark.Client.Presentation;
using Spark.Client.Presentation.Alarms;
using Spark.Client.Presentation.Docking;
using Spark.Client.Presentation.VideoMaps;
using Spark.Client.Sdk;
using Spark.Client.Utils.CommandLineHelpers;
using Spark.DAL;
using Spark.Localization;
using Spark.Membership;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation;
using Spark.UserControls.Presentation.InitializeParameters;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.UserControls.Types;
using Spark.Utils;
using Spark.Utils.Extensions;
using Spark.Utils.Messaging.UI;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Spark.Utils.Settings;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;
using Topics.Radical.Windows.Presentation;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Xceed.Wpf.AvalonDock;
using Xceed.Wpf.AvalonDock.Controls;
using Xceed.Wpf.AvalonDock.Layout;
using Xceed.Wpf.AvalonDock.Layout.Serialization;

namespace Spark.Client.Service
{
	/// <summary>
	/// Adds the client SDK handle that the derived manager uses for directory lookups on top of the
	/// shared docking base.
	/// </summary>
	public abstract class AbstractDockableWindowsManager : AbstractDockableWindowsManagerBase, IDockableWindowsManager
	{
		protected IClientSdk clientSdk;

		protected AbstractDockableWindowsManager(IMessageBroker broker, IViewResolver viewResolver, IConventionsHandler conventions, 
			ISmartDispatcher dispatcher, IMembershipFactory membershipFactory, 
			IViewModelResolver viewModelResolver, ISystemTouchSupported systemTouchSupported, 
			IInitializeParametersResolver initializeParametersResolver, ICommonSettingsFactory commonSettingsFactory) 
			: base(broker, viewResolver, conventions, dispatcher, membershipFactory, viewModelResolver, systemTouchSupported, 
			initializeParametersResolver, commonSettingsFactory)
		{

		}

		/// <summary>
		/// Replaces clientSdk with a new instance from the factory. Calling it after construction
		/// overwrites the instance the DockableWindowsManager constructor already created.
		/// </summary>
		public virtual void Inizialize(IClientSdkFactory clientSdkFactory)
		{			
			clientSdk = clientSdkFactory.Create();
		}
	}

	public class DockableWindowsManager : AbstractDockableWindowsManager
	{
		#region Fields

		private static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(DockableWindowsManager));
		private readonly IAppConfiguration appConfiguration;
		/// <summary>
		/// Content ids whose panes were cancelled during layout load because the saved layout had
		/// them floating. InitializeCore floats them after LoadLayout, and CleanUp empties the
		/// list.
		/// </summary>
		private List<Guid> contentToFloatAfterLoadedLayout;
		/// <summary>
		/// Gates the ActiveContentChanged broadcast in ActivateDocument_OnChanged. InitializeCore
		/// sets it to false while it rebuilds the workspace, sets it back to true just before
		/// floating the last queued item, and sets it to true again once the rebuild ends.
		/// </summary>
		private bool notifyActiveContentChanged;
		/// <summary>
		/// Floating document windows that were maximized when the main window was minimized. The
		/// restore handler maximizes them again and then clears the list.
		/// </summary>
		private List<LayoutDocumentFloatingWindowControl> maximizedFloatingWindowOnMainViewMinimized;
		private List<Guid> openedFloatingToolsBeforeOpeningSetup;
		/// <summary>
		/// Checked by the predicate of every dispatcher call, so queued work is skipped after
		/// Dispose.
		/// </summary>
		private bool disposed;

		#endregion Fields

		#region Constructors

		public DockableWindowsManager(IMessageBroker broker, IViewResolver viewResolver, 
			IConventionsHandler conventions, 
			IClientSdkFactory clientSdkFactory, ISmartDispatcher dispatcher, 
			IMembershipFactory membershipFactory, IViewModelResolver viewModelResolver, 
			ISystemTouchSupported systemTouchSupported,
			IAppConfiguration appConfiguration, IInitializeParametersResolver initializeParametersResolver,
			ICommonSettingsFactory commonSettingsFactory) :
			base(broker, viewResolver, conventions, dispatcher, membershipFactory, viewModelResolver, systemTouchSupported,
			initializeParametersResolver, commonSettingsFactory)
		{
			// The SDK is created here, so the manager can do directory lookups even if Inizialize
			// is never called.
			clientSdk = clientSdkFactory.Create();
			this.appConfiguration = appConfiguration;

			this.contentToFloatAfterLoadedLayout = new List<Guid>();
			this.maximizedFloatingWindowOnMainViewMinimized = new List<LayoutDocumentFloatingWindowControl>();
			this.openedFloatingToolsBeforeOpeningSetup = new List<Guid>();

			this.disposed = false;

			// Each login runs a full rebuild through InitializeCore, including CleanUp of the
			// previous session's content.
			this.broker.Subscribe<UserLoggedIn>(
				this,// You will provide this param when calling UnSubscribe.
				InvocationModel.Default,
				(s, m) => //This is the Delegate that will be executed whenever a message arrives. The 2 parameters in this case are the invoking object and the message itself.
				{
					InitializeCore();
				});

			// Minimize and restore are handled as a pair: the minimize handler fills the
			// maximized-window list and the restore handler consumes it.
			this.broker.Subscribe<MainWindowMinimized>(
				this,// You will provide this param when calling UnSubscribe.
				InvocationModel.Safe,
				(s, m) => //This is the Delegate that will be executed whenever a message arrives. The 2 parameters in this case are the invoking object and the message itself.
				{
					mainWindowMinimizedHandler();
				});

			this.broker.Subscribe<MainWindowRestored>(
				this,// You will provide this param when calling UnSubscribe.
				InvocationModel.Safe,
				(s, m) => //This is the Delegate that will be executed whenever a message arrives. The 2 parameters in this case are the invoking object and the message itself.
				{
					mainWindowRestoredHandler();
				});
		}

		#endregion Constructors

		#region Methods

		protected override void ActivateDocument_OnChanged<T>(PropertyValueChangedArgs<T> pvc)
		{
			// The base handling runs first. After it, a floating document also has its floating
			// window activated, if one is found for its ContentId.
			base.ActivateDocument_OnChanged(pvc);
			if (pvc != null)
			{
				AbstractDockableViewModel document = pvc.NewValue as AbstractDockableViewModel;
				if (document != null)
				{
					if (document.IsFloating)
					{
						var floatingWindow = dockingManager.GetFloatingWindowOfContent(document.ContentId);
						if (floatingWindow != null)
						{
							floatingWindow.Activate();
						}
					}

					//Send message when content is activated (to sinch menu ribbon and toolbar buttons)
					if (notifyActiveContentChanged)
						broker.Broadcast(this, new ActiveContentChanged(document.ContentId));
				}
			}
		}

		/// <summary>
		/// Because docs are inside Tools region,
		/// this method is called each time load a layout file
		/// and each time a findow is being dropped on main window.
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		protected override void layoutSerializer_LayoutSerializationCallback(object sender, LayoutSerializationCallbackEventArgs e)
		{
			// A pane with no model cannot be matched, so it is cancelled and logged with empty
			// placeholders for title, id and message.
			if (e.Model == null)
			{
				e.Cancel = true;
				log.Error(string.Format(Strings.LoadLayoutError, "", "", ""));
			}
			else
			{
				try
				{
					// Panes are resolved in this order: first an existing tool view model with the
					// same ContentId, then the alarms quad view id, and otherwise the ContentId is
					// treated as a quad Guid.
					var toolVM = Tools.FirstOrDefault(vm => vm.ContentId == e.Model.ContentId);
					if (toolVM != null)
					{
						e.Content = toolVM;

						var layoutAnchorable = e.Model as LayoutAnchorable;
						if (layoutAnchorable != null)
						{
							// Copies the saved visibility of the anchorable into the tool view
							// model so that the model matches the loaded layout.
							toolVM.IsVisible = layoutAnchorable.IsVisible;
						}
					}
					else if (e.Model.ContentId == DocsPanesContentIds.AlarmsQuadView.ToString())
					{
						//create alarm quad view
						var dockable = viewModelResolver.GetViewModel<AlarmsQuadViewModel>();
						dockable.Initialize(AlarmsQuadViewVisualizationMode.Recepit);
						// The view model is added to Docs even when the pane is cancelled below,
						// so the float step in InitializeCore can still find it by id.
						Docs.Add(dockable);

						////if the layout file has been serilized, seems that AvalonDock forget that the alarm quad view was a floating window
						////then reposition it
						if (AvalonDockExtensions.Layout.IsContentFloating(layoutFileName, e.Model.ContentId))
						{
							e.Cancel = true;
							try
							{
								// If ContentId does not parse as a Guid, the exception is only
								// logged at debug level and the view is not queued for floating.
								contentToFloatAfterLoadedLayout.Add(new Guid(e.Model.ContentId));
							}
							catch (Exception ex)
							{
								log.Debug("Failed to cast AlarmQuadView ContentId to Guid", ex);
							}
						}
						else
						{
							e.Content = dockable;
						}
					}
					else
					{
						try
						{
							// Without a directory service, no quad can be looked up and the pane
							// is cancelled.
							var directoryService = clientSdk.GetActiveDirectoryServiceModule();
							if (directoryService != null)
							{
								// Guid.Parse throws on a non-Guid id. The inner catch cancels that
								// pane and logs its title and id.
								var quad = directoryService.FindQuad(Guid.Parse(e.Model.ContentId));
								if (quad != null)
								{
									var dockable = viewModelResolver.GetViewModel<QuadViewModel>();

									QuadViewModelInitializeParameters initializeParameters = initializeParametersResolver.GetInitializeParameters<QuadViewModelInitializeParameters>();
									initializeParameters.Quad = quad;
									initializeParameters.AreAnalyticsEnabled = Spark.DAL.Properties.Settings.Default.AreAnalyticsEnabled;
									// In ExportPlayer mode exportPlay is true, so alarms, the
									// stream type info button and manual recording are all turned
									// off. In every other mode they are on.
									bool exportPlay = (BootConfiguration.BootMode == ApplicationBootMode.ExportPlayer);
									initializeParameters.AreAlarmsSupported = !exportPlay;
									initializeParameters.IsShowStreamTypeInfoWithRecordingButton = !exportPlay;
									initializeParameters.IsManualRecordingSupported = !exportPlay;
									initializeParameters.SelectedControlKeyboardUid = commonSettings.ControlKeyboardUid;

									dockable.Initialize(initializeParameters, null);
									// As with the alarms view, the document is added before the
									// floating check so it exists whichever branch is taken.
									Docs.Add(dockable);

									//Per gestire il caricamento del layout quando si ha una finestra floating ATTIVA
									if (AvalonDockExtensions.Layout.IsContentFloating(Path.Combine(ConfigurationExtensions.GetSparkClientConfigurationDirectory(), layoutFileName), e.Model.ContentId))
									{
										e.Cancel = true;
										// Queued by quad.Uid. InitializeCore later matches it
										// against each document's ContentId using the Guid's
										// string form.
										contentToFloatAfterLoadedLayout.Add(quad.Uid);
									}
									else
									{
										e.Content = dockable;
									}
								}
								else
								{
									e.Cancel = true;//Device has been removed, so quad has been removed too
								}
							}
							else
							{
								e.Cancel = true;
							}
						}
						catch (Exception ex)
						{
							e.Cancel = true;
							log.Error(string.Format(Strings.LoadLayoutError, e.Model.Title, e.Model.ContentId, ex.Message));
						}
					}
				}
				catch (Exception ex)
				{
					// Any other failure while resolving a pane cancels only that pane, so the rest
					// of the layout keeps loading.
					e.Cancel = true;
					log.Error(string.Format(Strings.LoadLayoutError, "", "", ex.Message));
				}
			}
		}

		/// <summary>
		/// Empties the float queue before the base cleanup, so a later login does not float ids
		/// left from an earlier layout load.
		/// </summary>
		public override void CleanUp()
		{
			if (contentToFloatAfterLoadedLayout != null)
				contentToFloatAfterLoadedLayout.Clear();

			base.CleanUp();
		}

		public override void HideTool(string ContentId)
		{
			// All work runs through the dispatcher and is skipped once disposed. Any exception is
			// logged and not rethrown.
			dispatcher.SafeAccess(() =>
			{
				try
				{
					var layoutAnchorable = dockingManager.Layout.Descendents().OfType<LayoutAnchorable>()
						.FirstOrDefault(d => d.ContentId.Equals(ContentId));

					if (layoutAnchorable != null)
					{
						// A floating anchorable is docked before it is hidden.
						if (layoutAnchorable.IsFloating)
							layoutAnchorable.Dock();

						layoutAnchorable.Hide(true);

						// SingleOrDefault throws when two tools share the ContentId. The outer
						// catch logs that case.
						AbstractDockableToolViewModel tool = Tools.OfType<AbstractDockableToolViewModel>().SingleOrDefault(vm => vm.ContentId == ContentId);
						if (tool != null)
							tool.IsVisible = false;
						else
							log.Error(string.Format("Failed to set IsVisible = false for Tool:{0}", ContentId));
					}
					else
					{
						log.Error(string.Format("Failed to hide tool with id:{0}", ContentId));
					}
				}
				catch (Exception ex)
				{
					log.Error("Failed to hide tool: " + ContentId, ex);
				}
			}
			, () => { return !disposed; });
		}

		/// <summary>
		/// Shows the tool through ActivateTool, then marks its view model as active and as the
		/// active document.
		/// </summary>
		public override void ActivateAndsetFirstPositionTool(string ContentId)
		{
			dispatcher.SafeAccess(() =>
			{
				try
				{
					// ActivateTool goes through the dispatcher on its own; the only exception
					// caught here is InvalidOperationException, such as SingleOrDefault finding
					// duplicate ids.
					ActivateTool(ContentId);

					var container =Tools.OfType<AbstractDockableToolViewModel>().SingleOrDefault(v => v.ContentId == ContentId);
					if (container != null)
					{
						container.IsActive = true;
						container.IsDocumentActive = true;
					}
				}
				catch (InvalidOperationException) //In caso di tool non più supportati non aggiunti alla dockingManager.ChildrenTool
				{ }
			}
			, () => { return !disposed; });
		}

		public override void ActivateTool(string ContentId)
		{
			dispatcher.SafeAccess(() =>
			{
				try
				{
					var layoutAnchorable = dockingManager.Layout.Descendents().OfType<LayoutAnchorable>()
						.FirstOrDefault(d => d.ContentId.Equals(ContentId));
					if (layoutAnchorable != null)
					{
						layoutAnchorable.Show();

						AbstractDockableToolViewModel tool = Tools.OfType<AbstractDockableToolViewModel>().SingleOrDefault(vm => vm.ContentId == ContentId);
						// The error is logged both when no tool matches and when the matching tool
						// was already visible.
						if (tool != null && tool.IsVisible == false)
							tool.IsVisible = true;
						else
							log.Error(string.Format("Failed to set IsVisible = true for Tool:{0}", ContentId));
					}
					else
					{
						log.Error(string.Format("Failed to activate tool with id:{0}", ContentId));
					}
				}
				catch (Exception ex)
				{
					log.Error(string.Format("Failed to ActivateTool with id:{0}", ContentId), ex);
				}
			}
			, () => { return !disposed; });
		}

		private void InitializeCore()
		{
			// The busy flag is set before the dispatcher call and cleared after it returns.
			IamBusy = true;

			dispatcher.SafeAccess(() =>
			{
				notifyActiveContentChanged = false; //Do not rise ActiveDocumentChanged from here, we'll do it when the last one floating window is created

				// Removes the previous session's content and float queue before the view models
				// are recreated.
				CleanUp();

                // Creates the dockable view models for the boot mode. Full mode gets the most
                // content, ExportPlayer gets a quad list and an export summary, and SingleCamera
                // and Dashboard get only the export summary.
                switch (BootConfiguration.BootMode)
                {
                    case ApplicationBootMode.Full:
                        createDockableContent<ExportSummaryViewModel>(delegate(ExportSummaryViewModel vm) { vm.DockingRegion = DockingRegions.Docs; });
                        createDockableContent<MapListViewModel>(delegate(MapListViewModel vm) { vm.DockingRegion = DockingRegions.Docs; vm.Initialize(); });
                        createDockableContent<QuadListViewModel>(delegate(QuadListViewModel vm) { vm.DockingRegion = DockingRegions.Docs; vm.Initialize(); });
                        createDockableContent<DeviceListViewModel>(delegate(DeviceListViewModel vm) { vm.DockingRegion = DockingRegions.Tools; vm.Initialize(); });
                        createDockableContent<PtzControllerToolViewModel>(delegate(PtzControllerToolViewModel vm) { vm.DockingRegion = DockingRegions.Tools; vm.Initialize(); });
						createDockableContent<NotificationCenterViewModel>(delegate (NotificationCenterViewModel vm) { vm.DockingRegion = DockingRegions.Docs; vm.Initialize(); });
                        break;
                    case ApplicationBootMode.ExportPlayer:
                        createDockableContent<QuadListViewModel>(delegate(QuadListViewModel vm) { vm.DockingRegion = DockingRegions.Docs; vm.Initialize(); });
                        createDockableContent<ExportSummaryViewModel>(delegate(ExportSummaryViewModel vm) { vm.DockingRegion = DockingRegions.Docs; });
                        break;
                    case ApplicationBootMode.SingleCamera:
                        createDockableContent<ExportSummaryViewModel>(delegate(ExportSummaryViewModel vm) { vm.DockingRegion = DockingRegions.Docs; });
                        break;
                    case ApplicationBootMode.Dashboard:
                        createDockableContent<ExportSummaryViewModel>(delegate(ExportSummaryViewModel vm) { vm.DockingRegion = DockingRegions.Docs; });
                        break;
                }

				// The layout is loaded after the content above is created, because the
				// serialization callback matches panes against the Tools collection.
				switch (BootConfiguration.BootMode)
				{
					case ApplicationBootMode.Full:
						{
							LoadLayout();
						}
						break;					
					
					case ApplicationBootMode.ExportPlayer:
						{
							LoadLayout();

							// StartupQuadId is compared only with string.Empty. A null id reaches
							// Guid.Parse, throws, and is logged below.
							if (BootConfiguration.BootParameters != null && BootConfiguration.BootParameters.StartupQuadId != string.Empty)
							{
								try
								{
									Guid quadId = Guid.Parse(BootConfiguration.BootParameters.StartupQuadId);
									var quad = clientSdk.GetActiveDirectoryServiceModule().FindQuad(quadId);

									// Opens the startup quad for playback only, through a
									// broadcast.
									broker.Broadcast(this, new ActivateQuadViewRequested { Quad = quad, PlaybackOnly = true });
								}
								catch (Exception ex)
								{
									log.Error(string.Format("Failed to load quad specified by StartupQuadId:{0}", BootConfiguration.BootParameters.StartupQuadId), ex);
								} 
							}
						}
						break;

					case ApplicationBootMode.SingleCamera:
					// Dashboard and any unlisted mode also take this path.
					default:
						{
							LoadLayout();
							try
							{
								// BootParameters is not null-checked here. A
								// NullReferenceException from it, or from a missing quad, is
								// caught and logged below.
								var quad = clientSdk.GetActiveDirectoryServiceModule().FindFirstQuad();

								if (BootConfiguration.BootParameters.Live)
								{
									// With FullScreen set, tile 0 of the first QuadViewModel in
									// Docs is sent to full screen. Docs.First throws if there is
									// none, and the catch below logs it.
									broker.Dispatch(this, new ActivateQuadViewRequested { Quad = quad });

									if (BootConfiguration.BootParameters.FullScreen)
										((QuadViewModel)Docs.First(d => d is QuadViewModel)).SendTileToFullScreen(0);
								}
								else if (BootConfiguration.BootParameters.Playback)
								{
									// Playback mode opens the first quad at the boot StartTime
									// instead of live.
									broker.Dispatch(this, new ActivateQuadViewRequested { Quad = quad, QuadMode = QuadMode.Playback, StartTime = BootConfiguration.BootParameters.StartTime });

									if (BootConfiguration.BootParameters.FullScreen)
										((QuadViewModel)Docs.First(d => d is QuadViewModel)).SendTileToFullScreen(0);
								}
							}
							catch (Exception ex)
							{
								log.Error(Strings.FailedToOpenPredefinedQuadOnStartup, ex);
							}
						}
						break;
				}

				// Counts down the queued floats so notifications come back on for the last one.
				// For example, with three ids the count is 3, then 2, then 1, so
				// notifyActiveContentChanged turns true before the third float. An id that is not
				// found does not decrement the count.
				int floatingContentsInProgressCount = contentToFloatAfterLoadedLayout.Count;

				foreach (Guid id in contentToFloatAfterLoadedLayout)
				{
					try
					{
						if (floatingContentsInProgressCount <= 1) //the last one
						{
							notifyActiveContentChanged = true;
						}

						var content = Docs.FirstOrDefault(d => d.ContentId == id.ToString());
						if (content != null)
						{
							// The float command receives DispatcherPriority.Background as its
							// parameter and runs only if CanExecute allows it.
							if (content.FloatCommand.CanExecute(null))
								content.FloatCommand.Execute(DispatcherPriority.Background);

							QuadViewModel q = content as QuadViewModel;
							if (q != null) //Disabilito la busy della quad singolarmente dopo che sono state floatate
								q.ShowBusyStatusManager = false;

							floatingContentsInProgressCount--;
						}
						else
						{
							log.Error("Failed to float content " + id + ". Not found as floating contents in available contents list.");
						}
					}
					catch (Exception)
					{
						log.Error("Failed to float content " + id + ". Not found as floating contents in available contents list.");
					}
				}
			},() => { return !disposed; });

			// Notifications are turned on again even if nothing was queued or the dispatcher call
			// was skipped.
			notifyActiveContentChanged = true; //Rise ActiveDocumentChanged
			IamBusy = false;
		}

		/// <summary>
		/// Gestione fullscreen quando porto in minimizzato la finestra principale
		/// </summary>
		private void mainWindowMinimizedHandler()
		{
			// Full-screen views are minimized together with the main window.
			Application.Current.Windows.OfType<FullScreenView>().ToList().ForEach(w => w.WindowState = WindowState.Minimized);

			//Recupero le finestre floating che devono essere maximized
			//Essendo in AvalonDock 2.0.2310 il fix del bug 11695 mi ripassa una finestra floating settata maximized come normal.
			//Ma non potendo sapere in quale stato si trova realmente la finestra per re-maximizzarla al momento del
			//restored della m
			foreach (LayoutDocumentFloatingWindowControl floatingWindow in this.dockingManager.FloatingWindows.OfType<LayoutDocumentFloatingWindowControl>())
			{
				// Only maximized document floating windows are remembered. The comment above
				// explains why they must be re-maximized by hand.
				if (floatingWindow.WindowState == WindowState.Maximized)
				{
					this.maximizedFloatingWindowOnMainViewMinimized.Add(floatingWindow);
				}
			}
		}
		private void mainWindowRestoredHandler()
		{
			// Full-screen views come back maximized when the main window is restored.
			Application.Current.Windows.OfType<FullScreenView>().ToList().ForEach(w => w.WindowState = WindowState.Maximized);

			//Rimaximizzo le finestre floating che avevo minimizzato (per i fix di cui sopra)
			//Visto che fa leggermente flickering utilizzo il dispatcher andando in AsyncAccess
			this.maximizedFloatingWindowOnMainViewMinimized.ForEach(w => dispatcher.SafeAccessAsync(() => w.WindowState = WindowState.Maximized, () => { return !disposed; }));
			// The list is cleared right after the async calls are queued, so the next minimize
			// starts from an empty list.
			this.maximizedFloatingWindowOnMainViewMinimized.Clear();
		}

		protected override void Dispose(bool disposing)
		{
			// Dispose runs only once. The flag is set before the base dispose, so dispatcher work
			// that is still pending sees the manager as disposed.
			if (!disposed)
			{
				disposed = true;

				base.Dispose(disposing);
			}
		}

		#endregion Methods
	}
}
