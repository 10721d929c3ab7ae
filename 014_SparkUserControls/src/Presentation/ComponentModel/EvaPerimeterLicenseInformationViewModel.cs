/*
 * Shows the license state of a perimeter module by copying values from the module and its server
 * settings into the inherited license properties. Initialize stores the module, and the change
 * handler registered in the constructor moves event subscriptions from the previous module to the
 * new one. Each subscribed module or server-settings event queues a fresh run of Initialize on the
 * dispatcher, skipped once this instance is disposed, so every displayed value is recomputed from
 * the module rather than patched from the event data. Dispose with disposing true unsubscribes
 * from the current module.
 */
using System;
using System.Linq.Expressions;

using Topics.Radical;
using Topics.Radical.ComponentModel;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;

using Spark;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Services;

namespace Spark.UserControls.Presentation.ComponentModel
{
	/// <summary>
	/// A view model responsible to present the license information related with the EvaPeriemter.
	/// </summary>
	public class EvaPerimeterLicenseInformationViewModel : LicenseInformationViewModel
	{
		#region Private Fields

		/// <summary>
		/// Indicates whether or not this instance has been disposed.
		/// </summary>
		private bool disposed;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="EvaPerimeterLicenseInformationViewModel"/> class.
		/// </summary>
		public EvaPerimeterLicenseInformationViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
			: base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			this.disposed = false;

			this.SetInitialPropertyValue(() => EvaPerimeterModule, () => default(IEvaPerimeterModule));
			
			// Detaching from the old value before attaching to the new one keeps events from a
			// replaced module from re-running Initialize here; both helpers accept null, so the
			// first assignment and a reset to null are handled.
			this.GetPropertyMetadata(() => EvaPerimeterModule)
				.OnChanged((pvc) =>
				{
					this.DetachModuleEventHandlers(pvc.OldValue);
					this.AttachModuleEventHandlers(pvc.NewValue);
				});
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Initialize the License information represented by this instance.
		/// </summary>
		/// <param name="module">The EvaPerimeterModule to be presented by this instance.</param>
		public void Initialize(IEvaPerimeterModule module)
		{
			// Assigning the property here triggers the subscription swap set up in the
			// constructor.
			this.EvaPerimeterModule = module;

			this.LicenseName = Strings.EvaPerimeterLicense;
			// Falls back to an empty address when either the module or its node is missing.
			this.NodeAddress = this.EvaPerimeterModule != null && this.EvaPerimeterModule.Node != null ? this.EvaPerimeterModule.Node.DisplayAddress : String.Empty;

			// Every value below depends on this whole chain being present; if any link is null the
			// else branch shows zero channels, no expiry and no connection.
			if (this.EvaPerimeterModule != null && this.EvaPerimeterModule.ServerSettings != null && this.EvaPerimeterModule.ServerSettings.License != null)
			{
				IEvaPerimeterServerLicense license = this.EvaPerimeterModule.ServerSettings.License;
				
				// Repeats the same null chain and additionally requires a Licensed status, so a
				// license object that exists can still show as not licensed.
				this.EvaluateIsLicensed();

				this.IsTrialAvailable = license.IsTrial;
				
				if (this.IsTrialAvailable)
				{
					this.PermanentChannels = 0;
					// A negative total is clamped to 0 before the unsigned cast, so for example -3
					// shows as 0 trial channels while 8 shows as 8.
					this.TrialChannels = (uint)(license.TotalChannels >= 0 ? license.TotalChannels : 0);
					this.ExpirationDate = license.ExpirationDate;
					this.IsExpired = this.EvaPerimeterModule.ServerSettings.LicenseStatus == EvaPerimeterLicenseStatus.Expired;
					this.IsExpiring = this.EvaPerimeterModule.ServerSettings.IsLicenseAboutToExpire;
				}
				else
				{
					this.PermanentChannels = (uint)(license.TotalChannels >= 0 ? license.TotalChannels : 0);
					this.TrialChannels = 0;
					// DateTime.MaxValue serves as the no-expiry value for permanent licenses,
					// which also never report expired or expiring.
					this.ExpirationDate = DateTime.MaxValue;
					this.IsExpired = false;
					this.IsExpiring = false;
				}

				// Any status except NotLicensed, including Expired, counts as the license service
				// being available.
				this.IsLicenseServiceAvailable = this.EvaPerimeterModule.ServerSettings.LicenseStatus != EvaPerimeterLicenseStatus.NotLicensed;
				
				this.IsConnected = this.EvaPerimeterModule.IsConnected;
				
			}
			else
			{
				this.PermanentChannels = 0;
				this.TrialChannels = 0;
				this.ExpirationDate = DateTime.MaxValue;
				this.IsExpired = false;
				this.IsExpiring = false;
				this.IsConnected = false;
				this.IsLicenseServiceAvailable = false;
			}
		}
		#endregion

