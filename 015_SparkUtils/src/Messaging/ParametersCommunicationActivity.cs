/*
 * Messages carrying a new culture name, a new GPU decoding setting held as a string, and a request
 * to play the device with a given Guid; all values are set once in the constructors.
 */
namespace Spark.Utils.Messaging
{
    using System;

    public class CultureChanged
    {
        public CultureChanged(string culture)
        {
            Culture = culture;
        }

        public string Culture { get; private set; }
    }

    public class GPUDecodingConfigurationChanged
    {
        public GPUDecodingConfigurationChanged(string gpuDecoding)
        {
            GpuDecoding = gpuDecoding;
        }

        public string GpuDecoding { get; private set; }
    }

    public class PlayRequested
    {
        public PlayRequested(Guid deviceId)
        {
            DeviceId = deviceId;            
        }

        public Guid DeviceId { get; private set; }
    }
}
