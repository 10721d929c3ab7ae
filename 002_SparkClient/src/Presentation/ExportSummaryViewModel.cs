/*
 * Mirrors the export process manager's exports as child view models in a dockable panel. The
 * constructor copies the processes the manager already holds, then subscribes to enqueue, removal,
 * statistics and status messages, and applies each one on the dispatcher unless the panel is
 * disposed. Every addition or removal recomputes the display names, so that exports sharing a name
 * are told apart by part of their destination folder. ClearList hands finished exports to the
 * manager, and entries leave the list only through the removal message handler.
 */
using log4net;
using Topics.Radical;
using Topics.Radical.Linq;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Model;
using Spark.Cameras;
using Spark.Cameras.Export;
using Spark.Cameras.Messaging;
using Spark.Client.Presentation.ComponentModel;
using Spark.DAL;
using Spark.Localization;
using Spark.UserControls;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.Services;
using Spark.Utils.Extensions;

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

namespace Spark.Client.Presentation
{
    public class ExportSummaryViewModel : AbstractDockableToolViewModel
    {
        #region Private fields

        private static readonly ILog log = LogManager.GetLogger(typeof(ExportSummaryViewModel));

        private readonly IViewModelResolver viewModelResolver;
        private readonly IExportProcessManager exportProcessManager;

        // Pretty useful delegate for LINQ queries
        private static readonly Func<ExportProcessViewModel, bool> ExportProcessesToBeRemoved =
            exp => exp.ExportProcess != null && !exp.ExportProcess.IsRunningOrScheduled;

        /// <summary>
        /// Set once by Dispose; the dispatcher guards read it so handlers queued earlier do nothing
        /// afterwards.
        /// </summary>
        private bool disposed;

        #endregion

        #region Public interfaces

        public ExportSummaryViewModel(IMessageBroker broker, 
            ISmartDispatcher dispatcher, 
            IViewModelResolver viewModelResolver, 
            IExportProcessManager exportProcessManager,
            ISystemTouchSupported systemTouchSupported,
            ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            this.viewModelResolver = viewModelResolver;
            this.exportProcessManager = exportProcessManager;

            SetInitialPropertyValue(() => this.ContentId, Docking.ToolPanesContentIds.ExportSummary.ToString());

            SetInitialPropertyValue(() => this.ExportProcesses, new ObservableCollection<ExportProcessViewModel>());
            SetInitialPropertyValue(() => this.IamBusy, false);
            SetInitialPropertyValue(() => this.MinHeight, 300.0);
            SetInitialPropertyValue(() => this.MinWidth, 800.0);

            this.disposed = false;

            this.Title = Strings.Exports;

            // Existing processes are added before subscribing; AddExportProcess skips a process
            // already present, so one that also arrives as ExportProcessEnqueued is listed once.
            foreach (ExportProcess ep in this.exportProcessManager.ExportProcesses)
                this.AddExportProcess(ep);

            this.broker.Subscribe<ExportProcessEnqueued>(
                this,
                (sender, m) =>
                {
                    dispatcher.SafeAccessAsync(DispatcherPriority.Render,
                        () => this.AddExportProcess(m.ExportProcess),
                        () => !this.disposed);
                }
            );

            this.broker.Subscribe<ExportProcessRemoved>(
                this,
                (sender, m) =>
                {
                    dispatcher.SafeAccessAsync(DispatcherPriority.Render,
                        () => this.RemoveExportProcess(m.ExportProcess),
                        () => !this.disposed);
                }
            );

            this.broker.Subscribe<ExportProcessStatisticsUpdated>(
                this,
                (sender, m) =>
                {
                    // Background priority is lower than the Render priority of the other handlers,
                    // so pending list and status changes run before statistics updates.
                    dispatcher.SafeAccessAsync(DispatcherPriority.Background,
                        () => this.UpdateExportProcessStatistics(m.ExportProcess),
                        () => !this.disposed);
                }
            );

            // Status changes reuse the statistics handler because that handler also re-raises
            // CanClearList, and a finished process changes the clear predicate.
            this.broker.Subscribe<ExportProcessStatusChanged>(
                this,
                (sender, m) =>
                {
                    dispatcher.SafeAccessAsync(DispatcherPriority.Render,
                        () => this.UpdateExportProcessStatistics(m.ExportProcess),
                        () => !this.disposed);
                }
            );
        }
        #endregion

