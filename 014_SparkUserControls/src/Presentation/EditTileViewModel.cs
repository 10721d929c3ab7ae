/*
 * Manages one tile of a layout: its index, the UserControl it hosts and the view model taken from
 * that control's DataContext. Initialize swaps the content, optionally releasing the old control
 * and disposing its view model, and carries the playback-mode flag over to a new dockable view
 * model. SetupMode, OnFlyChange and IsActive changes are pushed down to the content view model,
 * and every content change is broadcast through the message broker. DropCommand passes
 * drag-and-drop decisions to whoever subscribes to DragOver and DropEvent.
 */
using log4net;
using Spark.UserControls.Messaging;
using Spark.UserControls.Presentation.InitializeParameters.InitializeParametersResolver;
using Spark.UserControls.Presentation.VideoMaps;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;
using Topics.Radical.Model;
using Topics.Radical.Windows.Behaviors;
using Topics.Radical.Windows.Input;
using Spark.DAL;

namespace Spark.UserControls.Presentation {
	public class EditTileViewModel : AbstractViewModel, IDisposable {

		#region Events

		public delegate void DragOverEventHandler(object sender, DragOverEventArgs e);
		public delegate void DropEventHandler(object sender, DropArgs e);

		public event DragOverEventHandler DragOver;
		public event DropEventHandler DropEvent;

		#endregion

		#region properties

		public ushort Index {
			get { return this.GetPropertyValue(() => this.Index); }
			private set { this.SetPropertyValue(() => this.Index, value); }
		}
		public UserControl TileContent {
			get { return this.GetPropertyValue(() => this.TileContent); }
			protected set { this.SetPropertyValue(() => this.TileContent, value); }
		}
		public AbstractViewModel TileContentViewModel {
			get { return this.GetPropertyValue(() => this.TileContentViewModel); }
			protected set { this.SetPropertyValue(() => this.TileContentViewModel, value); }
		}
		public virtual ICommand DropCommand {
			get { return this.GetPropertyValue(() => this.DropCommand); }
			protected set { this.SetPropertyValue(() => this.DropCommand, value); }
		}
		public virtual bool SetupMode {
			get { return this.GetPropertyValue(() => SetupMode); }
			set { this.SetPropertyValue(() => this.SetupMode, value); }
		}
		public virtual bool OnFlyChange {
			get { return this.GetPropertyValue(() => this.OnFlyChange); }
			set { this.SetPropertyValue(() => this.OnFlyChange, value); }
		}
		public virtual bool IsActive {
			get { return this.GetPropertyValue(() => this.IsActive); }
			set { this.SetPropertyValue(() => this.IsActive, value); }
		}

		public bool IsPlaybackable {
			// Playback applies only to real content, meaning anything that is neither the empty
			// placeholder nor a map view.
			get { return !(this.TileContent is EmptyTileView) && !(this.TileContent is MapView); }
		}

		public bool IsEmptyContent {
			get { return this.TileContent is EmptyTileView; }
		}

		#endregion

		#region attributes

		private bool disposed;

		private readonly IUserControlResolver userControlResolver;
		private readonly IInitializeParametersResolver initializeParametersResolver;

		private static readonly ILog log = LogManager.GetLogger(typeof(EditTileViewModel));

		#endregion

		#region constructor/dispose

		public EditTileViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IUserControlResolver userControlResolver,
			IInitializeParametersResolver initializeParametersResolver, ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory) {

			this.disposed = false;
			this.userControlResolver = userControlResolver;
			this.initializeParametersResolver = initializeParametersResolver;
			// Set the initial values of bindable properties
			this.SetInitialPropertyValue(() => Index, (ushort)0);
			this.SetInitialPropertyValue(() => TileContent, () => { return null; });
			this.SetInitialPropertyValue(() => TileContentViewModel, () => { return null; });

			// Create and set event handlers for Topics.Radical MVVM infraestructure
			this.GetPropertyMetadata(() => TileContent).OnChanged(pvc => {
				// This fires on every content swap, including the reset to the empty tile.
				// IsEmptyContent is computed, so its change notice is raised by hand here.
				broker.Broadcast(this, new EditTileContentChanged(this.Index, this));
				this.OnPropertyChanged(() => this.IsEmptyContent);
			});

			this.GetPropertyMetadata(() => SetupMode).OnChanged(pvc => {
				// SetupMode reaches only dockable content, and map content also gets it as
				// ParentSetupMode; both Can* flags read SetupMode, so they are refreshed.
				var advm = TileContentViewModel as AbstractDockableViewModel;
				if (advm != null) {
					advm.SetupMode = this.SetupMode;
					if (TileContentViewModel is MapViewModel) {
						(TileContentViewModel as MapViewModel).ParentSetupMode = this.SetupMode;
					}
				}
				OnPropertyChanged(() => CanCancelContent);
				OnPropertyChanged(() => CanUndoContent);
			});

			// CanUndoContent depends on OnFlyChange, so it is refreshed before the value is pushed
			// down to dockable content.
			this.GetPropertyMetadata(() => OnFlyChange).OnChanged(pvc => {
				OnPropertyChanged(() => this.CanUndoContent);
				if (TileContentViewModel is AbstractDockableViewModel) {
					(TileContentViewModel as AbstractDockableViewModel).OnFlyChange = this.OnFlyChange;
				}
			});

			this.GetPropertyMetadata(() => IsActive).OnChanged(pvc => {
				if (TileContentViewModel is AbstractDockableViewModel) {
					(TileContentViewModel as AbstractDockableViewModel).IsActive = this.IsActive;
				}
			});

			// Create and set the commands that will be exposed for binding purposes
			this.DropCommand = DelegateCommand.Create()
				.OnCanExecute(o => {
					// The command can run only when a DragOver subscriber exists and the data
					// carries a "Camera" or "MapLayer" format; the subscriber can then refuse by
					// setting Cancel.
					if (DragOver != null) {
						DragOverArgs d = (DragOverArgs)o;
						if (d.Data.GetDataPresent("Camera") || d.Data.GetDataPresent("MapLayer")) {
							var eventArgs = new DragOverEventArgs(d);
							DragOver(this, eventArgs);
							return !eventArgs.Cancel;
						} else {
							return false;
						}
					} else {
						return false;
					}
				})
				.OnExecute(o => {
					// The execute step only forwards the DropArgs to DropEvent subscribers and
					// does nothing when there are none.
					if (DropEvent != null) {
						DropEvent(this, (DropArgs)o);
					}
				});				
		}

