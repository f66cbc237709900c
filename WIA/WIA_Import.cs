/*
 * Declares COM interop types for Windows Image Acquisition: a device-type enumeration and a
 * common-dialog interface with a transfer method, each bound to the COM library by GUID.
 */
namespace WIA
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("E1FCB780-C848-4076-9637-7609156F47A2"), TypeIdentifier("94a0e92d-43c0-494e-ac29-fd45948a5221", "WIA.WiaDeviceType")]
    public enum WiaDeviceType
    {
        UnspecifiedDeviceType = 0,
        ScannerDeviceType = 1,
        CameraDeviceType = 2,
        VideoDeviceType = 3
    }

    [ComImport, TypeIdentifier, Guid("B4760F13-D9F3-4DF8-94B5-D225F86EE9A1")]
    public interface ICommonDialog
    {
        [return: MarshalAs(UnmanagedType.Struct)]
        [DispId(7)]
        object ShowTransfer([In, MarshalAs(UnmanagedType.Interface)] Item Item, [In, MarshalAs(UnmanagedType.BStr)] string FormatID = "{00000000-0000-0000-0000-000000000000}", [In] bool CancelError = false);
    }
}
