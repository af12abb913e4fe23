/*
 * Hosts the licence ActiveX control in Windows Forms and turns its six COM events into .NET
 * events. CreateSink connects an AxSoftlocx6EventMulticaster over this wrapper to the control's
 * _DSoftlocx6Events connection point and keeps the cookie, and DetachSink disconnects it. The
 * multicaster calls the internal RaiseOn methods. Each of these raises the matching public event
 * only when a handler is attached, and passes on the sender and the argument object it was given.
 */
using System;
using System.Windows.Forms;

namespace AxSOFTLOCX6Lib
{
	/// <summary>
	/// Windows Forms host of the licence control. The control's events come in through
	/// AxSoftlocx6EventMulticaster and are raised here with this wrapper as sender.
	/// </summary>
	[AxHost.Clsid("{0a61246c-183e-46a1-b597-81a220d8f745}")]
	public class AxSoftlocx6 : AxHost
	{
		/// <summary>
		/// Stays null until CreateSink connects, and stays null if connecting throws.
		/// </summary>
		private AxHost.ConnectionPointCookie cookie;

		public AxSoftlocx6() : base("0a61246c-183e-46a1-b597-81a220d8f745")
		{
		}

		public event _DSoftlocx6Events_ErrorEventHandler Error;
		public event _DSoftlocx6Events_NetworkLicenseStatusEventHandler NetworkLicenseStatus;
		public event _DSoftlocx6Events_CurrentStatusEventHandler CurrentStatus;
		public event _DSoftlocx6Events_OnErrorEventHandler OnError;
		public event _DSoftlocx6Events_RegisterstatusEventHandler Registerstatus;
		public event _DSoftlocx6Events_DesktopStatusEventHandler DesktopStatus;

		protected override void CreateSink()
		{
			try
			{
				// Any exception here is swallowed, so the control still loads but this call
				// connects no multicaster.
				this.cookie = new AxHost.ConnectionPointCookie(this.GetOcx(), new AxSoftlocx6EventMulticaster(this), typeof(SOFTLOCX6Lib._DSoftlocx6Events));
			}
			catch (Exception)
			{
			}
		}

		protected override void DetachSink()
		{
			try
			{
				// With a null cookie this throws, and the catch below absorbs it.
				this.cookie.Disconnect();
			}
			catch (Exception)
			{
			}
		}

		internal void RaiseOnError(object sender, _DSoftlocx6Events_ErrorEvent e)
		{
			if (this.Error != null)
				this.Error(sender, e);
		}

		internal void RaiseOnNetworkLicenseStatus(object sender, _DSoftlocx6Events_NetworkLicenseStatusEvent e)
		{
			if (this.NetworkLicenseStatus != null)
				this.NetworkLicenseStatus(sender, e);
		}

		internal void RaiseOnCurrentStatus(object sender, _DSoftlocx6Events_CurrentStatusEvent e)
		{
			if (this.CurrentStatus != null)
				this.CurrentStatus(sender, e);
		}

		internal void RaiseOnOnError(object sender, _DSoftlocx6Events_OnErrorEvent e)
		{
			if (this.OnError != null)
				this.OnError(sender, e);
		}

		internal void RaiseOnRegisterstatus(object sender, _DSoftlocx6Events_RegisterstatusEvent e)
		{
			if (this.Registerstatus != null)
				this.Registerstatus(sender, e);
		}

		internal void RaiseOnDesktopStatus(object sender, _DSoftlocx6Events_DesktopStatusEvent e)
		{
			if (this.DesktopStatus != null)
				this.DesktopStatus(sender, e);
		}
	}
}