		public void Initialize(ushort index, Boolean disposePreviousTileContentViewModel = true) {
			// This resets the tile to a freshly resolved EmptyTileView.
			this.Initialize(index, this.userControlResolver.GetUserControl<EmptyTileView>(), disposePreviousTileContentViewModel);
		}

		public void Initialize(ushort index, UserControl tileContent, Boolean disposePreviousTileContentViewModel = true) {
			// Without a previous dockable view model, the new content starts outside playback
			// mode.
			Boolean playbackMode = false;
			this.Index = index;

			if (this.TileContentViewModel != null) {
				var adVm = this.TileContentViewModel as AbstractDockableViewModel;
				if (adVm != null) {
					playbackMode = adVm.IsQuadInPlaybackMode;
				}
				// The old control is released and its view model disposed only when asked to. With
				// false, both stay alive and the caller keeps ownership of them.
				if (this.TileContent != null & disposePreviousTileContentViewModel) {
					this.userControlResolver.Release(this.TileContent);
				}
				if (disposePreviousTileContentViewModel) {
					this.TileContentViewModel.Dispose();
				}

			}
			if (this.TileContent != null) {
				// Behaviors are detached from the old control whether or not it was released.
				this.userControlResolver.DetachViewBehaviors(this.TileContent);
			}
			this.TileContent = tileContent;
			if (this.TileContent != null) {
				// The content view model is null when the DataContext is not an AbstractViewModel,
				// and dockable view models then inherit the saved playback flag.
				this.TileContentViewModel = this.TileContent.DataContext as AbstractViewModel;

				var advm = this.TileContentViewModel as AbstractDockableViewModel;
				if (advm != null) {
					advm.IsQuadInPlaybackMode = playbackMode;
				}
			}else {
				this.TileContentViewModel = null;
			}
		}

		

		#endregion

		#region bindable commands
		public Boolean CanCancelContent {
			get { return SetupMode; }
		}

		public void CancelContent(Boolean disposePreviousTileContentViewModel) {
			this.Initialize(this.Index, disposePreviousTileContentViewModel);
		}

		public Boolean CanUndoContent {
			// Undo is offered only for an on-the-fly change outside setup mode and when not full
			// screen.
			get { return OnFlyChange && !SetupMode && !IsFullScreen; }
		}

		public void UndoContent(Boolean disposePreviousTileContentViewModel) {
			// The undo is not done here: an UndoTileRequest for the tile's position is broadcast,
			// with the content view model as the sender.
			broker.Broadcast(this.TileContentViewModel, new UndoTileRequest(this.TilePositionInQuadContainer));
		}
		#endregion

		#region disposing

		/// <summary>
		/// The control and content view model are freed only when disposing is true, but the event
		/// handler lists are cleared in both cases.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					if (TileContent != null) {
						this.userControlResolver.Release(TileContent);
					}
					TileContentViewModel?.Dispose();
				}
				DragOver = null;
				DropEvent = null;
				this.disposed = true;
			}
			base.Dispose(disposing);
		}

		#endregion
	}
	/// <summary>
	/// Cancel starts as false, so a DragOver handler must set it to true to refuse the drop.
	/// </summary>
	public class DragOverEventArgs : System.ComponentModel.CancelEventArgs {
		public DragOverEventArgs(DragOverArgs dragOverArgs) {
			Cancel = false;
			DragOverArgs = dragOverArgs;
		}

		public DragOverArgs DragOverArgs { get; private set; }
	}

}
