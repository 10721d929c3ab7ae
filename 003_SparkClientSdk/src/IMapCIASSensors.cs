using System;

namespace Spark.Client.Sdk
{
    public interface IMapCIASRadar : IResource, IEntity, IDisposable, IMapDevice, IMapCIAS, IMapDeviceFOV
    {
    }

    public interface IMapCIASBarrier : IResource, IEntity, IDisposable, IMapDevice, IMapCIAS, IMapDeviceFOV
    {
    }

    public interface IMapCIASSioux : IResource, IEntity, IDisposable, IMapDevice, IMapCIAS, IMapDeviceFOV
    {
    }
}
