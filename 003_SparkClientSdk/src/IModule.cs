/*
 * Describes a module entity that sits on a node, exposes child modules, resources, statuses and
 * privileges, and holds resource edits locally until they are committed or discarded. Lookups come
 * in two forms: by type string, which returns a collection, and by Guid, which returns a single
 * item. Changes made through CreateResource or resource edits are tracked in the locally created,
 * removed and changed lists, and are then settled asynchronously by CommitChanges or
 * DiscardChanges.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;


namespace Spark.Client.Sdk
{
    public interface IModule : IEntity
    {
        string Description { get; }

        bool IsClient { get; }

        Guid NodeUid { get; }
        INode Node { get; }

        IEnumerable<IModule> Modules { get; }
        IEnumerable<IModule> GetModules(string type);
        IModule GetModule(Guid uid);

        IEnumerable<IResource> GetResources(string type);
        IEnumerable<IResource> Resources { get; }
        IResource GetResource(Guid uid);
        /// <summary>
        /// These three lists split the pending edits by kind, and HasChanges summarises them as a
        /// single flag.
        /// </summary>
        IEnumerable<IResource> GetLocallyCreatedResources();
        IEnumerable<IResource> GetLocallyRemovedResources();
        IEnumerable<IResource> GetLocallyChangedResources();

        IEnumerable<IStatus> Statuses { get; }
        IStatus GetStatus(string name);

        bool IsAvailable { get; }

        IEnumerable<IPrivilege> Privileges { get; }
        IPrivilege GetPrivilege(string name);
        bool IsPrivilegeAcquired(string name);

        IResource CreateResource(string type);

        bool HasChanges { get; }

        /// <summary>
        /// This flag is separate from HasChanges, and it has its own change event,
        /// OnCanCommitDiscardChangesChanged.
        /// </summary>
        bool CanCommitDiscardChanges { get; }

        Task<ModuleCommitResult> CommitChanges();

        Task<ModuleDiscardResult> DiscardChanges();

        event PrivilegeChangedEventHandler OnPrivilegeChanged;

        event StatusEventHandler OnStatusChanged;

        event BooleanStatusEventHandler OnAvailableStatusChanged;

        event ResourceEventHandler OnResourceAppear;

        event ResourceEventHandler OnResourceChanging;

        event ResourceEventHandler OnResourceChanged;

        event ResourceEventHandler OnResourceExpire;

        event ChangesEventHandler OnHasChanges;

        event ChangesEventHandler OnCanCommitDiscardChangesChanged;

        Task<LogLevelResult> GetLogLevel();

        Task<CommandResult> SetLogLevel(LogLevel level);
    }
}
