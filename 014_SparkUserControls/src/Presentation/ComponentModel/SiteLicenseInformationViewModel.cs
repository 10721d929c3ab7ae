using System;
using System.ComponentModel;
using System.Linq;
using Spark.DAL;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;
using Spark.Client.Sdk;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Services;

namespace Spark.UserControls.Presentation.ComponentModel
{
    /// <summary>
	/// Site license information model
	/// </summary>
	public class SiteLicenseInformationViewModel : LicenseInformationViewModel
	{
		private bool disposed = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="SiteLicenseInformationViewModel"/> class.
		/// </summary>
		/// <param name="broker">broker</param>
		/// <param name="dispatcher">dispatcher</param>
		/// <param name="systemTouchSupported">systemTouchSupported</param>
		/// <param name="commonSettingsFactory">CommonSettings factory</param>
		public SiteLicenseInformationViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory) : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
		{
			SetInitialPropertyValue(() => LicenseModule, () => null);
			SetInitialPropertyValue(() => LicenseType, LicenseTypes.None);
			SetInitialPropertyValue(() => PermanentLicense, () => null);
			SetInitialPropertyValue(() => TrialLicense, () => null);

			GetPropertyMetadata(() => LicenseModule).OnChanged(pvc =>
			{
				DetachModuleEventHandlers(pvc.OldValue);
				AttachModuleEventHandlers(pvc.NewValue);
				EvaluateIsLicensed();
			});

			GetPropertyMetadata(() => LicenseType).OnChanged(pvc =>
			{
				switch (pvc.NewValue)
				{
					case LicenseTypes.Onvif:
						LicenseName = Strings.OnvifChannelLicenseTitle;
						break;
					case LicenseTypes.Enterprise:
						LicenseName = Strings.NorvarenChannelLicenseTitle;
						break;
					case LicenseTypes.Professional:
						LicenseName = Strings.ProfessionalChannelLicenseTitle;
						break;
					case LicenseTypes.Standard:
						LicenseName = Strings.SmartChannelLicenseTitle;
						break;
					default:
						LicenseName = string.Format("{0} - {1}", Strings.SiteLicense, Strings.NotLicensed);
						break;
				}

				EvaluateIsLicensed();
			});

			GetPropertyMetadata(() => PermanentLicense).OnChanged(pvc =>
			{
				DetachLicenseEventhandlers(pvc.OldValue);
				AttachLicenseEventhandlers(pvc.NewValue);
				EvaluateIsLicensed();
			});

			GetPropertyMetadata(() => TrialLicense).OnChanged(pvc =>
			{
				DetachLicenseEventhandlers(pvc.OldValue);
				AttachLicenseEventhandlers(pvc.NewValue);
				EvaluateIsLicensed();
			});
		}

		/// <summary>
		/// Initializes the specified module.
		/// </summary>
		/// <param name="module">The module.</param>
		/// <param name="licenseType">Type of the license.</param>
		public void Initialize(ILicenseModule module, LicenseTypes licenseType)
		{
			LicenseType = licenseType;
			LicenseModule = module;
			if (LicenseModule != null)
			{
				NodeAddress = LicenseModule.Node != null ? LicenseModule.Node.DisplayAddress : string.Empty;
				IsConnected = LicenseModule.IsConnected;
				IsLicenseServiceAvailable = LicenseModule.IsLicenseServiceAvailable;

				var license = LicenseModule.Licenses.FirstOrDefault(l => l.LicenseType == LicenseType && !l.IsTrial);
				var trialLicense = LicenseModule.Licenses.FirstOrDefault(l => l.LicenseType == LicenseType && l.IsTrial);

				InitializePermanentLicense(license);
				InitializeTrialLicense(trialLicense);
			}
			else
			{
				NodeAddress = string.Empty;
				IsConnected = false;
				IsLicenseServiceAvailable = false;
				InitializePermanentLicense(null);
				InitializeTrialLicense(null);
			}
		}

