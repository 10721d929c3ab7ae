/*
 * Represents one PTZ controller resource of the client SDK. It reads its id, description, video
 * input link, presets and tours from the resource's element tree, and turns camera commands into
 * PTZ packets sent through the client. Asynchronous commands pass client.SendPacket a packet
 * factory and a mapper that builds a PtzCommandResult, using NoAnswer with the sent flag when no
 * answer packet came back. Sync variants send the packet themselves with a two second answer
 * timeout and return a PtzSyncCommandResult that the packet's OnAnswer handler fills in later.
 * MoveSafe and MoveSafeSync share ptzLastMoveCommand, so together they drop move commands that
 * come within 100 ms of the last accepted one.
 */
namespace Spark.Client.Sdk.Protocol
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;

    using Spark.Client.Sdk.Attributes;
    using Spark.Client.Sdk.Extensions;
    using Spark.Client.Sdk.Protocol.Factories;
    using Spark.Protocol.Interop.Common;
    using Spark.Protocol.Interop.Packet.Ipc;
    using Spark.Protocol.Interop.Packets.PTZ;

    /// <summary>
    /// Resource bound to "ptzcontroller" elements; ptzLastMoveCommand starts at the default
    /// DateTime, so the first throttled move is always sent.
    /// </summary>
    [ResourceType("ptzcontroller")]
    internal class PtzController : Resource, IPtzController
    {
        /// <summary>
        /// Stores receiving of last PTZ continuous move command by UTC time.
        /// </summary>
        DateTime ptzLastMoveCommand;

        /// <summary>
        /// Defines time interval between PTZ continuous move commands.
        /// </summary>
        readonly TimeSpan PTZ_CONTINUOUS_MOVE_INTERVAL = new TimeSpan(0, 0, 0, 0, 100);

        /// <summary>
        /// Task instance for returning a result without sending command. Used in move commands.
        /// </summary>
        readonly Task<PtzCommandResult> commandNotSentTask = CreateCommandNotSentTask();

        public PtzController(ResourcesFactory resourcesFactory)
            : base(resourcesFactory)
        { }

        /// <summary>
        /// Builds an already completed task holding NoAnswer(false), meaning the command was not
        /// sent; it is made once per controller, and throttled async moves return that same task.
        /// </summary>
        private static Task<PtzCommandResult> CreateCommandNotSentTask()
        {
            var source = new TaskCompletionSource<PtzCommandResult>();
            source.SetResult(PtzCommandResult.NoAnswer(false));
            return source.Task;
        }

        /// <summary>
        /// Prefixes the parent device name unless the name already starts with it. For device
        /// "Cam1" and name "Dome" the result is "Cam1 - Dome"; for name "cam1 - Dome" the check
        /// ignores case, so the base display name is kept.
        /// </summary>
        public override string DisplayName
        {
            get
            {
                var res = base.DisplayName;
                // With no parent device, or when the prefix is already present, the base display
                // name is returned unchanged.
                if (ParentDevice != null && !Name.StartsWith(string.Format("{0} -", ParentDevice.Name), StringComparison.InvariantCultureIgnoreCase))
                {
                    res = string.Format("{0} - {1}", ParentDevice.Name, Name);
                }
                return res;
            }
        }

        [ElementName("id")]
        public string Id
        {
            get
            {
                // Read-only; string.Empty is passed as the fallback value for this element.
                return GetElementValue(() => Id, string.Empty);
            }
        }

        [ElementName("description")]
        public string Description
        {
            get
            {
                return GetElementValue(() => Description, string.Empty);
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
                // The element holds the uid as a string, converted through the SDK's Guid helpers
                // in both directions.
                return GetElementValue(() => VideoInputUid).ToSdkGuid();
            }
            set
            {
                SetElementValue(() => VideoInputUid, value.ToSdkString());
            }
        }

        public IDevice ParentDevice
        {
            get
            {
                // Yields null when the parent resource is not a Device.
                return Parent as Device;
            }
        }

        /// <summary>
        /// Looks the video input up by uid on every access, so a changed VideoInputUid takes effect
        /// at once.
        /// </summary>
        public IVideoInput VideoInput { get { return client.GetInnerResource<VideoInput>(VideoInputUid); } }

        [ElementName("presets")]
        public IEnumerable<IPtzPreset> Presets
        {
            get
            {
                // Builds a new list on every read, wrapping each child element in a PtzPreset
                // owned by this controller; when the element is absent the list is empty.
                var res = new List<PtzPreset>();
                var elem = GetElement(() => Presets);
                if (elem != null)
                {
                    elem.Elements.ForEach(elem1 => res.Add(new PtzPreset(this, elem1)));
                }
                return res;
            }
        }

        [ElementName("tours")]
        public IEnumerable<IPtzTour> Tours
        {
            get
            {
                // Same pattern as Presets: a fresh list of PtzTour wrappers, empty when the
                // element is absent.
                var res = new List<PtzTour>();
                var elem = GetElement(() => Tours);
                if (elem != null)
                {
                    elem.Elements.ForEach(elem1 => res.Add(new PtzTour(this, elem1)));
                }
                return res;
            }
        }

        public Task<PtzCommandResult> GoToPreset(uint index)
        {
            return PresetOperation(PresetOperationType.LoadPreset, index);
        }

        public Task<PtzCommandResult> SavePreset(uint index)
        {
            return PresetOperation(PresetOperationType.SavePreset, index);
        }

        /// <summary>
        /// Home operations have no slot of their own, so index 0 is passed.
        /// </summary>
        public Task<PtzCommandResult> GoToHomePreset()
        {
            return PresetOperation(PresetOperationType.LoadHome, 0);
        }

        public Task<PtzCommandResult> SaveHomePreset()
        {
            return PresetOperation(PresetOperationType.SaveHome, 0);
        }

        /// <summary>
        /// The factory builds the packet with this controller's Uid; the mapper uses the answer's
        /// result when an OperationResult came back, and otherwise reports NoAnswer carrying
        /// whether the packet was sent.
        /// </summary>
        private Task<PtzCommandResult> PresetOperation(PresetOperationType operationType, uint index)
        {
            return client.SendPacket<PtzCommandResult, Spark.Protocol.Interop.Packets.PTZ.OperationResult>(
                () => new Spark.Protocol.Interop.Packets.PTZ.PresetOperation(Uid, operationType, index),
                result =>
                {
                    if (result.PacketAnswer != null)
                    {
                        return PtzCommandResult.FromAnswer(result.PacketAnswer.Result);
                    }
                    else
                    {
                        return PtzCommandResult.NoAnswer(result.CommandSent);
                    }
                });
        }

        public Task<PtzCommandResult> StartTour(uint index)
        {
            return TourOperation(TourOperationType.LoadTour, index);
        }

        public Task<PtzCommandResult> StopTour(uint index)
        {
            return TourOperation(TourOperationType.StopTour, index);
        }

        public Task<PtzCommandResult> GoToHomeTour()
        {
            return TourOperation(TourOperationType.LoadHome, 0);
        }

        public Task<PtzCommandResult> StopToHomeTour()
        {
            return TourOperation(TourOperationType.StopHome, 0);
        }

        public Task<PtzCommandResult> StartTourRecording(uint index)
        {
            return TourOperation(TourOperationType.StartTourRecording, index);
        }

        public Task<PtzCommandResult> StopTourRecording(uint index)
        {
            return TourOperation(TourOperationType.StopTourRecording, index);
        }

        public Task<PtzCommandResult> GoToHomeTourRecording()
        {
            return TourOperation(TourOperationType.StartHomeRecording, 0);
        }

        public Task<PtzCommandResult> StopToHomeTourRecording()
        {
            return TourOperation(TourOperationType.StopHomeRecording, 0);
        }

        /// <summary>
        /// Same mapping as PresetOperation, with the null check inverted; the home tour and home
        /// recording methods pass index 0.
        /// </summary>
        private Task<PtzCommandResult> TourOperation(TourOperationType operationType, uint index)
        {
            return client.SendPacket<PtzCommandResult, Spark.Protocol.Interop.Packets.PTZ.OperationResult>(
                () => new Spark.Protocol.Interop.Packets.PTZ.TourOperation(Uid, operationType, index),
                result =>
                {
                    if (result.PacketAnswer == null)
                    {
                        return PtzCommandResult.NoAnswer(result.CommandSent);
                    }
                    else
                    {
                        return PtzCommandResult.FromAnswer(result.PacketAnswer.Result);
                    }
                });
        }

        /// <summary>
        /// The SDK zoom enum is cast to the protocol enum by numeric value, so the two enums must
        /// keep matching values.
        /// </summary>
        public Task<PtzCommandResult> Zoom(Spark.Client.Sdk.ZoomOperationType operationType, int speed)
        {
            return client.SendPacket<PtzCommandResult, Spark.Protocol.Interop.Packets.PTZ.OperationResult>(
                () => new Spark.Protocol.Interop.Packets.PTZ.ZoomOperation(Uid, (Spark.Protocol.Interop.Packets.PTZ.ZoomOperationType)operationType, speed),
                result =>
                {
                    if (result.PacketAnswer == null)
                    {
                        return PtzCommandResult.NoAnswer(result.CommandSent);
                    }
                    else
                    {
                        return PtzCommandResult.FromAnswer(result.PacketAnswer.Result);
                    }
                });
        }

        /// <summary>
        /// Drops moves that come too fast. With calls at 0, 50 and 120 ms, the first is sent, the
        /// 50 ms call returns the cached not-sent task, and the 120 ms call is sent. The comparison
        /// is strict, so a call exactly 100 ms later is dropped.
        /// </summary>
        public Task<PtzCommandResult> MoveSafe(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            var currTime = DateTime.UtcNow;
            if ((currTime - ptzLastMoveCommand) > PTZ_CONTINUOUS_MOVE_INTERVAL)
            {
                // The timestamp advances only when a command is sent, so dropped calls do not push
                // the window forward.
                ptzLastMoveCommand = currTime;
                return Move(panSpeed, tiltSpeed, zoomSpeed);
            }
            else
            {
                return commandNotSentTask;
            }
        }

        /// <summary>
        /// Sends without throttling; continuous moves should go through MoveSafe.
        /// </summary>
        public Task<PtzCommandResult> Move(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            return client.SendPacket<PtzCommandResult, Spark.Protocol.Interop.Packets.PTZ.OperationResult>(
                () => new Spark.Protocol.Interop.Packets.PTZ.MoveOperation(Uid, panSpeed, -tiltSpeed, zoomSpeed),
                result =>
                {
                    if (result.PacketAnswer != null)
                    {
                        return PtzCommandResult.FromAnswer(result.PacketAnswer.Result);
                    }
                    else
                    {
                        return PtzCommandResult.NoAnswer(result.CommandSent);
                    }
                });
        }

        public Task<PtzCommandResult> StopMove()
        {
            // A stop is sent at once and is not throttled, and it does not reset
            // ptzLastMoveCommand.
            return client.SendPacket<PtzCommandResult, Spark.Protocol.Interop.Packets.PTZ.OperationResult>(
                () => new Spark.Protocol.Interop.Packets.PTZ.StopOperation(Uid),
                result =>
                {
                    if (result.PacketAnswer != null)
                    {
                        return PtzCommandResult.FromAnswer(result.PacketAnswer.Result);
                    }
                    else
                    {
                        return PtzCommandResult.NoAnswer(result.CommandSent);
                    }
                });
        }

        /// <summary>
        /// Returns at once rather than waiting for the answer; the result object is filled in later
        /// by the OnAnswer handler.
        /// </summary>
        public PtzSyncCommandResult ZoomSync(Spark.Client.Sdk.ZoomOperationType operationType, int speed)
        {
            var result = new PtzSyncCommandResult();
            // Without a client, the untouched default result is returned and nothing is sent.
            if (client == null)
            {
                return result;
            }
            var packet = new Spark.Protocol.Interop.Packets.PTZ.ZoomOperation(
                Uid, (Spark.Protocol.Interop.Packets.PTZ.ZoomOperationType)operationType, speed);
            // The packet's answer timeout is set to two seconds before sending.
            packet.AnswerTimeouts = true;
            packet.AnswerTimeout = TimeSpan.FromSeconds(2);
            result.CommandSent = client.SendPacket(packet);
            // The answer handler is attached only when SendPacket reports success; otherwise the
            // result stays unset with the sent flag as returned.
            if (result.CommandSent)
            {
                packet.OnAnswer += (s, e) =>
                {
                    // Any answer that is not an OperationResult is recorded as a failed, Unknown
                    // result.
                    var answerPacket = e as Spark.Protocol.Interop.Packets.PTZ.OperationResult;
                    if (answerPacket != null)
                    {
                        // The protocol result code is cast to PtzOperationResult by numeric value.
                        result.SetResult(true, (PtzOperationResult)answerPacket.Result);
                    }
                    else
                    {
                        result.SetResult(false, PtzOperationResult.Unknown);
                    }
                };
            }
            return result;
        }

        /// <summary>
        /// Shares ptzLastMoveCommand with MoveSafe, so async and sync moves throttle each other; a
        /// dropped call gets a new default result rather than a cached one.
        /// </summary>
        public PtzSyncCommandResult MoveSafeSync(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            var currTime = DateTime.UtcNow;
            if ((currTime - ptzLastMoveCommand) > PTZ_CONTINUOUS_MOVE_INTERVAL)
            {
                ptzLastMoveCommand = currTime;
                return MoveSync(panSpeed, tiltSpeed, zoomSpeed);
            }
            else
            {
                return new PtzSyncCommandResult();
            }
        }

        /// <summary>
        /// Same send-and-subscribe flow as ZoomSync, with the tilt speed negated as in Move.
        /// </summary>
        public PtzSyncCommandResult MoveSync(int panSpeed, int tiltSpeed, int zoomSpeed)
        {
            var result = new PtzSyncCommandResult();
            if (client == null)
            {
                return result;
            }
            var packet = new Spark.Protocol.Interop.Packets.PTZ.MoveOperation(Uid, panSpeed, -tiltSpeed, zoomSpeed);
            packet.AnswerTimeouts = true;
            packet.AnswerTimeout = TimeSpan.FromSeconds(2);
            result.CommandSent = client.SendPacket(packet);
            if (result.CommandSent)
            {
                packet.OnAnswer += (s, e) =>
                {
                    var answerPacket = e as Spark.Protocol.Interop.Packets.PTZ.OperationResult;
                    if (answerPacket != null)
                    {
                        result.SetResult(true, (PtzOperationResult)answerPacket.Result);
                    }
                    else
                    {
                        result.SetResult(false, PtzOperationResult.Unknown);
                    }
                };
            }
            return result;
        }

        /// <summary>
        /// Same flow as ZoomSync for a stop packet; like StopMove, it is not throttled.
        /// </summary>
        public PtzSyncCommandResult StopMoveSync()
        {
            var result = new PtzSyncCommandResult();
            if (client == null)
            {
                return result;
            }
            var packet = new Spark.Protocol.Interop.Packets.PTZ.StopOperation(Uid);
            packet.AnswerTimeouts = true;
            packet.AnswerTimeout = TimeSpan.FromSeconds(2);
            result.CommandSent = client.SendPacket(packet);
            if (result.CommandSent)
            {
                packet.OnAnswer += (s, e) =>
                {
                    var answerPacket = e as Spark.Protocol.Interop.Packets.PTZ.OperationResult;
                    if (answerPacket != null)
                    {
                        result.SetResult(true, (PtzOperationResult)answerPacket.Result);
                    }
                    else
                    {
                        result.SetResult(false, PtzOperationResult.Unknown);
                    }
                };
            }
            return result;
        }
    }
}