		#region EvaPerimeterModule
		/// <summary>
		/// Gets or sets the value of the property 
		/// <see cref="EvaPerimeterModule"/>.
		/// </summary>
		public IEvaPerimeterModule EvaPerimeterModule
		{
			get { return GetPropertyValue(() => EvaPerimeterModule); }
			private set { SetPropertyValue(() => EvaPerimeterModule, value); }
		}
		#endregion

		#region Private Methods
		
		private void AttachModuleEventHandlers(IEvaPerimeterModule module)
		{
			if (module != null)
			{
				module.OnIsConnectedChanged += this.EvaPerimeterModule_OnIsConnectedChanged;
				
				module.OnServerStatusChanged += this.EvaPerimeterModule_OnServerStatusChanged;
				
				// Server-settings events are subscribed only if the settings object exists when
				// the module is attached.
				if (module.ServerSettings != null)
				{
					module.ServerSettings.OnResourceChanged += this.EvaPerimeterServerSettings_OnResourceChanged;
					module.ServerSettings.OnLicenseStatusChanged += this.EvaPerimeterServerSettings_OnLicenseStatusChanged;
					module.ServerSettings.OnLicenseAboutToExpireStatusChanged += this.ServerSettings_OnLicenseAboutToExpireStatusChanged;
				}
			}
		}

		private void DetachModuleEventHandlers(IEvaPerimeterModule module)
		{
			if (module != null)
			{
				module.OnIsConnectedChanged -= this.EvaPerimeterModule_OnIsConnectedChanged;
				
				module.OnServerStatusChanged -= this.EvaPerimeterModule_OnServerStatusChanged;
				
				if (module.ServerSettings != null)
				{
					module.ServerSettings.OnResourceChanged -= this.EvaPerimeterServerSettings_OnResourceChanged;
					module.ServerSettings.OnLicenseStatusChanged -= this.EvaPerimeterServerSettings_OnLicenseStatusChanged;
					module.ServerSettings.OnLicenseAboutToExpireStatusChanged -= this.ServerSettings_OnLicenseAboutToExpireStatusChanged;
				}
			}
		}

		private void EvaPerimeterModule_OnIsConnectedChanged(object sender, EntityEventArgs e)
		{
			// The second delegate gates the queued update, so an event arriving after disposal
			// changes nothing.
			this.dispatcher.SafeAccessAsync
			(
				() => { this.Initialize(this.EvaPerimeterModule); },
				() => !this.disposed
			);
		}
		
		private void EvaPerimeterModule_OnServerStatusChanged(object sender, EnumStatusEventArgs<EvaPerimeterServerStatus> e)
		{
			this.dispatcher.SafeAccessAsync
			(
				() => { this.Initialize(this.EvaPerimeterModule); },
				() => !this.disposed
			);
		}
		
		private void EvaPerimeterServerSettings_OnResourceChanged(object sender, ResourceEventArgs e)
		{
			// Resource changes for other kinds of resources are ignored.
			if (e.Resource is IEvaPerimeterServerSettings)
			{
				this.dispatcher.SafeAccessAsync
				(
					() => { this.Initialize(this.EvaPerimeterModule); },
					() => !this.disposed
				);
			}
		}

		private void EvaPerimeterServerSettings_OnLicenseStatusChanged(object sender, EnumStatusEventArgs<EvaPerimeterLicenseStatus> e)
		{
			this.dispatcher.SafeAccessAsync
			(
				() => { this.Initialize(this.EvaPerimeterModule); },
				() => !this.disposed
			);
		}

		private void ServerSettings_OnLicenseAboutToExpireStatusChanged(object sender, BooleanStatusEventArgs e)
		{
			this.dispatcher.SafeAccessAsync
			(
				() => { this.Initialize(this.EvaPerimeterModule); },
				() => !this.disposed
			);
		}

		private void EvaluateIsLicensed()
		{
			// The && chain stops at the first null link, so no member of a missing object is read.
			this.IsLicensed =
				this.EvaPerimeterModule != null &&
				this.EvaPerimeterModule.ServerSettings != null &&
				this.EvaPerimeterModule.ServerSettings.License != null &&
				this.EvaPerimeterModule.ServerSettings.LicenseStatus == EvaPerimeterLicenseStatus.Licensed;
		}
		#endregion

		#region Dispose
		
		/// <summary>
		/// Dispose the resources used by this instance.
		/// </summary>
		/// <param name="disposing">Indicates whether or not the garbage collector has already
		/// reclaimed the managed resources.</param>
		protected override void Dispose(bool disposing)
		{
			if (!this.disposed)
			{
				if (disposing)
				{
					// Unsubscribing only when disposing is true keeps the module from calling back
					// into this instance after an explicit dispose.
					this.DetachModuleEventHandlers(this.EvaPerimeterModule);
				}

				this.disposed = true;
			}

			// The base class is disposed on every call, even when this instance was already marked
			// disposed.
			base.Dispose(disposing);
		}

		#endregion
	}
}
