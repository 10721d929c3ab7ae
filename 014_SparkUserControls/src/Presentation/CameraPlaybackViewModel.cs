/*
 * Handles mouse input on the playback tick bar and works out when a drag should pan it.
 * PreviewMouseLeftButtonDown sets IsTickBarPanEnable from how far the press is from the main tick.
 * MouseMove reads that flag and sets IsPan at most once per 20 ms, pausing playback if it is
 * buffering. PreviewMouseLeftButtonUp clears IsPan again. The state these handlers share lives in
 * base-class properties, so a press must come before the moves for a pan to start. While a generic
 * popup is open, moves never pan; a button press then only closes popups.
 */
using Spark.Cameras.Services;
using Spark.UserControls.Services;
using Spark.Interop.MediaData;
using Spark.Interop.MediaData.Services;
using Spark.Utils;
using Spark.Utils.MVVM;
using Spark.Utils.MVVM.Behaviour;
using Spark.Utils.Services;
using System;
using System.Windows.Input;
using log4net;
using Topics.Radical.Windows.Presentation.ComponentModel;
using Spark.Cameras.Export;
using Spark.DAL;
using Spark.Utils.Settings;
using Topics.Radical.ComponentModel.Messaging;

namespace Spark.UserControls.Presentation
{
    /// <summary>
    /// Camera playback view model.
    /// </summary>
    public class CameraPlaybackViewModel : AbstractCameraPlaybackViewModel
    {
        private static readonly ILog log = LogManager.GetLogger(typeof(CameraPlaybackViewModel));

        private bool disposed;

        /// <summary>
        /// Initializes a new instance of the <see cref="CameraPlaybackViewModel" /> class.
        /// </summary>
        /// <param name="broker">broker</param>
        /// <param name="dispatcher">dispatcher</param>
        /// <param name="conventions">conventions</param>
        /// <param name="renderingPerformanceMonitor">The rendering performance monitor.</param>
        /// <param name="systemTouchSupported">systemTouchSupported</param>
        /// <param name="viewModelResolver">viewModelResolver</param>
        /// <param name="cameraHealthMonitorFactory">cameraHealthMonitorFactory</param>
        /// <param name="bufferingMonitor">bufferingMonitor</param>
        /// <param name="downloadParametersFactory">downloadParametersFactory</param>
        /// <param name="exportProcessManager">exportProcessManager</param>
        /// <param name="appConfiguration">appConfiguration</param>
        /// <param name="commonSettingsFactory">commonSettingsFactory</param>
        public CameraPlaybackViewModel(
            IMessageBroker broker,
            ISmartDispatcher dispatcher,
            IConventionsHandler conventions,
            IRenderingPerfomanceMonitor renderingPerformanceMonitor,
            ISystemTouchSupported systemTouchSupported,
            IViewModelResolver viewModelResolver,
            ICameraHealthMonitorFactory cameraHealthMonitorFactory,
            IBufferingMonitor bufferingMonitor,
            IDownloadParametersFactory downloadParametersFactory,
            IExportProcessManager exportProcessManager,
            IAppConfiguration appConfiguration,
            Spark.DAL.ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, conventions, renderingPerformanceMonitor, systemTouchSupported, viewModelResolver, cameraHealthMonitorFactory, bufferingMonitor, downloadParametersFactory, exportProcessManager, appConfiguration, commonSettingsFactory)
        {
        }

        /// <summary>
        /// Perform PreviewMouseLeftButtonDown
        /// </summary>
        /// <param name="args">PreviewMouseLeftButtonDownBehaviourArgs</param>
        public void PreviewMouseLeftButtonDown(PreviewMouseLeftButtonDownBehaviourArgs args)
        {
            // A null argument leaves all pan and popup state unchanged.
            if (args != null)
            {
                // Every left press closes any open popups first, whether or not panning is then
                // enabled.
                CloseAllPopup();
                // Panning is enabled only for presses more than 32 units from the main tick
                // horizontally. For example, with the tick at 200, a press at 240 gives 40 > 32,
                // so panning is enabled and the time popup hidden. A press at 220 gives 20, so
                // panning is disabled.
                if (Math.Abs(args.MousePosition.X - MainTickLeftPosition) > 32d)
                {
                    IsTickBarPanEnable = true;
                    IsTimePopupVisible = false;
                }
                else
                {
                    IsTickBarPanEnable = false;
                }
            }
        }

        /// <summary>
        /// Perform PreviewMouseLeftButtonUp action
        /// </summary>
        /// <param name="args">PreviewMouseLeftButtonUpBehaviourArgs</param>
        public void PreviewMouseLeftButtonUp(PreviewMouseLeftButtonUpBehaviourArgs args)
        {
            if (args != null)
            {
                var element = args.SenderElement;
                // Releasing the button ends a pan started in MouseMove; IsPan stays set until this
                // runs.
                if (IsPan)
                {
                    IsPan = false;
                }
            }
        }

        /// <summary>
        /// Perform MouseMove
        /// </summary>
        /// <param name="args">MouseMoveBehaviourArgs</param>
        public void MouseMove(MouseMoveBehaviourArgs args)
        {
            // An open generic popup blocks panning; control then falls to the else branch below.
            if (args != null && !IsGenericPopupOpen)
            {
                if (args.MouseLeftButton == MouseButtonState.Pressed)
                {
                    double diff = 0;
                    // DateTime.MinValue means no move has been stamped yet. The first move stamps
                    // the current time, so diff is about 0 and no pan starts on that event.
                    if (OldMouseMoveTime != DateTime.MinValue)
                    {
                        diff = (DateTime.UtcNow - OldMouseMoveTime).TotalMilliseconds;
                    }
                    else
                    {
                        OldMouseMoveTime = DateTime.UtcNow;
                        diff = (DateTime.UtcNow - OldMouseMoveTime).TotalMilliseconds;
                    }

                    // Throttles pan starts to gaps over 20 ms, and only if the press enabled
                    // panning. With a stamp at t, a move at t+15 ms does nothing and keeps the old
                    // stamp. A move at t+25 ms sets IsPan and restamps.
                    if (diff > 20d && IsTickBarPanEnable)
                    {
                        OldMouseMoveTime = DateTime.UtcNow;
                        IsPan = true;
                        // A pan that starts while the source is buffering pauses playback.
                        if (MediaSourceStatus == MediaSourceStatus.Buffering)
                        {
                            PauseCommandSelf();
                        }
                    }
                }
            }
            else if (args != null && (args.MouseLeftButton == MouseButtonState.Pressed || args.MouseRightButton == MouseButtonState.Pressed))
            {
                // Reached when a popup is open (or args is null); with args present, pressing
                // either button closes the popups.
                CloseAllPopup();
            }
        }

        /// <summary>
        /// Perform MouseLeave
        /// </summary>
        /// <param name="args">MouseLeaveBehaviourArgs</param>
        public void MouseLeave(MouseLeaveBehaviourArgs args)
        {
            if (args != null)
            {
                // Leaving the control always hides the time popup.
                IsTimePopupVisible = false;
            }
        }

        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // The flag is only recorded; base.Dispose runs on every call, including repeat calls.
            if (!this.disposed)
            {
                this.disposed = true;
            }

            base.Dispose(disposing);
        }
    }
}
