/*
 * Gives the event provider the six explicit _DSoftlocx6Events_Event events, each handing a handler
 * to its add_ or remove_ method, and the teardown of its COM connection. Cleanup runs from the
 * finalizer. It holds the provider's own monitor while it runs, so it does not interleave with
 * other code that locks the same object.
 */
namespace SOFTLOCX6Lib
{
    using System.Threading;

    internal sealed partial class _DSoftlocx6Events_EventProvider
    {
        /// <summary>
        /// Because the implementation is explicit, handlers reach these accessors only through a
        /// _DSoftlocx6Events_Event reference.
        /// </summary>
        event _DSoftlocx6Events_ErrorEventHandler _DSoftlocx6Events_Event.Error
        {
            add { this.add_Error(value); }
            remove { this.remove_Error(value); }
        }

        event _DSoftlocx6Events_NetworkLicenseStatusEventHandler _DSoftlocx6Events_Event.NetworkLicenseStatus
        {
            add { this.add_NetworkLicenseStatus(value); }
            remove { this.remove_NetworkLicenseStatus(value); }
        }

        event _DSoftlocx6Events_CurrentStatusEventHandler _DSoftlocx6Events_Event.CurrentStatus
        {
            add { this.add_CurrentStatus(value); }
            remove { this.remove_CurrentStatus(value); }
        }

        event _DSoftlocx6Events_OnErrorEventHandler _DSoftlocx6Events_Event.OnError
        {
            add { this.add_OnError(value); }
            remove { this.remove_OnError(value); }
        }

        event _DSoftlocx6Events_RegisterstatusEventHandler _DSoftlocx6Events_Event.Registerstatus
        {
            add { this.add_Registerstatus(value); }
            remove { this.remove_Registerstatus(value); }
        }

        event _DSoftlocx6Events_DesktopStatusEventHandler _DSoftlocx6Events_Event.DesktopStatus
        {
            add { this.add_DesktopStatus(value); }
            remove { this.remove_DesktopStatus(value); }
        }

        /// <summary>
        /// Runs Cleanup when the provider is collected; if Cleanup already ran, the null connection
        /// point makes it do nothing.
        /// </summary>
        ~_DSoftlocx6Events_EventProvider()
        {
            this.Cleanup();
        }

        /// <summary>
        /// Unadvises every sink helper still in the list and drops the connection point, so the
        /// control calls none of them again.
        /// </summary>
        private void Cleanup()
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint != null)
                {
                    foreach (_DSoftlocx6Events_SinkHelper helper in this.m_aEventSinkHelpers)
                    {
                        // Disconnects each helper using the cookie stored on it.
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                    }
                    // Clearing both fields makes a later Cleanup, such as the finalizer's after an
                    // earlier call, skip the loop.
                    this.m_aEventSinkHelpers = null;
                    this.m_ConnectionPoint = null;
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }
    }
}
