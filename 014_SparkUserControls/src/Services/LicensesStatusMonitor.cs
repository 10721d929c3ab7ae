/*
 * Watches the client SDK for license-related modules and resources and keeps one boolean,
 * AreLicensesInWarning, which raises OnAreLicensesInWarningChanged whenever its value flips. The
 * constructor subscribes to SDK connection and module events. If the SDK is already identified, it
 * also collects the current license modules and resources. Each collected module or resource gets
 * handlers attached, and those handlers, like the SDK ones, re-run EvaluateAreLicensesInWarning.
 * The evaluation queries the SDK directly rather than reading the two tracked lists; the lists
 * record which objects carry handlers so they can be detached on expiry or disposal, and each is
 * guarded by its own reader-writer lock.
 */
using Spark.Client.Sdk;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Topics.Radical.Linq;

namespace Spark.UserControls.Services
{
    public class LicensesStatusMonitor : ILicensesStatusMonitor, IDisposable
    {
        /// <summary>
        /// Module Type values that count as license modules; appear and expire events for any other
        /// module type are ignored.
        /// </summary>
        private static readonly string[] LICENSE_MODULE_TYPES = { "Spark.Module.License", "Spark.Module.EvaPerimeter" };
        /// <summary>
        /// Resource Type values whose resources get handlers attached; matched with case-sensitive
        /// default string equality.
        /// </summary>
        private static readonly string[] LICENSE_RESOURCE_TYPES = { "license", "evaperimeterserversettings" };
        /// <summary>
        /// Status names whose changes trigger a re-evaluation. Contains uses case-sensitive default
        /// string equality, so a status must match an entry exactly, including the mixed case of
        /// "arechannelsAvailable".
        /// </summary>
        private static readonly string[] LICENSE_STATUS_NAMES =
        {
            "expired", "expiring",
            "licensesservice", "serverstatus",
            "arechannelsAvailable",
            "licensestatus"
        };

        private readonly IClientSdk clientSdk;

        /// <summary>
        /// Modules currently carrying this monitor's handlers, unique by Uid; read or changed only
        /// while holding licenseModulesLock.
        /// </summary>
        private List<IModule> licenseModules;
        private ReaderWriterLockSlim licenseModulesLock;

        private List<IResource> licenseResources;
        private ReaderWriterLockSlim licenseResourcesLock;

        /// <summary>
        /// Backing field of AreLicensesInWarning; starts false and stays false until the first
        /// evaluation, which the constructor does not run.
        /// </summary>
        private bool areLicensesInWarning;

        public LicensesStatusMonitor(IClientSdkFactory clientSdkFactory)
        {
            this.clientSdk = clientSdkFactory.Create();
            this.clientSdk.OnConnectionStatusChanged += ClientSdk_OnConnectionStatusChanged;
            this.clientSdk.OnModuleAppear += ClientSdk_OnModuleAppear;
            this.clientSdk.OnModuleExpire += ClientSdk_OnModuleExpire;

            this.licenseModules = new List<IModule>();
            // Recursion support is required: FillLicenseModules holds the write lock while
            // AddLicenseModule enters an upgradeable read lock and then the write lock again on
            // the same thread, which a non-recursive ReaderWriterLockSlim rejects with
            // LockRecursionException.
            this.licenseModulesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            this.licenseResources = new List<IResource>();
            this.licenseResourcesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            // Only an identified SDK is queried for existing modules and resources; otherwise they
            // are picked up later as the SDK raises appear events.
            if (this.clientSdk.IsIdentified)
            {
                FillLicenseModules();
                FillLicenseResources();
            }

            this.disposed = false;
        }

        #region ILicensesStatusMonitor Members

        public bool AreLicensesInWarning
        {
            get
            {
                return this.areLicensesInWarning;
            }

            // The event fires only on an actual change and runs synchronously on whichever thread
            // raised the SDK, module or resource event that led to the evaluation.
            set
            {
                if (this.areLicensesInWarning != value)
                {
                    this.areLicensesInWarning = value;

                    if (this.OnAreLicensesInWarningChanged != null)
                    {
                        this.OnAreLicensesInWarningChanged(this, EventArgs.Empty);
                    }
                }
            }
        }

        public event EventHandler OnAreLicensesInWarningChanged;

        #endregion

        #region LicenseModules Helpers Methods

