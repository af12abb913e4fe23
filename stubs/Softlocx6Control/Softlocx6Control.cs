// Stand-in for the licence ActiveX control's event source: there is no COM here. It holds the
// control's connection point for _DSoftlocx6Events and calls the sinks advised on it, as the
// control does when it raises an event. It makes no licence decision and implements no
// _DSoftlocx6 member.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using SOFTLOCX6Lib;

namespace Softlocx6StandIn
{
	public class Softlocx6Control : UCOMIConnectionPointContainer, UCOMIConnectionPoint
	{
		// CONNECT_E_NOCONNECTION
		const int NoConnection = unchecked((int)0x80040200);
		readonly Dictionary<int, object> sinks = new Dictionary<int, object>();
		int lastCookie;

		public void FindConnectionPoint(ref Guid riid, out UCOMIConnectionPoint ppCP)
		{
			if (riid != typeof(_DSoftlocx6Events).GUID)
				throw new COMException("No connection point for " + riid, NoConnection);
			ppCP = this;
		}

		public void EnumConnectionPoints(out UCOMIEnumConnectionPoints ppEnum)
		{
			throw new NotImplementedException();
		}

		public void GetConnectionInterface(out Guid pIID)
		{
			pIID = typeof(_DSoftlocx6Events).GUID;
		}

		public void GetConnectionPointContainer(out UCOMIConnectionPointContainer ppCPC)
		{
			ppCPC = this;
		}

		public void Advise(object pUnkSink, out int pdwCookie)
		{
			pdwCookie = ++lastCookie;
			sinks.Add(pdwCookie, pUnkSink);
		}

		public void Unadvise(int dwCookie)
		{
			if (!sinks.Remove(dwCookie))
				throw new COMException("No sink advised with cookie " + dwCookie, NoConnection);
		}

		public void EnumConnections(out UCOMIEnumConnections ppEnum)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Raises an event on every sink advised, e.g. Raise(s => s.OnError(5, "text")).
		/// </summary>
		public void Raise(Action<_DSoftlocx6Events> call)
		{
			foreach (object sink in new List<object>(sinks.Values))
				call((_DSoftlocx6Events)sink);
		}
	}
}
