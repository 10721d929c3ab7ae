/*
 * View model for the Windows menu page, which shows, hides and tracks the dockable tool panes:
 * notification center, map list, quad list, device list, export summary and PTZ controller. The
 * constructor gets a dockable windows manager from the factory and hooks the keyboard. It also
 * sets each pane's availability flag from the boot mode and subscribes to broker messages that
 * either bring a pane forward or keep the menu's checked flags in step. Initialize must run once
 * the manager holds its tools, so the checked flags start from the panes' real visibility. Menu
 * commands and the F5–F9 keys both go through the Active* methods, which flip a checked flag and
 * then show or hide the matching pane.
 */
using log4net;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Windows;
using Topics.Radical.ComponentModel.Messaging;
using Spark.Client.Messaging;
using Spark.Client.Presentation.Docking;
using Spark.Client.Service;
using Spark.Client.Utils;
using Spark.Client.Utils.CommandLineHelpers;
using Spark.UserControls;
using Spark.UserControls.Messaging;
using Spark.UserControls.Services;
using Spark.Utils.Extensions;


namespace Spark.Client.Presentation.Menu.MenuPages
{
    /// <summary>
    /// Property state is kept through the base class's GetPropertyValue and SetPropertyValue rather
    /// than backing fields; canResetWindowsLayout is the only property backed by a field here.
    /// </summary>
    public class WindowsPageViewModel : AbstractViewModel
    {

        /// <summary>
        /// Logger instance for this class
        /// </summary>
        private readonly static ILog log = LogManager.GetLogger(typeof(WindowsPageViewModel));

        #region fields

        // Fields
        private IDockableWindowsManager dockableWindowsManager;
        /// <summary>
        /// Kept so Dispose can detach the same OnKeyDown handler that the constructor attached.
        /// </summary>
        private IKeyboard keyboard;
        /// <summary>
        /// Guards Dispose so the keyboard handler is detached at most once.
        /// </summary>
        private bool disposed;
        /// <summary>
        /// Fixed at construction and never changed, so layout reset is offered only when the
        /// application booted in Full mode.
        /// </summary>
        private readonly bool canResetWindowsLayout;

        #endregion fields

        #region Constructor ^^

        public WindowsPageViewModel(Topics.Radical.ComponentModel.Messaging.IMessageBroker broker,
            Spark.Utils.ISmartDispatcher dispatcher,
            IDockableWindowsManagerFactory factory,
            Spark.Utils.Services.ISystemTouchSupported systemTouchSupported,
            IKeyboard keyboard,
            Spark.DAL.ICommonSettingsFactory commonSettingsFactory
            ) :
            base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // Created once per view model; every show, hide and layout call in this class goes
            // through this single manager.
            dockableWindowsManager = factory.Create();
            this.keyboard = keyboard;
            // This subscription keeps the view model reachable from the keyboard until Dispose
            // removes it.
            this.keyboard.OnKeyDown += Keyboard_OnKeyDown;
            this.disposed = false;
            // For example, an ExportPlayer boot gives false here, so CanResetWindowsLayout stays
            // false for the whole lifetime.
            this.canResetWindowsLayout = BootConfiguration.BootMode == ApplicationBootMode.Full;

            // Export is available in every boot mode. The other flags below depend on the boot
            // mode; for example, Dashboard yields RecordingSummary true while Quad, Map,
            // NotificationCenter, Device and PTZ are false.
            SetInitialPropertyValue<bool>(() => IsExportActive, true);
            SetInitialPropertyValue<bool>(() => IsRecordingSummaryActive, () => BootConfiguration.BootMode == ApplicationBootMode.Full || BootConfiguration.BootMode == ApplicationBootMode.Dashboard);
            // Quad is available in Full and ExportPlayer, so F6 and the quad command work in an
            // export player.
            SetInitialPropertyValue<bool>(() => IsQuadActive, () => BootConfiguration.BootMode == ApplicationBootMode.Full || BootConfiguration.BootMode == ApplicationBootMode.ExportPlayer);
            // Map, notification center, device list and PTZ controller are each available only in
            // Full mode.
            SetInitialPropertyValue<bool>(() => IsMapActive, () => BootConfiguration.BootMode == ApplicationBootMode.Full);
            SetInitialPropertyValue<bool>(() => IsNotificationCenterActive, () => BootConfiguration.BootMode == ApplicationBootMode.Full);
            SetInitialPropertyValue<bool>(() => IsDeviceActive, () => BootConfiguration.BootMode == ApplicationBootMode.Full);
            SetInitialPropertyValue<bool>(() => IsPtzControllerActive, () => BootConfiguration.BootMode == ApplicationBootMode.Full);

