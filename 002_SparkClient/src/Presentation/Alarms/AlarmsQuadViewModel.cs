/*
 * Hosts one alarms view model at a time in a dockable pane and switches it between a live view
 * model and a history view model. The live one is resolved in the constructor, and the history one
 * is resolved only on the first switch to playback; both instances are then kept and reused. One
 * change handler on CurrentViewModel keeps the mode flag, command availability, status text and
 * title in step. It also hides the outgoing child, shows the incoming one, and moves the
 * SelectedAlarm observer between them. Tile operations are forwarded to the current child's
 * QuadViewModel, and Dispose releases the observer and both children.
 */
using System;
using System.Linq.Expressions;
using Spark.Utils;
using Spark.UserControls;
using Spark.Utils.MVVM;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Observers;
using Topics.Radical.Model;
using Spark.Utils.Messaging;
using Spark.Utils.Services;
using Spark.DAL;
using Spark.Localization;
using Spark.Client.Presentation.Docking;
using Spark.UserControls.Types;

namespace Spark.Client.Presentation.Alarms
{
	public class AlarmsQuadViewModel : AbstractDockableViewModel
	{
		static readonly log4net.ILog log = log4net.LogManager.GetLogger (typeof (AlarmsQuadViewModel));
		/// <summary>
		/// Applied only by Initialize, and only when a current view model exists.
		/// </summary>
		static readonly ushort MIN_WIDTH = 1000 ;
		static readonly ushort MIN_HEIGHT = 600 ;


		readonly IViewModelResolver viewModelResolver;

		AlarmsLiveViewModel alarmsLiveViewModel;
		AlarmsHistoryViewModel alarmsHistoryViewModel;
		/// <summary>
		/// Watches SelectedAlarm on whichever child is current, so the title follows only the
		/// visible child; it is replaced on every switch.
		/// </summary>
		PropertyChangedMonitor<AbstractAlarmsViewModel> propertyObserverForCurrentVM;
		#region constructor
		public AlarmsQuadViewModel(IMessageBroker broker,
		                           ISmartDispatcher dispatcher,
		                          ISystemTouchSupported systemTouchSupported,
		                          IViewModelResolver viewModelResolver,
		                          ICommonSettingsFactory commonSettingsFactory):base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			this.viewModelResolver = viewModelResolver;
			disposed = false;

			alarmsLiveViewModel = this.viewModelResolver.GetViewModel<AlarmsLiveViewModel>();
			alarmsHistoryViewModel = null ;
			propertyObserverForCurrentVM = null;
			// The CurrentViewModel change handler is registered below, after the initial value is
			// set at 47, so it never runs for the live view model; the observer is therefore
			// created here by hand.
			CreatePropertyObserverForCurrentViewModel(alarmsLiveViewModel);
						
			// Commands and Initialize later parse ContentId with new Guid(...), which throws
			// unless the string is in Guid format.
			SetInitialPropertyValue(() => ContentId, DocsPanesContentIds.AlarmsQuadView.ToString());
			SetInitialPropertyValue (() => CurrentViewModel, alarmsLiveViewModel);
			SetInitialPropertyValue (() => IsInLiveMode, true);

			GetPropertyMetadata(() => CurrentViewModel).OnChanged((pvc) =>
				{
					// Set before the EvaluateCanExecute calls, because both switch commands decide
					// their availability from IsInLiveMode.
					IsInLiveMode = pvc.NewValue is AlarmsLiveViewModel;
					
					SwitchToPlaybackCommand.EvaluateCanExecute ();
					SwitchToLiveCommand.EvaluateCanExecute ();
					EvaluateQuadStatus ();
					EvaluateTitle ();

					// The outgoing child is hidden and its observer stopped before the incoming
					// child is shown. This way only one SelectedAlarm observer is active at a
					// time.
					if(pvc.OldValue != null)
					{
						if(pvc.OldValue.CanHide) 
						{
							pvc.OldValue.Hide();
						}
						
						DeletePropertyObserverForCurrentViewModel();
					}
					
					if(pvc.NewValue != null)
					{
						if(pvc.NewValue.CanShow) 
						{
							pvc.NewValue.Show();
						}
						
						CreatePropertyObserverForCurrentViewModel(pvc.NewValue);
					}
				}
			);

			CloseCommand = Topics.Radical.Windows.Input.DelegateCommand.Create ().OnExecute (
				o => {
					try
					{
						// If ContentId is not a valid Guid, the constructor throws and the handler
						// below logs it at debug level. The close request is then not broadcast.
						broker.Broadcast(this, new CloseDocumentRequested(new Guid(ContentId)));
					} catch ( Exception e)
					{
						log.Debug("Failed to cast AlarmQuadView ContentId to Guid",e);
					}
				}).OnCanExecute(o=>
				    {
						return true;
					});

			SwitchToPlaybackCommand = Topics.Radical.Windows.Input.DelegateCommand.Create ().OnExecute (
				o => {
					// On the first playback request the history view model is resolved, stamped
					// with this container's Guid, and initialized. Later requests reuse the same
					// instance with its state.
					if(alarmsHistoryViewModel == null) {
                        alarmsHistoryViewModel = this.viewModelResolver.GetViewModel<AlarmsHistoryViewModel>();
						alarmsHistoryViewModel.QuadContainerId=new Guid(ContentId);
						QuadContainerId = alarmsHistoryViewModel.QuadContainerId;
						alarmsHistoryViewModel.Initialize();
					}

					CurrentViewModel = alarmsHistoryViewModel;
				}).OnCanExecute(o=>
				    {
						return IsInLiveMode;
					});

