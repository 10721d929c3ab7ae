/*
 * Extends ICamera with virtual PTZ control. GetPosition returns a MoveTo value. The MoveTo
 * overloads take nullable width, height and coordinates relative to a Reference. The Move
 * overloads take zoom, x and y in several combinations with a MoveMethod.
 */
namespace Spark.Cameras
{
    using System;
    using Spark.Cameras.MediaSources;
    using Spark.Sdk.Cameras.VirtualPtz;

    /// <summary>
    /// Provides access Virtual PTZ functionalities.
    /// </summary>
    public interface IVirtualPtzCamera : ICamera, IMediaSource, IDisposable
    {
        MoveTo GetPosition();

        void MoveTo(
           int? w,
           int? h,
           int? x,
           int? y,
           Reference reference);

        /// <summary>
        /// Same as the overload above, with an added MoveToMethod and an int t.
        /// </summary>
        void MoveTo(
           int? w,
           int? h,
           int? x,
           int? y,
           Reference reference,
           MoveToMethod m,
           int t);

        /// <summary>
        /// The parameterless Move takes no zoom, position or method.
        /// </summary>
        void Move();

        void Move(int z, MoveMethod m);

        void Move(int? x, int? y, MoveMethod m);

        void Move(int? z, int? x, int? y, MoveMethod m);
    }
}
