/*
 * Wraps a COM licensing control as a .NET class, with methods for licensing, registering and
 * extending by unlock code, removal, transfer, network license files and purchase. Every method
 * and event is extern and implemented by the runtime, so a call on an instance goes to the COM
 * object through the DispIds, and the class adds no logic of its own. Callers see results only as
 * return values or through the six events, which come from the control's source interface.
 */
namespace SOFTLOCX6Lib
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// ComSourceInterfaces names the event interface with a double-NUL terminated list. This is
    /// what wires _DSoftlocx6Events_Event to the connection point.
    /// </summary>
    [ComSourceInterfaces("SOFTLOCX6Lib._DSoftlocx6Events\0\0"), ClassInterface(ClassInterfaceType.None), Guid("0A61246C-183E-46A1-B597-81A220D8F745"), ComImport, TypeLibType(TypeLibTypeFlags.FCanCreate | TypeLibTypeFlags.FControl)]
    public class Softlocx6Class : _DSoftlocx6, Softlocx6, _DSoftlocx6Events_Event
    {
        /// <summary>
        /// DispIds 0x1c to 0x25 repeat the ones on _DSoftlocx6, and calls are matched by number, so
        /// a change here must also be made there.
        /// </summary>
        [DispId(0x1c), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void License();
        [DispId(0x1d), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void NetworkLic();
        /// <summary>
        /// The unlock code crosses as a BSTR, and success comes back only as the bool.
        /// </summary>
        [DispId(0x1e), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool Register([MarshalAs(UnmanagedType.BStr)] string UnlockCode);
        [DispId(0x1f), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool Extend([MarshalAs(UnmanagedType.BStr)] string UnlockCode);
        /// <summary>
        /// Both strings are passed to the control as separate BSTRs, in this order.
        /// </summary>
        [DispId(0x20), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool Remove([MarshalAs(UnmanagedType.BStr)] string LicenseName, [MarshalAs(UnmanagedType.BStr)] string EncryptionKey);
        /// <summary>
        /// Extend here is a bool argument that shares its name with the Extend method; it is not a
        /// call to that method.
        /// </summary>
        [DispId(0x21), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string CreateUnlock([MarshalAs(UnmanagedType.BStr)] string serialNumber, [MarshalAs(UnmanagedType.BStr)] string key, bool Extend, int unlocklevel);
        /// <summary>
        /// Attribute order differs from its neighbours, but that has no effect; only the DispId
        /// value matters.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x22)]
        public virtual extern void GetLicenseDetails();
        [DispId(0x23), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        [return: MarshalAs(UnmanagedType.BStr)]
        public virtual extern string Transfer([MarshalAs(UnmanagedType.BStr)] string serialNumber);
        /// <summary>
        /// numLicenses is passed as a plain 32-bit int, and the three paths and names go as BSTRs.
        /// </summary>
        [DispId(0x24), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern bool CreateNetFile([MarshalAs(UnmanagedType.BStr)] string appName, [MarshalAs(UnmanagedType.BStr)] string uncPath, int numLicenses, [MarshalAs(UnmanagedType.BStr)] string destinationPath);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x25)]
        public virtual extern void Purchase();
        /// <summary>
        /// This repeats the standard About Box DispId -552 from the interface, so the two must stay
        /// in step.
        /// </summary>
        [DispId(-552), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern void AboutBox();
        /// <summary>
        /// Error pairs with DispId -608, and its delegate carries ref Description and ref
        /// CancelDisplay, so a handler can change both.
        /// </summary>
        public virtual extern event _DSoftlocx6Events_ErrorEventHandler Error;
        public virtual extern event _DSoftlocx6Events_NetworkLicenseStatusEventHandler NetworkLicenseStatus;
        /// <summary>
        /// CurrentStatus (DispId 4) and DesktopStatus (DispId 1) have the same delegate shape but
        /// are separate events, so a handler attached to one is not called for the other.
        /// </summary>
        public virtual extern event _DSoftlocx6Events_CurrentStatusEventHandler CurrentStatus;
        public virtual extern event _DSoftlocx6Events_OnErrorEventHandler OnError;
        /// <summary>
        /// Registerstatus keeps the casing used by the event interface.
        /// </summary>
        public virtual extern event _DSoftlocx6Events_RegisterstatusEventHandler Registerstatus;
        public virtual extern event _DSoftlocx6Events_DesktopStatusEventHandler DesktopStatus;
    }
}
