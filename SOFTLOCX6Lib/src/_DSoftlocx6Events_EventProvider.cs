/*
 * Connects the six events of a COM event interface to .NET handlers through a COM connection
 * point. Each add accessor finds the connection point on first use through the container given to
 * the constructor. It then creates a new sink helper, advises it with the COM source, and stores
 * the returned cookie and the handler in that helper, which goes into a shared list. Each remove
 * accessor unadvises and drops the first helper whose delegate of its kind equals the handler.
 * Removing the last helper resets the connection point and list to null, so the next add looks
 * them up again; every add and remove locks on the provider instance.
 */
namespace SOFTLOCX6Lib
{
    using System;
    using System.Collections;
    using System.Runtime.InteropServices;
    using System.Threading;

    internal sealed partial class _DSoftlocx6Events_EventProvider : _DSoftlocx6Events_Event, IDisposable
    {
        /// <summary>
        /// Set once by the constructor; Init asks it for the connection point whenever the provider
        /// goes from no handlers to one.
        /// </summary>
        private UCOMIConnectionPointContainer m_ConnectionPointContainer;
        /// <summary>
        /// Holds one helper per added handler, in add order; the add accessor that created a helper
        /// sets one delegate field, and the matching remove accessor searches on that field.
        /// </summary>
        private ArrayList m_aEventSinkHelpers;
        /// <summary>
        /// Null before the first add and after the last helper is removed; the add accessors test
        /// it to decide whether Init must run.
        /// </summary>
        private UCOMIConnectionPoint m_ConnectionPoint;

        /// <summary>
        /// Runs only under the lock from an add accessor while the connection point is null, and at
        /// those points the helper list is also null, so starting a fresh list loses nothing.
        /// </summary>
        private void Init()
        {
            // The connection point is identified by the event interface's GUID.
            Guid guid = typeof(_DSoftlocx6Events).GUID;
            // The out parameter writes the connection point straight into the field.
            this.m_ConnectionPointContainer.FindConnectionPoint(ref guid, out this.m_ConnectionPoint);
            this.m_aEventSinkHelpers = new ArrayList();
        }

