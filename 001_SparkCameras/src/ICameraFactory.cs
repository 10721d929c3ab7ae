namespace Spark.Cameras
{
    using System;

    using Spark.DAL.ObjectModel;

    public interface ICameraFactory
    {
        ICamera Create(BaseCamera camera);

        ICamera Create(BaseCamera camera, Guid initialEncoderUid);

        IArchiveCamera CreateBufferedCamera(BaseCamera camera, string bufferingPath);

        IArchiveCamera CreateBufferedCamera(BaseCamera camera, Guid initialEncoderUid, string bufferingPath);
    }
}
