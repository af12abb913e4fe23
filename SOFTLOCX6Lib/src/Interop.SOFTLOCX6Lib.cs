/*
 * Declares the managed view of the control's COM types: a dispatch interface for calling its
 * methods, a dispatch event interface that a sink implements to receive its events, and one
 * delegate type per event. The event interface's methods and the delegate signatures match
 * parameter for parameter, including ref and marshalling attributes, so a sink method can forward
 * its arguments unchanged to a delegate. Strings cross the boundary as BSTRs, and ref string
 * parameters let handlers write values back to the control.
 */
namespace SOFTLOCX6Lib
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// Dispatch-only interface (InterfaceIsIDispatch), so every call goes through IDispatch by
    /// DispId. The DispIds, not the member order or names, must match the control.
    /// </summary>
    [ComImport, InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("424E2B89-8F65-4B3D-9AD3-54D49D5EA41A"), TypeLibType(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDispatchable)]
    public interface _DSoftlocx6
    {
        /// <summary>
        /// PreserveSig together with InternalCall and MethodCodeType.Runtime means these members
        /// have no managed body; the runtime supplies the call, which it forwards to the COM object
        /// by DispId.
        /// </summary>
        [DispId(0x1c), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void License();
        [DispId(0x1d), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void NetworkLic();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1e)]
        bool Register([MarshalAs(UnmanagedType.BStr)] string UnlockCode);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x1f)]
        bool Extend([MarshalAs(UnmanagedType.BStr)] string UnlockCode);
        [DispId(0x20), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool Remove([MarshalAs(UnmanagedType.BStr)] string LicenseName, [MarshalAs(UnmanagedType.BStr)] string EncryptionKey);
        /// <summary>
        /// The returned BSTR comes from the control; the marshaler turns it into a managed string
        /// and frees the native copy.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x21)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string CreateUnlock([MarshalAs(UnmanagedType.BStr)] string serialNumber, [MarshalAs(UnmanagedType.BStr)] string key, bool Extend, int unlocklevel);
        [DispId(0x22), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void GetLicenseDetails();
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x23)]
        [return: MarshalAs(UnmanagedType.BStr)]
        string Transfer([MarshalAs(UnmanagedType.BStr)] string serialNumber);
        /// <summary>
        /// numLicenses is a 32-bit int; the three strings are marshalled as BSTRs.
        /// </summary>
        [DispId(0x24), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        bool CreateNetFile([MarshalAs(UnmanagedType.BStr)] string appName, [MarshalAs(UnmanagedType.BStr)] string uncPath, int numLicenses, [MarshalAs(UnmanagedType.BStr)] string destinationPath);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(0x25)]
        void Purchase();
        /// <summary>
        /// -552 is the standard DISPID_ABOUTBOX, the stock ActiveX member that shows the control's
        /// About dialog.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(-552)]
        void AboutBox();
    }

    /// <summary>
    /// The control's outgoing (source) interface; a sink object implements it, and
    /// IDispatch::Invoke picks the method to run from the DispId the control fires (1 to 5, or
    /// -608).
    /// </summary>
    [ComImport, TypeLibType(TypeLibTypeFlags.FDispatchable), InterfaceType(ComInterfaceType.InterfaceIsIDispatch), Guid("E4352B32-799A-4772-8363-F043085A8546")]
    public interface _DSoftlocx6Events
    {
        /// <summary>
        /// Level is passed by value, while the three strings are ref BSTRs that the receiver may
        /// overwrite.
        /// </summary>
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(1)]
        void DesktopStatus([MarshalAs(UnmanagedType.BStr)] ref string Status, int Level, [MarshalAs(UnmanagedType.BStr)] ref string Serial, [MarshalAs(UnmanagedType.BStr)] ref string ExpireVal);
        [DispId(2), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Registerstatus([MarshalAs(UnmanagedType.BStr)] ref string Status, int Level);
        [MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(3)]
        void OnError(int ErrorCode, [MarshalAs(UnmanagedType.BStr)] string ErrorMessage);
        [DispId(4), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void CurrentStatus([MarshalAs(UnmanagedType.BStr)] ref string Status, int Level, [MarshalAs(UnmanagedType.BStr)] ref string Serial, [MarshalAs(UnmanagedType.BStr)] ref string ExpireVal);
        [DispId(5), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void NetworkLicenseStatus([MarshalAs(UnmanagedType.BStr)] ref string Status, [MarshalAs(UnmanagedType.BStr)] ref string Unc, [MarshalAs(UnmanagedType.BStr)] ref string NetLicenses);
        /// <summary>
        /// -608 is the standard DISPID_ERROREVENT stock Error event; UnmanagedType.Error marshals
        /// Scode as an HRESULT (VT_ERROR) rather than a plain integer.
        /// </summary>
        [DispId(-608), MethodImpl(MethodImplOptions.PreserveSig | MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        void Error(short Number, [MarshalAs(UnmanagedType.BStr)] ref string Description, [MarshalAs(UnmanagedType.Error)] int Scode, [MarshalAs(UnmanagedType.BStr)] string Source, [MarshalAs(UnmanagedType.BStr)] string HelpFile, int HelpContext, ref bool CancelDisplay);
    }

    /// <summary>
    /// Each delegate mirrors one event method's signature and attributes so a sink can forward its
    /// arguments directly; ComVisible(false) keeps these types out of any exported COM type
    /// library.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DSoftlocx6Events_CurrentStatusEventHandler([MarshalAs(UnmanagedType.BStr)] ref string Status, int Level, [MarshalAs(UnmanagedType.BStr)] ref string Serial, [MarshalAs(UnmanagedType.BStr)] ref string ExpireVal);

    [ComVisible(false)]
    public delegate void _DSoftlocx6Events_DesktopStatusEventHandler([MarshalAs(UnmanagedType.BStr)] ref string Status, int Level, [MarshalAs(UnmanagedType.BStr)] ref string Serial, [MarshalAs(UnmanagedType.BStr)] ref string ExpireVal);

    [ComVisible(false)]
    public delegate void _DSoftlocx6Events_ErrorEventHandler(short Number, [MarshalAs(UnmanagedType.BStr)] ref string Description, [MarshalAs(UnmanagedType.Error)] int Scode, [MarshalAs(UnmanagedType.BStr)] string Source, [MarshalAs(UnmanagedType.BStr)] string HelpFile, int HelpContext, ref bool CancelDisplay);

    [ComVisible(false)]
    public delegate void _DSoftlocx6Events_NetworkLicenseStatusEventHandler([MarshalAs(UnmanagedType.BStr)] ref string Status, [MarshalAs(UnmanagedType.BStr)] ref string Unc, [MarshalAs(UnmanagedType.BStr)] ref string NetLicenses);

    /// <summary>
    /// The only event whose arguments are all by value.
    /// </summary>
    [ComVisible(false)]
    public delegate void _DSoftlocx6Events_OnErrorEventHandler(int ErrorCode, [MarshalAs(UnmanagedType.BStr)] string ErrorMessage);

    [ComVisible(false)]
    public delegate void _DSoftlocx6Events_RegisterstatusEventHandler([MarshalAs(UnmanagedType.BStr)] ref string Status, int Level);
}
