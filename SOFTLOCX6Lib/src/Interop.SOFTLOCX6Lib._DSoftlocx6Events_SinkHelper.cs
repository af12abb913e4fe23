/*
 * Receives the control's events as a COM dispatch sink and hands each one to a managed delegate.
 * Each incoming event lands on the method with the matching name in _DSoftlocx6Events, which calls
 * the matching m_...Delegate field if it is set and otherwise drops the event. The constructor
 * sets all delegate fields to null and m_dwCookie to 0, and these public fields are left for other
 * code to fill.
 */
namespace SOFTLOCX6Lib
{
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;

    /// <summary>
    /// With ClassInterfaceType.None no class interface is generated, so COM sees this object only
    /// through the _DSoftlocx6Events dispatch interface it implements.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    internal sealed class _DSoftlocx6Events_SinkHelper : _DSoftlocx6Events
    {
        /// <summary>
        /// One delegate per event; a null field means that event is silently ignored.
        /// </summary>
        public _DSoftlocx6Events_CurrentStatusEventHandler m_CurrentStatusDelegate;
        public _DSoftlocx6Events_DesktopStatusEventHandler m_DesktopStatusDelegate;
        public _DSoftlocx6Events_ErrorEventHandler m_ErrorDelegate;
        public _DSoftlocx6Events_NetworkLicenseStatusEventHandler m_NetworkLicenseStatusDelegate;
        public _DSoftlocx6Events_OnErrorEventHandler m_OnErrorDelegate;
        public _DSoftlocx6Events_RegisterstatusEventHandler m_RegisterstatusDelegate;

        /// <summary>
        /// Set to 0 here and never read inside this class.
        /// </summary>
        public int m_dwCookie;

        internal _DSoftlocx6Events_SinkHelper()
        {
            this.m_dwCookie = 0;
            this.m_ErrorDelegate = null;
            this.m_NetworkLicenseStatusDelegate = null;
            this.m_CurrentStatusDelegate = null;
            this.m_OnErrorDelegate = null;
            this.m_RegisterstatusDelegate = null;
            this.m_DesktopStatusDelegate = null;
        }

        /// <summary>
        /// Status, Serial and ExpireVal go by ref, so whatever the handler assigns to them goes
        /// back to the firing control as the updated BSTR values.
        /// </summary>
        public void CurrentStatus(ref string Status, int Level, ref string Serial, ref string ExpireVal)
        {
            if (this.m_CurrentStatusDelegate != null)
            {
                this.m_CurrentStatusDelegate(ref Status, Level, ref Serial, ref ExpireVal);
            }
        }

        public void DesktopStatus(ref string Status, int Level, ref string Serial, ref string ExpireVal)
        {
            if (this.m_DesktopStatusDelegate != null)
            {
                this.m_DesktopStatusDelegate(ref Status, Level, ref Serial, ref ExpireVal);
            }
        }

        /// <summary>
        /// CancelDisplay is by ref, so a handler that sets it to true returns that value to the
        /// control.
        /// </summary>
        public void Error(short Number, ref string Description, int Scode, string Source, string HelpFile, int HelpContext, ref bool CancelDisplay)
        {
            if (this.m_ErrorDelegate != null)
            {
                this.m_ErrorDelegate(Number, ref Description, Scode, Source, HelpFile, HelpContext, ref CancelDisplay);
            }
        }

        public void NetworkLicenseStatus(ref string Status, ref string Unc, ref string NetLicenses)
        {
            if (this.m_NetworkLicenseStatusDelegate != null)
            {
                this.m_NetworkLicenseStatusDelegate(ref Status, ref Unc, ref NetLicenses);
            }
        }

        /// <summary>
        /// Both arguments go by value, so nothing the handler does flows back to the control.
        /// </summary>
        public void OnError(int ErrorCode, string ErrorMessage)
        {
            if (this.m_OnErrorDelegate != null)
            {
                this.m_OnErrorDelegate(ErrorCode, ErrorMessage);
            }
        }

        public void Registerstatus(ref string Status, int Level)
        {
            if (this.m_RegisterstatusDelegate != null)
            {
                this.m_RegisterstatusDelegate(ref Status, Level);
            }
        }
    }
}