            // Requests from elsewhere bring the pane to the front through
            // ActivateAndsetFirstPositionTool rather than the toggle methods. This handler leaves
            // the menu flag alone; the ToolActivated handler is what sets it.
            broker.Subscribe<ShowDeviceViewRequest>(this, InvocationModel.Safe, (s, m) => {
                dockableWindowsManager.ActivateAndsetFirstPositionTool(ToolPanesContentIds.DeviceList.ToString());
            });
            broker.Subscribe<ShowMapLayerViewRequest>(this, InvocationModel.Safe, (s, m) => {
                dockableWindowsManager.ActivateAndsetFirstPositionTool(ToolPanesContentIds.MapList.ToString());
            });
            // A blink request only brings the notification pane forward here; it does not change
            // MenuItemViewNotificationEntryChecked directly.
            broker.Subscribe<BlinkNotificationCenterViewRequest>(this, InvocationModel.Safe, (s, m) => {
                dockableWindowsManager.ActivateAndsetFirstPositionTool(ToolPanesContentIds.NotificationCenter.ToString());
            });

            // Keeps the menu check marks in step however a pane gets shown, not only through this
            // page's commands. The ContentId is compared against each enum name's ToString. An id
            // that matches none of them is ignored, and since the names differ, at most one branch
            // runs.
            broker.Subscribe<Spark.Utils.Messaging.UI.ToolActivated>(this, InvocationModel.Safe, (s, m) =>
            {
                if (m.ContentId == ToolPanesContentIds.NotificationCenter.ToString()) { MenuItemViewNotificationEntryChecked = true; }
                if (m.ContentId == ToolPanesContentIds.MapList.ToString()) { MenuItemViewMapListEntryChecked = true; }
                if (m.ContentId == ToolPanesContentIds.QuadList.ToString()) { MenuItemViewQuadListEntryChecked = true; }
                if (m.ContentId == ToolPanesContentIds.DeviceList.ToString()) { MenuItemViewDeviceListEntryChecked = true; }
                if (m.ContentId == ToolPanesContentIds.ExportSummary.ToString()) { MenuItemViewExportSummaryChecked = true; }
                if (m.ContentId == ToolPanesContentIds.PtzControllerTool.ToString()) { MenuItemViewPtzCotrollerChecked = true; }
            });

            // Mirror of the ToolActivated handler: a hidden pane clears its check mark, and
            // unknown ids are ignored.
            broker.Subscribe<Spark.Utils.Messaging.UI.ToolHidden>(this, InvocationModel.Safe, (s, m) =>
            {
                if (m.ContentId == ToolPanesContentIds.NotificationCenter.ToString()) { MenuItemViewNotificationEntryChecked = false; }
                if (m.ContentId == ToolPanesContentIds.MapList.ToString()) { MenuItemViewMapListEntryChecked = false; }
                if (m.ContentId == ToolPanesContentIds.QuadList.ToString()) { MenuItemViewQuadListEntryChecked = false; }
                if (m.ContentId == ToolPanesContentIds.DeviceList.ToString()) { MenuItemViewDeviceListEntryChecked = false; }
                if (m.ContentId == ToolPanesContentIds.ExportSummary.ToString()) { MenuItemViewExportSummaryChecked = false; }
                if (m.ContentId == ToolPanesContentIds.PtzControllerTool.ToString()) { MenuItemViewPtzCotrollerChecked = false; }
            });
        }
        #endregion Constructor ^^

        #region handle keyboard

        /// <summary>
        /// The work is posted through dispatcher.SafeAccessAsync instead of running on the keyboard
        /// event's thread, so the property changes and dock calls go through the view model's
        /// dispatcher.
        /// </summary>
        private void Keyboard_OnKeyDown(object sender, KeyPressedArgs e)
        {
            dispatcher.SafeAccessAsync(() =>
            {

                // F5 toggles the map, F6 the quad, F7 the device list, F8 export and F9 the PTZ
                // controller; the notification center has no key. Each key is gated by its Can*
                // property, so in Dashboard mode F5 does nothing because IsMapActive is false. Any
                // other key is ignored.
                switch (e.Key)
                {
                    case SharpDX.DirectInput.Key.F5:
                        if (CanActiveMapTool) { ActiveMapTool(); }
                        break;
                    case SharpDX.DirectInput.Key.F6:
                        if (CanActiveQuadTool) { ActiveQuadTool(); }
                        break;
                    case SharpDX.DirectInput.Key.F7:
                        if (CanActiveDeviceTool) { ActiveDeviceTool(); }
                        break;
                    case SharpDX.DirectInput.Key.F8:
                        if (CanActiveExportTool) { ActiveExportTool(); }
                        break;
                    case SharpDX.DirectInput.Key.F9:
                        if (CanActivePtzControllerTool) { ActivePtzControllerTool(); }
                        break;
                }
            });
        }
        #endregion handle keyboard

