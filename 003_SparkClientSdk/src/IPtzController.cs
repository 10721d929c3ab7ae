/*
 * Describes a PTZ controller attached to a video input on a device, listing its presets and tours
 * and sending movement, zoom, preset and tour commands. Most commands return a
 * Task<PtzCommandResult> and can be awaited. Zoom and the move/stop commands also have Sync
 * counterparts that return a PtzSyncCommandResult directly, without a Task. Presets and tours are
 * addressed by a uint index, and separate methods cover the home preset and home tour.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Spark.Client.Sdk
{
    public interface IPtzController : IResource
    {
        string              Id { get; }
        string              Description { get; set; }
        System.Guid         VideoInputUid { get; }
        IDevice             ParentDevice { get; }
        IVideoInput         VideoInput { get; }
        IEnumerable<IPtzPreset> Presets { get; }
        IEnumerable<IPtzTour> Tours { get; }

        /// <summary>
        /// The index has the same type as IPtzPreset.Index, so a value from Presets can be passed
        /// straight in.
        /// </summary>
        Task<PtzCommandResult> GoToPreset(uint index);
        Task<PtzCommandResult> SavePreset(uint index);

        Task<PtzCommandResult> GoToHomePreset();
        Task<PtzCommandResult> SaveHomePreset();

        /// <summary>
        /// Tour playback and tour recording each have four commands: start and stop by index, plus
        /// the home-tour pair.
        /// </summary>
        Task<PtzCommandResult> StartTour(uint index);
        Task<PtzCommandResult> StopTour(uint index);
        Task<PtzCommandResult> GoToHomeTour();
        Task<PtzCommandResult> StopToHomeTour();
        
        Task<PtzCommandResult> StartTourRecording(uint index);
        Task<PtzCommandResult> StopTourRecording(uint index);
        Task<PtzCommandResult> GoToHomeTourRecording();
        Task<PtzCommandResult> StopToHomeTourRecording();

        Task<PtzCommandResult> Zoom(ZoomOperationType operationType, int speed);

        // safe ptz commands
        Task<PtzCommandResult> MoveSafe(int panSpeed, int tiltSpeed, int zoomSpeed);
       
        // unsafe ptz commands
        Task<PtzCommandResult> Move(int panSpeed, int tiltSpeed, int zoomSpeed);
        Task<PtzCommandResult> StopMove();

        /// <summary>
        /// This method returns a PtzSyncCommandResult directly instead of a Task, unlike its
        /// awaitable twin Zoom.
        /// </summary>
        PtzSyncCommandResult ZoomSync(ZoomOperationType operationType, int speed);
        
        // safe ptz commands
        PtzSyncCommandResult MoveSafeSync(int panSpeed, int tiltSpeed, int zoomSpeed);
        
        // unsafe ptz commands
        PtzSyncCommandResult MoveSync(int panSpeed, int tiltSpeed, int zoomSpeed);

        PtzSyncCommandResult StopMoveSync();
    }
}
