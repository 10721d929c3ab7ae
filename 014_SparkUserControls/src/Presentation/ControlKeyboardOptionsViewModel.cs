/*
 * Keeps a bindable list of view models, one for each control keyboard the manager knows, and
 * tracks which one is selected. Initialize rebuilds the list from the manager's current keyboards
 * and remembers the wanted uid. Keyboards that appear later are added on the dispatcher, and the
 * remembered uid is retried if nothing is selected yet. SelectControlKeyboard changes the
 * selection directly, and the disposed flag blocks selection calls and queued dispatcher work
 * after Dispose.
 */
using Spark.Client.Sdk.ControlKeyboards;
using Spark.DAL;
using Spark.UserControls.Presentation.ComponentModel;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Linq;

namespace Spark.UserControls.Presentation {
	public class ControlKeyboardOptionsViewModel : AbstractViewModel {

		#region attributes

		/// <summary>
		/// The uid asked for in the last Initialize call, kept so a keyboard that appears after the
		/// list was built can still be selected; Guid.Empty means no request is pending.
		/// </summary>
		private Guid controlKeyboardUidToBeSelected;
		private readonly IViewModelResolver viewModelResolver;
		private readonly IControlKeyboardManager controlKeyboardManager;
		private bool disposed;

		#endregion

		#region constructor

		public ControlKeyboardOptionsViewModel(IMessageBroker messageBroker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IViewModelResolver viewModelResolver,
			IControlKeyboardManager controlKeyboardManager, ICommonSettingsFactory commonSettingsFactory)
			: base(messageBroker, dispatcher, systemTouchSupported, commonSettingsFactory) {

			this.viewModelResolver = viewModelResolver;
			this.controlKeyboardManager = controlKeyboardManager;
			// The subscription lasts for the object's lifetime and is removed only in
			// Dispose(true).
			this.controlKeyboardManager.OnControlKeyboardAppear += ControlKeyboardManager_OnControlKeyboardAppear;
			this.controlKeyboardUidToBeSelected = Guid.Empty;
			this.disposed = false;

			this.SetInitialPropertyValue(() => ControlKeyboardVMs, new ObservableCollection<ControlKeyboardViewModel>());
			this.SetInitialPropertyValue(() => SelectedControlKeyboardVM, () => { return null; });
		}

		public void Initialize(Guid selectedControlKeyboardUid) {
			// The previous child view models are disposed before the collection is replaced with a
			// new instance, not changed in place.
			this.ControlKeyboardVMs.ForEach(it => it.Dispose());
			var controlKeyboardVMs = this.controlKeyboardManager.ControlKeyboards
				.Select(it => this.viewModelResolver.GetViewModel<ControlKeyboardViewModel>().Initialize(it));
			this.ControlKeyboardVMs = new ObservableCollection<ControlKeyboardViewModel>(controlKeyboardVMs);
			this.controlKeyboardUidToBeSelected = selectedControlKeyboardUid;
			// If the uid is not in the list yet, the selection becomes null and the appear handler
			// tries again.
			this.SelectedControlKeyboardVM = this.ControlKeyboardVMs.FirstOrDefault(it => it.InstanceUid == selectedControlKeyboardUid);
		}

		#endregion

		#region properties

		public ObservableCollection<ControlKeyboardViewModel> ControlKeyboardVMs {
			get { return this.GetPropertyValue(() => this.ControlKeyboardVMs); }
			private set { this.SetPropertyValue(() => this.ControlKeyboardVMs, value); }
		}

		public ControlKeyboardViewModel SelectedControlKeyboardVM {
			get { return this.GetPropertyValue(() => this.SelectedControlKeyboardVM); }
			set { this.SetPropertyValue(() => this.SelectedControlKeyboardVM, value); }
		}

		#endregion

		#region event handlers

		private void ControlKeyboardManager_OnControlKeyboardAppear(object sender, ControlKeyboardStatusChangedArgs e) {
			// The add runs through the dispatcher, together with a check on the disposed flag, so
			// a keyboard appearing after disposal does not touch the cleared list.
			dispatcher.SafeAccessAsync(() => {
				this.ControlKeyboardVMs.Add(this.viewModelResolver.GetViewModel<ControlKeyboardViewModel>().Initialize(e.ControlKeyboard));
				// This only fills an empty selection, so an existing choice is never replaced by a
				// late arrival.
				if (this.SelectedControlKeyboardVM == null && this.controlKeyboardUidToBeSelected != Guid.Empty) {
					this.SelectedControlKeyboardVM = this.ControlKeyboardVMs.FirstOrDefault(it => it.InstanceUid == this.controlKeyboardUidToBeSelected);
				}
			}, () => !this.disposed);
		}

		#endregion

		#region public methods

		public void SelectControlKeyboard(Guid controlKeyboardUid) {
			if (disposed) {
				return;
			}
			// Reassignment is skipped when the keyboard is already selected; a uid that is not in
			// the list clears the selection to null.
			if (this.SelectedControlKeyboardVM == null || this.SelectedControlKeyboardVM.InstanceUid != controlKeyboardUid) {
				this.SelectedControlKeyboardVM = this.ControlKeyboardVMs.FirstOrDefault(it => it.InstanceUid == controlKeyboardUid);
			}
		}

		#endregion

		#region disposing

		/// <summary>
		/// Children are disposed and the event is unhooked only once, while base.Dispose is called
		/// on every call.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (!disposed) {
				if (disposing) {
					this.ControlKeyboardVMs.ForEach(it => it.Dispose());
					this.ControlKeyboardVMs.Clear();
					this.controlKeyboardManager.OnControlKeyboardAppear -= ControlKeyboardManager_OnControlKeyboardAppear;
				}
				this.disposed = true;
			}
			base.Dispose(disposing);
		}

		#endregion
	}
}
