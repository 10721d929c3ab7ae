/*
 * Tracks licensing state from its own client SDK instance and exposes it for display: the active
 * license module, the perimeter modules, one entry per site license type or perimeter module in
 * LicenseInformations, and the Serial, Customer and Issuer strings. SDK module appear and expire
 * events are sent to the dispatcher, where they update LicenseModule or EvaPerimeterModules.
 * Assigning LicenseModule moves the resource handlers to the new module and rebuilds the site
 * entries. Changes to EvaPerimeterModules add or remove perimeter entries through the
 * CollectionChanged handler. Each dispatched callback carries a check on the disposed flag, and
 * Dispose unhooks the SDK and collection handlers and disposes every entry.
 */
namespace Spark.UserControls.Presentation
{
    using log4net;
    using Spark.Client.Sdk;
    using Spark.DAL;
    using Spark.UserControls.Presentation.ComponentModel;
    using Spark.Utils;
    using Spark.Utils.MVVM;
    using Spark.Utils.Services;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Collections.Specialized;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using Topics.Radical.ComponentModel.Messaging;
    using Topics.Radical.Linq;
    using Topics.Radical.Model;


    public class LicensesInformationsViewModel : AbstractViewModel
    {
        #region [ Members ]

        /// <summary>
        /// Shared logger, used here only to record clipboard failures.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger(typeof(LicensesInformationsViewModel));


        /// <summary>
        /// Created from the factory in the constructor; its module events are subscribed there and
        /// unsubscribed in Dispose.
        /// </summary>
        private readonly IClientSdk clientSdk;
        private readonly IViewModelResolver viewModelResolver;
        /// <summary>
        /// Set once by Dispose; every dispatched callback passes a !disposed condition, so queued
        /// work can see that the view model has been torn down.
        /// </summary>
        private bool disposed;

        #endregion

        #region [ Constructor ]