		/// <summary>
		/// Initializes the permanent license.
		/// </summary>
		/// <param name="license">The license.</param>
		private void InitializePermanentLicense(ILicense license)
		{
			PermanentLicense = license;
			if (PermanentLicense != null)
			{
				PermanentChannels = (uint)PermanentLicense.Total;
			}
			else
			{
				PermanentChannels = 0;
			}
		}

		/// <summary>
		/// Initializes the trial license.
		/// </summary>
		/// <param name="license">The license.</param>
		private void InitializeTrialLicense(ILicense license)
		{
			TrialLicense = license;
			if (TrialLicense != null)
			{
                IsTrialAvailable = true;
                TrialChannels = (uint)TrialLicense.Total;
				ExpirationDate = TrialLicense.ExpirationDate;
				IsExpired = TrialLicense.IsExpired;
				IsExpiring = TrialLicense.IsExpiring;
			}
			else
			{
				TrialChannels = 0;
                IsTrialAvailable = false;
				ExpirationDate = DateTime.MaxValue;
				IsExpired = false;
				IsExpiring = false;
			}
		}

		/// <summary>
		/// Gets the license module.
		/// </summary>
		public ILicenseModule LicenseModule
		{
			get { return GetPropertyValue(() => LicenseModule); }
			private set { SetPropertyValue(() => LicenseModule, value); }
		}

		/// <summary>
		/// Gets the type of the license.
		/// </summary>
		/// <value>The type of the license.</value>
		public LicenseTypes LicenseType
		{
			get { return GetPropertyValue(() => LicenseType); }
			private set { SetPropertyValue(() => LicenseType, value); }
		}

		/// <summary>
		/// Gets the permanent license.
		/// </summary>
		public ILicense PermanentLicense
		{
			get { return GetPropertyValue(() => PermanentLicense); }
			private set { SetPropertyValue(() => PermanentLicense, value); }
		}

		/// <summary>
		/// Gets the trial license.
		/// </summary>
		public ILicense TrialLicense
		{
			get { return GetPropertyValue(() => TrialLicense); }
			private set { SetPropertyValue(() => TrialLicense, value); }
		}

		/// <summary>
		/// Attaches the module event handlers.
		/// </summary>
		/// <param name="module">The module.</param>
		private void AttachModuleEventHandlers(ILicenseModule module)
		{
			if (module != null)
			{
				module.OnIsConnectedChanged += Module_OnIsConnectedChanged;
				module.OnResourceAppear += Module_OnResourceAppear;
				module.OnResourceExpire += Module_OnResourceExpire;
			}
		}

		/// <summary>
		/// Detaches the module event handlers.
		/// </summary>
		/// <param name="module">The module.</param>
		private void DetachModuleEventHandlers(ILicenseModule module)
		{
			if (module != null)
			{
				module.OnIsConnectedChanged -= Module_OnIsConnectedChanged;
				module.OnResourceAppear -= Module_OnResourceAppear;
			    module.OnResourceExpire -= Module_OnResourceExpire;
			}
		}

		/// <summary>
		/// Handles the OnIsConnectedChanged event of the Module control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Spark.Client.Sdk.EntityEventArgs"/> instance containing the event data.</param>
		private void Module_OnIsConnectedChanged(object sender, EntityEventArgs e)
		{
			dispatcher.SafeAccessAsync(() =>
			{
                IsConnected = e.Entity.IsConnected;
            }, () => !disposed);
		}

		/// <summary>
		/// Handles the OnResourceAppear event of the Module control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Spark.Client.Sdk.ResourceEventArgs"/> instance containing the event data.</param>
		private void Module_OnResourceAppear(object sender, ResourceEventArgs e)
		{
			var license = e.Resource as ILicense;
			if (license != null && !license.IsLocallyCreated && license.LicenseType == LicenseType)
			{
			    dispatcher.SafeAccessAsync(() =>
			    {
			        if (license.IsTrial)
			        {
			            InitializeTrialLicense(license);
			        }
			        else
			        {
			            InitializePermanentLicense(license);
			        }
			    }, () => !disposed);
			}
		}

