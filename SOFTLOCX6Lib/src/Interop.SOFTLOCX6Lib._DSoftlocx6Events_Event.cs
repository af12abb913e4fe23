namespace SOFTLOCX6Lib
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// The events of _DSoftlocx6Events. Adding a handler on a COM object makes the runtime create
    /// the event provider named here over that object.
    /// </summary>
    [ComEventInterface(typeof(_DSoftlocx6Events), typeof(_DSoftlocx6Events_EventProvider)), ComVisible(false)]
    public interface _DSoftlocx6Events_Event
    {
        event _DSoftlocx6Events_ErrorEventHandler Error;
        event _DSoftlocx6Events_NetworkLicenseStatusEventHandler NetworkLicenseStatus;
        event _DSoftlocx6Events_CurrentStatusEventHandler CurrentStatus;
        event _DSoftlocx6Events_OnErrorEventHandler OnError;
        event _DSoftlocx6Events_RegisterstatusEventHandler Registerstatus;
        event _DSoftlocx6Events_DesktopStatusEventHandler DesktopStatus;
    }
}
