/*
 * Describes a PTZ controller from an exported package. Its id, description and video input uid are
 * read from child elements of its XML, and presets and tours are parsed as collections of complex
 * elements. The parent device comes from the resource hierarchy, while the video input is resolved
 * through the client by uid. Every movement, preset and tour command, asynchronous or synchronous,
 * throws NotSupportedException, so callers can read the configuration but not drive the device.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Spark.Client.Sdk.Attributes;
using Spark.Client.Sdk.Export.Factories;
using Spark.Client.Sdk.Extensions;

namespace Spark.Client.Sdk.Export
{
    [ResourceType("ptzcontroller")]
    internal class PtzController : Resource, IPtzController
    {
        #region Constructors

        public PtzController(ResourcesFactory resourcesFactory) : base(resourcesFactory)
        {
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Prefixes the parent device's name unless the name already starts with it. Example:
        /// device "Lobby" and name "PTZ 1" give "Lobby - PTZ 1". A name of "lobby - PTZ 1" already
        /// matches, ignoring case, so base.DisplayName is used; the same happens when there is no
        /// parent device.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                var name = Name;
                var parentDevice = ParentDevice;

                return (parentDevice != null && !name.StartsWith(string.Format("{0} -", parentDevice.Name), StringComparison.InvariantCultureIgnoreCase)) ? string.Format("{0} - {1}", parentDevice.Name, name) : base.DisplayName;
            }
        }

        /// <summary>
        /// Has no setter, so the id keeps its exported value.
        /// </summary>
        [ElementName("id")]
        public string Id
        {
            get
            {
                return GetElementValue(() => Id, "");
            }
        }

        [ElementName("description")]
        public string Description
        {
            get
            {
                return GetElementValue(() => Description, "");
            }
            set
            {
                SetElementValue(() => Description, value);
            }
        }

        [ElementName("videoinput")]
        public Guid VideoInputUid
        {
            get
            {
                return GetElementValue(() => VideoInputUid, "").ToSdkGuid();
            }
            set
            {
                SetElementValue(() => VideoInputUid, value.ToSdkString());
            }
        }

        /// <summary>
        /// Null when the parent is absent or is not a Device.
        /// </summary>
        public IDevice ParentDevice
        {
            get
            {
                return (this.Parent as Device);
            }
        }

        /// <summary>
        /// Looked up through the client on every read using VideoInputUid, so the result depends on
        /// the client finding a VideoInput with that uid.
        /// </summary>
        public IVideoInput VideoInput
        {
            get
            {
                return client.GetInnerResource<VideoInput>(VideoInputUid);
            }
        }

        /// <summary>
        /// Built by GetComplexElementCollection with PtzPreset as the element class and IPtzPreset
        /// as the exposed type; Tours below works the same way with PtzTour.
        /// </summary>
        [ElementName("presets")]
        public IEnumerable<IPtzPreset> Presets
        {
            get
            {
                return GetComplexElementCollection<PtzPreset, IPtzPreset>(() => Presets);
            }
        }

        [ElementName("tours")]
        public IEnumerable<IPtzTour> Tours
        {
            get
            {
                return GetComplexElementCollection<PtzTour, IPtzTour>(() => Tours);
            }
        }

        #endregion

        #region Public Methods

        #region Asynchronous Interface

        /// <summary>
        /// The index and other arguments are never used, since each command throws before doing
        /// anything.
        /// </summary>
        public Task<PtzCommandResult> GoToPreset(uint index)
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> SavePreset(uint index)
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> GoToHomePreset()
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> SaveHomePreset()
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> StartTour(uint index)
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> StopTour(uint index)
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> GoToHomeTour()
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> StopToHomeTour()
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> StartTourRecording(uint index)
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> StopTourRecording(uint index)
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> GoToHomeTourRecording()
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> StopToHomeTourRecording()
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> Zoom(ZoomOperationType operationType, int speed)
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> MoveSafe(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> Move(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            throw new NotSupportedException();
        }

        public Task<PtzCommandResult> StopMove()
        {
            throw new NotSupportedException();
        }

        #endregion

        #region Synchronous Interface

        /// <summary>
        /// The synchronous variants throw just like their asynchronous counterparts.
        /// </summary>
        public PtzSyncCommandResult ZoomSync(ZoomOperationType operationType, int speed)
        {
            throw new NotSupportedException();
        }

        public PtzSyncCommandResult MoveSafeSync(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            throw new NotSupportedException();
        }

        public PtzSyncCommandResult MoveSync(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            throw new NotSupportedException();
        }

        public PtzSyncCommandResult StopMoveSync()
        {
            throw new NotSupportedException();
        }

        #endregion

        #endregion
    }
}
