/*
 * Wraps one protocol-level module as an SDK module. It mirrors the protocol module's resources,
 * statuses and privileges into the shared client, raises change events at module level and then at
 * client level, and runs commit, discard and file-transfer requests as tasks. Protocol events
 * arrive through handlers attached in SetProtocolModule, and those handlers update the client's
 * resource maps. A commit fills two waiting dictionaries under one reader/writer lock. It sends
 * the command, then blocks its task on two manual-reset events. SetCommitResults and
 * SetResourceEvent drain those dictionaries as answers arrive and set the events. The disposed
 * flag makes every handler and state property go inert after Dispose.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Spark.Client.Sdk.Protocol.Factories;
using Spark.Client.Sdk.Extensions;
using log4net;
using Spark.Client.Sdk.Attributes;
using System.Threading.Tasks;
using Spark.Protocol.Interop.Common;
using Spark.Protocol.Interop.Packets.FileTransfer;

namespace Spark.Client.Sdk.Protocol
{
    /// <summary>
    /// A module is identified by the protocol module's Uid once one is attached, or is described
    /// only by an EntityReference until then. Most lookups go through the shared client, so the
    /// client must be set by InternalInitialize before any other member is used.
    /// </summary>
    internal class Module : AbstractResource, IModule
    {
        /// <summary>
        /// General protocol traffic: resource appear, change and expire handling, and
        /// commit/discard errors.
        /// </summary>
        private static readonly ILog log = LogManager.GetLogger("Spark.Protocol");
        /// <summary>
        /// Used only for the module-level resource notifications in the Fire* methods.
        /// </summary>
        private static readonly ILog notificationsLog = LogManager.GetLogger("Spark.Protocol.Notifications");
        /// <summary>
        /// Logs each step of the commit bookkeeping: what is awaited, what arrived and what timed
        /// out.
        /// </summary>
        private static readonly ILog commitLog = LogManager.GetLogger("Spark.Protocol.Commits");

        /// <summary>
        /// The commit-result wait is this base plus COMMIT_RESULTS_TIMEOUT_INCREMENT per awaited
        /// resource. For example, 10 pending resources give 15 s + 10 × 0.5 s = 20 s.
        /// </summary>
        private static readonly TimeSpan DEFAULT_COMMIT_RESULTS_TIMEOUT = TimeSpan.FromSeconds(15);
        private static readonly TimeSpan COMMIT_RESULTS_TIMEOUT_INCREMENT = TimeSpan.FromSeconds(0.5);

        /// <summary>
        /// The resource-event wait is this base plus RESOURCE_COMMIT_TIMEOUT_INCREMENT per resource
        /// still awaiting an event. For example, 4 remaining give 30 s + 4 × 1 s = 34 s.
        /// </summary>
        private static readonly TimeSpan DEFAULT_RESOURCE_COMMIT_TIMEOUT = TimeSpan.FromSeconds(30);
        private static readonly TimeSpan RESOURCE_COMMIT_TIMEOUT_INCREMENT = TimeSpan.FromSeconds(1);

        /// <summary>
        /// Null while the module is known only through an entity reference. Most commit, discard
        /// and status members treat null as "nothing to do".
        /// </summary>
        internal Spark.Protocol.Interop.Client.Module protocolModule;

        /// <summary>
        /// Backing fields for the three state properties. Internal code reads the fields directly,
        /// while the properties add the disposed check and change events.
        /// </summary>
        private bool hasChanges;
        private bool canCommitDiscardChanges;
        private bool isCommittingDiscardingChanges;

        /// <summary>
        /// Resource uid mapped to the operation still awaiting a commit result. Entries are removed
        /// by SetCommitResults, and waitingForCommitResultsEvent is set when the map becomes empty.
        /// </summary>
        private Dictionary<Guid, OperationType> waitingForCommitResults;
        /// <summary>
        /// Accumulates every CommitResult received during the current commit, across however many
        /// SetCommitResults calls deliver them.
        /// </summary>
        private List<CommitResult> lastCommitResults;
        private ManualResetEvent waitingForCommitResultsEvent;

        /// <summary>
        /// Resource uid mapped to the operation whose appear/change/expire event is still expected
        /// after the commit. SetResourceEvent removes an entry only on a matching operation type.
        /// </summary>
        private Dictionary<Guid, OperationType> waitingForResourcesEvents;
        private ManualResetEvent waitingForResourcesEventsEvent;

        /// <summary>
        /// Guards both waiting dictionaries and lastCommitResults, because results and events
        /// arrive on other threads than the commit task.
        /// </summary>
        private ReaderWriterLockSlim waitingForCommitResultsAndEventsLock;

        private bool disposed;

        /// <summary>
        /// Only allocates the synchronisation objects. A later Initialize call must supply the
        /// client, node and protocol module or entity reference.
        /// </summary>
        public Module(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        {
            // Both fields start null, so a module that is never initialised reports no changes and
            // cannot commit.
            node = null;
            protocolModule = null;

            hasChanges = false;
            canCommitDiscardChanges = false;
            isCommittingDiscardingChanges = false;

            waitingForCommitResults = new Dictionary<Guid, OperationType>();
            lastCommitResults = new List<CommitResult>();
            waitingForCommitResultsEvent = new ManualResetEvent(false);

            waitingForResourcesEvents = new Dictionary<Guid, OperationType>();
            waitingForResourcesEventsEvent = new ManualResetEvent(false);

            // Recursion is allowed, so a thread that already holds the lock can enter it again.
            waitingForCommitResultsAndEventsLock = new ReaderWriterLockSlim(LockRecursionPolicy.SupportsRecursion);

            disposed = false;
        }

        /// <summary>
        /// Used for a module known only through an entity reference; protocolModule stays null.
        /// </summary>
        public void Initialize(SparkProtocolClientSdk client, Node node, EntityReference entityReference)
        {
            InternalInitialize(client, entityReference, node, null);
        }

        /// <summary>
        /// Used when a live protocol module is available; the entity reference is cleared by
        /// SetProtocolModule.
        /// </summary>
        public void Initialize(SparkProtocolClientSdk client, Node node, Spark.Protocol.Interop.Client.Module protocolModule)
        {
            InternalInitialize(client, null, node, protocolModule);
        }

        /// <summary>
        /// Order matters. The base initialisation sets the client, and node must be assigned before
        /// SetProtocolModule and SetEntityReference, because both read node to fill ParentUid and
        /// NodeUid.
        /// </summary>
        protected void InternalInitialize(SparkProtocolClientSdk client, EntityReference entityReference, Node node, Spark.Protocol.Interop.Client.Module protocolModule)
        {
            InternalInitialize(client, entityReference);

            this.node = node;
            SetProtocolModule(protocolModule);
            SetEntityReference(entityReference);
        }

        /// <summary>
        /// The protocol module's name wins over the entity reference's name. A non-blank result is
        /// cached in the name field, and that cached value is returned when both sources are blank.
        /// For example, if the protocol module is detached and no reference exists, the last seen
        /// name is still reported.
        /// </summary>
        public override string Name
        {
            get
            {
                var moduleName = string.Empty;
                if (protocolModule != null)
                {
                    moduleName = protocolModule.Name;
                }
                else if (entityReference != null)
                {
                    moduleName = entityReference.Name;
                }

                if (string.IsNullOrWhiteSpace(moduleName))
                {
                    moduleName = name;
                }
                else
                {
                    if (moduleName != name)
                    {
                        name = moduleName;
                    }
                }

                return moduleName;
            }

            // Assignments are ignored; the name only ever comes from the sources read by the
            // getter.
            set
            { }
        }

        /// <summary>
        /// A module's entities are exactly its resources.
        /// </summary>
        public override IEnumerable<IEntity> Entities
        {
            get { return Resources; }
        }

        public override string Type { get; protected set; }

        /// <summary>
        /// True when the client has a node registered under this module's Uid.
        /// </summary>
        public bool IsClient
        {
            get { return client.GetInnerNode(Uid) != null; }
        }

        public string Description { get; protected set; }

        /// <summary>
        /// Child modules are looked up in the client by this module's Uid as parent.
        /// </summary>
        public IEnumerable<IModule> Modules
        {
            get
            {
                return client.GetInnerModules(Uid);
            }
        }

        public IEnumerable<IModule> GetModules(string type)
        {
            return client.GetInnerModules(Uid, type);
        }

        /// <summary>
        /// Searches the whole client by uid, not only this module's children.
        /// </summary>
        public IModule GetModule(Guid uid)
        {
            return client.GetInnerModule(uid);
        }

        public TModule GetModule<TModule>(Guid uid) where TModule : Module
        {
            return client.GetInnerModule<TModule>(uid);
        }

        public IEnumerable<TModule> GetModules<TModule>() where TModule : Module
        {
            return client.GetInnerModules<TModule>(Uid);
        }

        /// <summary>
        /// Creates a local, uncommitted resource. The protocol module creates the raw resource and
        /// the factory wraps it. The optional interceptor can configure the wrapper before it is
        /// registered. The wrapper is then registered with the client and also recorded as locally
        /// created, so the later ResourceAppear for the same uid takes the "created" branch.
        /// Returns null when there is no protocol module, the type is unknown, the wrapper is not a
        /// TResource, or the client refuses it.
        /// </summary>
        protected override TResource CreateResource<TResource>(string type, Action<TResource> resourceInterceptor)
        {
            if (protocolModule != null)
            {
                var protoolResource = protocolModule.CreateResource(type);
                if (protoolResource == null)
                {
                    return null;
                }

                // The `as` cast yields null when the factory produces a different wrapper type;
                // the raw resource is deleted in that case.
                TResource resource = this.resourcesFactory.Create(client, this, protoolResource) as TResource;
                if (resource != null)
                {
                    if (resourceInterceptor != null)
                    {
                        resourceInterceptor(resource);
                    }

                    if (client.AddInnerResource(resource))
                    {
                        client.AddInnerCreatedResource(resource);

                        // Refresh pulls the wrapper's values from the raw resource before
                        // listeners see it. The appear event is flagged as locally created.
                        resource.Refresh();

                        FireOnResourceAppear(new ResourceEventArgs(resource, true));

                        resource.SetConnectionStatus(IsConnected);

                        // Creating a resource is a pending change, so HasChanges and
                        // CanCommitDiscardChanges are recomputed here.
                        UpdateHasChanges();

                        return resource;
                    }
                    else
                    {
                        // Registration failed, so both the wrapper and the raw protocol resource
                        // are discarded, leaving nothing half-registered.
                        this.resourcesFactory.Release(resource);
                        protoolResource.Delete();
                    }
                }
                else
                {
                    protoolResource.Delete();
                }
            }

            return null;
        }

        /// <summary>
        /// Reads false after disposal. The setter raises OnHasChanges and then recomputes
        /// CanCommitDiscardChanges, so the two events always fire in that order.
        /// </summary>
        public bool HasChanges
        {
            get { return disposed ? false : hasChanges; }
            private set
            {
                if (!disposed && hasChanges != value)
                {
                    var oldValue = hasChanges;
                    hasChanges = value;

                    FireOnHasChangesChanged(new ChangesEventArgs(oldValue, hasChanges));

                    UpdateCanCommitDiscardChanges();
                }
            }
        }

        /// <summary>
        /// True only while there is a protocol module, there are changes and no commit or discard
        /// is running. Each flip raises an event and asks the client to recompute its own
        /// aggregate.
        /// </summary>
        public bool CanCommitDiscardChanges
        {
            get { return disposed ? false : canCommitDiscardChanges; }
            private set
            {
                if (!disposed && canCommitDiscardChanges != value)
                {
                    var oldValue = canCommitDiscardChanges;
                    canCommitDiscardChanges = value;

                    FireOnCanCommitDiscardChangesChanged(new ChangesEventArgs(oldValue, canCommitDiscardChanges));
                }
            }
        }

        /// <summary>
        /// Set to true synchronously before a commit or discard task starts. That immediately drops
        /// CanCommitDiscardChanges, so a second call throws in EnsureCanCommitDiscardChanges. While
        /// true, the resource event handlers feed SetResourceEvent.
        /// </summary>
        private bool IsCommittingDiscardingChanges
        {
            get { return disposed ? false : isCommittingDiscardingChanges; }
            set
            {
                if (!disposed && isCommittingDiscardingChanges != value)
                {
                    var oldValue = isCommittingDiscardingChanges;
                    isCommittingDiscardingChanges = value;

                    UpdateCanCommitDiscardChanges();
                }
            }
        }

        /// <summary>
        /// Both checks throw synchronously, on the caller's thread, before any task exists. The
        /// busy flag is set before the task starts, so concurrent callers are rejected.
        /// </summary>
        public Task<ModuleCommitResult> CommitChanges()
        {
            EnsureHasChanges();
            EnsureCanCommitDiscardChanges();

            IsCommittingDiscardingChanges = true;

            // The task result reports whether the command was sent and a CommitResult per
            // resource. Resources whose answer or event never arrived are filled in as TimedOut,
            // or NotSent when the protocol module refused the command.
            return Task.Factory.StartNew(
                () =>
                    {
                        var commandSent = false;
                        var results = new List<CommitResult>();
                        var commitResultsNotTimedOut = false;
                        var resourcesEventsNotTimedOut = false;

                        try
                        {
                            if (protocolModule != null)
                            {
                                // The order is required. The lists and events are reset first,
                                // then filled with the created, changed and deleted resources.
                                // Only then is the command sent, so results that arrive
                                // immediately already find their entries.
                                ClearCommitDiscardObjects();
                                FillWaitingForCommitResultsAndEventsLists();

                                commandSent = protocolModule.CommitChanges();
                                // Recomputed right after sending, because the protocol module's
                                // pending state changes once the command is issued.
                                UpdateHasChanges();

                                if (commandSent)
                                {
                                    // The wait scales with the number of awaited results, as in
                                    // the example at DEFAULT_COMMIT_RESULTS_TIMEOUT. If the map is
                                    // empty, the wait is just the 15 s base unless the event is
                                    // already set.
                                    var waitTime = DEFAULT_COMMIT_RESULTS_TIMEOUT + TimeSpan.FromMilliseconds(COMMIT_RESULTS_TIMEOUT_INCREMENT.TotalMilliseconds * waitingForCommitResults.Count);
                                    commitResultsNotTimedOut = waitingForCommitResultsEvent.WaitOne(waitTime);

                                    waitingForCommitResultsAndEventsLock.EnterReadLock();
                                    try
                                    {
                                        // A snapshot copy is taken under the read lock, so later
                                        // additions by SetCommitResults do not alter the list
                                        // being returned.
                                        results = lastCommitResults.ToList();
                                    }
                                    finally
                                    {
                                        waitingForCommitResultsAndEventsLock.ExitReadLock();
                                    }

                                    if (commitResultsNotTimedOut)
                                    {
                                        var hasResourcesEventsToWait = false;

                                        waitingForCommitResultsAndEventsLock.EnterReadLock();
                                        try
                                        {
                                            // Failed commit results have already removed their
                                            // uids from this map in SetCommitResults. If every
                                            // awaited resource failed, the event wait below is
                                            // skipped.
                                            hasResourcesEventsToWait = waitingForResourcesEvents.Count > 0;
                                        }
                                        finally
                                        {
                                            waitingForCommitResultsAndEventsLock.ExitReadLock();
                                        }

                                        if (hasResourcesEventsToWait)
                                        {
                                            // The count is what remains after results and early
                                            // events have been removed, so only still-missing
                                            // events extend the timeout.
                                            waitTime = DEFAULT_RESOURCE_COMMIT_TIMEOUT + TimeSpan.FromMilliseconds(RESOURCE_COMMIT_TIMEOUT_INCREMENT.TotalMilliseconds * waitingForResourcesEvents.Count);
                                            resourcesEventsNotTimedOut = waitingForResourcesEventsEvent.WaitOne(waitTime);

                                            if (!resourcesEventsNotTimedOut)
                                            {
                                                // Results that were received but whose resource
                                                // event never came are rewritten to TimedOut in the
                                                // snapshot.
                                                FillWaitingForResourcesEventsFailures(ref results);
                                            }
                                        }
                                    }
                                    else
                                    {
                                        // Every uid still in waitingForCommitResults gets a
                                        // TimedOut entry appended to the results received so far.
                                        FillWaitingForCommitResultsFailures(ref results);
                                    }
                                }
                                else
                                {
                                    log.Error(string.Format("CommitChanges() - protocolModule.CommitChanges() returned false - Module {0} ({1})", Name, Uid));
                                    // Nothing was sent, so every awaited resource is reported
                                    // NotSent instead of TimedOut.
                                    FillWaitingForCommitResultsFailures(ref results, OperationResult.NotSent);
                                }
                            }
                        }
                        catch (Exception)
                        {
                            // The two flags show which stage threw. A failure before or during the
                            // first wait reports the outstanding results. A failure after it
                            // reports the outstanding events. The exception itself is not
                            // rethrown.
                            if (!commitResultsNotTimedOut)
                            {
                                FillWaitingForCommitResultsFailures(ref results);
                            }
                            else if (!resourcesEventsNotTimedOut)
                            {
                                FillWaitingForResourcesEventsFailures(ref results);
                            }
                        }

                        // Runs on success and failure alike. The bookkeeping is cleared, pending
                        // state is recomputed and the busy flag is released, which re-enables
                        // commit and discard.
                        ClearCommitDiscardObjects();
                        UpdateHasChanges();
                        IsCommittingDiscardingChanges = false;

                        return new ModuleCommitResult(this, commandSent, results);
                    });
        }

        /// <summary>
        /// Uses the same synchronous precondition checks and busy flag as CommitChanges. No results
        /// are tracked; the task reports only whether the protocol module accepted the discard.
        /// </summary>
        public Task<ModuleDiscardResult> DiscardChanges()
        {
            EnsureHasChanges();
            EnsureCanCommitDiscardChanges();

            IsCommittingDiscardingChanges = true;

            return Task.Factory.StartNew(
                () =>
                    {
                        var commandSent = false;
                        var result = false;

                        try
                        {
                            if (protocolModule != null)
                            {
                                // Marked as sent before the call, so a discard that throws still
                                // reports commandSent as true with result false.
                                commandSent = true;
                                result = protocolModule.DiscardChanges();

                                if (result)
                                {
                                    // A successful discard reverts the protocol module's state, so
                                    // resources, statuses and privileges are re-read to match.
                                    Refresh();
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            log.Error(string.Format("DiscardChanges() - discard or refresh failed - Module {0} ({1})", Name, Uid), ex);
                        }

                        // Released after the catch, so an exception cannot leave the module stuck
                        // in the busy state.
                        IsCommittingDiscardingChanges = false;

                        return new ModuleDiscardResult(this, commandSent, result);
                    });
        }

        internal virtual void UpdateHasChanges()
        {
            // The protocol module's committed-but-unconfirmed changes count as changes too, as
            // well as its local edits. Without a protocol module, the result is always false.
            HasChanges = (protocolModule == null) ? false : (protocolModule.HasChanges || protocolModule.HasPendingChanges);
        }

        /// <summary>
        /// Reads the fields, not the properties. Called from both setters, so any change to
        /// hasChanges or the busy flag re-evaluates this.
        /// </summary>
        internal virtual void UpdateCanCommitDiscardChanges()
        {
            CanCommitDiscardChanges = (protocolModule != null) && (hasChanges && !isCommittingDiscardingChanges);
        }

        private void EnsureHasChanges()
        {
            if (!hasChanges)
            {
                throw new InvalidOperationException(string.Format("Cannot execute the operation because the module has no changes - Module {0} ({1})", Name, Uid));
            }
        }

        private void EnsureCanCommitDiscardChanges()
        {
            if (!canCommitDiscardChanges)
            {
                throw new InvalidOperationException(string.Format("Cannot execute the operation because another commit or discard operation is already running - Module {0} ({1})", Name, Uid));
            }
        }

        /// <summary>
        /// These three methods follow the module-wide busy flag for every uid. Any resource event
        /// received during a commit or discard is reported to listeners as a local operation.
        /// </summary>
        internal bool IsWaitingForResourceAppear(Guid resourceUid)
        {
            return IsCommittingDiscardingChanges;
        }

        internal bool IsWaitingForResourceChange(Guid resourceUid)
        {
            return IsCommittingDiscardingChanges;
        }

        internal bool IsWaitingForResourceExpire(Guid resourceUid)
        {
            return IsCommittingDiscardingChanges;
        }

        /// <summary>
        /// Called as commit answers arrive, possibly in several batches. Each result removes its
        /// uid from the result map. Failed results also stop the wait for their resource event,
        /// since no such event is expected. When the result map empties, the commit task is
        /// released. `results` is enumerated several times, so it should be a stable collection.
        /// </summary>
        internal void SetCommitResults(IEnumerable<CommitResult> results)
        {
            if (disposed)
            {
                return;
            }

            commitLog.Debug(string.Format("COMMIT RESULTS RECEIVED - BEGIN - Module {0} ({1})", Name, Uid));
            commitLog.Info(string.Format("COMMIT RESULTS RECEIVED - Count = {0} - Module - {1} ({2})", results.Count(), Name, Uid));

            waitingForCommitResultsAndEventsLock.EnterWriteLock();
            try
            {
                // Appends rather than replaces, so batches from separate calls all reach the
                // commit task's snapshot.
                lastCommitResults.AddRange(results);
                results.ForEach(r =>
                                    {
                                        // Remove ignores uids that were never awaited, so extra or
                                        // repeated results are tolerated.
                                        waitingForCommitResults.Remove(r.Resource.Uid);

                                        commitLog.Debug(string.Format("\tCommit result - Resource: {0} - {1} - OperationType: {2} - OperationResult: {3}", r.Resource.DisplayName, r.Resource.Type, r.OperationType, r.OperationResult));
                                    });

                commitLog.Info(string.Format("COMMIT RESULTS RECEIVED - TOTAL Count = {0}", lastCommitResults.Count));

                var resultsFailed = results.Where(cr => cr.IsOperationFailed);
                if (resultsFailed.Any())
                {
                    commitLog.Error(string.Format("Commit results FAILURES - some failures received, removing waiting events - Module {0} ({1})", Name, Uid));
                    resultsFailed.ForEach(cr =>
                                            {
                                                if (waitingForResourcesEvents.Remove(cr.Resource.Uid))
                                                {
                                                    commitLog.Error(string.Format("\tResource: {0} ({1}) - OperationType: {2} - {3}", cr.Resource.DisplayName, cr.Resource.Uid, cr.OperationType, cr.OperationResult));
                                                }
                                            });
                }

                // The event is set only once every awaited result has arrived. A partial batch
                // leaves the commit task waiting until its timeout.
                if (waitingForCommitResults.Count == 0)
                {
                    waitingForCommitResultsEvent.Set();
                    commitLog.Info(string.Format("ALL commit results RECEIVED - Module {0} ({1})", Name, Uid));
                }
            }
            finally
            {
                waitingForCommitResultsAndEventsLock.ExitWriteLock();
            }
            commitLog.Debug(string.Format("COMMIT RESULTS RECEIVED - END - Module {0} ({1})", Name, Uid));
        }

        /// <summary>
        /// Removes the uid from the event map only when the event's operation matches the awaited
        /// one. For example, a resource awaiting Update that reports Creation stays pending. The
        /// last removal sets the event that ends the commit task's second wait.
        /// </summary>
        internal void SetResourceEvent(Guid resourceUid, OperationType operationType)
        {
            if (disposed)
            {
                return;
            }

            commitLog.Debug(string.Format("RESOURCE EVENT RECEIVED - Resource: {0} - OperationType: {1} - Module {2} ({3})", resourceUid, operationType, Name, Uid));

            var operation = OperationType.None;

            // The upgradeable read lets the lookup run without blocking readers. The lock is
            // upgraded to write only when an entry will actually be removed.
            waitingForCommitResultsAndEventsLock.EnterUpgradeableReadLock();
            try
            {
                if (waitingForResourcesEvents.TryGetValue(resourceUid, out operation) && operation == operationType)
                {
                    waitingForCommitResultsAndEventsLock.EnterWriteLock();
                    try
                    {
                        waitingForResourcesEvents.Remove(resourceUid);
                        if (waitingForResourcesEvents.Count == 0)
                        {
                            waitingForResourcesEventsEvent.Set();
                            commitLog.Info(string.Format("ALL resources events RECEIVED - Module {0} ({1})", Name, Uid));
                        }
                    }
                    finally
                    {
                        waitingForCommitResultsAndEventsLock.ExitWriteLock();
                    }
                }
            }
            finally
            {
                waitingForCommitResultsAndEventsLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Builds both waiting maps from the protocol module's created, changed and deleted
        /// collections, each uid with its operation. Dictionary.Add throws if the same uid appears
        /// in two collections; CommitChanges' catch then reports the uids gathered so far as timed
        /// out.
        /// </summary>
        private void FillWaitingForCommitResultsAndEventsLists()
        {
            if (disposed)
            {
                return;
            }

            commitLog.Debug(string.Format("COMMIT RESULTS TO WAIT - BEGIN - Module {0} ({1})", Name, Uid));

            waitingForCommitResultsAndEventsLock.EnterWriteLock();
            try
            {
                commitLog.Debug("\tResources to be CREATED:");
                protocolModule.CreatedResources.ForEach(r =>
                                                            {
                                                                waitingForCommitResults.Add(r.Uid, OperationType.Creation);
                                                                waitingForResourcesEvents.Add(r.Uid, OperationType.Creation);

                                                                commitLog.Debug(string.Format("\t\t{0} - {1} - ({2})", r.Name, r.Type, r.Uid));
                                                            });

                commitLog.Debug("\tResources to be UPDATED:");
                protocolModule.ChangedResources.ForEach(r =>
                                                            {
                                                                waitingForCommitResults.Add(r.Uid, OperationType.Update);
                                                                waitingForResourcesEvents.Add(r.Uid, OperationType.Update);

                                                                commitLog.Debug(string.Format("\t\t{0} - {1} - ({2})", r.Name, r.Type, r.Uid));
                                                            });

                commitLog.Debug("\tResources to be DELETED:");
                protocolModule.DeletedResources.ForEach(r =>
                                                            {
                                                                waitingForCommitResults.Add(r.Uid, OperationType.Deletion);
                                                                waitingForResourcesEvents.Add(r.Uid, OperationType.Deletion);

                                                                commitLog.Debug(string.Format("\t\t{0} - {1} - ({2})", r.Name, r.Type, r.Uid));
                                                            });

                commitLog.Info(string.Format("COMMIT RESULTS/EVENTS TO WAIT = {0} - Module {1} ({2})", waitingForCommitResults.Count, Name, Uid));
            }
            finally
            {
                waitingForCommitResultsAndEventsLock.ExitWriteLock();
            }

            commitLog.Debug(string.Format("COMMIT RESULTS TO WAIT - END - Module {0} ({1})", Name, Uid));
        }

        /// <summary>
        /// Appends a synthetic failure result for every uid still awaited. The uid is looked up
        /// first among live resources, then among removed ones, because deleted resources have
        /// moved there. Uids found in neither are silently skipped. The operation result is
        /// TimedOut unless the caller passes NotSent.
        /// </summary>
        private void FillWaitingForCommitResultsFailures(ref List<CommitResult> results, OperationResult operationResult = OperationResult.TimedOut)
        {
            if (disposed)
            {
                return;
            }

            commitLog.Error(string.Format("Commit results WAIT TIMEOUT - not all the expected commit results received - Module {0} ({1})", Name, Uid));

            waitingForCommitResultsAndEventsLock.EnterReadLock();
            try
            {
                foreach (var r in waitingForCommitResults)
                {
                    var res = client.GetInnerResource(r.Key);
                    if (res == null)
                    {
                        res = client.GetInnerRemovedResource(r.Key);
                    }

                    if (res != null)
                    {
                        results.Add(new CommitResult(r.Value, operationResult, res, string.Empty, string.Empty));

                        commitLog.Error(string.Format("\tResource: {0} ({1}) - OperationType: {2} - TIMED OUT", res.DisplayName, res.Uid, r.Value));
                    }
                }
            }
            finally
            {
                waitingForCommitResultsAndEventsLock.ExitReadLock();
            }
        }

        /// <summary>
        /// Does not add entries. It overwrites the OperationResult of results already in the list
        /// whose resource event is still missing. A received success becomes TimedOut, so callers
        /// see the commit as unconfirmed.
        /// </summary>
        private void FillWaitingForResourcesEventsFailures(ref List<CommitResult> results)
        {
            if (disposed)
            {
                return;
            }

            commitLog.Error(string.Format("Resources events WAIT TIMEOUT - not all the expected resource events received - Module {0} ({1})", Name, Uid));

            waitingForCommitResultsAndEventsLock.EnterUpgradeableReadLock();
            try
            {
                waitingForCommitResultsAndEventsLock.EnterWriteLock();
                try
                {
                    foreach (var r in waitingForResourcesEvents.Keys)
                    {
                        var res = (from cr in results
                                   where cr.Resource.Uid == r
                                   select cr).FirstOrDefault();

                        if (res != null)
                        {
                            res.OperationResult = OperationResult.TimedOut;

                            commitLog.Error(string.Format("\tResource: {0} ({1}) - OperationType: {2} - Module {3} ({4})", res.Resource.DisplayName, res.Resource.Uid, res.OperationType, Name, Uid));
                        }
                    }
                }
                finally
                {
                    waitingForCommitResultsAndEventsLock.ExitWriteLock();
                }
            }
            finally
            {
                waitingForCommitResultsAndEventsLock.ExitUpgradeableReadLock();
            }
        }

        /// <summary>
        /// Resets both maps, the result list and both events before each commit and after it. The
        /// null checks matter after Dispose has nulled the fields.
        /// </summary>
        private void ClearCommitDiscardObjects()
        {
            if (disposed)
            {
                return;
            }

            waitingForCommitResultsAndEventsLock.EnterWriteLock();
            try
            {
                if (waitingForCommitResults != null)
                {
                    waitingForCommitResults.Clear();
                }

                if (lastCommitResults != null)
                {
                    lastCommitResults.Clear();
                }

                if (waitingForCommitResultsEvent != null)
                {
                    waitingForCommitResultsEvent.Reset();
                }

                if (waitingForResourcesEvents != null)
                {
                    waitingForResourcesEvents.Clear();
                }

                if (waitingForResourcesEventsEvent != null)
                {
                    waitingForResourcesEventsEvent.Reset();
                }
            }
            finally
            {
                waitingForCommitResultsAndEventsLock.ExitWriteLock();
            }
        }

        #region Custom module's properties


        /// <summary>
        /// Backed by the module's boolean status named in the attribute. FireOnStatusChanged
        /// matches changes to this same property to raise OnAvailableStatusChanged.
        /// </summary>
        [ElementName("available")]
        public bool IsAvailable
        {
            get { return GetBooleanStatusValue<bool>(() => IsAvailable, true); }
        }
        #endregion

        #region Files transfer

        /// <summary>
        /// The request packet is built by the factory lambda and sent through PacketsManager. The
        /// answer is mapped to a FileDownloadResult. Without an answer, the result records only
        /// whether the packet was sent.
        /// </summary>
        internal Task<FileDownloadResult> DownloadFile(string remoteFilename)
        {
            if (string.IsNullOrWhiteSpace(remoteFilename))
            {
                throw new ArgumentNullException("remoteFilename", "Remote filename cannot be null or empty.");
            }

            return PacketsManager.SendPacket<FileDownloadResult, UploadAnswer>(client,
                                                                               () => new Download(remoteFilename, ClientUid, Uid),
                                                                               (SendPacketResult<UploadAnswer> result) =>
                                                                               {
                                                                                   if (result.PacketAnswer != null)
                                                                                   {
                                                                                       var content = new byte[0];
                                                                                       if (result.PacketAnswer.Result)
                                                                                       {
                                                                                           // GetData with a null buffer returns the payload
                                                                                           // length, and a second call copies into a buffer of
                                                                                           // that size. A failed answer or a zero length yields
                                                                                           // empty content.
                                                                                           var length = ((Upload)result.PacketAnswer).GetData(null);
                                                                                           if (length > 0)
                                                                                           {
                                                                                               content = new byte[length];
                                                                                               ((Upload)result.PacketAnswer).GetData(content);
                                                                                           }
                                                                                       }

                                                                                       return FileDownloadResult.FromAnswer(result.PacketAnswer.Result, content);
                                                                                   }

                                                                                   return FileDownloadResult.NoAnswer(result.CommandSent);
                                                                               }
                                                                              );
        }

        /// <summary>
        /// Validates both names and checks that the source file exists. It then opens the file for
        /// shared reading and delegates to the stream overload. The stream is read completely into
        /// memory before that overload returns the task, so closing the file when the using block
        /// ends does not affect the upload.
        /// </summary>
        internal Task<FileUploadResult> UploadFile(string srcFilename, string dstFilename)
        {
            if (string.IsNullOrWhiteSpace(srcFilename))
            {
                throw new ArgumentNullException("srcFilename", "Source filename cannot be null or empty.");
            }

            if (string.IsNullOrWhiteSpace(dstFilename))
            {
                throw new ArgumentNullException("dstFilename", "Destination filename cannot be null or empty.");
            }

            if (!System.IO.File.Exists(srcFilename))
            {
                throw new ArgumentException(string.Format("Source file {0} does not exist.", srcFilename), "srcFilename");
            }

            // Only the file name part of the destination is sent. For example, "logs/out.txt"
            // becomes "out.txt", while "out.txt" has no directory and is kept as is.
            var dstFile = dstFilename;
            if (!string.IsNullOrWhiteSpace(System.IO.Path.GetDirectoryName(dstFilename)))
            {
                dstFile = System.IO.Path.GetFileName(dstFilename);
            }

            using (System.IO.FileStream fs = System.IO.File.Open(srcFilename, System.IO.FileMode.Open,
                                                                 System.IO.FileAccess.Read, System.IO.FileShare.Read))
            {
                return UploadFile(fs, dstFile);
            }
        }

        /// <summary>
        /// Reads the whole stream into a byte array on the calling thread, then hands it to the
        /// array overload. Length is read several times, so the stream must report a length.
        /// </summary>
        internal Task<FileUploadResult> UploadFile(System.IO.Stream srcFileContent, string dstFilename)
        {
            if (srcFileContent == null)
            {
                throw new ArgumentNullException("srcFileContent", "Source file content stream cannot be null.");
            }

            if (!srcFileContent.CanRead)
            {
                throw new NotSupportedException("Source file content stream cannot be read (CanRead == false).");
            }

            if (srcFileContent.Length > uint.MaxValue)
            {
                throw new System.IO.IOException(string.Format("Content cannot be grater than {0} bytes.", uint.MaxValue));
            }

            if (string.IsNullOrWhiteSpace(dstFilename))
            {
                throw new ArgumentNullException("dstFilename", "Destination filename cannot be null or empty.");
            }

            // A seekable stream is rewound so the upload always starts from the first byte. A
            // non-seekable stream is read from its current position.
            if (srcFileContent.Position != 0 && srcFileContent.CanSeek)
            {
                srcFileContent.Seek(0, System.IO.SeekOrigin.Begin);
            }

            byte[] content = null;
            if (srcFileContent.Length <= int.MaxValue)
            {
                var offset = 0;
                var countLeft = (int)srcFileContent.Length;

                content = new byte[countLeft];

                // Read may return fewer bytes than asked, so the loop advances offset until the
                // full length is read. For example, a 10-byte stream read as 4 + 6 finishes in two
                // passes. A zero read before then means the stream ended early and throws.
                while (countLeft > 0)
                {
                    var read = srcFileContent.Read(content, offset, countLeft);
                    if (read == 0)
                    {
                        throw new System.IO.IOException("End of stream reached prematurely.");
                    }

                    offset += read;
                    countLeft -= read;
                }
            }
            else
            {
                content = new byte[srcFileContent.Length];

                var chunk = new byte[int.MaxValue];

                var res = 0;
                long offset = 0;
                do
                {
                    res = srcFileContent.Read(chunk, 0, chunk.Length);
                    if (res > 0)
                    {
                        Array.Copy(chunk, 0, content, offset, res);
                    }

                    offset += res;
                } while (res > 0);
            }

            return UploadFile(content, dstFilename);
        }

        /// <summary>
        /// Empty content is rejected with ArgumentNullException, the same type as for null. The
        /// uint check exists because the packet carries the length as a uint.
        /// </summary>
        internal Task<FileUploadResult> UploadFile(byte[] srcFileContent, string dstFilename)
        {
            if (srcFileContent == null)
            {
                throw new ArgumentNullException("srcFileContent", "Source file content cannot be null.");
            }

            if (srcFileContent.Length == 0)
            {
                throw new ArgumentNullException("srcFileContent", "Source file content cannot be empty.");
            }

            if (srcFileContent.Length > uint.MaxValue)
            {
                throw new System.IO.IOException(string.Format("Content cannot be grater than {0} bytes.", uint.MaxValue));
            }

            if (string.IsNullOrWhiteSpace(dstFilename))
            {
                throw new ArgumentNullException("dstFilename", "Destination filename cannot be null or empty.");
            }

            // The Upload packet carries the destination name, the content and its length. The
            // reply is mapped to FileUploadResult, or to NoAnswer with only the sent flag.
            return PacketsManager.SendPacket<FileUploadResult, UploadAnswer>(client,
                                                                             () => new Upload(dstFilename, srcFileContent, (uint)srcFileContent.Length, ClientUid, Uid),
                                                                             (SendPacketResult<UploadAnswer> result) =>
                                                                             {
                                                                                 return result.PacketAnswer == null ? FileUploadResult.NoAnswer(result.CommandSent)
                                                                                                                    : FileUploadResult.FromAnswer(result.PacketAnswer.Result);
                                                                             });
        }

        /// <summary>
        /// Both log-level calls are delegated to the client, keyed by this module's Uid.
        /// </summary>
        public Task<LogLevelResult> GetLogLevel()
        {
            return this.client.GetLogLevel(this.Uid);
        }

        public Task<CommandResult> SetLogLevel(LogLevel level)
        {
            return this.client.SetLogLevel(this.Uid, level);
        }
        #endregion

        #region Events

        public event ResourceEventHandler OnResourceAppear;
        public event ResourceEventHandler OnResourceExpire;
        public event ResourceEventHandler OnResourceChanged;
        public event ResourceEventHandler OnResourceChanging;
        public event ChangesEventHandler OnHasChanges;
        public event ChangesEventHandler OnCanCommitDiscardChangesChanged;
        public event BooleanStatusEventHandler OnAvailableStatusChanged;

        /// <summary>
        /// Module listeners are notified first, then the client-wide event. The log entry is
        /// written only for resources not created locally, so a resource's own creation is not
        /// logged as a notification. The handler is copied to a local before the null check, so a
        /// concurrent unsubscribe cannot null it between check and call.
        /// </summary>
        internal virtual void FireOnResourceAppear(ResourceEventArgs e)
        {
            if (!e.Resource.IsLocallyCreated)
            {
                notificationsLog.Info(string.Format("Module - {0} - OnResourceAppear - {1} ({2})", Name,
                                                    e.Resource.DisplayName, e.Resource.Type));
            }
            var onResourceAppear = OnResourceAppear;
            if (onResourceAppear != null)
            {
                onResourceAppear(this, e);
            }
            client.FireOnResourceAppear(e);
        }

        /// <summary>
        /// Same order as the appear event: module handlers, then client. Logging is skipped for
        /// resources removed locally.
        /// </summary>
        internal virtual void FireOnResourceExpire(ResourceEventArgs e)
        {
            if (!e.Resource.IsLocallyRemoved)
            {
                notificationsLog.Info(string.Format("Module - {0} - OnResourceExpire - {1} ({2})", Name,
                                                    e.Resource.DisplayName, e.Resource.Type));
            }
            var onResourceExpire = OnResourceExpire;
            if (onResourceExpire != null)
            {
                onResourceExpire(this, e);
            }
            client.FireOnResourceExpire(e);
        }

        internal virtual void FireOnResourceChanged(ResourceEventArgs e)
        {
            notificationsLog.Info(string.Format("Module - {0} - OnResourceChanged - {1} ({2})", Name, e.Resource.DisplayName, e.Resource.Type));
            var onResourceChanged = OnResourceChanged;
            if (onResourceChanged != null)
            {
                onResourceChanged(this, e);
            }
            client.FireOnResourceChanged(e);
        }

        internal virtual void FireOnResourceChanging(ResourceEventArgs e)
        {
            notificationsLog.Info(string.Format("Module - {0} - OnResourceChanging - {1} ({2})", Name, e.Resource.DisplayName, e.Resource.Type));
            var onResourceChanging = OnResourceChanging;
            if (onResourceChanging != null)
            {
                onResourceChanging(this, e);
            }
            client.FireOnResourceChanging(e);
        }

        /// <summary>
        /// After local handlers run, the client recomputes its own aggregate change flag from its
        /// modules.
        /// </summary>
        internal void FireOnHasChangesChanged(ChangesEventArgs e)
        {
            var hasChanged = OnHasChanges;
            if (hasChanged != null)
            {
                hasChanged(this, e);
            }
            client.UpdateHasChanges();
        }

        internal void FireOnCanCommitDiscardChangesChanged(ChangesEventArgs e)
        {
            var canCommitDiscardChangesChanged = OnCanCommitDiscardChangesChanged;
            if (canCommitDiscardChangesChanged != null)
            {
                canCommitDiscardChangesChanged(this, e);
            }
            client.UpdateCanCommitDiscardChanges();
        }

        /// <summary>
        /// Availability changes are also raised as a typed boolean event. The base handling runs
        /// for every status, including this one.
        /// </summary>
        internal override void FireOnStatusChanged(StatusEventArgs e)
        {
            if (e.Status.IsNamed<bool>(() => IsAvailable))
            {
                var onAvailableStatusChanged = OnAvailableStatusChanged;
                if (onAvailableStatusChanged != null)
                {
                    onAvailableStatusChanged(this, e.ToBooleanStatusEventArgs());
                }
            }

            base.FireOnStatusChanged(e);
        }

        #endregion

        /// <summary>
        /// Subscribes to the nine protocol events. DetachProtocolModuleEventHandlers must remove
        /// the same set, otherwise a replaced protocol module would keep calling into this
        /// instance.
        /// </summary>
        private void AttachProtocolModuleEventHandlers(Spark.Protocol.Interop.Client.Module protocModule)
        {
            if (protocModule != null)
            {
                protocModule.ResourceAppear += ProtocolModule_ResourceAppear;
                protocModule.ResourceChanging += ProtocolModule_ResourceChanging;
                protocModule.ResourceChange += ProtocolModule_ResourceChange;
                protocModule.ResourceExpire += ProtocolModule_ResourceExpire;

                protocModule.StatusAppear += ProtocolModule_StatusAppear;
                protocModule.StatusChange += ProtocolModule_StatusChange;
                protocModule.StatusExpire += ProtocolModule_StatusExpire;

                protocModule.PrivilegeAppear += ProtocolModule_PrivilegeAppear;
                protocModule.PrivilegeExpire += ProtocolModule_PrivilegeExpire;
            }
        }

        private void DetachProtocolModuleEventHandlers(Spark.Protocol.Interop.Client.Module protocModule)
        {
            if (protocModule != null)
            {
                protocModule.ResourceAppear -= ProtocolModule_ResourceAppear;
                protocModule.ResourceChanging -= ProtocolModule_ResourceChanging;
                protocModule.ResourceChange -= ProtocolModule_ResourceChange;
                protocModule.ResourceExpire -= ProtocolModule_ResourceExpire;

                protocModule.StatusAppear -= ProtocolModule_StatusAppear;
                protocModule.StatusChange -= ProtocolModule_StatusChange;
                protocModule.StatusExpire -= ProtocolModule_StatusExpire;

                protocModule.PrivilegeAppear -= ProtocolModule_PrivilegeAppear;
                protocModule.PrivilegeExpire -= ProtocolModule_PrivilegeExpire;
            }
        }

        /// <summary>
        /// Detaches from the current protocol module without clearing it.
        /// </summary>
        internal void DetachProtocolModuleEventHandlers()
        {
            DetachProtocolModuleEventHandlers(this.protocolModule);
        }

        /// <summary>
        /// Handles three cases. An existing wrapper built from an entity reference gets the live
        /// protocol resource and is refreshed as changed. An existing wrapper still marked locally
        /// created is now confirmed, so its appear event is raised. An unknown uid gets a new
        /// wrapper, which is registered and announced. When the owner resolves to a resource, the
        /// appear event goes to that owner instead of the module. During a commit, the Creation
        /// event is always reported, even when the uid is not found.
        /// </summary>
        private void ProtocolModule_ResourceAppear(object sender, Spark.Protocol.Interop.Common.ResourceChangeEventArgs args)
        {
            if (disposed)
            {
                return;
            }

            log.InfoFormat("ResourceAppear received - {0} - Owner: {1} - Name: {2} - Sender: {3}", args.Resource, args.Owner, Name, sender);

            var resOwner = client.GetInnerResource(args.Owner);

            // The protocol module must already hold the resource. If it does not, only a warning
            // is logged, but the commit bookkeeping below still runs.
            var r = (from res in protocolModule.Resources
                     where res.Uid == args.Resource
                     select res).FirstOrDefault();

            if (r != null)
            {
                var resource = client.GetInnerResource(args.Resource);
                if (resource != null)
                {
                    if (resource.IsCreatedFromEntityReference)
                    {
                        log.InfoFormat("ResourceAppear details - Resource type: {0} - Resource name: {1} - WAS CREATED FROM ENTITY REF.", r.Type, r.Name);

                        // The placeholder becomes a live resource. It is reported as changing and
                        // changed rather than as appearing, because listeners already knew it.
                        resource.SetProtocolResource(r);

                        resource.Refresh();

                        resource.SetConnectionStatus(true);

                        resource.FireOnResourceChanging();
                        resource.FireOnResourceChanged();
                    }
                    else
                    {
                        // RemoveInnerCreatedResource succeeds only for a resource created through
                        // CreateResource and not yet confirmed. A repeated appear for an
                        // already-confirmed resource therefore fires nothing.
                        if (client.RemoveInnerCreatedResource(resource.Uid))
                        {
                            var isLocallyCreated = IsWaitingForResourceAppear(resource.Uid);

                            // References to other resources are re-resolved, because related
                            // resources may have appeared since creation.
                            resource.RefreshInnerResourceReferences();

                            if (resOwner != null)
                            {
                                resOwner.FireOnResourceAppear(new ResourceEventArgs(resource, isLocallyCreated));
                            }
                            else
                            {
                                FireOnResourceAppear(new ResourceEventArgs(resource, isLocallyCreated));
                            }

                            resource.Refresh();

                            resource.SetConnectionStatus(IsConnected);
                        }
                    }
                }
                else
                {
                    log.InfoFormat("ResourceAppear details - Resource type: {0} - Resource name: {1}", r.Type, r.Name);
                    // The factory receives the owner, which may be null when the owner is not a
                    // known resource.
                    var res = resourcesFactory.Create(client, this, r, resOwner);

                    if (client.AddInnerResource(res))
                    {
                        var isLocallyCreated = IsWaitingForResourceAppear(res.Uid);

                        if (resOwner != null)
                        {
                            resOwner.FireOnResourceAppear(new ResourceEventArgs(res, isLocallyCreated));
                        }
                        else
                        {
                            FireOnResourceAppear(new ResourceEventArgs(res, isLocallyCreated));
                        }

                        res.Refresh();

                        res.SetConnectionStatus(IsConnected);
                    }

                    // An entity reference that appears may require the client to create the entity
                    // it points to. This is checked even when registration failed.
                    var entityReference = res as EntityReference;
                    if (entityReference != null)
                    {
                        client.CheckAndCreateEntityFromEntityReference(entityReference);
                    }
                }
            }
            else
            {
                log.WarnFormat("ResourceAppear received - {0} - Owner: {1} - Name: {2} - Sender: {3} - NO RESOURCE FOUND IN INTEROP MODULE!", args.Resource, args.Owner, Name, sender);
            }

            if (IsCommittingDiscardingChanges)
            {
                SetResourceEvent(args.Resource, OperationType.Creation);
            }
        }

        /// <summary>
        /// Only relays the pre-change notification to an already-known wrapper; unknown uids are
        /// ignored.
        /// </summary>
        private void ProtocolModule_ResourceChanging(object sender, Spark.Protocol.Interop.Common.ResourceChangeEventArgs args)
        {
            if (disposed)
            {
                return;
            }

            log.InfoFormat("ResourceChanging received - {0} - Owner: {1} - Name: {2} - Sender: {3}.", args.Resource, args.Owner, Name, sender);

            var resource = client.GetInnerResource(args.Resource);
            if (resource != null)
            {
                resource.FireOnResourceChanging();
            }
        }

        /// <summary>
        /// References are re-resolved before listeners are told, so they see the updated links.
        /// During a commit, an Update event is recorded even when the uid is unknown.
        /// </summary>
        private void ProtocolModule_ResourceChange(object sender, Spark.Protocol.Interop.Common.ResourceChangeEventArgs args)
        {
            if (disposed)
            {
                return;
            }

            log.InfoFormat("ResourceChange received - {0} - Owner: {1} - Name: {2} - Sender: {3}.", args.Resource, args.Owner, Name, sender);

            var resource = client.GetInnerResource(args.Resource);
            if (resource != null)
            {
                log.InfoFormat("ResourceChange details - Resource type: {0} - Resource name: {1}", resource.Type, resource.Name);
                resource.RefreshInnerResourceReferences();
                resource.FireOnResourceChanged();
            }

            if (IsCommittingDiscardingChanges)
            {
                SetResourceEvent(args.Resource, OperationType.Update);
            }
        }

        /// <summary>
        /// A resource still in the live map is removed definitely. For a resource that was deleted
        /// locally and is waiting in the removed map, this event confirms the deletion: the
        /// resource is dropped from that map and its expire event is raised, on its owner if the
        /// owner can be found live or removed. Either way, a Deletion event is recorded during a
        /// commit.
        /// </summary>
        private void ProtocolModule_ResourceExpire(object sender, Spark.Protocol.Interop.Common.ResourceChangeEventArgs args)
        {
            if (disposed)
            {
                return;
            }

            log.InfoFormat("ResourceExpire received - {0} - Owner: {1} - Name: {2} - Sender: {3}.", args.Resource, args.Owner, Name, sender);

            var resource = client.GetInnerResource(args.Resource);
            if (resource != null)
            {
                log.InfoFormat("ResourceExpire details - Resource type: {0} - Resource name: {1}", resource.Type, resource.DisplayName);

                // The entity-reference cleanup runs only when the client actually removed the
                // resource.
                if (client.RemoveInnerResourceDefinitely(resource.Uid))
                {
                    var entityReference = resource as EntityReference;
                    if (entityReference != null)
                    {
                        client.CheckAndRemoveEntityFromEntityReference(entityReference);
                    }
                }

                if (IsCommittingDiscardingChanges)
                {
                    SetResourceEvent(args.Resource, OperationType.Deletion);
                }
            }
            else
            {
                resource = client.GetInnerRemovedResource(args.Resource);
                if (resource != null)
                {
                    log.InfoFormat("ResourceExpire details - Resource type: {0} - Resource name: {1} - IT WAS INTO THE REMOVED MAP.", resource.Type, resource.DisplayName);

                    client.RemoveInnerResourceFromRemovedResources(args.Resource);

                    var resOwner = client.GetInnerResource(args.Owner);
                    if (resOwner == null)
                    {
                        resOwner = client.GetInnerRemovedResource(args.Owner);
                    }

                    var isLocallyRemoved = IsWaitingForResourceExpire(resource.Uid);

                    if (resOwner != null)
                    {
                        resOwner.FireOnResourceExpire(new ResourceEventArgs(resource, isLocallyRemoved));
                    }
                    else
                    {
                        FireOnResourceExpire(new ResourceEventArgs(resource, isLocallyRemoved));
                    }

                    var entityReference = resource as EntityReference;
                    if (entityReference != null)
                    {
                        client.CheckAndRemoveEntityFromEntityReference(entityReference);
                    }
                }

                if (IsCommittingDiscardingChanges)
                {
                    SetResourceEvent(args.Resource, OperationType.Deletion);
                }
            }
        }

        /// <summary>
        /// Appear and change are handled identically. A status owned by this module updates the
        /// module, and any other owner is looked up as a resource. Statuses for unknown owners are
        /// dropped.
        /// </summary>
        private void ProtocolModule_StatusAppear(object sender, Spark.Protocol.Interop.Common.StatusChangeEventArgs args)
        {
            if (disposed)
            {
                return;
            }

            if (Uid == args.Owner)
            {
                AddOrUpdateModuleStatus(this, args.Status);
            }
            else
            {
                var resource = client.GetInnerResource(args.Owner);
                if (resource != null)
                {
                    AddOrUpdateResourceStatus(resource, args.Status);
                }
            }
        }

        private void ProtocolModule_StatusChange(object sender, Spark.Protocol.Interop.Common.StatusChangeEventArgs args)
        {
            if (disposed)
            {
                return;
            }

            if (Uid == args.Owner)
            {
                AddOrUpdateModuleStatus(this, args.Status);
            }
            else
            {
                var resource = client.GetInnerResource(args.Owner);
                if (resource != null)
                {
                    AddOrUpdateResourceStatus(resource, args.Status);
                }
            }
        }

        /// <summary>
        /// Expiry of a status owned by the module or by one of its resources is handled the same
        /// way as appear and change.
        /// </summary>
        private void ProtocolModule_StatusExpire(object sender, Spark.Protocol.Interop.Common.StatusChangeEventArgs args)
        {
            if (disposed)
            {
                return;
            }

            if (Uid == args.Owner)
            {
                RemoveModuleStatus(this, args.Status);
            }
            else
            {
                var resource = client.GetInnerResource(args.Owner);
                if (resource != null)
                {
                    RemoveResourceStatus(resource, args.Status);
                }
            }
        }

        /// <summary>
        /// The owner may be any module in the client, not just this one, or a resource. Owners
        /// built from entity references are skipped because they have no protocol object to query.
        /// AddInnerPrivilege returning false means nothing new was added, and then the acquired
        /// state is left untouched.
        /// </summary>
        private void ProtocolModule_PrivilegeAppear(object sender, PrivilegeChangeEventArgs args)
        {
            if (disposed)
            {
                return;
            }

            var module = client.GetInnerModule(args.Owner);
            if (module != null)
            {
                if (!module.IsCreatedFromEntityReference)
                {
                    var mPrivilege = module.protocolModule.GetPrivilege(args.Privilege);
                    if (mPrivilege != null)
                    {
                        var privilege = new Privilege(mPrivilege);

                        if (module.AddInnerPrivilege(privilege))
                        {
                            var modAcquired = client.IsPrivilegeAcquired(args.Owner, args.Privilege);
                            module.SetAcquiredPrivilege(privilege, modAcquired);
                        }
                    }
                }
            }
            else
            {
                var resource = client.GetInnerResource(args.Owner);
                if ((resource != null) && (!resource.IsCreatedFromEntityReference))
                {
                    var mPrivilege = resource.protocolResource.GetPrivilege(args.Privilege);
                    if (mPrivilege != null)
                    {
                        var privilege = new Privilege(mPrivilege);

                        if (resource.AddInnerPrivilege(privilege))
                        {
                            var modAcquired = client.IsPrivilegeAcquired(args.Owner, args.Privilege);
                            resource.SetAcquiredPrivilege(privilege, modAcquired);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes the privilege from whichever module or resource owns it; unknown owners are
        /// ignored.
        /// </summary>
        private void ProtocolModule_PrivilegeExpire(object sender, PrivilegeChangeEventArgs args)
        {
            if (disposed)
            {
                return;
            }

            var module = client.GetInnerModule(args.Owner);
            if (module != null)
            {
                module.RemoveInnerPrivilege(args.Privilege);
            }
            else
            {
                var resource = client.GetInnerResource(args.Owner);
                if (resource != null)
                {
                    resource.RemoveInnerPrivilege(args.Privilege);
                }
            }
        }

        /// <summary>
        /// Detaching before reassigning guarantees a protocol module is never subscribed twice and
        /// the old one stops calling in. node must be non-null here because its Uid is read
        /// unconditionally.
        /// </summary>
        internal void SetProtocolModule(Spark.Protocol.Interop.Client.Module protocolModule)
        {
            DetachProtocolModuleEventHandlers(this.protocolModule);
            this.protocolModule = protocolModule;
            AttachProtocolModuleEventHandlers(this.protocolModule);

            if (this.protocolModule != null)
            {
                // The Uid is taken from the protocol module, so the module's identity follows the
                // protocol object. Type is filled from the protocol module's Name. Any entity
                // reference is dropped.
                this.name = this.protocolModule.Name;
                this.Uid = this.protocolModule.Uid;
                this.Type = this.protocolModule.Name;
                this.Description = this.protocolModule.Description;
                this.SetEntityReference(null);
            }

            this.ParentUid = this.NodeUid = node.Uid;

            UpdateHasChanges();
        }

        /// <summary>
        /// The description comes from the reference's name, or from Name when the reference is
        /// cleared. The parent and node uids fall back to Guid.Empty when no node is set.
        /// </summary>
        internal override void SetEntityReference(EntityReference entityReference)
        {
            base.SetEntityReference(entityReference);
            if (entityReference != null)
            {
                this.Description = entityReference.Name;
            }
            else
            {
                this.Description = this.Name;
            }

            if (node != null)
            {
                this.ParentUid = this.NodeUid = node.Uid;
            }
            else
            {
                this.ParentUid = this.NodeUid = Guid.Empty;
            }

            UpdateHasChanges();
        }

        /// <summary>
        /// Re-reads resources, statuses and privileges from the protocol module. Pending state is
        /// recomputed even when there is no protocol module, which resets it to false.
        /// </summary>
        internal void Refresh()
        {
            if (protocolModule != null)
            {
                RefreshClientInnerResources();

                RefreshInnerStatuses(protocolModule.Statuses);

                RefreshInnerPrivileges(protocolModule.Privileges);
            }

            UpdateHasChanges();
        }

        internal void RefreshClientInnerResources()
        {
            client.RefreshModuleInnerResources(this);
        }

        #region Status
        /// <summary>
        /// A status unknown to the wrapper is created from the protocol status and announced. A
        /// known one is announced only when UpdateValue reports a real change, so repeated
        /// identical values raise nothing. A status name missing from the protocol module only logs
        /// a warning.
        /// </summary>
        private void AddOrUpdateModuleStatus(Module module, string statusName)
        {
            if (module == null)
            {
                return;
            }

            if (module.protocolModule == null)
            {
                return;
            }

            var protocolStatus = module.protocolModule.GetStatus(statusName);
            if (protocolStatus != null)
            {
                var status = module.GetInnerStatus(statusName);
                if (status == null)
                {
                    var newStatus = new Status(protocolStatus);
                    module.AddInnerStatus(newStatus);
                    module.FireOnStatusChanged(new StatusEventArgs(newStatus));
                }
                else
                {
                    if (status.UpdateValue(protocolStatus))
                    {
                        module.FireOnStatusChanged(new StatusEventArgs(status));
                    }
                }
            }
            else
            {
                log.WarnFormat("Status {0} does not exist in module {1} (Uid: {2})", statusName, module.Name, module.Uid);
            }
        }

        /// <summary>
        /// Same add-or-update rule as for module statuses, applied to a resource's protocol object.
        /// </summary>
        private void AddOrUpdateResourceStatus(Resource resource, string statusName)
        {
            if (resource == null)
            {
                return;
            }

            if (resource.protocolResource == null)
            {
                return;
            }

            var protocolStatus = resource.protocolResource.GetStatus(statusName);
            if (protocolStatus != null)
            {
                var status = resource.GetInnerStatus(statusName);
                if (status == null)
                {
                    var newStatus = new Status(protocolStatus);
                    resource.AddInnerStatus(newStatus);
                    resource.FireOnStatusChanged(new StatusEventArgs(newStatus));
                }
                else
                {
                    if (status.UpdateValue(protocolStatus))
                    {
                        resource.FireOnStatusChanged(new StatusEventArgs(status));
                    }
                }
            }
            else
            {
                log.WarnFormat("Status {0} does not exist in module {1} (Uid: {2})", statusName, resource.DisplayName, resource.Uid);
            }
        }

        private void RemoveModuleStatus(Module module, string statusName)
        {
            if (module?.protocolModule == null)
            {
                return;
            }

            var status = module.GetInnerStatus(statusName);
            if (status == null)
            {
                var protocolStatus = module.protocolModule.GetStatus(statusName);
                if (protocolStatus != null)
                {
                    var newStatus = new Status(protocolStatus);
                    module.RemoveInnerStatus(statusName);
                    module.FireOnStatusChanged(new StatusEventArgs(newStatus));

                }
                else
                {
                    log.WarnFormat("Status {0} does not exist in module {1} (Uid: {2})", statusName, module.Name, module.Uid);
                }
            }
            else
            {
                // The change event fires only when the status was actually removed, carrying the
                // removed status.
                if (module.RemoveInnerStatus(statusName))
                {
                    module.FireOnStatusChanged(new StatusEventArgs(status));
                }
            }
        }

        private void RemoveResourceStatus(Resource resource, string statusName)
        {
            if (resource?.protocolResource == null)
            {
                return;
            }

            var status = resource.GetInnerStatus(statusName);
            if (status == null)
            {
                var protocolStatus = resource.protocolResource.GetStatus(statusName);
                if (protocolStatus != null)
                {
                    var newStatus = new Status(protocolStatus);
                    resource.RemoveInnerStatus(statusName);
                    resource.FireOnStatusChanged(new StatusEventArgs(newStatus));

                }
                else
                {
                    log.WarnFormat("Status {0} does not exist in module {1} (Uid: {2})", statusName, resource.DisplayName, resource.Uid);
                }
            }
            else
            {
                // Same as for modules: the event fires only if the resource really held the
                // status.
                if (resource.RemoveInnerStatus(statusName))
                {
                    resource.FireOnStatusChanged(new StatusEventArgs(status));
                }
            }
        }
        #endregion

        /// <summary>
        /// Disconnection cascades to every resource of this module. Reconnection does not, so
        /// resources regain their state through their own updates.
        /// </summary>
        internal override void SetConnectionStatus(bool isConnected)
        {
            base.SetConnectionStatus(isConnected);

            if (!isConnected)
            {
                client.GetInnerModuleResources(Uid).ForEach(kvp => kvp.Value.SetConnectionStatus(false));
            }
        }

        /// <summary>
        /// Built from the protocol module's uncommitted creations, resolved against the client's
        /// live resources. The result is empty without a protocol module.
        /// </summary>
        public IEnumerable<IResource> GetLocallyCreatedResources()
        {
            IEnumerable<IResource> resources = new List<IResource>();

            if (protocolModule != null)
            {
                var created = protocolModule.CreatedResources;
                if (created != null)
                {
                    resources = client.GetResources(from r in created
                                                    select r.Uid);
                }
            }

            return resources;
        }

        /// <summary>
        /// Deleted resources are resolved against the client's removed map, because a local
        /// deletion moves them out of the live map.
        /// </summary>
        public IEnumerable<IResource> GetLocallyRemovedResources()
        {
            IEnumerable<IResource> resources = new List<IResource>();

            if ((protocolModule != null) && (protocolModule.DeletedResources != null))
            {
                resources = client.GetInnerRemovedResources(from r in protocolModule.DeletedResources
                                                            select r.Uid);
            }

            return resources;
        }

        public IEnumerable<IResource> GetLocallyChangedResources()
        {
            IEnumerable<IResource> resources = new List<IResource>();

            if (protocolModule != null)
            {
                var changed = protocolModule.ChangedResources;
                if (changed != null)
                {
                    resources = client.GetResources(from r in changed
                                                    select r.Uid);
                }
            }

            return resources;
        }

        public override string ToString()
        {
            // node is dereferenced, so this throws if called after Dispose, which nulls node.
            return string.Format("Name: {0} - Node: {1}", Name, node.Name);
        }

        /// <summary>
        /// Detaches from the protocol module first, so no handler runs while the objects below are
        /// released. The flag set at the end makes every later handler, state property and
        /// bookkeeping method return early. The base disposal runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    DetachProtocolModuleEventHandlers(protocolModule);

                    waitingForCommitResults.Clear();
                    lastCommitResults.Clear();

                    waitingForCommitResultsEvent.Close();
                    waitingForCommitResultsEvent.Dispose();

                    waitingForResourcesEvents.Clear();

                    waitingForResourcesEventsEvent.Close();
                    waitingForResourcesEventsEvent.Dispose();

                    waitingForCommitResultsAndEventsLock.Dispose();
                }

                node = null;
                protocolModule = null;
                waitingForCommitResults = null;
                lastCommitResults = null;
                waitingForCommitResultsEvent = null;
                waitingForResourcesEvents = null;
                waitingForResourcesEventsEvent = null;
                waitingForCommitResultsAndEventsLock = null;

                disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
