/*
 * Creates ICamera instances from an IDevice, optionally with an initial encoder Guid, and
 * IArchiveCamera instances that also take a buffering path.
 */
namespace Spark.Cameras
{
    using System;

    using Spark.Client.Sdk;

    public interface ICameraFactory
    {
        ICamera Create(IDevice camera);

        ICamera Create(IDevice camera, Guid initialEncoderUid);

        IArchiveCamera CreateBufferedCamera(IDevice camera, string bufferingPath);

        IArchiveCamera CreateBufferedCamera(IDevice camera, Guid initialEncoderUid, string bufferingPath);
    }
}