        #region public methods
        /// <summary>
        /// Reads each relevant pane's current visibility into its checked flag. When the manager
        /// has no tools yet, nothing is read and the flags keep their defaults, so call this only
        /// after the panes exist.
        /// </summary>
        public void Initialize()
        {
            if (dockableWindowsManager.Tools.Any())
            {
                try
                {
                    // Each boot mode reads only the panes it can use; flags for the other panes
                    // are left untouched.
                    switch (BootConfiguration.BootMode)
                    {
                        case ApplicationBootMode.Full:
                            {
                                // FirstOrDefault yields null when no pane has that id, and reading
                                // IsVisible on null throws. The catch below absorbs that, and the
                                // rest of the case is skipped. For example, if MapList is missing
                                // in Full mode, the export and notification flags are set, but the
                                // map, quad, device and PTZ flags are not.
                                MenuItemViewExportSummaryChecked = dockableWindowsManager.Tools.FirstOrDefault(t => t.ContentId == ToolPanesContentIds.ExportSummary.ToString()).IsVisible;
                                MenuItemViewNotificationEntryChecked = dockableWindowsManager.Tools.FirstOrDefault(t => t.ContentId == ToolPanesContentIds.NotificationCenter.ToString()).IsVisible;
                                MenuItemViewMapListEntryChecked = dockableWindowsManager.Tools.FirstOrDefault(t => t.ContentId == ToolPanesContentIds.MapList.ToString()).IsVisible;
                                MenuItemViewQuadListEntryChecked = dockableWindowsManager.Tools.FirstOrDefault(t => t.ContentId == ToolPanesContentIds.QuadList.ToString()).IsVisible;
                                MenuItemViewDeviceListEntryChecked = dockableWindowsManager.Tools.FirstOrDefault(t => t.ContentId == ToolPanesContentIds.DeviceList.ToString()).IsVisible;
                                MenuItemViewPtzCotrollerChecked = dockableWindowsManager.Tools.FirstOrDefault(t => t.ContentId == ToolPanesContentIds.PtzControllerTool.ToString()).IsVisible;
                                break;
                            }
                        case ApplicationBootMode.ExportPlayer:
                            {
                                MenuItemViewExportSummaryChecked = dockableWindowsManager.Tools.FirstOrDefault(t => t.ContentId == ToolPanesContentIds.ExportSummary.ToString()).IsVisible;
                                MenuItemViewQuadListEntryChecked = dockableWindowsManager.Tools.FirstOrDefault(t => t.ContentId == ToolPanesContentIds.QuadList.ToString()).IsVisible;
                                break;
                            }
                        case ApplicationBootMode.SingleCamera:
                            {
                                MenuItemViewExportSummaryChecked = dockableWindowsManager.Tools.FirstOrDefault(t => t.ContentId == ToolPanesContentIds.ExportSummary.ToString()).IsVisible;
                                
                                break;
                            }
                        case ApplicationBootMode.Dashboard:
                            {
                                MenuItemViewExportSummaryChecked = dockableWindowsManager.Tools.FirstOrDefault(t => t.ContentId == ToolPanesContentIds.ExportSummary.ToString()).IsVisible;
                                break;
                            }
                        // Any other boot mode leaves every checked flag as it was.
                        default:
                            break;
                    }
                }
                catch (Exception e)
                {
                    // The error is logged and swallowed, so Initialize does not throw from this
                    // block.
                    log.Error("An error occured while initializing me.", e);
                }
            }
        }
        #endregion public methods

        #region ViewModelRights

        /// <summary>
        /// Availability flags start from the boot mode in the constructor. Their public setters
        /// allow later changes, and each Can* property reads one of them.
        /// </summary>
        public bool IsMapActive
        {
            get
            {
                return GetPropertyValue(() => IsMapActive);
            }
            set
            {
                SetPropertyValue(() => IsMapActive, value);
            }
        }

        public bool IsNotificationCenterActive
        {
            get
            {
                return GetPropertyValue(() => IsNotificationCenterActive);
            }
            set
            {
                SetPropertyValue(() => IsNotificationCenterActive, value);
            }
        }

        public bool IsQuadActive
        {
            get
            {
                return GetPropertyValue(() => IsQuadActive);
            }
            set
            {
                SetPropertyValue(() => IsQuadActive, value);
            }
        }

