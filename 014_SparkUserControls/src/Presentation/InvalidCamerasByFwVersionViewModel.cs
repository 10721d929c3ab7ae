/*
 * Shows the cameras whose firmware version is uncertified, each paired with the latest tested
 * firmware of its model. After construction, Initialize takes a dictionary keyed by device id and,
 * for each entry, looks up the camera model by the first tuple item. It then appends an
 * InvalidCamera row to the bound collection. Close asks the message broker to close the view by
 * broadcasting a request that carries this view model.
 */
using Spark.Cameras;
using static Spark.Cameras.SupportedCameras;
using Spark.DAL;
using Spark.Localization;
using Spark.Utils;
using Spark.Utils.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Topics.Radical.ComponentModel.Messaging;
using Topics.Radical.Windows.Presentation.Messaging;


namespace Spark.UserControls.Presentation
{
    public class InvalidCamerasByFwVersionViewModel : AbstractViewModel
    {

        public InvalidCamerasByFwVersionViewModel(IMessageBroker broker, ISmartDispatcher dispatcher,
                    ISystemTouchSupported systemTouchSupported, ICommonSettingsFactory commonSettingsFactory)
            : base(broker, dispatcher, systemTouchSupported, commonSettingsFactory)
        {
            // Seeding an empty collection and string gives bindings a value before Initialize
            // runs.
            SetInitialPropertyValue(() => InvalidCamerasByFwVersion, new ObservableCollection<InvalidCamera>());
            SetInitialPropertyValue(() => ListOfUncertifiedCameraByFwVersion, string.Empty);
        }

        /// <summary>
        /// Each value tuple holds the model id, the camera name and the camera's current firmware.
        /// Rows are appended, never cleared, so a second call adds duplicate rows.
        /// </summary>
        public void Initialize(Dictionary<Guid, Tuple<Guid, string, CameraFirmwareVersion>> invalidCamerasByFwRevisionDictionary)
        {
            ListOfUncertifiedCameraByFwVersion = string.Format(Strings.ListOfUncertifiedCameraByFwVersion);

            foreach (var invalidCameraPair in invalidCamerasByFwRevisionDictionary)
            {
                try
                {
                    // The model id (Item1), not the device id (Key), selects the model whose
                    // LatestTestedFirmwareVersion is shown.
                    var cameraModel = SupportedCamerasRepository.GetCameraModel(invalidCameraPair.Value.Item1);
                    // An entry whose model is not found adds no row and logs nothing.
                    if (cameraModel != null)
                    {
                        var latestTestedFw = cameraModel.LatestTestedFirmwareVersion;
                        InvalidCamerasByFwVersion.Add(new InvalidCamera(invalidCameraPair.Key, invalidCameraPair.Value.Item2, 
                            invalidCameraPair.Value.Item3, latestTestedFw));
                    }
                }
                catch (Exception e)
                {
                    // A failed lookup only skips this camera, and the loop goes on with the rest.
                    log.Error(string.Format("Failed to GetCameraModel for a camera with id: {0}",
                        invalidCameraPair.Value.Item1.ToString()), e);
                }
                
            }
        }

        #region Properties

        public ObservableCollection<InvalidCamera> InvalidCamerasByFwVersion
        {
            get { return GetPropertyValue(() => InvalidCamerasByFwVersion); }
            set { SetPropertyValue(() => InvalidCamerasByFwVersion, value); }
        }

        public string ListOfUncertifiedCameraByFwVersion
        {
            get { return GetPropertyValue(() => ListOfUncertifiedCameraByFwVersion); }
            set { SetPropertyValue(() => ListOfUncertifiedCameraByFwVersion, value); }
        }

        public bool CanClose
        {
            // The view may be closed at any time.
            get { return true; }
        }

        #endregion (Properties)

        #region Commands

        public void Close()
        {
            broker.Broadcast(new CloseViewRequest(this));
        }

        #endregion (Commands)

        static readonly log4net.ILog log = log4net.LogManager.GetLogger(typeof(InvalidCamerasByFwVersionViewModel));

    }

    /// <summary>
    /// One row of the list, holding a device id, its name, its current firmware and the latest
    /// tested firmware for its model.
    /// </summary>
    public class InvalidCamera
    {
        public InvalidCamera(Guid deviceId, string cameraName, CameraFirmwareVersion fwVersion, CameraFirmwareVersion firmwareVersionFullSupported)
        {
            DeviceId = deviceId;
            FwVersion = fwVersion;
            CameraName = cameraName;
            FirmwareVersionFullSupported = firmwareVersionFullSupported; 
        }

        public Guid DeviceId { get; set; }
        public CameraFirmwareVersion FwVersion { get; set; }
        public string CameraName { get; set; }
        public CameraFirmwareVersion FirmwareVersionFullSupported { get; set; }
    }
}
