using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Spark.Client.Sdk;

using Topics.Radical.Linq;

namespace Spark.UserControls.Services
{
  /// <summary>
  /// 	Represent the events status monitor.
  /// </summary>
  public class EventsStatusMonitor
    : IEventsStatusMonitor,
      IDisposable
  {
    #region Members

    private readonly IClientSdk clientSdk;
    private List<IEventManagerModule> eventManagerModules;
    private ReaderWriterLockSlim eventManagerModulesLock;
    private List<IEvent> eventResources;
    private ReaderWriterLockSlim eventResourcesLock;

    #endregion
    
    #region Private properties

    private bool areEventsInWarning;

    #endregion

    #region Construction

    public EventsStatusMonitor(IClientSdkFactory clientSdkFactory)
    {
      // Iinitialize the client sdk.
      clientSdk = clientSdkFactory.Create();
      clientSdk.OnConnectionStatusChanged += ClientSdk_OnConnectionStatusChanged;
      clientSdk.OnModuleAppear += ClientSdk_OnModuleAppear;
      clientSdk.OnModuleExpire += ClientSdk_OnModuleExpire;

      // Initialize the event manager modules.
      eventManagerModules = new List<IEventManagerModule>();
      eventManagerModulesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

      // Initialize the event resources.
      eventResources = new List<IEvent>();
      eventResourcesLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

      // Fill the current situation.
      FillEventModules();
      FillEventResources();

      // Evaluate at the end of the inizialization.
      EvaluateAreEventsInWarning();

      disposed = false;
    }

    #endregion

    #region Public properties

    public bool AreEventsInWarning
    {
      get
      {
        return areEventsInWarning;
      }
      set
      {
        if (areEventsInWarning != value)
        {
          areEventsInWarning = value;

          // Fire event: OnAreEventsInWarningChanged.
          if (OnAreEventsInWarningChanged != null)
            OnAreEventsInWarningChanged(this, EventArgs.Empty);
        }
      }
    }

    #endregion

    #region Events

    public event EventHandler OnAreEventsInWarningChanged;

    #endregion

    #region Internal methods

    private void FillEventModules()
    {
      // Enter to the write lock.
      eventManagerModulesLock.EnterWriteLock();

      try
      {
        // Iterate the system event manager modules.
        clientSdk.GetModules<IEventManagerModule>().ForEach((module) =>
        {
          // Add the new event manager module to the list.
          AddEventManagerModule(module);
        });
      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        // Exits to the write lock.
        eventManagerModulesLock.ExitWriteLock();
      }
    }

    private void ClearEventManagerModules()
    {
      // Enter to the write lock.
      eventManagerModulesLock.EnterWriteLock();

      try
      {
        // Iterate the event manager modules.
        eventManagerModules.ForEach((module) =>
        {
          // Detach the module event handlers.
          DetachModuleEventHandlers(module);
        });

        // Clear the event manager modules.
        eventManagerModules.Clear();
      }
      catch (Exception ex)
      {
      }
      finally
      {
        // Exits to the write lock.
        eventManagerModulesLock.ExitWriteLock();
      }
    }

    private bool AddEventManagerModule(IEventManagerModule module)
    {
      if (module == null)
        return false;

      // Enter to the upgradeable read lock.
      eventManagerModulesLock.EnterUpgradeableReadLock();

      try
      {
        // Check that the module doesn't exist.
        if (eventManagerModules.All((m) => m.Uid != module.Uid))
        {
          // Enter to the write lock.
          eventManagerModulesLock.EnterWriteLock();

          try
          {
            // Add the event manager module.
            eventManagerModules.Add(module);

            // Attach the event handlers to the module.
            AttachModuleEventHandlers(module);

            return true;
          }
          catch (Exception ex)
          {
            return false;
          }
          finally
          {
            // Exits to the write lock.
            eventManagerModulesLock.ExitWriteLock();
          }
        }
      }
      catch (Exception ex)
      {
      }
      finally
      {
        // Exits to the upgradeable read lock.
        eventManagerModulesLock.ExitUpgradeableReadLock();
      }

      return false;
    }

    private bool RemoveEventsManagerModule(Guid moduleUid)
    {
      if (moduleUid == Guid.Empty)
        return false;

      // Enter to the upgradeable read lock.
      eventManagerModulesLock.EnterUpgradeableReadLock();

      try
      {
        IEventManagerModule existingEventManagerModule = null;

        // Get the stored module.
        existingEventManagerModule = eventManagerModules.FirstOrDefault((m) => m.Uid == moduleUid);
        if (existingEventManagerModule != null)
        {
          // Enter to the write lock.
          eventManagerModulesLock.EnterWriteLock();

          try
          {
            // Remove the event manager module.
            if (eventManagerModules.Remove(existingEventManagerModule) == true)
            {
              // Detach the event handlers of the module.
              DetachModuleEventHandlers(existingEventManagerModule);

              return true;
            }
            else
              return false;
          }
          catch (Exception ex)
          {
            return false;
          }
          finally
          {
            // Exits to the write lock.
            eventManagerModulesLock.ExitWriteLock();
          }
        }
      }
      catch (Exception ex)
      {
      }
      finally
      {
        // Exits to the upgradeable read lock.
        eventManagerModulesLock.ExitUpgradeableReadLock();
      }

      return false;
    }

    private void FillEventResources()
    {
      // Enter to the write lock.
      eventResourcesLock.EnterWriteLock();

      try
      {
        // Iterate the system event resources.
        clientSdk.GetResources<IEvent>().ForEach((resource) =>
        {
          // Add the new event resource to the list.
          AddEventResource(resource);
        });
      }
      catch (Exception)
      {
        throw;
      }
      finally
      {
        // Exits to the write lock.
        eventResourcesLock.ExitWriteLock();
      }
    }

    private void ClearEventResources()
    {
      // Enter to the write lock.
      eventResourcesLock.EnterWriteLock();

      try
      {
        // Iterate the event resources.
        eventResources.ForEach((resource) =>
        {
          // Detach the resource event handlers.
          DetachResourceEventHandlers(resource);
        });

        // Clear the event resources.
        eventResources.Clear();
      }
      catch (Exception ex)
      {
      }
      finally
      {
        // Exits to the write lock.
        eventResourcesLock.ExitWriteLock();
      }
    }

    private bool AddEventResource(IEvent resource)
    {
      if (resource == null)
        return false;

      // Enter to the uogradeable read lock.
      eventResourcesLock.EnterUpgradeableReadLock();

      try
      {
        // Check that the resource doesn't exist.
        if (eventResources.All((r) => r.Uid != resource.Uid))
        {
          // Enter to the write lock.
          eventResourcesLock.EnterWriteLock();

          try
          {
            // Add the event resource to the list.
            eventResources.Add(resource);

            // Attach the event handlers to the resource.
            AttachResourceEventHandlers(resource);

            return true;
          }
          catch (Exception ex)
          {
            return false;
          }
          finally
          {
            // Exits to the write lock.
            eventResourcesLock.ExitWriteLock();
          }
        }
      }
      catch (Exception ex)
      {
      }
      finally
      {
        // Exits to the upgradeable read lock.
        eventResourcesLock.ExitUpgradeableReadLock();
      }

      return false;
    }

    private bool RemoveEventResource(Guid resourceUid)
    {
      if (resourceUid == Guid.Empty)
        return false;

      // Enter to the upgradeable read lock.
      eventResourcesLock.EnterUpgradeableReadLock();

      try
      {
        IEvent existingEventResource = null;

        // Get the stored resource.
        existingEventResource = eventResources.FirstOrDefault((m) => m.Uid == resourceUid);
        if (existingEventResource != null)
        {
          // Enter to the write lock.
          eventResourcesLock.EnterWriteLock();

          try
          {
            // Remove the event resource to the list.
            if (eventResources.Remove(existingEventResource) == true)
            {
              // Detach the event handlers of the resource.
              DetachResourceEventHandlers(existingEventResource);

              return true;
            }
            else
              return false;
          }
          catch (Exception ex)
          {
            return false;
          }
          finally
          {
            // Exits to the write lock.
            eventResourcesLock.ExitWriteLock();
          }
        }
      }
      catch (Exception ex)
      {
      }
      finally
      {
        // Exits to the upgradeable read lock.
        eventResourcesLock.ExitUpgradeableReadLock();
      }

      return false;
    }

    private void EvaluateAreEventsInWarning()
    {
      if (clientSdk.IsDisconnected || clientSdk.IsDisconnecting || clientSdk.IsConnecting)
        AreEventsInWarning = false;
      else
      {
        bool inWarning;

        eventManagerModulesLock.EnterReadLock();
        try
        {
          inWarning = eventManagerModules.Any((it) => it == null || it.IsConnected == false);
        }
        finally
        {
          eventManagerModulesLock.ExitReadLock();
        }

        if (!inWarning)
        {
          eventResourcesLock.EnterReadLock();
          try
          {
            inWarning = eventResources.Any((it) => it.NotEvaluable);
          }
          finally
          {
            eventResourcesLock.ExitReadLock();
          }
        }

        AreEventsInWarning = inWarning;
      }
    }

    #endregion

    #region Events handlers

    private void ClientSdk_OnConnectionStatusChanged(object sender, ConnectionStatusArgs args)
    {
      // Evaluate the status of the client monitor.
      EvaluateAreEventsInWarning();
    }

    private void ClientSdk_OnModuleAppear(object sender, ModuleEventArgs e)
    {
      // Event manager module.
      if ((e.Module is IEventManagerModule) && 
          (AddEventManagerModule(e.Module as IEventManagerModule) == true))
        EvaluateAreEventsInWarning();
    }

    private void ClientSdk_OnModuleExpire(object sender, ModuleEventArgs e)
    {
      // Event manager module.
      if ((e.Module is IEventManagerModule) && 
          (RemoveEventsManagerModule(e.Module.Uid) == true))
        EvaluateAreEventsInWarning();
    }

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
      // Evaluate the status of the client monitor.
      EvaluateAreEventsInWarning();
    }