        public bool IsDeviceActive
        {
            get
            {
                return GetPropertyValue(() => IsDeviceActive);
            }
            set
            {
                SetPropertyValue(() => IsDeviceActive, value);
            }
        }

        public bool IsExportActive
        {
            get
            {
                return GetPropertyValue(() => IsExportActive);
            }
            set
            {
                SetPropertyValue(() => IsExportActive, value);
            }
        }

        public bool IsRecordingSummaryActive
        {
            get
            {
                return GetPropertyValue(() => IsRecordingSummaryActive);
            }
            set
            {
                SetPropertyValue(() => IsRecordingSummaryActive, value);
            }
        }

        public bool IsPtzControllerActive
        {
            get
            {
                return GetPropertyValue(() => IsPtzControllerActive);
            }
            set
            {
                SetPropertyValue(() => IsPtzControllerActive, value);
            }
        }

        #endregion ViewModelRights

        #region ViewModelMenuItemChecked

        /// <summary>
        /// Check marks mirror pane visibility. They are written by the toggle methods, by the
        /// ToolActivated and ToolHidden handlers and by Initialize.
        /// </summary>
        public bool MenuItemViewNotificationEntryChecked
        {
            get
            {
                return GetPropertyValue(() => MenuItemViewNotificationEntryChecked);
            }
            set
            {
                SetPropertyValue(() => MenuItemViewNotificationEntryChecked, value);
            }
        }

        public bool MenuItemViewMapListEntryChecked
        {
            get
            {
                return GetPropertyValue(() => MenuItemViewMapListEntryChecked);
            }
            set
            {
                SetPropertyValue(() => MenuItemViewMapListEntryChecked, value);
            }
        }

        public bool MenuItemViewQuadListEntryChecked
        {
            get
            {
                return GetPropertyValue(() => MenuItemViewQuadListEntryChecked);
            }
            set
            {
                SetPropertyValue(() => MenuItemViewQuadListEntryChecked, value);
            }
        }

        public bool MenuItemViewDeviceListEntryChecked
        {
            get
            {
                return GetPropertyValue(() => MenuItemViewDeviceListEntryChecked);
            }
            set
            {
                SetPropertyValue(() => MenuItemViewDeviceListEntryChecked, value);
            }
        }

        public bool MenuItemViewExportSummaryChecked
        {
            get
            {
                return GetPropertyValue(() => MenuItemViewExportSummaryChecked);
            }
            set
            {
                SetPropertyValue(() => MenuItemViewExportSummaryChecked, value);
            }
        }

        public bool MenuItemViewPtzCotrollerChecked
        {
            get
            {
                return GetPropertyValue(() => MenuItemViewPtzCotrollerChecked);
            }
            set
            {
                SetPropertyValue(() => MenuItemViewPtzCotrollerChecked, value);
            }
        }

        #endregion

        #region Commands

        /// <summary>
        /// Backs the reset command's enabled state from the value fixed in the constructor.
        /// </summary>
        public bool CanResetWindowsLayout
        {
            get
            {
                return canResetWindowsLayout;
            }
        }

        /// <summary>
        /// Asks for confirmation before loading the default layout. m.Result is read right after
        /// Dispatch returns, so the answer has to be on the message by then. Any answer other than
        /// Yes leaves the layout unchanged.
        /// </summary>
        public void ResetWindowsLayout()
        {
            try
            {
                var m = new Spark.UserControls.Messaging.ShowMetroMessageBoxInsideWindow(Spark.Localization.Strings.ResetLayoutWillCloseAllViews, MessageBoxButton.YesNo);
                broker.Dispatch(this, m);
                if (m.Result == System.Windows.MessageBoxResult.Yes)
                {
                    // The path joins the client configuration directory with the default Full-mode
                    // layout file name; this command is only enabled in Full mode.
                    dockableWindowsManager.RestoreLayout(Path.Combine(Spark.Utils.Extensions.ConfigurationExtensions.GetSparkClientConfigurationDirectory(),
                            Utils.Constants.LAYOUT_FILENAME_CLIENT_FULL_DEFAULT));
                }
            }
            catch (Exception e)
            {
                // Any failure while asking or restoring is logged, and the user gets a separate
                // message sent with Broadcast instead of Dispatch.
                log.Error("Failed to restore default layout", e);
                broker.Broadcast(this, new Spark.UserControls.Messaging.ShowMetroMessageBoxInsideWindow(Spark.Localization.Strings.FailedToRestoreDefaultLayout));
            }
        }

        /// <summary>
        /// The notification center can be toggled only through this command, as no key is mapped to
        /// it.
        /// </summary>
        public bool CanActiveNotificationTool
        {
            get
            {
                return IsNotificationCenterActive;
            }
        }