        /// <summary>
        /// Adds every module of each license module type under the write lock; any exception ends
        /// the fill silently, keeping the modules added before it.
        /// </summary>
        private void FillLicenseModules()
        {
            this.licenseModulesLock.EnterWriteLock();
            try
            {
                LICENSE_MODULE_TYPES.ForEach(moduleType =>
                {
                    this.clientSdk.GetModules(moduleType).ForEach(module =>
                    {
                        AddLicenseModule(module);
                    });
                });
            }
            catch (Exception)
            {
                //// do nothing
            }
            finally
            {
                this.licenseModulesLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Handlers are detached before the list is cleared so no dropped module keeps calling into
        /// this monitor.
        /// </summary>
        private void ClearLicenseModules()
        {
            this.licenseModulesLock.EnterWriteLock();
            try
            {
                this.licenseModules.ForEach(module =>
                {
                    DetachModuleEventHandlers(module);
                });

                this.licenseModules.Clear();
            }
            catch (Exception)
            {
                //// do nothing
            }
            finally
            {
                this.licenseModulesLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Returns true only when the module is new by Uid and was added with handlers attached;
        /// null and duplicates return false, and callers use the result to decide whether to
        /// re-evaluate. Only one thread can hold the upgradeable lock at a time, so no other thread
        /// can add the same Uid between the duplicate check and the insert.
        /// </summary>
        private bool AddLicenseModule(IModule module)
        {
            if (module == null)
            {
                return false;
            }

            this.licenseModulesLock.EnterUpgradeableReadLock();
            try
            {
                if (!this.licenseModules.Any(m => m.Uid == module.Uid))
                {
                    licenseModulesLock.EnterWriteLock();
                    try
                    {
                        this.licenseModules.Add(module);
                        AttachModuleEventHandlers(module);

                        return true;
                    }
                    catch (Exception)
                    {
                        //// do nothing

                        return false;
                    }
                    finally
                    {
                        this.licenseModulesLock.ExitWriteLock();
                    }
                }

                return false;
            }
            catch (Exception)
            {
                //// do nothing

                return false;
            }
            finally
            {
                this.licenseModulesLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Guid.Empty counts as no module and returns false without locking. Returns true only when
        /// a tracked module with that Uid was removed, and in that case its handlers are detached.
        /// </summary>
        private bool RemoveLicenseModule(Guid moduleUid)
        {
            if (moduleUid == Guid.Empty)
            {
                return false;
            }

            this.licenseModulesLock.EnterUpgradeableReadLock();
            try
            {
                var module = this.licenseModules.FirstOrDefault(m => m.Uid == moduleUid);
                if (module != null)
                {
                    this.licenseModulesLock.EnterWriteLock();
                    try
                    {
                        if (this.licenseModules.Remove(module))
                        {
                            DetachModuleEventHandlers(module);

                            return true;
                        }
                        else
                        {
                            //// failed to remove
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        //// do nothing

                        return false;
                    }
                    finally
                    {
                        this.licenseModulesLock.ExitWriteLock();
                    }
                }

                return false;
            }
            catch (Exception)
            {
                //// do nothing

                return false;
            }
            finally
            {
                this.licenseModulesLock.ExitUpgradeableReadLock();
            }
        }

        #endregion
        #region LicenseResources Helper Methods

        /// <summary>
        /// Same pattern as FillLicenseModules, but resources are fetched from the SDK by type,
        /// independently of the tracked modules.
        /// </summary>
        private void FillLicenseResources()
        {
            this.licenseResourcesLock.EnterWriteLock();
            try
            {
                LICENSE_RESOURCE_TYPES.ForEach(resourceType =>
                {
                    this.clientSdk.GetResources(resourceType).ForEach(resource =>
                    {
                        AddLicenseResource(resource);
                    });
                });
            }
            catch (Exception)
            {
                //// do nothing
            }
            finally
            {
                this.licenseResourcesLock.ExitWriteLock();
            }
        }

        private void ClearLicenseResources()
        {
            this.licenseResourcesLock.EnterWriteLock();
            try
            {
                this.licenseResources.ForEach(resource =>
                {
                    DetachResourceEventHandlers(resource);
                });

                this.licenseResources.Clear();
            }
            catch (Exception)
            {
                //// do nothing
            }
            finally
            {
                this.licenseResourcesLock.ExitWriteLock();
            }
        }

        /// <summary>
        /// Mirrors AddLicenseModule for resources: null or an already tracked Uid returns false,
        /// and a new resource is added with its handlers attached.
        /// </summary>
        private bool AddLicenseResource(IResource resource)
        {
            if (resource == null)
            {
                return false;
            }

            this.licenseResourcesLock.EnterUpgradeableReadLock();
            try
            {
                if (!this.licenseResources.Any(r => r.Uid == resource.Uid))
                {
                    licenseResourcesLock.EnterWriteLock();
                    try
                    {
                        this.licenseResources.Add(resource);
                        AttachResourceEventHandlers(resource);

                        return true;
                    }
                    catch (Exception)
                    {
                        //// do nothing

                        return false;
                    }
                    finally
                    {
                        this.licenseResourcesLock.ExitWriteLock();
                    }
                }

                return false;
            }
            catch (Exception)
            {
                //// do nothing

                return false;
            }
            finally
            {
                this.licenseResourcesLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Mirrors RemoveLicenseModule for resources, detaching handlers only when the resource was
        /// really removed.
        /// </summary>
        private bool RemoveLicenseResource(Guid resourceUid)
        {
            if (resourceUid == Guid.Empty)
            {
                return false;
            }

            this.licenseResourcesLock.EnterUpgradeableReadLock();
            try
            {
                var resource = this.licenseResources.FirstOrDefault(m => m.Uid == resourceUid);
                if (resource != null)
                {
                    this.licenseResourcesLock.EnterWriteLock();
                    try
                    {
                        if (this.licenseResources.Remove(resource))
                        {
                            DetachResourceEventHandlers(resource);

                            return true;
                        }
                        else
                        {
                            //// failed to remove
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        //// do nothing

                        return false;
                    }
                    finally
                    {
                        this.licenseResourcesLock.ExitWriteLock();
                    }
                }

                return false;
            }
            catch (Exception)
            {
                //// do nothing

                return false;
            }
            finally
            {
                this.licenseResourcesLock.ExitUpgradeableReadLock();
            }
        }

        #endregion

        /// <summary>
        /// Recomputes the warning flag from the current SDK state and assigns it through the
        /// property, so listeners hear only of changes. An SDK that is disconnected, disconnecting
        /// or connecting means no warning. Otherwise the active license module decides first, and
        /// the EvaPerimeter modules are checked only if it reports no warning.
        /// </summary>
        private void EvaluateAreLicensesInWarning()
        {
            if (this.clientSdk.IsDisconnected || this.clientSdk.IsDisconnecting || this.clientSdk.IsConnecting)
            {
                AreLicensesInWarning = false;
                return;
            }

            var licenseModule = this.clientSdk.GetActiveLicenseModule();
            // A missing or disconnected license module, an unavailable license service or an empty
            // license list each count as a warning.
            if (licenseModule != null && licenseModule.IsConnected)
            {
                if (licenseModule.IsLicenseServiceAvailable)
                {
                    if (licenseModule.Licenses.Any())
                    {
                        // Only trial licenses matter here: with one expired non-trial license and
                        // one valid trial license, Any finds no expired or expiring trial and the
                        // flag becomes false.
                        AreLicensesInWarning = licenseModule.Licenses.Any(l => l.IsTrial && (l.IsExpired || l.IsExpiring));
                    }
                    else
                    {
                        AreLicensesInWarning = true;
                    }
                }
                else
                {
                    AreLicensesInWarning = true;
                }
            }
            else
            {
                AreLicensesInWarning = true;
            }

            // Any EvaPerimeter module with no server settings, a lost connection, a server not
            // Running or a license status other than Valid raises the warning; with no such
            // modules Any is false and the flag stays false. The null check comes first so the
            // short-circuiting || never reads LicenseStatus on null settings.
            if (!AreLicensesInWarning)
            {
                var evaPerimeterModules = this.clientSdk.GetModules<IEvaPerimeterModule>();
                AreLicensesInWarning = evaPerimeterModules.Any
                (
                    m =>
                        m.ServerSettings == null ||
                        !m.IsConnected ||
                        m.ServerStatus != EvaPerimeterServerStatus.Running ||
                        m.ServerSettings.LicenseStatus != EvaPerimeterLicenseStatus.Valid
                );
            }
        }

        /// <summary>
        /// Every connection status change re-evaluates, which is how the flag returns to false on
        /// disconnect.
        /// </summary>
        private void ClientSdk_OnConnectionStatusChanged(object sender, ConnectionStatusArgs args)
        {
            EvaluateAreLicensesInWarning();
        }

        /// <summary>
        /// A re-evaluation runs only when the module was new by Uid, so a repeated appear event for
        /// the same module does nothing.
        /// </summary>
        private void ClientSdk_OnModuleAppear(object sender, ModuleEventArgs e)
        {
            if (LICENSE_MODULE_TYPES.Contains(e.Module.Type))
            {
                if (AddLicenseModule(e.Module))
                {
                    EvaluateAreLicensesInWarning();
                }
            }
        }

        /// <summary>
        /// Likewise, an expire event re-evaluates only when a tracked module was actually removed.
        /// </summary>
        private void ClientSdk_OnModuleExpire(object sender, ModuleEventArgs e)
        {
            if (LICENSE_MODULE_TYPES.Contains(e.Module.Type))
            {
                if (RemoveLicenseModule(e.Module.Uid))
                {
                    EvaluateAreLicensesInWarning();
                }
            }
        }

        /// <summary>
        /// Attaches the same four handlers that DetachModuleEventHandlers removes, so detaching
        /// leaves none behind; the Uid check in AddLicenseModule keeps a module from being
        /// subscribed twice.
        /// </summary>
        private void AttachModuleEventHandlers(IModule module)
        {
            if (module != null)
            {
                module.OnIsConnectedChanged += Module_OnIsConnectedChanged;

                module.OnResourceAppear += Module_OnResourceAppear;
                module.OnResourceExpire += Module_OnResourceExpire;

                module.OnStatusChanged += Module_OnStatusChanged;
            }
        }

        private void DetachModuleEventHandlers(IModule module)
        {
            if (module != null)
            {
                module.OnIsConnectedChanged -= Module_OnIsConnectedChanged;

                module.OnResourceAppear -= Module_OnResourceAppear;
                module.OnResourceExpire -= Module_OnResourceExpire;

                module.OnStatusChanged -= Module_OnStatusChanged;
            }
        }

        private void Module_OnIsConnectedChanged(object sender, EntityEventArgs e)
        {
            EvaluateAreLicensesInWarning();
        }

        /// <summary>
        /// Resources announced by any tracked module join the resource list; a newly added one
        /// triggers a re-evaluation.
        /// </summary>
        private void Module_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            if (LICENSE_RESOURCE_TYPES.Contains(e.Resource.Type))
            {
                if (AddLicenseResource(e.Resource))
                {
                    EvaluateAreLicensesInWarning();
                }
            }
        }

        private void Module_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            if (LICENSE_RESOURCE_TYPES.Contains(e.Resource.Type))
            {
                if (RemoveLicenseResource(e.Resource.Uid))
                {
                    EvaluateAreLicensesInWarning();
                }
            }
        }

        /// <summary>
        /// Module status changes count only for names listed in LICENSE_STATUS_NAMES.
        /// </summary>
        private void Module_OnStatusChanged(object sender, StatusEventArgs e)
        {
            if (LICENSE_STATUS_NAMES.Contains(e.Status.Name))
            {
                EvaluateAreLicensesInWarning();
            }
        }

        private void AttachResourceEventHandlers(IResource resource)
        {
            if (resource != null)
            {
                resource.OnResourceChanged += Resource_OnResourceChanged;
                resource.OnStatusChanged += Resource_OnStatusChanged;
            }
        }

        private void DetachResourceEventHandlers(IResource resource)
        {
            if (resource != null)
            {
                resource.OnResourceChanged -= Resource_OnResourceChanged;
                resource.OnStatusChanged -= Resource_OnStatusChanged;
            }
        }

        /// <summary>
        /// Any change to a tracked resource re-evaluates, whatever changed.
        /// </summary>
        private void Resource_OnResourceChanged(object sender, ResourceEventArgs e)
        {
            EvaluateAreLicensesInWarning();
        }

        private void Resource_OnStatusChanged(object sender, StatusEventArgs e)
        {
            if (LICENSE_STATUS_NAMES.Contains(e.Status.Name))
            {
                EvaluateAreLicensesInWarning();
            }
        }

        #region IDisposable Implementation

        private bool disposed;

        /// <summary>
        /// Unsubscribes from the SDK first so no new module events add entries while the lists are
        /// cleared, then detaches per-object handlers, then disposes the locks. The locks are set
        /// to null on both paths, so the list helpers must not run after disposal. The disposed
        /// flag makes repeated calls do nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // dispose managed resources

                    this.clientSdk.OnConnectionStatusChanged -= ClientSdk_OnConnectionStatusChanged;
                    this.clientSdk.OnModuleAppear -= ClientSdk_OnModuleAppear;
                    this.clientSdk.OnModuleExpire -= ClientSdk_OnModuleExpire;

                    ClearLicenseModules();
                    ClearLicenseResources();

                    this.licenseModulesLock.Dispose();
                    this.licenseResourcesLock.Dispose();
                }

                this.licenseModulesLock = null;
                this.licenseResourcesLock = null;

                this.disposed = true;
            }
        }

        /// <summary>
        /// The public Dispose always takes the managed path.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }

        #endregion
    }
}
