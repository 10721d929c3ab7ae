/*
 * Describes a memory resource through two kinds of property: settable and fixed figures, such as
 * the load threshold and the physical, page-file and virtual sizes, and live statuses, such as the
 * current load and the available sizes. Each status property has a matching change event whose
 * handler type fits the property type: bool with BooleanStatusEventHandler, long with
 * SignedStatusEventHandler, and ulong with UnsignedStatusEventHandler.
 */
namespace Spark.Client.Sdk
{
    public interface IMemory : IResource
    {
        //----------------------------------------------------------------------
        // elements
        //----------------------------------------------------------------------

        string Id { get; }

        /// <summary>
        /// This is the only settable member; it is a signed long, like Load, while the size figures
        /// are unsigned.
        /// </summary>
        long LoadThreshold { get; set; }

        ulong PhysicalSize { get; }

        ulong PageFileSize { get; }

        ulong VirtualSize { get; }

        //----------------------------------------------------------------------
        // statuses
        //----------------------------------------------------------------------

        bool IsLoadCritical { get; }

        long Load { get; }

        ulong AvailablePhysicalSize { get; }

        ulong AvailablePageFileSize { get; }

        ulong AvailableVirtualSize { get; }

        //----------------------------------------------------------------------

        event BooleanStatusEventHandler OnIsLoadCriticalStatusChanged;

        event SignedStatusEventHandler OnLoadStatusChanged;

        event UnsignedStatusEventHandler OnAvailablePhysicalSizeStatusChanged;

        event UnsignedStatusEventHandler OnAvailablePageFileSizeStatusChanged;

        event UnsignedStatusEventHandler OnAvailableVirtualSizeStatusChanged;
    }
}