        /// <summary>
        /// Toggle pattern shared by every Active* method. The flag is flipped first and the new
        /// value picks the action: false to true calls ActivateTool, true to false calls HideTool.
        /// Any ToolActivated or ToolHidden message that follows sets the flag to the value it
        /// already has.
        /// </summary>
        public void ActiveNotificationTool()
        {
            MenuItemViewNotificationEntryChecked = !MenuItemViewNotificationEntryChecked;
            if (MenuItemViewNotificationEntryChecked)
            {
                dockableWindowsManager.ActivateTool(ToolPanesContentIds.NotificationCenter.ToString());
            }
            else
            {
                dockableWindowsManager.HideTool(ToolPanesContentIds.NotificationCenter.ToString());
            }
        }

        public bool CanActiveMapTool
        {
            get
            {
                return IsMapActive;
            }
        }

        /// <summary>
        /// Same toggle as the notification pane, for the map list; also reached by F5 when
        /// CanActiveMapTool is true.
        /// </summary>
        public void ActiveMapTool()
        {
            MenuItemViewMapListEntryChecked = !MenuItemViewMapListEntryChecked;
            if (MenuItemViewMapListEntryChecked)
            {
                dockableWindowsManager.ActivateTool(ToolPanesContentIds.MapList.ToString());
            }
            else
            {
                dockableWindowsManager.HideTool(ToolPanesContentIds.MapList.ToString());
            }
        }

        public bool CanActiveQuadTool
        {
            get
            {
                return IsQuadActive;
            }
        }

        /// <summary>
        /// Quad list toggle; also reached by F6.
        /// </summary>
        public void ActiveQuadTool()
        {
            MenuItemViewQuadListEntryChecked = !MenuItemViewQuadListEntryChecked;
            if (MenuItemViewQuadListEntryChecked)
            {
                dockableWindowsManager.ActivateTool(ToolPanesContentIds.QuadList.ToString());
            }
            else
            {
                dockableWindowsManager.HideTool(ToolPanesContentIds.QuadList.ToString());
            }
        }

        public bool CanActiveDeviceTool
        {
            get
            {
                return IsDeviceActive;
            }
        }

        /// <summary>
        /// Device list toggle; also reached by F7.
        /// </summary>
        public void ActiveDeviceTool()
        {
            MenuItemViewDeviceListEntryChecked = !MenuItemViewDeviceListEntryChecked;
            if (MenuItemViewDeviceListEntryChecked)
            {
                dockableWindowsManager.ActivateTool(ToolPanesContentIds.DeviceList.ToString());
            }
            else
            {
                dockableWindowsManager.HideTool(ToolPanesContentIds.DeviceList.ToString());
            }
        }

        public bool CanActiveExportTool
        {
            get
            {
                return IsExportActive;
            }
        }

        /// <summary>
        /// Export summary toggle; also reached by F8, and available in every boot mode because
        /// IsExportActive starts true.
        /// </summary>
        public void ActiveExportTool()
        {
            MenuItemViewExportSummaryChecked = !MenuItemViewExportSummaryChecked;
            if (MenuItemViewExportSummaryChecked)
            {
                dockableWindowsManager.ActivateTool(ToolPanesContentIds.ExportSummary.ToString());
            }
            else
            {
                dockableWindowsManager.HideTool(ToolPanesContentIds.ExportSummary.ToString());
            }
        }

        public bool CanActivePtzControllerTool
        {
            get
            {
                return IsPtzControllerActive;
            }
        }

        /// <summary>
        /// PTZ controller toggle; also reached by F9, available only when IsPtzControllerActive is
        /// true.
        /// </summary>
        public void ActivePtzControllerTool()
        {
            MenuItemViewPtzCotrollerChecked = !MenuItemViewPtzCotrollerChecked;
            if (MenuItemViewPtzCotrollerChecked)
            {
                dockableWindowsManager.ActivateTool(ToolPanesContentIds.PtzControllerTool.ToString());
            }
            else
            {
                dockableWindowsManager.HideTool(ToolPanesContentIds.PtzControllerTool.ToString());
            }
        }

        #endregion Commands

        #region IViewModel

        /// <summary>
        /// The keyboard handler is detached only on an explicit dispose, and the disposed flag
        /// makes repeat calls skip it. base.Dispose still runs on every call.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (!this.disposed)
            {
                if (disposing)
                {
                    this.keyboard.OnKeyDown -= Keyboard_OnKeyDown;
                }
                this.disposed = true;
            }
            base.Dispose(disposing);
        }

        #endregion
    }
}