		/// <summary>
		/// Handles the OnResourceExpire event of the Module control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Spark.Client.Sdk.ResourceEventArgs"/> instance containing the event data.</param>
		private void Module_OnResourceExpire(object sender, ResourceEventArgs e)
		{
			var license = e.Resource as ILicense;
			if (license != null && !license.IsLocallyRemoved && license.LicenseType == LicenseType)
			{
				dispatcher.SafeAccessAsync(() =>
				{
					if (license.IsTrial)
					{
					    InitializeTrialLicense(null);
					}
					else
					{
					    InitializePermanentLicense(null);
					}
				}, () => !disposed);
			}
		}

		/// <summary>
		/// Attaches the license event handlers.
		/// </summary>
		/// <param name="license">The license.</param>
		private void AttachLicenseEventhandlers(ILicense license)
		{
			if (license != null)
			{
				license.OnResourceChanged += License_OnResourceChanged;
				license.OnIsExpiredStatusChanged += License_OnIsExpiredStatusChanged;
				license.OnIsExpiringStatusChanged += License_OnIsExpiringStatusChanged;
			}
		}

		/// <summary>
		/// Detaches the license eventhandlers.
		/// </summary>
		/// <param name="license">The license.</param>
		private void DetachLicenseEventhandlers(ILicense license)
		{
			if (license != null)
			{
				license.OnResourceChanged -= License_OnResourceChanged;
				license.OnIsExpiredStatusChanged -= License_OnIsExpiredStatusChanged;
				license.OnIsExpiringStatusChanged -= License_OnIsExpiringStatusChanged;
			}
		}

		/// <summary>
		/// Handles the OnResourceChanged event of the License control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Spark.Client.Sdk.ResourceEventArgs"/> instance containing the event data.</param>
		private void License_OnResourceChanged(object sender, ResourceEventArgs e)
		{
			var license = e.Resource as ILicense;
		    if (license != null && !license.IsLocallyChanged)
			{
				dispatcher.SafeAccessAsync(() =>
				{
				    if (license.IsTrial)
				    {
				        InitializeTrialLicense(license);
				    }
				    else
				    {
				        InitializePermanentLicense(license);
				    }
				}, () => !disposed);
            }
		}

		/// <summary>
		/// Handles the OnIsExpiredStatusChanged event of the License control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Spark.Client.Sdk.BooleanStatusEventArgs"/> instance containing the event data.</param>
		private void License_OnIsExpiredStatusChanged(object sender, BooleanStatusEventArgs e)
		{
			dispatcher.SafeAccessAsync(() =>
			{
			    IsExpired = e.NewValue;
			}, () => !disposed);
		}

		/// <summary>
		/// Handles the OnIsExpiringStatusChanged event of the License control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Spark.Client.Sdk.BooleanStatusEventArgs"/> instance containing the event data.</param>
		private void License_OnIsExpiringStatusChanged(object sender, BooleanStatusEventArgs e)
		{
			dispatcher.SafeAccessAsync(() =>
			{
				IsExpiring = e.NewValue;
			}, () => !disposed);
		}

		private void EvaluateIsLicensed()
		{
			IsLicensed = LicenseType != LicenseTypes.None &&
						 LicenseModule != null &&
						 LicenseModule.Licenses.Any() &&
						 (PermanentLicense != null || TrialLicense != null);
		}

		protected override void Dispose(bool disposing)
		{
			if (!disposed)
			{
				if (disposing)
				{
					//remove event handlers
					DetachModuleEventHandlers(LicenseModule);
				}

				// Indicate that the instance has been disposed.
				disposed = true;
			}

			// Call base class implementation.
			base.Dispose(disposing);
		}
	}
}
