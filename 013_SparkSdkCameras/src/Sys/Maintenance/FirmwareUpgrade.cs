/*
 * The parser returned by CreateFirmwareUpgradeFileParser is IDisposable, so it can be held in a
 * using block; RebootStatus lists reboot progress states.
 */
using System;
namespace Spark.Sdk.Cameras.Sys.Maintenance
{
    public interface IFirmwareUpgradeFileParser : IDisposable
    {
        String Filename { get; }

        void Open(String filename);
        void Close();
        FirmwareInfo Parse();
    }

    public enum RebootStatus
    {
        Unknown,
        Rebooting,
        Completed,
    }
}