			SwitchToLiveCommand = Topics.Radical.Windows.Input.DelegateCommand.Create ().OnExecute (
				o => {
					// Resolves a live view model only when the field is null; unlike the history
					// branch, no Initialize call is made.
					if(alarmsLiveViewModel ==  null) {
						alarmsLiveViewModel = this.viewModelResolver.GetViewModel<AlarmsLiveViewModel>();
						alarmsLiveViewModel.QuadContainerId=new Guid(ContentId);
						QuadContainerId = alarmsLiveViewModel.QuadContainerId;	
					}

					CurrentViewModel = alarmsLiveViewModel;	
				}).OnCanExecute(o=>
				   {
						return !IsInLiveMode;
					});

			// The tooltips are rebuilt from localized strings on every read, so a culture change
			// only needs to raise their change notifications.
			PropertyObserver.For<AlarmsQuadViewModel>(this).Observe(m => m.SelectedCulture).Changed +=(m, p) =>
			{
				OnPropertyChanged(()=>GotoLiveToolTip);
				OnPropertyChanged(()=>GotoHistoryToolTip);
			};

		}
		#endregion
		#region public methods

		public void Initialize(AlarmsQuadViewVisualizationMode visualizationMode)
		{
			// Stamps the container Guid on the live view model, not on CurrentViewModel, and sets
			// status text, title and minimum size.
			if(CurrentViewModel!=null) {
				alarmsLiveViewModel.QuadContainerId = new Guid(ContentId);
				QuadContainerId = alarmsLiveViewModel.QuadContainerId;
				EvaluateQuadStatus ();
				EvaluateTitle ();
				IsStatusQuadStringVisible = true;
				MinWidth = MIN_WIDTH;
				MinHeight = MIN_HEIGHT;
            }
		}
		#endregion

		#region public properties

		public AbstractAlarmsViewModel CurrentViewModel {
			get{
				return GetPropertyValue(() => CurrentViewModel);
			}
			private set {
				SetPropertyValue(() => CurrentViewModel, value);
			}
		}

		public Topics.Radical.Windows.Input.DelegateCommand SwitchToLiveCommand { get; private set; }

		public Topics.Radical.Windows.Input.DelegateCommand SwitchToPlaybackCommand { get; private set; }

		public string StatusQuadString {
			get { return GetPropertyValue(() => StatusQuadString); }
			private set { SetPropertyValue(() => StatusQuadString, value); }
		}

		public bool IsStatusQuadStringVisible {
			get { return GetPropertyValue(() => IsStatusQuadStringVisible); }
			private set { SetPropertyValue(() => IsStatusQuadStringVisible, value); }
		}

		public bool IsInLiveMode {
			get{
				return GetPropertyValue(() => IsInLiveMode);
			}
			private set {
				SetPropertyValue(() => IsInLiveMode, value);
			}
		}

		public string GotoLiveToolTip
		{
			get{
				return string.Format ("{0} {1}", Strings.GoTo, Strings.AlarmsQuadLiveTitle);
			}
		}

		public string GotoHistoryToolTip
		{
			get{
				return string.Format ("{0} {1}", Strings.GoTo, Strings.AlarmsQuadHistoryTitle);
			}
		}
		#endregion

		#region public quad methods
		/// <summary>
		/// Forwards to the current child's quad; CurrentViewModel must be non-null or this throws.
		/// </summary>
		public void EmptyTile(int tileIndex, bool isFullScreen)
		{
			CurrentViewModel.QuadViewModel.EmptyTile(tileIndex, isFullScreen);
		}

		public void InsertTile(AbstractViewModel abstractViewModel)
		{
			CurrentViewModel.QuadViewModel.InsertTile(abstractViewModel);
		}	
		#endregion

		#region private methods
		void EvaluateTitle ()
		{			
			// For example, a selected alarm with Description "Door open" gives that title; no
			// current child or no selected alarm gives an empty title.
			if( CurrentViewModel != null && CurrentViewModel.SelectedAlarm != null) {
				Title = CurrentViewModel.SelectedAlarm.Description;
			} else {
				Title = string.Empty;
			}
		}
		
		/// <summary>
		/// If CurrentViewModel is neither type, including null, StatusQuadString keeps its previous
		/// value.
		/// </summary>
		void EvaluateQuadStatus () {
			if (CurrentViewModel is AlarmsLiveViewModel) {
				StatusQuadString = Strings.AlarmsQuadLiveTitle;
			} else if (CurrentViewModel is AlarmsHistoryViewModel) {
				StatusQuadString = Strings.AlarmsQuadHistoryTitle;
			}
		}

		private void CreatePropertyObserverForCurrentViewModel(AbstractAlarmsViewModel vm)
		{
			propertyObserverForCurrentVM = PropertyObserver.For<AbstractAlarmsViewModel>(vm);
            propertyObserverForCurrentVM.Observe(m => m.SelectedAlarm).Changed +=(m,p)=>	{ EvaluateTitle(); };
		}

		private void DeletePropertyObserverForCurrentViewModel()
		{
			if(propertyObserverForCurrentVM!=null)
			{
				propertyObserverForCurrentVM.StopMonitoring();
				// Clearing the field makes a second call, such as one from Dispose after a switch,
				// a no-op.
				propertyObserverForCurrentVM = null;
			}
		}
		#endregion
		#region private dispose methods
		bool disposed;

		protected override void Dispose (bool disposing)
		{
			// The flag makes repeated Dispose calls skip this class's cleanup, while base.Dispose
			// is still called every time.
			if (disposed == false)
			{
				if (disposing)
				{
					DeletePropertyObserverForCurrentViewModel();

					alarmsLiveViewModel?.Dispose();
					alarmsHistoryViewModel?.Dispose();
				}
				alarmsLiveViewModel = null;
				alarmsHistoryViewModel = null;

				disposed = true;
			}
			base.Dispose(disposing);
			
		}
		#endregion

	
	}
}