        public LicensesInformationsViewModel(IMessageBroker broker, ISmartDispatcher dispatcher, ISystemTouchSupported systemTouchSupported, IClientSdkFactory clientSdkFactory, IViewModelResolver viewModelResolver, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // avoid using singleton
            this.clientSdk = clientSdkFactory.Create();

            // Handlers are attached before the initial state is read from the SDK, and each
            // handler forwards its work to the dispatcher.
            this.clientSdk.OnModuleAppear += ClientSdk_OnModuleAppear;
            this.clientSdk.OnModuleExpire += ClientSdk_OnModuleExpire;

            this.viewModelResolver = viewModelResolver;
            this.disposed = false;

            // These defaults are set before the OnChanged callbacks below are registered, so none
            // of those callbacks run for them.
            SetInitialPropertyValue(() => this.AreLicensesInformationsAvailable, false);
            SetInitialPropertyValue<ILicenseModule>(() => this.LicenseModule, () => null);
            SetInitialPropertyValue(() => this.EvaPerimeterModules, new ObservableCollection<IEvaPerimeterModule>());
            SetInitialPropertyValue(() => this.LicenseInformations, new ObservableCollection<LicenseInformationViewModel>());
            SetInitialPropertyValue(() => this.Serial, String.Empty);
            SetInitialPropertyValue(() => this.Customer, String.Empty);
            SetInitialPropertyValue(() => this.Issuer, String.Empty);

            // Hooked before any module is added, so every module added later, including those read
            // from the SDK at the end of the constructor, produces a perimeter entry.
            this.EvaPerimeterModules.CollectionChanged += EvaPerimeterModules_CollectionChanged;

            #region [ Property Changed Subscriptions ]

            // Runs when LicenseModule is assigned a new value: handlers move from the old module
            // to the new one, and then the site entries are built or removed.
            GetPropertyMetadata(() => LicenseModule).OnChanged(pvc =>
                {
                    DetachLicenseModuleEventHandlers(pvc.OldValue);
                    AttachLicenseModuleEventHandlers(pvc.NewValue);

                    // When the module is cleared, all site license entries are removed and
                    // disposed, and perimeter entries stay.
                    if (pvc.NewValue == null)
                    {
                        // ToList takes a snapshot of the matches so that removing items from
                        // LicenseInformations does not disturb the enumeration.
                        LicenseInformations
                            .OfType<SiteLicenseInformationViewModel>()
                            .ToList()
                            .ForEach(vm =>
                            {
                                LicenseInformations.Remove(vm);
                                vm.Dispose();
                            });
                    }
                    else
                    {
                        // If there are no licenses 
                        if (!pvc.NewValue.Licenses.Any())
                        {
                            // A module with no licenses still gets one entry of type Local;
                            // Module_OnResourceAppear removes it once a non-local license arrives.
                            var siteLicenseVm = this.viewModelResolver.GetViewModel<SiteLicenseInformationViewModel>();
                            if (siteLicenseVm != null)
                            {
                                siteLicenseVm.Initialize(pvc.NewValue, LicenseTypes.Local);
                                LicenseInformations.Insert(0, siteLicenseVm);
                            }                         
                        }
                        else
                        {
                            // One entry per distinct license type, each inserted at index 0.
                            // Example: types A, B, A give distinct A then B, so the final order is
                            // B, A, ahead of any existing entries.
                            pvc.NewValue.Licenses
                                .Select(l => l.LicenseType)
                                .Distinct()
                                .ForEach(licenseType =>
                                {
                                    var siteLicenseVm = this.viewModelResolver.GetViewModel<SiteLicenseInformationViewModel>();
                                    if (siteLicenseVm != null)
                                    {
                                        siteLicenseVm.Initialize(pvc.NewValue, licenseType);
                                        LicenseInformations.Insert(0, siteLicenseVm);
                                    }
                                });
                        }
                    }

                    // Availability depends on LicenseModule being non-null, so it is recomputed
                    // after each module change.
                    EvaluateAreLicensesInformationAvailable();
                });

            // The CanCopy properties are computed, so their change notification is raised by hand
            // whenever the source string changes.
            GetPropertyMetadata(() => this.Serial).OnChanged(pvc =>
                {
                    OnPropertyChanged(() => this.CanCopySerialToClipboard);
                });

            GetPropertyMetadata(() => this.Customer).OnChanged(pvc =>
            {
                OnPropertyChanged(() => this.CanCopyCustomerToClipboard);
            });

            GetPropertyMetadata(() => this.Issuer).OnChanged(pvc =>
                {
                    OnPropertyChanged(() => this.CanCopyIssuerToClipboard);
                });

            #endregion

            // SDK is already initialized
            if (this.clientSdk.IsConnected || this.clientSdk.IsReconnecting)
            {
                // This assignment runs the LicenseModule OnChanged callback above, which attaches
                // the resource handlers and builds the site entries.
                this.LicenseModule = this.clientSdk.GetActiveLicenseModule();

                // Each Add raises CollectionChanged, which creates one perimeter entry per module.
                this.clientSdk.GetModules<IEvaPerimeterModule>()
                    .ForEach(module => this.EvaPerimeterModules.Add(module));
            }

            // Also runs when the SDK is neither connected nor reconnecting, so the flag holds a
            // computed value in every case.
            EvaluateAreLicensesInformationAvailable();

            // The LicenseModule callback does not recompute these strings, so this call fills them
            // for the module read above.
            EvaluateSerialCustomerIssuer();
        }

        #endregion

        #region [ Properties ]

        /// <summary>
        /// True when a license module is present or at least one perimeter module exists; kept
        /// current by EvaluateAreLicensesInformationAvailable.
        /// </summary>
        public Boolean AreLicensesInformationsAvailable
        {
            get { return GetPropertyValue(() => AreLicensesInformationsAvailable); }
            private set { SetPropertyValue(() => AreLicensesInformationsAvailable, value); }
        }

        public ILicenseModule LicenseModule
        {
            get { return GetPropertyValue(() => LicenseModule); }
            private set { SetPropertyValue(() => LicenseModule, value); }
        }

        public ObservableCollection<IEvaPerimeterModule> EvaPerimeterModules
        {
            get { return GetPropertyValue(() => EvaPerimeterModules); }
            private set { SetPropertyValue(() => EvaPerimeterModules, value); }
        }

        /// <summary>
        /// Site license entries are inserted at the front and perimeter entries are appended at the
        /// end.
        /// </summary>
        public ObservableCollection<LicenseInformationViewModel> LicenseInformations
        {
            get { return GetPropertyValue(() => LicenseInformations); }
            private set { SetPropertyValue(() => LicenseInformations, value); }
        }

