/*
 * Drives a WPF dialog that exports recordings from several cameras at once over one shared time
 * range. Camera rows are child view models built from the SDK's video inputs. They are loaded when
 * the view is shown, then added or removed as SDK resource events arrive, and kept sorted by name
 * and then ip. The start and stop times, the export path and the export name are pushed to the
 * rows and checked by validation rules that rebuild each selected camera's destination folder.
 * Starting the export queues one export process per selected, enabled camera, replacing a finished
 * process that has the same name and folder. Disposal unhooks every subscription and disposes the
 * rows.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Markup;
using System.Windows.Threading;
using log4net;
using Spark.Cameras.Export;
using Spark.Client.Presentation.ComponentModel;
using Spark.Client.Sdk;
using Spark.DAL;
using Spark.Interop.MediaData;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.Utils;
using Spark.Utils.BusyManagement;
using Spark.Utils.Collections;
using Spark.Utils.Entity;
using Spark.Utils.Extensions;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;
using Spark.Utils.Services;
using Spark.Utils.Settings;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.ComponentModel.Validation;
using Topics.Radical.Linq;
using Topics.Radical.Validation;
using Topics.Radical.Windows;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Topics.Radical.Windows.Presentation.Messaging;
using Topics.Radical.Windows.Presentation.Services.Validation;
using Strings = Spark.Localization.Strings;
using CultureInfo = System.Globalization.CultureInfo;
using Topics.Radical.Model;

namespace Spark.Client.Presentation
{
    [SuppressMessage("Microsoft.Naming", "CA1711:IdentifiersShouldNotHaveIncorrectSuffix"), SuppressMessage("Microsoft.Globalization", "CA1309:UseOrdinalStringComparison", MessageId = "System.String.Equals(System.String,System.StringComparison)"), SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes"), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling"), SuppressMessage("Gendarme.Rules.Correctness", "MissingAttributePropertyForIDependencyPropertyRule")]
    internal class MultipleDeviceExportViewModel : AbstractViewModel, ICanBeValidated, IDataErrorInfo, IExpectViewShownCallback, ICanBeBusy, INotifyPropertyChanged
    {
        /// <summary>
        /// One logger is shared by all instances; it records drive, browse and export-start
        /// failures.
        /// </summary>
        static readonly ILog log = LogManager.GetLogger(typeof(MultipleDeviceExportViewModel));

        /// <summary>
        /// Created by its factory in the constructor. Its resource appear and expire events keep
        /// the camera list in step with the SDK until Dispose unhooks them.
        /// </summary>
        readonly IClientSdk clientSdk;
        /// <summary>
        /// Holds the existing export processes that the validation rules search and that
        /// StartBatchExport removes from and enqueues into.
        /// </summary>
        readonly IExportProcessManager exportProcessManager;
        readonly IViewModelResolver viewModelResolver;
        readonly IAppConfiguration appConfiguration;
        /// <summary>
        /// Created here rather than injected. It monitors this view model and each camera row, and
        /// its SystemBusy value is copied into IsBusy.
        /// </summary>
        readonly IBusyManager busyManager;

        /// <summary>
        /// When false, setting AreAllAvailableDevicesSelected only stores the value and does not
        /// push it to the rows. CheckAreAllAvailableDevicesSelected clears it so that recomputing
        /// the tri-state does not feed back into the selections.
        /// </summary>
        bool applySelectAllToDevices;
        /// <summary>
        /// True while the select-all setter writes IsSelected on every row. Each write fires the
        /// row's selection callback, and this flag makes CheckAreAllAvailableDevicesSelected skip
        /// recomputing until the bulk change is done.
        /// </summary>
        bool iAmSelectingAll;

        /// <summary>
        /// Set once by Dispose. The dispatcher predicates read it so that queued add or remove
        /// calls do nothing after disposal.
        /// </summary>
        bool disposed;

        public MultipleDeviceExportViewModel(IMessageBroker broker, ISmartDispatcher dispatcher,
                                             ISystemTouchSupported systemTouchSupported,
                                             IExportProcessManagerFactory exportProcessManagerFactory,
                                             IClientSdkFactory clientSdkFactory,
                                             IViewModelResolver viewModelResolver,
                                             IAppConfiguration appConfiguration,
                                             ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // clientSdk
            clientSdk = clientSdkFactory.Create();

            // Until Dispose unsubscribes these handlers, the SDK's event sources keep a reference
            // to this instance.
            clientSdk.OnResourceAppear += ClientSdk_OnResourceAppear;
            clientSdk.OnResourceExpire += ClientSdk_OnResourceExpire;

            // viewModelResolver
            this.viewModelResolver = viewModelResolver;

            // exportProcessManager
            exportProcessManager = exportProcessManagerFactory.Create();

            // appConfiguration
            this.appConfiguration = appConfiguration;

            // busyManager
            busyManager = new BusyManager();

            applySelectAllToDevices = true;
            iAmSelectingAll = false;
            disposed = false;

            SetInitialPropertyValue(() => IamBusy, false);
            SetInitialPropertyValue(() => IsBusy, false);

            SetInitialPropertyValue(() => AvailableDevices, new PropertyObservableCollection<DeviceExportViewModel>());

            SetInitialPropertyValue(() => IsDifferentCurrentTimeZoneExists, false);

            SetInitialPropertyValue(() => IsEditStartimePopupOpened, false);
            SetInitialPropertyValue(() => IsEditStoptimePopupOpened, false);

            SetInitialPropertyValue(() => AreAllAvailableDevicesSelected, false);

            SetInitialPropertyValue(() => StopExportDateTime, DateTime.Now);
            // The default range ends now and starts a configured gap earlier. Initialize usually
            // overwrites both ends.
            SetInitialPropertyValue(() => StartExportDateTime, DateTime.Now - Spark.DAL.Properties.Settings.Default.BatchExportDefaultStartTimeGapFromDateTimeNow);
            SetInitialPropertyValue(() => ExportName, string.Empty);

            SetInitialPropertyValue(() => ShowMultipleQualitySelectedWarning, false);

            SetInitialPropertyValue(() => TimeZoneInfo, TimeZoneInfo.Local);
            // Formatted once here from the local zone, producing text such as (UTC+01:00) inside
            // the localized warning.
            SetInitialPropertyValue(() => TimeZoneWarningString, string.Format(CultureInfo.InvariantCulture, Strings.TimeZoneWarning, GetUtcStringFormatFromTimeZone(TimeZoneInfo)));

            SetInitialPropertyValue(() => ExportFolderAlreadyExists, false);

            SetInitialPropertyValue(() => IsCamerasSelectionValid, true);

            // Any add, remove or clear recomputes the tri-state select-all value.
            AvailableDevices.CollectionChanged += AvailableDevices_CollectionChanged;
            // Only Name and Ip changes on a row are observed, because those are the two sort keys
            // used by SortDevices.
            AvailableDevices.Observe(vm => vm.Name).Observe(vm => vm.Ip).ItemPropertyChanged += AvailableDevices_PropertyChanged;
            // The ExportName rules also depend on the path, so a path change re-raises ExportName
            // to refresh its errors and recomputes whether a destination folder already exists.
            // Nothing happens while the name is blank.
            this.GetPropertyMetadata(() => ExportPath).OnChanged(pvc =>
            {
                if (pvc.OldValue != pvc.NewValue && !string.IsNullOrWhiteSpace(ExportName))
                {
                    OnPropertyChanged(() => ExportName);

                    ExportFolderAlreadyExists = DoesExportFolderAlreadyExist();
                }
            });
            // Mirrors the path handler: a name change re-raises ExportPath and rechecks the
            // existing folders, but only once a path is set.
            this.GetPropertyMetadata(() => ExportName).OnChanged(pvc =>
            {
                if (pvc.OldValue != pvc.NewValue && !string.IsNullOrWhiteSpace(ExportPath))
                {
                    OnPropertyChanged(() => ExportPath);

                    ExportFolderAlreadyExists = DoesExportFolderAlreadyExist();
                }
            });
            // Each start change recomputes the clamped duration and copies the new start into
            // every row. The stop handler below does the same for the stop time.
            GetPropertyMetadata(() => StartExportDateTime).OnChanged(pvc =>
            {
                UpdateExportDuration();

                AvailableDevices.ForEach(d => d.ExportStartTime = pvc.NewValue);
            });
            GetPropertyMetadata(() => StopExportDateTime).OnChanged(pvc =>
            {
                UpdateExportDuration();

                AvailableDevices.ForEach(d => d.ExportStopTime = pvc.NewValue);
            });

            // Starts monitoring only after every initial value is set. Later busy changes from
            // this view model or its rows then update IsBusy.
            busyManager.StartMonitor(this);
            busyManager.SystemBusyChanged += BusyManager_OnSystemBusyChanged;
        }

        /// <summary>
        /// Sets the time range before the path. Each time assignment triggers UpdateExportDuration
        /// and pushes the new value to the rows that are already loaded. Any exception is logged
        /// and swallowed, which leaves the defaults in place.
        /// </summary>
        public void Initialize(DateTime startExport, DateTime stopExport)
        {
            try
            {
                // Start & END time
                StartExportDateTime = startExport;
                // Assigned after the start, so the second duration update sees both new values.
                StopExportDateTime = stopExport;

                // ExportPath const text
                // Do it as last!
                ExportPath = Spark.DAL.Properties.Settings.Default.BatchExportDefaultExportPath;
            }
            catch (Exception e)
            {
                log.Error("Failed to get Norvaren cameras list from repository.", e);
            }
        }

        /// <summary>
        /// Builds the rule set behind Validate and IDataErrorInfo. Four rules cover ExportName, and
        /// one each covers ExportPath, NumberOfCameraToExport and ExportDuration. Each rule reads
        /// the live properties rather than its context.
        /// </summary>
        protected override IValidationService GetValidationService()
        {
            var factory = new ValidatorBaseFactory();

            return new EntityValidationService<MultipleDeviceExportViewModel>(this, factory
                    .CreateValidator<MultipleDeviceExportViewModel>().AddRule(vm => vm.ExportName,
                        ctx => !string.IsNullOrEmpty(ExportName) ? RuleEvaluation.Valid : RuleEvaluation.Invalid, Strings.NameCannotBeEmpty)
                    .AddRule(vm => vm.ExportName, ctx => !ExportName.ContainsDirectoryInvalidChars() ? RuleEvaluation.Valid : RuleEvaluation.Invalid, Strings.InvalidCharachters)
                    .AddRule(vm => vm.ExportName, ctx =>
                    {
                        // Fails when any selected, enabled camera's destination folder matches a
                        // process that is running or scheduled. A name with invalid characters
                        // ends the loop as valid, so only the invalid-characters rule reports it.
                        foreach (var device in AvailableDevices.Where(c => c.IsSelected && c.IsSelectedEnabled).ToList())
                        {
                            if (ExportName.ContainsDirectoryInvalidChars()) break;
                            if
                                (
                                exportProcessManager.ExportProcesses.Any(
                                    ep =>
                                    ep.DestinationFolder ==
                                    GetExportDestinationPath(ExportPath, ExportName, device.Name, device.Ip) && ep.IsRunningOrScheduled))
                            {
                                return RuleEvaluation.Invalid;
                            }
                        }

                        return RuleEvaluation.Valid;
                    }, Strings.ExportProcessAlreadyExistsAndIsRunning)
                    .AddRule(vm => vm.ExportName, ctx =>
                    {
                        if (!ExportName.ContainsDirectoryInvalidChars())
                        {
                            // Only one camera is checked: the one whose name plus ip is longest,
                            // which is the last after an ascending sort. Its full destination path
                            // is checked for length with the MOV format, its device and its
                            // recorded streams.
                            var selectedDevices = AvailableDevices.Where(c => c.IsSelected && c.IsSelectedEnabled);

                            var longestExportNameAndPath = string.Empty;
                            var longestCameraNameAndIp = string.Empty;

                            if (selectedDevices.Any())
                            {
                                var longestDevice = selectedDevices.OrderBy(c => c.Name.Length + c.Ip.Length).LastOrDefault();
                                if (longestDevice != null)
                                {
                                    // The name and ip fill the camera-name and camera-ip arguments
                                    // of GetExportDestinationPath in that order.
                                    longestCameraNameAndIp = longestDevice.Name;

                                    longestExportNameAndPath = longestDevice.Ip;

                                    if (!ExportProcessUtility.IsExportFolderTotalLengthValid(GetExportDestinationPath(ExportPath, ExportName, longestCameraNameAndIp, longestExportNameAndPath), string.Empty, VideoExportFormatsType.MOV.ConvertToFormatType(), longestDevice.Device, longestDevice.GetRecordedStreams()))
                                    {
                                        return RuleEvaluation.Invalid;
                                    }
                                }
                            }
                        }
                        return RuleEvaluation.Valid;
                    }, Strings.ExportProcessPathAndNameAreTooLong)
                    .AddRule(vm => vm.ExportPath,
                        ctx => !string.IsNullOrEmpty(ExportPath) ? RuleEvaluation.Valid : RuleEvaluation.Invalid, Strings.PathCannotBeEmpty).
                AddRule(vm => vm.NumberOfCameraToExport, ctx => NumberOfCameraToExport != 0 ? RuleEvaluation.Valid : RuleEvaluation.Invalid, Strings.SelectedAtLeastOneCameraToExport).
                AddRule(vm => vm.ExportDuration, ctx =>
                {
                    // The duration is rounded to whole seconds before the check. Because
                    // UpdateExportDuration clamps negatives to zero, 0.4 s rounds to 0 and fails,
                    // 1.6 s rounds to 2 and passes, and any stop earlier than the start fails.
                    return (Math.Round(ExportDuration.TotalSeconds) != 0) ? RuleEvaluation.Valid : RuleEvaluation.Invalid;
                }, Strings.ExportDurationMustBeGreaterThanZero));
        }

        /// <summary>
        /// Sets IsCamerasSelectionValid first so the view can flag an empty camera selection. The
        /// base rules always run because they sit on the left of the &amp;&amp;, and the result is
        /// true only if both checks pass.
        /// </summary>
        public override bool Validate(string ruleSet, ValidationBehavior behavior)
        {
            IsCamerasSelectionValid = NumberOfCameraToExport > 0;

            return base.Validate(ruleSet, behavior) && IsCamerasSelectionValid;
        }

        #region " Properties "

        /// <summary>
        /// Raised only while OnViewShown loads the camera list. It is separate from IsBusy, which
        /// comes from the busy manager.
        /// </summary>
        public bool IamBusy
        {
            get { return GetPropertyValue(() => IamBusy); }
            private set { SetPropertyValue(() => IamBusy, value); }
        }

        public bool IsBusy
        {
            get { return GetPropertyValue(() => IsBusy); }
            private set { SetPropertyValue(() => IsBusy, value); }
        }

        public TimeZoneInfo TimeZoneInfo
        {
            get { return GetPropertyValue(() => TimeZoneInfo); }
            set { SetPropertyValue(() => TimeZoneInfo, value); }
        }

        public string TimeZoneWarningString
        {
            get { return GetPropertyValue(() => TimeZoneWarningString); }
            set { SetPropertyValue(() => TimeZoneWarningString, value); }
        }

        public bool IsDifferentCurrentTimeZoneExists
        {
            get { return GetPropertyValue(() => IsDifferentCurrentTimeZoneExists); }
            set { SetPropertyValue(() => IsDifferentCurrentTimeZoneExists, value); }
        }

        public bool ShowMultipleQualitySelectedWarning
        {
            get { return GetPropertyValue(() => ShowMultipleQualitySelectedWarning); }
            private set { SetPropertyValue(() => ShowMultipleQualitySelectedWarning, value); }
        }

        public bool IsCamerasSelectionValid
        {
            get { return GetPropertyValue(() => IsCamerasSelectionValid); }
            private set { SetPropertyValue(() => IsCamerasSelectionValid, value); }
        }

        /// <summary>
        /// Counts every selected row whether or not it is enabled. This count drives the
        /// at-least-one-camera rule and IsCamerasSelectionValid.
        /// </summary>
        public int NumberOfCameraToExport
        {
            get { return AvailableDevices.Count(c => c.IsSelected); }
        }

        /// <summary>
        /// Tri-state select-all: true when all enabled rows are selected, null for a partial
        /// selection, false for none. A non-null value assigned from outside is copied to
        /// IsSelected on every enabled row, while iAmSelectingAll is held true. Null assigned from
        /// outside changes no rows.
        /// </summary>
        public bool? AreAllAvailableDevicesSelected
        {
            get { return GetPropertyValue(() => AreAllAvailableDevicesSelected); }
            set
            {
                SetPropertyValue(() => AreAllAvailableDevicesSelected, value, pvc =>
                {
                    if (applySelectAllToDevices && value != null)
                    {
                        iAmSelectingAll = true;

                        AvailableDevices.Where(ed => ed.IsSelectedEnabled).ForEach(item =>
                        {
                            if (pvc.NewValue != null)
                                item.IsSelected = pvc.NewValue.Value;
                            else
                            {
                                item.IsSelected = false;
                            }
                        });

                        iAmSelectingAll = false;
                    }
                });
            }
        }

        public XmlLanguage XmlLanguage
        {
            // Built from the base class's SelectedCulture so the bound date controls use that
            // language.
            get { return XmlLanguage.GetLanguage(SelectedCulture); }
        }

        #endregion

        #region "ExportDataGrid"

        [SuppressMessage("Microsoft.Performance", "CA1819:PropertiesShouldNotReturnArrays", Justification = "Using a collection in this case is preferable.")]
        public PropertyObservableCollection<DeviceExportViewModel> AvailableDevices
        {
            get { return GetPropertyValue(() => AvailableDevices); }
            private set { SetPropertyValue(() => AvailableDevices, value); }
        }

        #endregion

        #region "ExportPathView"

        #region "Popup Edit time"
        public bool IsEditStartimePopupOpened
        {
            get { return GetPropertyValue(() => IsEditStartimePopupOpened); }
            set { SetPropertyValue(() => IsEditStartimePopupOpened, value); }
        }

        public bool IsEditStoptimePopupOpened
        {
            get { return GetPropertyValue(() => IsEditStoptimePopupOpened); }
            set { SetPropertyValue(() => IsEditStoptimePopupOpened, value); }
        }
        #endregion

        public string ExportPath
        {
            get { return GetPropertyValue(() => ExportPath); }
            set { SetPropertyValue(() => ExportPath, value); }
        }

        public string ExportName
        {
            get { return GetPropertyValue(() => ExportName); }
            set { SetPropertyValue(() => ExportName, value); }
        }

        /// <summary>
        /// UTC input is converted through ConvertDateTimeToLocalTimeZoneTime before it is stored;
        /// other kinds are stored unchanged. The OnChanged handler in the constructor then runs
        /// with the stored value.
        /// </summary>
        public DateTime StartExportDateTime
        {
            get { return GetPropertyValue(() => StartExportDateTime); }
            set
            {
                var convertedToLocalTimeZoneDateTime = ConvertDateTimeToLocalTimeZoneTime(value);

                SetPropertyValue(() => StartExportDateTime, convertedToLocalTimeZoneDateTime);
            }
        }

        public DateTime StopExportDateTime
        {
            get { return GetPropertyValue(() => StopExportDateTime); }
            set
            {
                var convertedToLocalTimeZoneDateTime = ConvertDateTimeToLocalTimeZoneTime(value);

                SetPropertyValue(() => StopExportDateTime, convertedToLocalTimeZoneDateTime);
            }
        }

        /// <summary>
        /// Written only by UpdateExportDuration. It is never negative, because a stop earlier than
        /// the start gives TimeSpan.Zero.
        /// </summary>
        public TimeSpan ExportDuration
        {
            get { return GetPropertyValue(() => ExportDuration); }
            private set { SetPropertyValue(() => ExportDuration, value); }
        }

        /// <summary>
        /// Recomputed by the path and name handlers. StartBatchExport reads it to decide whether to
        /// ask before deleting the parent export folder.
        /// </summary>
        public bool ExportFolderAlreadyExists
        {
            get { return GetPropertyValue(() => ExportFolderAlreadyExists); }
            set { SetPropertyValue(() => ExportFolderAlreadyExists, value); }
        }

        #endregion

        #region "StartTimeView"

        /// <summary>
        /// The Can-prefixed properties pair with the action methods of the same name as command
        /// guards. Each one here returns true, so its action is always available.
        /// </summary>
        public bool CanSetStartTime30MinAgo
        {
            get { return true; }
        }

        /// <summary>
        /// Takes its offset from the current clock, not from the stop time. The three shortcuts
        /// below work the same way with larger offsets.
        /// </summary>
        public void SetStartTime30MinAgo()
        {
            StartExportDateTime = DateTime.Now.Subtract(TimeSpan.FromMinutes(30));
        }

        public bool CanSetStartTime1HrAgo
        {
            get { return true; }
        }

        public void SetStartTime1HrAgo()
        {
            StartExportDateTime = DateTime.Now.Subtract(TimeSpan.FromHours(1));
        }

        public bool CanSetStartTime2HrsAgo
        {
            get { return true; }
        }

        public void SetStartTime2HrsAgo()
        {
            StartExportDateTime = DateTime.Now.Subtract(TimeSpan.FromHours(2));
        }

        public bool CanSetStartTime3HrsAgo
        {
            get { return true; }
        }

        public void SetStartTime3HrsAgo()
        {
            StartExportDateTime = DateTime.Now.Subtract(TimeSpan.FromHours(3));
        }
        #endregion

        #region "EndTimeView"

        public bool CanSetStopTime1HrLaterThenStartTime
        {
            get { return true; }
        }

        /// <summary>
        /// Offsets from the current start value, so these shortcuts give a fixed duration of one,
        /// two or three hours.
        /// </summary>
        public void SetStopTime1HrLaterThenStartTime()
        {
            StopExportDateTime = StartExportDateTime.Add(TimeSpan.FromHours(1));
        }

        public bool CanSetStopTime2HrsLaterThenStartTime
        {
            get { return true; }
        }

        public void SetStopTime2HrsLaterThenStartTime()
        {
            StopExportDateTime = StartExportDateTime.Add(TimeSpan.FromHours(2));
        }

        public bool CanSetStopTime3HoursLaterThenStartTime
        {
            get { return true; }
        }

        public void SetStopTime3HoursLaterThenStartTime()
        {
            StopExportDateTime = StartExportDateTime.Add(TimeSpan.FromHours(3));
        }
        #endregion

        public bool CanMouseWheelCalendar
        {
            get { return true; }
        }

        /// <summary>
        /// Mouse wheel up zooms the calendar in from decade to year to month, and wheel down zooms
        /// out the other way. Other display modes, a null argument or a sender that is not a
        /// Calendar leave everything unchanged.
        /// </summary>
        public void MouseWheelCalendar(MouseWheelBehaviourArgs args)
        {
            if (args != null)
            {
                if (args.MouseDelta > 0)
                {
                    var calendarSender = args.SenderElement as Calendar;

                    if (calendarSender == null) return;

                    if (calendarSender.DisplayMode == CalendarMode.Decade)
                    {
                        calendarSender.DisplayMode = CalendarMode.Year;
                    }
                    else if (calendarSender.DisplayMode == CalendarMode.Year)
                    {
                        calendarSender.DisplayMode = CalendarMode.Month;
                    }
                }
                else
                {
                    var calendarSender = args.SenderElement as Calendar;

                    if (calendarSender == null) return;

                    if (calendarSender.DisplayMode == CalendarMode.Month)
                    {
                        calendarSender.DisplayMode = CalendarMode.Year;
                    }
                    else if (calendarSender.DisplayMode == CalendarMode.Year)
                    {
                        calendarSender.DisplayMode = CalendarMode.Decade;
                    }
                }
            }
        }

        #region "EditStartimePopup"

        public bool CanCloseEditStarttimePopup
        {
            get { return true; }
        }

        public void CloseEditStarttimePopup()
        {
            IsEditStartimePopupOpened = false;
        }
        #endregion

        #region "EditStoptimePopup"

        public bool CanCloseEditStoptimePopup
        {
            get { return true; }
        }

        public void CloseEditStoptimePopup()
        {
            IsEditStoptimePopupOpened = false;
        }

        #endregion

        #region "ExportPathView"

        public bool CanBrowseDirectory
        {
            get { return true; }
        }

        /// <summary>
        /// Opens the folder picker at the current path, or at My Computer when no path is set. A
        /// chosen local path is kept only if its drive is ready and is not a CD-ROM. Paths starting
        /// with a double backslash skip the drive check. Drive errors and dialog errors each show
        /// an error box and leave ExportPath unchanged.
        /// </summary>
        public void BrowseDirectory()
        {
            try
            {
            using (var folderBrowser = new FolderBrowserDialog())
            {
                folderBrowser.Description = "Open a folder which will contains the downloaded streams";

                folderBrowser.ShowNewFolderButton = true;

                if (string.IsNullOrWhiteSpace(ExportPath))
                {
                    folderBrowser.RootFolder = Environment.SpecialFolder.MyComputer;
                }
                else
                {
                    folderBrowser.SelectedPath = ExportPath;
                }

                if (folderBrowser.ShowDialog() == DialogResult.OK)
                {
                    if (!folderBrowser.SelectedPath.StartsWith(@"\\", StringComparison.InvariantCulture))
                    {
                        try
                        {
                            // DriveInfo is built from the root of the chosen path, such as C:\ for
                            // C:\Exports\Day1. Failures while inspecting the drive fall to the
                            // catch below and are reported with the same message.
                            var folderInfo = new DriveInfo(Path.GetPathRoot(folderBrowser.SelectedPath));

                            if (!folderInfo.IsReady || (folderInfo.DriveType == DriveType.CDRom))
                            {
                                var showErrorMessageBox = new ShowMetroMessageBoxInsideWindow(Strings.ExportProcessTheSelectedPathIsIntoAnUnsupportedDrive, Strings.Error,
                                                                          MessageBoxButton.OK, MessageBoxImage.Error);

                                log.Error(Strings.ExportProcessTheSelectedPathIsIntoAnUnsupportedDrive);

                                broker.Broadcast(this, showErrorMessageBox);

                                return;
                            }
                        }
                        catch (Exception driveException)
                        {
                            var showDriveErrorMessageBox = new ShowMetroMessageBoxInsideWindow(Strings.ExportProcessTheSelectedPathIsIntoAnUnsupportedDrive, Strings.Error,
                                                                      MessageBoxButton.OK, MessageBoxImage.Error);

                            log.Error(Strings.ExportProcessTheSelectedPathIsIntoAnUnsupportedDrive, driveException);

                            broker.Broadcast(this, showDriveErrorMessageBox);

                            return;
                        }
                    }

                    ExportPath = folderBrowser.SelectedPath;
                }
            }
            }
            catch (Exception ex)
            {
                var showErrorMessageBox = new ShowMetroMessageBoxInsideWindow(
                    string.Format(CultureInfo.InvariantCulture, "Failed to choose download folder. Details: {0}\n.Please try again later.", ex.Message),
                    Strings.Error, MessageBoxButton.OK, MessageBoxImage.Error);

                broker.Broadcast(this, showErrorMessageBox);
            }
        }

        public bool CanOpenExportStartimePopup
        {
            get { return true; }
        }

        /// <summary>
        /// Toggles the popup, so a second call closes it. The stop-time version below behaves the
        /// same.
        /// </summary>
        public void OpenEditStartimePopup()
        {
            IsEditStartimePopupOpened = !IsEditStartimePopupOpened;
        }

        public bool CanOpenEditStoptimePopup
        {
            get { return true; }
        }

        public void OpenEditStoptimePopup()
        {
            IsEditStoptimePopupOpened = !IsEditStoptimePopupOpened;
        }

        #endregion

        #region "ExportActions"

        public bool CanCancel
        {
            get { return true; }
        }

        public void Cancel()
        {
            broker.Broadcast(this, new CloseViewRequest(this));
        }

        public bool CanStartBatchExport
        {
            get { return true; }
        }

        /// <summary>
        /// Runs the validation rules and raises their errors immediately; nothing happens if they
        /// fail. On success it stores the path as the new default, trims the name and path, and
        /// handles an existing folder. It then converts the times to UTC, enqueues one export per
        /// selected, enabled camera, and closes the dialog after asking for the export summary. Any
        /// exception closes the dialog and shows the error.
        /// </summary>
        public void StartBatchExport()
        {
            try
            {
                if (Validate(ValidationBehavior.ImmediatelyRaise))
                {
                    //remember
                    Spark.DAL.Properties.Settings.Default.BatchExportDefaultExportPath = ExportPath;

                    Spark.DAL.Properties.Settings.Default.Save();

                    ExportPath = ExportPath.Trim();
                    ExportName = ExportName.Trim();
                    
                    // The parent folder that holds every per-camera folder, for example
                    // D:\Exports\Lobby when the name is Lobby.
                    var completePath = Path.Combine(ExportPath, ExportName);

                    if (ExportFolderAlreadyExists)
                    {
                        var metroMessageBox = new ShowMetroMessageBoxInsideWindow(Strings.WarningExportFolderAlreadyExistsAndWillBeOverwritten + "\n" + Strings.AreYouSureYouWantToContinue,
                                                                Strings.Warning,
                                                                MessageBoxButton.OKCancel, MessageBoxImage.Information);
                        // Dispatch is used here because Result is read on the next line; the other
                        // messages go through Broadcast.
                        broker.Dispatch(this, metroMessageBox);

                        // None counts as a refusal, just like Cancel, so only an explicit OK goes
                        // on to delete the folder.
                        if (metroMessageBox.Result == MessageBoxResult.Cancel || metroMessageBox.Result == MessageBoxResult.None)
                        {
                            return;
                        }

                        // The whole parent folder is deleted, including per-camera folders for
                        // cameras that are not selected. If the delete fails, the export stops
                        // with a warning.
                        if (!completePath.RecursiveDelete())
                        {
                            broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(Strings.UnableToOverrideTheRequestedFolder,
                                                                    Strings.Warning, MessageBoxButton.OK,
                                                                    MessageBoxImage.Information));
                            return;
                        }
                    }

                    var startTime = StartExportDateTime;
                    var stopTime = StopExportDateTime;

                    // Times that are not already UTC are converted from the view model's
                    // TimeZoneInfo, so every process receives UTC start and stop times.
                    if (StartExportDateTime.Kind != DateTimeKind.Utc)
                    {
                        startTime = StartExportDateTime.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                    }

                    if (StopExportDateTime.Kind != DateTimeKind.Utc)
                    {
                        stopTime = StopExportDateTime.ToUtcFromSpecifiedTimeZone(TimeZoneInfo);
                    }

                    AvailableDevices.Where(c => c.IsSelected && c.IsSelectedEnabled).ForEach(d =>
                    {
                        var parameters = new ExportProcessParameters
                        {
                            ProcessId = Guid.NewGuid(),
                            Name = GetExportName(ExportName, d.Name, d.Ip),
                            DestinationFolder = GetExportDestinationPath(ExportPath, ExportName, d.Name, d.Ip),
                            Devices = d.GetExportDeviceList(), //IEnumerable<IExportDevice> devices                                                
                            FormatType = VideoExportFormatsType.MOV.ConvertToFormatType(), //VideoExportFormatsType
                            EnableVideoOverlay = false, //Boolean
                            BlittingFontCachePath = appConfiguration.BlitterFontCacheFilePath, //String
                            UseBufferedRecordedStreams = false,
                            TaskRetryAttemptsOnFailure = Spark.DAL.Properties.Settings.Default.ExportTaskRetryAttemptsOnFailure,
                            TaskRetryInterval = Spark.DAL.Properties.Settings.Default.ExportTaskRetryInterval,
                            StartTime = startTime,
                            StopTime = stopTime,
                        };

                        var thisCompleteDestinationFolder = parameters.DestinationFolder;

                        // A process with the same name (compared case-insensitively) and the same
                        // folder that is not running is removed, so the new one replaces it.
                        // Processes that are running are left alone; the validation rule has
                        // already rejected destinations that are running or scheduled.
                        var oldExportProcess = exportProcessManager.ExportProcesses.FirstOrDefault(
                            ep =>
                            ep.Name.ToLowerInvariant() == parameters.Name.ToLowerInvariant() &&
                            ep.DestinationFolder == thisCompleteDestinationFolder && !ep.IsRunning);

                        if (oldExportProcess != null)
                        {
                            exportProcessManager.RemoveExportProcess(oldExportProcess);
                        }

                        exportProcessManager.EnqueueExportProcess(parameters);
                    });

                    broker.Broadcast(this, new ShowVideoExportSummaryRequested());
                    broker.Broadcast(this, new CloseViewRequest(this));
                }
            }
            catch (Exception ex)
            {
                // The start-failed format receives the export name and an empty second argument,
                // followed by the exception message.
                var message = string.Format(CultureInfo.InvariantCulture, Strings.ExportProcessStartFailed,
                                                 ExportName, "") + ". " + Strings.Details + ": " + ex.Message;

                log.Error(message, ex);

                // The dialog closes before the error box is broadcast, so the message appears
                // after the view is gone.
                broker.Broadcast(this, new CloseViewRequest(this));

                broker.Broadcast(this, new ShowMetroMessageBoxInsideWindow(message, "", MessageBoxButton.OK, MessageBoxImage.Error));
            }
        }

        #endregion

        #region " Methods "

        /// <summary>
        /// Asks the SDK for all current video inputs and adds a row for each one. Null entries are
        /// skipped by AddAvailableDeviceFromVideoInput.
        /// </summary>
        private void LoadAvailableDevices()
        {
            clientSdk.GetResources<IVideoInput>().ForEach(vi =>
            {
                AddAvailableDeviceFromVideoInput(vi);
            });
        }

        /// <summary>
        /// Builds a row through the resolver, seeded with the current zone and times, and wires two
        /// callbacks. A selection change recomputes select-all, notifies the camera count,
        /// revalidates, and re-raises path and name so their folder-based rules refresh. An
        /// enabled-state change only recomputes select-all. The row is appended and then moved to
        /// its sorted place.
        /// </summary>
        private void AddAvailableDeviceFromVideoInput(IVideoInput videoInput)
        {
            if (videoInput == null)
            {
                return;
            }

            var exportDeviceVm = viewModelResolver.GetViewModel<DeviceExportViewModel>();
            exportDeviceVm.Initialize(videoInput.ParentDevice, videoInput, TimeZoneInfo, StartExportDateTime,StopExportDateTime,
                                      isSelected =>
                                      {
                                          CheckAreAllAvailableDevicesSelected();
                                          OnPropertyChanged(() => NumberOfCameraToExport);
                                          Validate(ValidationBehavior.ImmediatelyRaise);
                                          OnPropertyChanged(() => ExportPath);
                                          OnPropertyChanged(() => ExportName);
                                      },
                                      isSelectedEnabled => { CheckAreAllAvailableDevicesSelected(); });
            busyManager.StartMonitor(exportDeviceVm);
            AvailableDevices.Add(exportDeviceVm);

            // Add puts the row last; SortDevices moves it to its position in name and ip order.
            SortDevices(exportDeviceVm);
        }

        /// <summary>
        /// Finds the row by video input Uid and removes it, then stops monitoring and disposes it.
        /// Returns false for a null input or when no row matches.
        /// </summary>
        private bool RemoveAvailableDeviceFromVideoInput(IVideoInput videoInput)
        {
            if (videoInput == null)
            {
                return false;
            }

            var deviceExportVm = AvailableDevices.FirstOrDefault(
                dVm => dVm.VideoInputUid == videoInput.Uid
                );

            if (deviceExportVm != null && AvailableDevices.Remove(deviceExportVm))
            {
                SortDevices(deviceExportVm);

                busyManager.StopMonitor(deviceExportVm);
                deviceExportVm.Dispose();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the base offset, so daylight saving is not reflected. An offset of minus three
        /// hours thirty gives Hours -3 and Minutes -30, which produces (UTC-03:30); an offset of
        /// five hours forty-five gives (UTC+05:45).
        /// </summary>
        private string GetUtcStringFormatFromTimeZone(TimeZoneInfo timezone)
        {
            var signal = timezone.BaseUtcOffset.Hours < 0 ? "-" : "+";
            var hours = Math.Abs(timezone.BaseUtcOffset.Hours).ToString("D2");
            var minutes = Math.Abs(timezone.BaseUtcOffset.Minutes).ToString("D2");

            return "(UTC" + signal + hours + ":" + minutes + ")";
        }

        /// <summary>
        /// For a start of 10:00 and a stop of 09:00 the difference is minus one hour, so the
        /// duration is stored as zero.
        /// </summary>
        private void UpdateExportDuration()
        {
            var actualDuration = StopExportDateTime - StartExportDateTime;
            ExportDuration = actualDuration.Ticks > 0 ? actualDuration : TimeSpan.Zero;
        }

        /// <summary>
        /// Only the camera name goes through the directory-invalid-character replacement; the
        /// export name and the ip are inserted as given.
        /// </summary>
        private static string GetExportName(string exportName, string cameraName, string cameraIp)
        {
            var safeCameraName = cameraName.ReplaceDirectoryInvalidChars('-');
            return string.Format(CultureInfo.InvariantCulture, "{0} - {1} [{2}]", exportName,
                                 safeCameraName, cameraIp);
        }

        /// <summary>
        /// Nests the per-camera folder inside a folder named after the export:
        /// exportPath\exportName\exportName - camera [ip].
        /// </summary>
        private static string GetExportDestinationPath(string exportPath, string exportName, string cameraName, string cameraIp)
        {
            var exportNameSafe = GetExportName(exportName, cameraName, cameraIp);

            return Path.Combine(exportPath, exportName, exportNameSafe);
        }

        /// <summary>
        /// Returns true as soon as one selected, enabled camera's destination folder exists on
        /// disk. An empty name always returns false, and so does having no selection.
        /// </summary>
        private bool DoesExportFolderAlreadyExist()
        {
            var selectedDevices = AvailableDevices.Where(c => c.IsSelected && c.IsSelectedEnabled).ToList();

            foreach (var deviceExportViewModel in selectedDevices)
            {
                var exportDestinationPath = GetExportDestinationPath(ExportPath, ExportName,
                                                                     deviceExportViewModel.Name,
                                                                     deviceExportViewModel.Ip);

                if (System.IO.Directory.Exists(exportDestinationPath) && !string.IsNullOrEmpty(ExportName))
                {
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region "IExpectViewShownCallback"
        /// <summary>
        /// Loads the rows synchronously on the calling thread, with IamBusy raised for the
        /// duration. Rows that appear later arrive through the SDK event handlers.
        /// </summary>
        public void OnViewShown()
        {
            IamBusy = true;

            LoadAvailableDevices();

            IamBusy = false;
        }

        #endregion

        #region "Event handlers"

        /// <summary>
        /// Compares the number of selected rows with the number of enabled rows. For example, with
        /// five rows of which four are enabled: four selected gives true, two gives null, and none
        /// gives false. Each assignment is wrapped so the setter does not push the value back to
        /// the rows, and the whole method is skipped during a bulk select-all.
        /// </summary>
        void CheckAreAllAvailableDevicesSelected()
        {
            if (!iAmSelectingAll)
            {
                var devicesNotIdle = AvailableDevices.Count(vm => vm.IsSelected);

                if (devicesNotIdle == 0)
                {
                    applySelectAllToDevices = false;
                    AreAllAvailableDevicesSelected = false;
                    applySelectAllToDevices = true;
                }
                else
                {
                    var devicesAll = AvailableDevices.Count(vm => vm.IsSelectedEnabled);
                    if (devicesNotIdle == devicesAll)
                    {
                        applySelectAllToDevices = false;
                        AreAllAvailableDevicesSelected = true;
                        applySelectAllToDevices = true;
                    }
                    else
                    {
                        applySelectAllToDevices = false;
                        AreAllAvailableDevicesSelected = null;
                        applySelectAllToDevices = true;
                    }
                }
            }
        }

        /// <summary>
        /// Releases every row the same way RemoveAvailableDeviceFromVideoInput releases one, then
        /// empties the collection; the collection-changed handler is already detached during
        /// Dispose.
        /// </summary>
        void ClearAndDisposeAvailableDevices()
        {
            AvailableDevices.ForEach(dVm =>
            {
                busyManager.StopMonitor(dVm);
                dVm.Dispose();
            });

            AvailableDevices.Clear();
        }

        /// <summary>
        /// Ignores non-video resources, locally created inputs and inputs that already have a row.
        /// The add is queued through the dispatcher, and the second delegate makes it depend on
        /// this view model not being disposed.
        /// </summary>
        void ClientSdk_OnResourceAppear(object sender, ResourceEventArgs e)
        {
            var videoInput = e.Resource as IVideoInput;

            if ((videoInput != null) && !videoInput.IsLocallyCreated
                && !AvailableDevices.Any(dVm => dVm.VideoInputUid == videoInput.Uid)
            )
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    AddAvailableDeviceFromVideoInput(videoInput);
                },
                                           () => !disposed
                );
            }
        }

        /// <summary>
        /// Handles only inputs that have a row and were not removed locally. Removal is queued the
        /// same way as in the appear handler, with the same disposed check.
        /// </summary>
        void ClientSdk_OnResourceExpire(object sender, ResourceEventArgs e)
        {
            var videoInput = e.Resource as IVideoInput;

            if ((videoInput != null) && !videoInput.IsLocallyRemoved
                && AvailableDevices.Any(dVm => dVm.VideoInputUid == videoInput.Uid)
            )
            {
                dispatcher.SafeAccessAsync(() =>
                {
                    RemoveAvailableDeviceFromVideoInput(videoInput);
                },
                                           () => !disposed
                );
            }
        }

        void AvailableDevices_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            CheckAreAllAvailableDevicesSelected();
        }

        /// <summary>
        /// Raised only for Name or Ip changes, as set up in the constructor. The changed row is
        /// moved back to its sorted position.
        /// </summary>
        void AvailableDevices_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (sender is DeviceExportViewModel)
            {
                SortDevices(sender as DeviceExportViewModel);
            }
        }

        /// <summary>
        /// Sorts a copy of the rows by name and then ip, and moves only the given row to its index
        /// in that copy, assuming the other rows are already in order. For example, with rows A, C
        /// and B where B is the given row, the sorted copy is A, B, C, so B moves from index 2 to
        /// index 1. Nothing happens with fewer than two rows or a null item.
        /// </summary>
        private void SortDevices(DeviceExportViewModel item)
        {
            if (AvailableDevices != null && AvailableDevices.Count > 1 && item != null)
            {
                var alphanumComparer = new StringAlphanumericComparer();
                var ipAddressComparer = new StringIpComaprer();

                var currentIndex = AvailableDevices.IndexOf(item);
                var sortedDevices = AvailableDevices.Where(it => it != null).OrderBy(i => i.Name, alphanumComparer).ThenBy(
                    i => i.Ip, ipAddressComparer).ToList();

                var newIndex = sortedDevices.IndexOf(item);

                if (currentIndex != newIndex)
                    AvailableDevices.Move(currentIndex, newIndex);
            }
        }

        void BusyManager_OnSystemBusyChanged(Spark.Utils.Entity.PropertyValueChangedArgs<bool> e)
        {
            IsBusy = busyManager.SystemBusy;
        }

        /// <summary>
        /// Only UTC values are rewritten, through SpecifyTimeZone with the current TimeZoneInfo;
        /// local and unspecified values are returned unchanged.
        /// </summary>
        private DateTime ConvertDateTimeToLocalTimeZoneTime(DateTime dateTime)
        {
            if (dateTime.Kind == DateTimeKind.Utc)
            {
                return dateTime.SpecifyTimeZone(TimeZoneInfo);
            }

            return dateTime;
        }

        #endregion

        #region "IDisposable"

        /// <summary>
        /// Runs its cleanup once: it unhooks the SDK, busy and collection events, stops the item
        /// observers, disposes every row and stops monitoring this view model. The disposed flag is
        /// set even when disposing is false, and the base Dispose is called on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (disposing)
                {
                    clientSdk.OnResourceAppear -= ClientSdk_OnResourceAppear;
                    clientSdk.OnResourceExpire -= ClientSdk_OnResourceExpire;

                    busyManager.SystemBusyChanged -= BusyManager_OnSystemBusyChanged;

                    AvailableDevices.CollectionChanged -= AvailableDevices_CollectionChanged;
                    // Stops the Name and Ip observers set up in the constructor before the rows
                    // are disposed and cleared.
                    AvailableDevices.StopMonitoring();

                    ClearAndDisposeAvailableDevices();

                    busyManager.StopMonitor(this);
                }

                disposed = true;
            }

            base.Dispose(disposing);
        }

        #endregion
    }
}