    private void Module_OnResourceAppear(object sender, ResourceEventArgs e)
    {
      // Event manager module.
      if ((e.Resource is IEvent) && 
          (AddEventResource(e.Resource as IEvent) == true))
        EvaluateAreEventsInWarning();
    }

    private void Module_OnResourceExpire(object sender, ResourceEventArgs e)
    {
      // Event manager module.
      if ((e.Resource is IEvent) &&
          (RemoveEventResource(e.Resource.Uid) == true))
        EvaluateAreEventsInWarning();
    }

    private void Module_OnStatusChanged(object sender, StatusEventArgs e)
    {
      // Evaluate the status of the client monitor.
      EvaluateAreEventsInWarning();
    }

    private void AttachResourceEventHandlers(IEvent resource)
    {
      if (resource != null)
      {
        resource.OnResourceChanged += Resource_OnResourceChanged;
        resource.OnNotEvaluableStatusChanged += Resource_OnNotEvaluableStatusChanged;
      }
    }

    private void DetachResourceEventHandlers(IEvent resource)
    {
      if (resource != null)
      {
        resource.OnResourceChanged -= Resource_OnResourceChanged;
        resource.OnNotEvaluableStatusChanged -= Resource_OnNotEvaluableStatusChanged;
      }
    }

    private void Resource_OnResourceChanged(object sender, ResourceEventArgs e)
    {
      // Evaluate the status of the client monitor.
      EvaluateAreEventsInWarning();
    }

    private void Resource_OnNotEvaluableStatusChanged(object sender, EventArgs e)
    {
      // Evaluate the status of the client monitor.
      EvaluateAreEventsInWarning();
    }

    #endregion

    #region IDisposable implementation

    private bool disposed;

    protected virtual void Dispose(bool disposing)
    {
      if (!disposed)
      {
        if (disposing)
        {
          // Dispose of managed objects.
          clientSdk.OnConnectionStatusChanged -= ClientSdk_OnConnectionStatusChanged;
          clientSdk.OnModuleAppear -= ClientSdk_OnModuleAppear;
          clientSdk.OnModuleExpire -= ClientSdk_OnModuleExpire;

          // Clear the event modules list and event handlers.
          ClearEventManagerModules();

          // Clear the event resources list and event handlers.
          ClearEventResources();

          eventManagerModulesLock.Dispose();
          eventResourcesLock.Dispose();
        }

        // Release the locks.
        eventManagerModulesLock = null;
        eventResourcesLock = null;

        // Note disposing has been done.
        disposed = true;
      }
    }

    public void Dispose()
    {
      Dispose(true);
    }

    #endregion
  }
}