        /// <summary>
        /// Serial, Customer and Issuer are written by EvaluateSerialCustomerIssuer and are empty
        /// when there is no module or no license carries a non-blank value.
        /// </summary>
        public String Serial
        {
            get { return GetPropertyValue(() => Serial); }
            protected set { SetPropertyValue(() => Serial, value); }
        }

        public String Customer
        {
            get { return GetPropertyValue(() => Customer); }
            protected set { SetPropertyValue(() => Customer, value); }
        }

        public String Issuer
        {
            get { return GetPropertyValue(() => Issuer); }
            protected set { SetPropertyValue(() => Issuer, value); }
        }

        #endregion


        /// <summary>
        /// State changes only inside dispatcher callbacks; any other module type is ignored.
        /// </summary>
        private void ClientSdk_OnModuleAppear(Object sender, ModuleEventArgs e)
        {
            if (e.Module is ILicenseModule) // handle License Module arrival
            {
                this.dispatcher.SafeAccessAsync(() =>
                    {
                        // The assignment runs the LicenseModule OnChanged callback, which rebuilds
                        // the site entries for the new module.
                        this.LicenseModule = e.Module as ILicenseModule;
                    },
                    () => !disposed);
            }
            else if (e.Module is IEvaPerimeterModule) // handle Eva Perimeter License Module arrival
            {
                this.dispatcher.SafeAccessAsync(() =>
                    {
                        IEvaPerimeterModule module = e.Module as IEvaPerimeterModule;                        
                        // The Contains check stops a module reported twice from producing two
                        // perimeter entries.
                        if (!this.EvaPerimeterModules.Contains(module))
                        {
                            this.EvaPerimeterModules.Add(module);
                        }
                    },
                    () => !this.disposed);
            }
        }

        private void ClientSdk_OnModuleExpire(Object sender, ModuleEventArgs e)
        {
            if (e.Module is ILicenseModule) // handle License Module expire
            {
                this.dispatcher.SafeAccessAsync(() =>
                    {
                        // Setting null runs the OnChanged callback, which detaches the resource
                        // handlers and removes and disposes every site entry.
                        this.LicenseModule = null;
                    },
                    () => !disposed);
            }
            else if (e.Module is IEvaPerimeterModule) // handle Eva Perimeter License Module expire
            {
                this.dispatcher.SafeAccessAsync(() =>
                    {
                        IEvaPerimeterModule module = e.Module as IEvaPerimeterModule;
                        // Removing the module raises CollectionChanged with Remove, which removes
                        // and disposes its perimeter entry.
                        if (this.EvaPerimeterModules.Contains(module))
                        {
                            this.EvaPerimeterModules.Remove(module);
                        }
                    },
                    () => !this.disposed);
            }
        }

        /// <summary>
        /// Attach and detach are paired in the LicenseModule callback, so only the current module's
        /// resource events reach this view model; null is accepted for the first assignment and for
        /// clearing.
        /// </summary>
        private void AttachLicenseModuleEventHandlers(ILicenseModule module)
        {
            if (module != null)
            {
                module.OnResourceAppear += Module_OnResourceAppear;
                module.OnResourceChanged += Module_OnResourceChanged;
                module.OnResourceExpire += Module_OnResourceExpire;
            }
        }

        private void DetachLicenseModuleEventHandlers(ILicenseModule module)
        {
            if (module != null)
            {
                module.OnResourceAppear -= Module_OnResourceAppear;
                module.OnResourceChanged -= Module_OnResourceChanged;
                module.OnResourceExpire -= Module_OnResourceExpire;
            }
        }

