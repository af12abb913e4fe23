// Does the host's part for the licence control's events, on the stand-in control of stubs/.
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using SOFTLOCX6Lib;
using Softlocx6StandIn;

class Program
{
	static void Main()
	{
		Softlocx6Control control = new Softlocx6Control();

		// What the runtime does when a handler is added on the COM object: create the event
		// provider named by the ComEventInterface attribute, over the object.
		ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(_DSoftlocx6Events_Event), typeof(ComEventInterfaceAttribute));
		_DSoftlocx6Events_Event events = (_DSoftlocx6Events_Event)Activator.CreateInstance(attribute.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { control }, null);

		_DSoftlocx6Events_ErrorEventHandler onError = delegate(short number, ref string description, int scode, string source, string helpFile, int helpContext, ref bool cancelDisplay)
		{
			Console.WriteLine("Error {0} from {1}: {2}", number, source, description);
			description = "Handled: " + description;
			cancelDisplay = true;
		};
		_DSoftlocx6Events_RegisterstatusEventHandler onRegister = delegate(ref string status, int level)
		{
			Console.WriteLine("Registerstatus {0}, level {1}", status, level);
			status = "Seen";
		};
		events.Error += onError;
		events.Registerstatus += onRegister;

		string text = "Licence file not found";
		bool cancel = false;
		control.Raise(sink => sink.Error(7, ref text, 0, "Softlocx6", "", 0, ref cancel));
		Console.WriteLine("Control got back: Description \"{0}\", CancelDisplay {1}", text, cancel);
		string registration = "Unregistered";
		control.Raise(sink => sink.Registerstatus(ref registration, 2));
		Console.WriteLine("Control got back: Status \"{0}\"", registration);

		events.Registerstatus -= onRegister;
		registration = "Unregistered";
		control.Raise(sink => sink.Registerstatus(ref registration, 2));
		Console.WriteLine("After removing the handler: Status \"{0}\"", registration);
		((IDisposable)events).Dispose();

		// The Windows Forms wrapper. Mono's AxHost never calls CreateSink, so the multicaster is
		// connected to the control here, as CreateSink does on Windows.
		AxSOFTLOCX6Lib.AxSoftlocx6 ax = new AxSOFTLOCX6Lib.AxSoftlocx6();
		ax.CurrentStatus += delegate(object sender, AxSOFTLOCX6Lib._DSoftlocx6Events_CurrentStatusEvent e)
		{
			Console.WriteLine("CurrentStatus {0}, level {1}, serial {2}, expires {3}; sender is the AxSoftlocx6: {4}", e.status, e.level, e.serial, e.expireVal, sender == ax);
			e.status = "Trial extended";
		};
		ax.OnError += delegate(object sender, AxSOFTLOCX6Lib._DSoftlocx6Events_OnErrorEvent e)
		{
			Console.WriteLine("OnError {0}: {1}", e.errorCode, e.errorMessage);
		};
		int cookie;
		control.Advise(new AxSOFTLOCX6Lib.AxSoftlocx6EventMulticaster(ax), out cookie);
		string current = "Trial";
		string serial = "A-100", expires = "30 days";
		control.Raise(sink => sink.CurrentStatus(ref current, 1, ref serial, ref expires));
		Console.WriteLine("Control got back: Status \"{0}\"", current);
		control.Raise(sink => sink.OnError(12, "Network licence server not found"));
		control.Unadvise(cookie);
	}
}
