/*
 * Binds DXGI's IDXGIDevice over COM for adapter lookup, surface creation, residency queries and
 * GPU thread priority.
 */
using System;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Security;


namespace Spark.Utils.Win32
{
    /// <summary>
    /// Without InterfaceType the layout is dual, so IUnknown and IDispatch take slots 0 to 6 and
    /// GetAdapter lands on native slot 7.
    /// </summary>
    [Guid("54ec77fa-1377-44e6-8c32-88fd5f44c84c")]
    [SuppressUnmanagedCodeSecurity]
    [ComImport]
    public interface IDXGIDevice
        : IDXGIObject
    {
        [PreserveSig]
        DXGIReturn GetAdapter(out IDXGIAdapter Adapter);

        [PreserveSig]
        DXGIReturn CreateSurface(
            [In] ref DXGI_SURFACE_DESC Desc,
            [In] UInt32 NumSurfaces,
            [In] DXGI_USAGE Usage,
            [In] ref DXGI_SHARED_RESOURCE SharedResource,
            [Out] out IDXGISurface Surface
        );
        /// <summary>
        /// SizeParamIndex 2 makes NumResources the element count of ResidencyStatus.
        /// </summary>
        [PreserveSig]
        DXGIReturn QueryResourceResidency([In] IntPtr Resources,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)] DXGI_RESIDENCY[] ResidencyStatus,
            [In] UInt32 NumResources);

        [PreserveSig]
        DXGIReturn SetGPUThreadPriority([In] Int32 Priority);

        [PreserveSig]
        DXGIReturn GetGPUThreadPriority([Out] out Int32 Priority);
    }
}