        private void Module_OnResourceAppear(Object sender, ResourceEventArgs e)
        {
            var license = e.Resource as ILicense;

            // Resources that are not licenses, or licenses created locally, are ignored.
            if ((license != null) && !license.IsLocallyCreated)
            {
                this.dispatcher.SafeAccessAsync(() =>
                            {
                                // Keeps at most one site entry per license type; another license
                                // of a type already shown only refreshes the strings.
                                if (LicenseInformations.OfType<SiteLicenseInformationViewModel>().FirstOrDefault(vm => vm.LicenseType == license.LicenseType) == null)
                                {
                                    var siteLicenseVm = viewModelResolver.GetViewModel<SiteLicenseInformationViewModel>();
                                    if (siteLicenseVm != null)
                                    {
                                        siteLicenseVm.Initialize(this.LicenseModule, license.LicenseType);
                                        LicenseInformations.Insert(0, siteLicenseVm);

                                        // Removes the Local entry that was added when the module
                                        // had no licenses, now that a license entry exists.
                                        var viewLicenseVm = LicenseInformations.OfType<SiteLicenseInformationViewModel>().FirstOrDefault(v => v.LicenseType == LicenseTypes.Local);
                                        if (viewLicenseVm != null)
                                        {
                                            LicenseInformations.Remove(viewLicenseVm);
                                            viewLicenseVm.Dispose();
                                        }
                                    }
                                }

                                // Runs whether or not an entry was added, since the new license
                                // may supply the serial, customer or issuer.
                                EvaluateSerialCustomerIssuer();
                            },
                            () => !disposed);
            }
        }

        private void Module_OnResourceChanged(Object sender, ResourceEventArgs e)
        {
            // A changed resource only affects the three strings; the entries are not rebuilt.
            this.dispatcher.SafeAccessAsync(() =>
                        {
                            EvaluateSerialCustomerIssuer();
                        },
                        () => !disposed);
        }

        private void Module_OnResourceExpire(Object sender, ResourceEventArgs e)
        {
            var license = e.Resource as ILicense;

            // Resources that are not licenses, or licenses removed locally, are ignored.
            if ((license != null) && !license.IsLocallyRemoved)
            {
                this.dispatcher.SafeAccessAsync(() =>
                            {
                                // The entry goes only when no remaining license in the module has
                                // that type. Example: with two type A licenses, one expiring
                                // leaves the A entry in place.
                                if (LicenseModule.Licenses.Where(l => l.LicenseType == license.LicenseType).None())
                                {
                                    var siteLicenseVm = LicenseInformations.OfType<SiteLicenseInformationViewModel>().FirstOrDefault(vm => vm.LicenseType == license.LicenseType);
                                    if (siteLicenseVm != null)
                                    {
                                        LicenseInformations.Remove(siteLicenseVm);
                                        siteLicenseVm.Dispose();
                                    }
                                }

                                EvaluateSerialCustomerIssuer();
                            },
                            () => !disposed);
            }
        }

        /// <summary>
        /// Keeps the perimeter entries in LicenseInformations in step with EvaPerimeterModules,
        /// then refreshes the availability flag.
        /// </summary>
        private void EvaPerimeterModules_CollectionChanged(Object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (e.NewItems != null)
                    {                        
                        foreach (var item in e.NewItems)
                        {
                            var module = item as IEvaPerimeterModule;
                            if (module != null)
                            {
                                // Each added module gets a new view model from the resolver; a
                                // null result means no entry is added.
                                var evaViewModel = viewModelResolver.GetViewModel<EvaPerimeterLicenseInformationViewModel>();

                                if (evaViewModel != null)
                                {
                                    evaViewModel.Initialize(module);
                                    this.LicenseInformations.Add(evaViewModel);
                                }
                            }
                        }
                    }

                    break;

                // Reset shares the Remove path, which acts only on the items listed in OldItems.
                case NotifyCollectionChangedAction.Reset:
                case NotifyCollectionChangedAction.Remove:
                    if (e.OldItems != null)
                    {
                        foreach (var item in e.OldItems)
                        {
                            IEvaPerimeterModule module = item as IEvaPerimeterModule;

                            if (module != null) 
                            {
                                // Entries are matched to modules by Uid, not by reference.
                                var evaViewModel = this.LicenseInformations
                                    .OfType<EvaPerimeterLicenseInformationViewModel>()
                                    .FirstOrDefault(v => v.EvaPerimeterModule != null && v.EvaPerimeterModule.Uid == module.Uid);

                                if (evaViewModel != null)
                                {
                                    this.LicenseInformations.Remove(evaViewModel);
                                    evaViewModel.Dispose();
                                }
                            }
                        }
                    }

                    break;
            }

            EvaluateAreLicensesInformationAvailable();
        }

        private void EvaluateAreLicensesInformationAvailable()
        {
            // Example: no license module but one perimeter module gives true; no module and an
            // empty collection gives false.
            this.AreLicensesInformationsAvailable = ((LicenseModule != null) || (EvaPerimeterModules.Count > 0));
        }

