/*
 * Receives the SOFTLOCX6 control's events through the _DSoftlocx6Events interface and forwards
 * each one to the owning AxSoftlocx6 wrapper. Each method packs its arguments into an event object
 * and calls the parent's matching Raise method. It then copies the by-reference fields back out,
 * so values that handlers set reach the caller.
 */
using System.Windows.Forms;

namespace AxSOFTLOCX6Lib
{
	public class AxSoftlocx6EventMulticaster : SOFTLOCX6Lib._DSoftlocx6Events
	{
		/// <summary>
		/// Set once in the constructor; it is both the target of each Raise call and the sender
		/// passed with it.
		/// </summary>
		private AxSoftlocx6 parent;

		public AxSoftlocx6EventMulticaster(AxSoftlocx6 parent)
		{
			this.parent = parent;
		}

		/// <summary>
		/// Only description and cancelDisplay are written back; by-value arguments reach handlers,
		/// but changes to them stay in the event object.
		/// </summary>
		public virtual void Error(short number, ref string description, int scode, string source, string helpFile, int helpContext, ref bool cancelDisplay)
		{
			_DSoftlocx6Events_ErrorEvent e = new _DSoftlocx6Events_ErrorEvent(number, description, scode, source, helpFile, helpContext, cancelDisplay);
			parent.RaiseOnError(parent, e);
			description = e.description;
			cancelDisplay = e.cancelDisplay;
		}

		public virtual void NetworkLicenseStatus(ref string status, ref string unc, ref string netLicenses)
		{
			_DSoftlocx6Events_NetworkLicenseStatusEvent e = new _DSoftlocx6Events_NetworkLicenseStatusEvent(status, unc, netLicenses);
			parent.RaiseOnNetworkLicenseStatus(parent, e);
			status = e.status;
			unc = e.unc;
			netLicenses = e.netLicenses;
		}

		public virtual void CurrentStatus(ref string status, int level, ref string serial, ref string expireVal)
		{
			_DSoftlocx6Events_CurrentStatusEvent e = new _DSoftlocx6Events_CurrentStatusEvent(status, level, serial, expireVal);
			parent.RaiseOnCurrentStatus(parent, e);
			status = e.status;
			serial = e.serial;
			expireVal = e.expireVal;
		}

		/// <summary>
		/// Has no ref parameters, so nothing returns to the caller after handlers run.
		/// </summary>
		public virtual void OnError(int errorCode, string errorMessage)
		{
			_DSoftlocx6Events_OnErrorEvent e = new _DSoftlocx6Events_OnErrorEvent(errorCode, errorMessage);
			parent.RaiseOnOnError(parent, e);
		}

		public virtual void Registerstatus(ref string status, int level)
		{
			_DSoftlocx6Events_RegisterstatusEvent e = new _DSoftlocx6Events_RegisterstatusEvent(status, level);
			parent.RaiseOnRegisterstatus(parent, e);
			status = e.status;
		}

		public virtual void DesktopStatus(ref string status, int level, ref string serial, ref string expireVal)
		{
			_DSoftlocx6Events_DesktopStatusEvent e = new _DSoftlocx6Events_DesktopStatusEvent(status, level, serial, expireVal);
			parent.RaiseOnDesktopStatus(parent, e);
			status = e.status;
			serial = e.serial;
			expireVal = e.expireVal;
		}
	}
}