        public void add_Error(_DSoftlocx6Events_ErrorEventHandler h)
        {
            // Locking on the instance serializes all add and remove accessors, so the list and the
            // connection point always change together.
            Monitor.Enter(this);
            try
            {
                // The connection point is looked up lazily, on the first add or the first add
                // after the list was emptied.
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                // Each handler gets its own sink, so a handler added twice is advised twice under
                // two cookies and must be removed twice.
                _DSoftlocx6Events_SinkHelper helper = new _DSoftlocx6Events_SinkHelper();
                int pdwCookie = 0;
                // Advise registers the sink with the COM source and returns the cookie that
                // Unadvise needs later.
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_ErrorDelegate = h;
                // If Advise throws, this line is never reached and the helper is not listed.
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same steps as add_Error, but the handler goes into the helper's NetworkLicenseStatus
        /// field, so only remove_NetworkLicenseStatus can find it.
        /// </summary>
        public void add_NetworkLicenseStatus(_DSoftlocx6Events_NetworkLicenseStatusEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DSoftlocx6Events_SinkHelper helper = new _DSoftlocx6Events_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                helper.m_NetworkLicenseStatusDelegate = h;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void add_CurrentStatus(_DSoftlocx6Events_CurrentStatusEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DSoftlocx6Events_SinkHelper helper = new _DSoftlocx6Events_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                // Only this field is set here, so the helper is matched only by
                // remove_CurrentStatus.
                helper.m_CurrentStatusDelegate = h;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void add_OnError(_DSoftlocx6Events_OnErrorEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DSoftlocx6Events_SinkHelper helper = new _DSoftlocx6Events_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                // Stored separately from the Error handler; OnError and Error handlers never match
                // each other on removal.
                helper.m_OnErrorDelegate = h;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void add_Registerstatus(_DSoftlocx6Events_RegisterstatusEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DSoftlocx6Events_SinkHelper helper = new _DSoftlocx6Events_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                // Only remove_Registerstatus compares against this field.
                helper.m_RegisterstatusDelegate = h;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void add_DesktopStatus(_DSoftlocx6Events_DesktopStatusEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                if (this.m_ConnectionPoint == null)
                {
                    this.Init();
                }
                _DSoftlocx6Events_SinkHelper helper = new _DSoftlocx6Events_SinkHelper();
                int pdwCookie = 0;
                this.m_ConnectionPoint.Advise(helper, out pdwCookie);
                helper.m_dwCookie = pdwCookie;
                // Only remove_DesktopStatus compares against this field.
                helper.m_DesktopStatusDelegate = h;
                this.m_aEventSinkHelpers.Add(helper);
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_Error(_DSoftlocx6Events_ErrorEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                // The list is null before the first add and after the last remove: nothing to do.
                int count = (this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count;
                // count is read once before the loop; the break after a removal keeps the shrunken
                // list from being indexed past its end.
                for (int i = 0; i < count; i++)
                {
                    _DSoftlocx6Events_SinkHelper helper = (_DSoftlocx6Events_SinkHelper) this.m_aEventSinkHelpers[i];
                    // Helpers created for other events leave this field null and are skipped; a
                    // null handler never matches, since Equals(null) is false.
                    if ((helper.m_ErrorDelegate != null) && helper.m_ErrorDelegate.Equals(h))
                    {
                        // The helper leaves the list before its cookie is unadvised.
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        // count is the size before removal: with count 1 the list is now empty, so
                        // both fields reset and the next add calls Init; with count 3, two helpers
                        // remain and the connection point is kept.
                        if (count <= 1)
                        {
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        // Only the first matching helper is removed, so a handler added twice
                        // still has one registration left after a single remove.
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        /// <summary>
        /// Same search as remove_Error, matched on the NetworkLicenseStatus field; a handler that
        /// was never added leaves everything unchanged.
        /// </summary>
        public void remove_NetworkLicenseStatus(_DSoftlocx6Events_NetworkLicenseStatusEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                int count = (this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count;
                for (int i = 0; i < count; i++)
                {
                    _DSoftlocx6Events_SinkHelper helper = (_DSoftlocx6Events_SinkHelper) this.m_aEventSinkHelpers[i];
                    if ((helper.m_NetworkLicenseStatusDelegate != null) && helper.m_NetworkLicenseStatusDelegate.Equals(h))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count <= 1)
                        {
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_CurrentStatus(_DSoftlocx6Events_CurrentStatusEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                int count = (this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count;
                for (int i = 0; i < count; i++)
                {
                    _DSoftlocx6Events_SinkHelper helper = (_DSoftlocx6Events_SinkHelper) this.m_aEventSinkHelpers[i];
                    // Equality is delegate equality, so a new delegate wrapping the same method
                    // and target also matches.
                    if ((helper.m_CurrentStatusDelegate != null) && helper.m_CurrentStatusDelegate.Equals(h))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count <= 1)
                        {
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_OnError(_DSoftlocx6Events_OnErrorEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                int count = (this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count;
                for (int i = 0; i < count; i++)
                {
                    _DSoftlocx6Events_SinkHelper helper = (_DSoftlocx6Events_SinkHelper) this.m_aEventSinkHelpers[i];
                    // Matches only on the OnError field, so removing an OnError handler never
                    // removes an Error handler.
                    if ((helper.m_OnErrorDelegate != null) && helper.m_OnErrorDelegate.Equals(h))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count <= 1)
                        {
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_Registerstatus(_DSoftlocx6Events_RegisterstatusEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                int count = (this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count;
                for (int i = 0; i < count; i++)
                {
                    _DSoftlocx6Events_SinkHelper helper = (_DSoftlocx6Events_SinkHelper) this.m_aEventSinkHelpers[i];
                    // Same first-match search as the other remove accessors, on the Registerstatus
                    // field.
                    if ((helper.m_RegisterstatusDelegate != null) && helper.m_RegisterstatusDelegate.Equals(h))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        if (count <= 1)
                        {
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void remove_DesktopStatus(_DSoftlocx6Events_DesktopStatusEventHandler h)
        {
            Monitor.Enter(this);
            try
            {
                int count = (this.m_aEventSinkHelpers == null) ? 0 : this.m_aEventSinkHelpers.Count;
                for (int i = 0; i < count; i++)
                {
                    _DSoftlocx6Events_SinkHelper helper = (_DSoftlocx6Events_SinkHelper) this.m_aEventSinkHelpers[i];
                    if ((helper.m_DesktopStatusDelegate != null) && helper.m_DesktopStatusDelegate.Equals(h))
                    {
                        this.m_aEventSinkHelpers.RemoveAt(i);
                        this.m_ConnectionPoint.Unadvise(helper.m_dwCookie);
                        // Again compares with the count taken before RemoveAt, so this branch runs
                        // when the removed helper was the only one.
                        if (count <= 1)
                        {
                            this.m_ConnectionPoint = null;
                            this.m_aEventSinkHelpers = null;
                        }
                        break;
                    }
                }
            }
            finally
            {
                Monitor.Exit(this);
            }
        }

        public void Dispose()
        {
            this.Cleanup();
            // Cleanup has already run, so the runtime is told not to run this object's finalizer.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// The connection point is not looked up here; that waits until the first handler is added.
        /// </summary>
        public _DSoftlocx6Events_EventProvider(object container)
        {
            // The cast throws InvalidCastException if the container does not implement
            // UCOMIConnectionPointContainer.
            this.m_ConnectionPointContainer = (UCOMIConnectionPointContainer) container;
        }
    }
}