        #region [ Copy paste stuff ]

        /// <summary>
        /// False for a null, empty or whitespace-only Serial; the Serial OnChanged callback raises
        /// its change.
        /// </summary>
        public Boolean CanCopySerialToClipboard
        {
            get { return !String.IsNullOrWhiteSpace(this.Serial); }
        }
        public void CopySerialToClipboard()
        {
            // A clipboard failure is logged and not rethrown, so the caller sees no exception.
            try
            {
                Clipboard.SetText(this.Serial);
            }
            catch (Exception ex)
            {
                log.Error("Error saving Serial to Clipboard.", ex);
            }
        }

        /// <summary>
        /// False for a null, empty or whitespace-only Customer; the Customer OnChanged callback
        /// raises its change.
        /// </summary>
        public Boolean CanCopyCustomerToClipboard
        {
            get { return !String.IsNullOrWhiteSpace(this.Customer); }
        }
        /// <summary>
        /// A clipboard failure is logged and not rethrown.
        /// </summary>
        public void CopyCustomerToClipboard()
        {
            try
            {
                Clipboard.SetText(this.Customer);
            }
            catch (Exception ex)
            {
                log.Error("Error saving Customer to Clipboard.", ex);
            }
        }

        /// <summary>
        /// False for a null, empty or whitespace-only Issuer; the Issuer OnChanged callback raises
        /// its change.
        /// </summary>
        public Boolean CanCopyIssuerToClipboard
        {
            get { return !String.IsNullOrWhiteSpace(this.Issuer); }
        }
        /// <summary>
        /// A clipboard failure is logged and not rethrown.
        /// </summary>
        public void CopyIssuerToClipboard()
        {
            try
            {
                Clipboard.SetText(this.Issuer);
            }
            catch (Exception ex)
            {
                log.Error("Error saving Issuer to Clipboard.", ex);
            }
        }
        #endregion


        /// <summary>
        /// Each value is searched separately, so the three may come from different licenses.
        /// Example: license 1 has serial S1 and a blank customer, license 2 has customer C2, so
        /// Serial is S1 and Customer is C2.
        /// </summary>
        private void EvaluateSerialCustomerIssuer()
        {
            if (LicenseModule != null)
            {
                // Find first licence with non-empty Serial number
                var lic = LicenseModule.Licenses.FirstOrDefault(l => !String.IsNullOrWhiteSpace(l.SerialNumber));
                this.Serial = (lic != null) ? lic.SerialNumber : String.Empty;

                // Find first licence with non-empty Customer
                lic = LicenseModule.Licenses.FirstOrDefault(l => !String.IsNullOrWhiteSpace(l.Customer));
                this.Customer = (lic != null) ? lic.Customer : String.Empty;

                // Find first licence with non-empty Issuer
                lic = LicenseModule.Licenses.FirstOrDefault(l => !String.IsNullOrWhiteSpace(l.Issuer));
                this.Issuer = (lic != null) ? lic.Issuer : String.Empty;
            }
            else
            {
                this.Serial = String.Empty;
                this.Customer = String.Empty;
                this.Issuer = String.Empty;
            }
        }

        /// <summary>
        /// Managed cleanup runs only when disposing is true, and the disposed flag makes later
        /// calls skip it.
        /// </summary>
        protected override void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    this.clientSdk.OnModuleAppear -= ClientSdk_OnModuleAppear;
                    this.clientSdk.OnModuleExpire -= ClientSdk_OnModuleExpire;

                    // Each entry is disposed before the collection is cleared.
                    this.LicenseInformations.ForEach(vm => vm.Dispose());
                    this.LicenseInformations.Clear();

                    // Setting null runs the OnChanged callback, which detaches the resource
                    // handlers from the old module.
                    this.LicenseModule = null;

                    // The handler is removed before Clear, so clearing the modules does not go
                    // through the perimeter entry logic.
                    this.EvaPerimeterModules.CollectionChanged -= EvaPerimeterModules_CollectionChanged;
                    this.EvaPerimeterModules.Clear();
                }

                disposed = true;
            }

            // Important!
            // Always call base.Dispose(disposing); in the bottom!
            base.Dispose(disposing);
        }
    }
}