        #region Properties

        public bool IamBusy
        {
            get { return this.GetPropertyValue(() => this.IamBusy); }
            private set { this.SetPropertyValue(() => this.IamBusy, value); }
        }

        public ObservableCollection<ExportProcessViewModel> ExportProcesses 
        {
            get { return this.GetPropertyValue(() => ExportProcesses); }
            set { this.SetPropertyValue(() => ExportProcesses, value); }
        }

        public XmlLanguage XmlLanguage
        {
            get
            {
                return XmlLanguage.GetLanguage(base.SelectedCulture);
            }
        }

        public bool CanClearList
        {
            get
            {
                // Uses the same predicate as ClearList (the process is not null and not running or
                // scheduled), so the enabled state matches what would be removed.
                return ExportProcesses != null && ExportProcesses.Any(ExportProcessesToBeRemoved);
            }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Only finished processes are handed to the manager. Any exception is logged and swallowed
        /// and never reaches the caller. The lazy query is enumerated by the manager.
        /// </summary>
        public void ClearList()
        {
            if (ExportProcesses.Count > 0)
            {
                try
                {
                    this.exportProcessManager.RemoveExportProcesses(this.ExportProcesses.Where(
                        ExportProcessesToBeRemoved).Select(vm => vm.ExportProcess));
                }
                catch (ArgumentNullException ane)
                {
                    log.Error($"Clear list error: a null parameter was passed. Details: {ane}");
                }
                catch (AggregateException ae)
                {
                    log.Error($"Clear list error: a null parameter was passed. Details: {ae}");
                }
                catch (Exception ex)
                {
                    log.Error($"Clear list error: general exception was generated. Details: {ex}");
                }
            }
        }

        private void AddExportProcess(ExportProcess exportProcess)
        {
            // Processes are matched with ==, so a process already in the list is not added again.
            if( ExportProcesses != null && ExportProcesses.All(expVm => expVm.ExportProcess != exportProcess) )
            {
                var exportProcessVm = this.viewModelResolver.GetViewModel<ExportProcessViewModel>();
                exportProcessVm.Initialize(exportProcess);

                ExportProcesses.Add(exportProcessVm);
                // All names are recomputed because a new entry can make an existing name
                // ambiguous.
                this.EvaluateDiscriminantExportNames();
            }
        }

        private void RemoveExportProcess(ExportProcess exportProcess)
        {
            var exportProcessVm = ExportProcesses?.FirstOrDefault(expVm => expVm.ExportProcess == exportProcess);
            if (exportProcessVm != null)
            {
                ExportProcesses.Remove(exportProcessVm);
                exportProcessVm.Dispose();

                this.EvaluateDiscriminantExportNames();
            }
        }

        private void UpdateExportProcessStatistics(ExportProcess exportProcess)
        {
            // CanClearList is re-raised even when no entry matches.
            var exportProcessVm = ExportProcesses?.FirstOrDefault(expVm => expVm.ExportProcess == exportProcess);
            if (exportProcessVm != null)
            {
                exportProcessVm.UpdateStatistics();
            }

            // List.Remove does not seem to raise PropertyChanged events for the list itself, that's why we need to do this at this point
            this.OnPropertyChanged(() => this.CanClearList);
        }

        /// <summary>
        /// With the same name in C:\Exports\Site1\Cam and C:\Exports\Site2\Cam, both entries settle
        /// at position 2 and become Site1\Cam and Site2\Cam. Each is then marked ..\ for being much
        /// shorter than its folder, and the final pass prefixes the root, giving C:\..\Site1\Cam
        /// and C:\..\Site2\Cam.
        /// </summary>
        private void EvaluateDiscriminantExportNames()
        {
            if (this.ExportProcesses == null || this.ExportProcesses.Count == 0)
                return;

            // Special case where there's only one export process VM. In this case, there's no point
            // displaying the whole path
            if(this.ExportProcesses.Count == 1)
            {
                var it = this.ExportProcesses.First();
                // Returns before any folder splitting, so the lone entry keeps its plain process
                // name.
                it.ExportName = it.ExportProcess.Name;
                return;
            }

            // Splitting the folder of that export process
            var epWithPaths = new Dictionary<ExportProcessViewModel, MutableTuple<string[], int>>();
            this.ExportProcesses.ForEach(it =>
            {
                it.ExportName = it.ExportProcess.Name;
                // Every entry restarts from its plain name and from its folder split on
                // backslashes, with Item2 = -1 meaning no discriminant position chosen yet.
                epWithPaths.Add(it, new MutableTuple<string[], int>(it.ExportProcess.DestinationFolder.Split('\\'), -1));
            });
            var itemWithLongestPath = epWithPaths.MaxBy(it => it.Value.Item1.Length);

            // Only discriminate by path when some export names are repeated
            var pathsDiffChecker = new HashSet<string>();
            // HashSet.Add returns false at the first repeated name, so folders are analysed only
            // when at least two entries share a name; otherwise all keep plain names.
            if (!epWithPaths.All(it => pathsDiffChecker.Add(it.Key.ExportName)))
            {
                var pathsAreDifferent = false;

                // Keeps looking while you can at least the last piece of any path is different
                for (int i = 0; i <= itemWithLongestPath.Value.Item1.Length && !pathsAreDifferent; i++)
                {
                    // Each pass assumes the unresolved entries differ at index i, and any repeated
                    // piece disproves it; the scan stops after a pass with no repeat.
                    pathsAreDifferent = true;

                    // Build Item String[] and store in a dictionary
                    var piecesToHave = new Dictionary<string, MutableTuple<string[], int>>();

                    foreach (var item in epWithPaths)
                    {
                        if (item.Value.Item2 == -1)
                        {
                            if (i >= item.Value.Item1.Length)
                            {
                                // A folder with no piece left settles at its last piece.
                                item.Value.Item2 = item.Value.Item1.Length - 1;
                                continue;
                            }

                            var pathPiece = item.Value.Item1[i];

                            MutableTuple<string[], int> otherItemHoldingSamePiece;
                            // piecesToHave is rebuilt every pass and maps a piece at index i to
                            // the first unresolved entry holding it.
                            bool pieceIsRepeated = piecesToHave.TryGetValue(pathPiece, out otherItemHoldingSamePiece);
                            pathsAreDifferent &= !pieceIsRepeated;

                            if (!pieceIsRepeated)
                            {
                                piecesToHave.Add(pathPiece, item.Value);
                                item.Value.Item2 = i;
                            }
                            else if (otherItemHoldingSamePiece.Item2 == otherItemHoldingSamePiece.Item1.Length - 2)
                            {
                                // Even if this piece is repeated, this has no meaning if both items to be analized reach the count, so
                                // what should really be done in this case is define the new discriminant position as the next one (n+1)
                                // and reset the discriminant string for the other piece (if necessary)

                                item.Value.Item2 = i;
                            }
                            else
                            {
                                // The first holder goes back to unresolved and this entry also
                                // stays unresolved, so both are compared again at i+1. For the
                                // Site1/Site2 example the first entry is reset at i=0 and i=1. If
                                // the holder was already at the second-to-last index, the repeat
                                // is accepted instead: C:\Exports\A and C:\Exports\B both end at
                                // position 1.
                                otherItemHoldingSamePiece.Item2 = -1;
                            }
                        }
                    }
                }

                var shortPaths = new HashSet<Tuple<string, string>>(); // Register existing short paths
                // Counts entries whose piece count is within one of the longest; if only the
                // longest qualifies, it shows just its last two pieces.
                var shortPathsCount = epWithPaths.Count(it => itemWithLongestPath.Value.Item1.Length - it.Value.Item1.Length < 2);
                if (shortPathsCount == 1)
                {
                    itemWithLongestPath.Value.Item2 = itemWithLongestPath.Value.Item1.Length - 2;
                }

                epWithPaths.ForEach(it =>
                {
                    var pieces = it.Value.Item1;
                    if (pieces.Length <= 3)
                    {
                        // Folders of up to three pieces are always shown in full, and their first
                        // two pieces (or the single piece with an empty second) are recorded;
                        // Tuple compares by value, so each pair is stored once.
                        it.Key.ExportName = pieces.Aggregate((total, pathPiece) => total + "\\" + pathPiece);

                        // There might be some cases where there are short paths consisting in "\\". Do not handle these yet
                        shortPaths.Add(pieces.Length == 1 ?
                            new Tuple<string, string>(pieces[0], string.Empty) : // Short path on the root of a drive
                            new Tuple<string, string>(pieces[0], pieces[1])); // Folder missing where the directory should be exported to
                    }
                    else
                    {
                        // Longer folders show the pieces from the discriminant position to the
                        // end: position 2 of C:\Exports\Site1\Cam gives Site1\Cam.
                        it.Key.ExportName = pieces[it.Value.Item2];
                        for (int i = it.Value.Item2 + 1; i < pieces.Length; i++)
                            it.Key.ExportName += "\\" + pieces[i];
                    }
                });

                epWithPaths.ForEach(it =>
                {
                    // The full folder length, which is each piece plus a separator, minus one; 20
                    // for C:\Exports\Site1\Cam.
                    var possibleTotalLenght = it.Value.Item1.Sum(pathPiece => (pathPiece.Length + 1)) - 1; // Remove the last '\'
                                                                                                           // Expand the string if it's veeeery short
                    if (it.Key.ExportName.Length < possibleTotalLenght - 3)
                    {
                        // A name that spans exactly the last three pieces, where the folder starts
                        // with a recorded short-path pair, gets that pair prepended; any other
                        // name gets ..\ prepended, so Site1\Cam (9 of 20) becomes ..\Site1\Cam.
                        if (shortPaths.Count > 0 && it.Value.Item1.Length - it.Value.Item2 - 1 == 2)
                        {
                            // It is within an existing shortPath
                            if (shortPaths.FirstOrDefault(shortPath =>
                                shortPath.Item1 == it.Value.Item1[0] && shortPath.Item2 == it.Value.Item1[1]) != null)
                            {
                                it.Key.ExportName = it.Value.Item1[0] + "\\" + it.Value.Item1[1] + "\\" + it.Key.ExportName;
                            }
                            else
                            {
                                it.Key.ExportName = ".." + "\\" + it.Key.ExportName;
                            }
                        }
                        else
                        {
                            it.Key.ExportName = ".." + "\\" + it.Key.ExportName;
                        }
                    }
                    else if (it.Key.ExportName.Length != possibleTotalLenght)
                    {
                        // A name within three characters of the full length lacks only the leading
                        // part, so the first piece is prepended.
                        it.Key.ExportName = it.Value.Item1[0] + "\\" + it.Key.ExportName;
                    }
                });

                // Really final cleanup
                foreach (var it in epWithPaths)
                {
                    // Any name still not at full length gets the first piece prepended, so
                    // ..\Site1\Cam becomes C:\..\Site1\Cam.
                    var possibleTotalLenght = it.Value.Item1.Sum(pathPiece => (pathPiece.Length + 1)) - 1; // Remove the last '\'
                                                                                                           // Expand the string if it's veeeery short
                    if (it.Key.ExportName.Length != possibleTotalLenght)
                        it.Key.ExportName = it.Value.Item1[0] + "\\" + it.Key.ExportName;
                }

            }
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    // Child view models are disposed and the list emptied only when disposing is
                    // true.
                    this.ExportProcesses.ForEach(vm => vm.Dispose());
                    this.ExportProcesses.Clear();
                }

                this.disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
