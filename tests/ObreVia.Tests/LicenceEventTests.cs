/*
 * Tests check that licence-control events reach .NET handlers and that handlers' edits to
 * by-reference arguments flow back to the control. On the first path, a provider named by the
 * interface's ComEventInterface attribute is created over the control; adding handlers advises
 * sinks on the control, and removing them, disposing the provider or letting it be collected
 * unadvises them. On the second path, an AxSoftlocx6EventMulticaster over an AxSoftlocx6 is
 * advised straight on the control and raises the wrapper's events. Every test raises events
 * through control.Raise, which hands each advised sink to a lambda.
 */
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using AxSOFTLOCX6Lib;
using Softlocx6StandIn;
using Xunit;
using Interop = SOFTLOCX6Lib;

public class LicenceEventTests
{
	/// <summary>
	/// xUnit builds a new class instance per test, so each test advises on its own control and
	/// starts with no sinks.
	/// </summary>
	readonly Softlocx6Control control = new Softlocx6Control();

	// As the runtime does for a COM object: the provider named by the ComEventInterface attribute,
	// created over the control.
	Interop._DSoftlocx6Events_Event NewProvider()
	{
		ComEventInterfaceAttribute attribute = (ComEventInterfaceAttribute)Attribute.GetCustomAttribute(typeof(Interop._DSoftlocx6Events_Event), typeof(ComEventInterfaceAttribute));
		// NonPublic is included so that a constructor that isn't public is still found; the
		// control is its only argument.
		return (Interop._DSoftlocx6Events_Event)Activator.CreateInstance(attribute.EventProvider, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { control }, null);
	}

	/// <summary>
	/// Status starts as "Unregistered" and level is 2. With no sink advised the string comes back
	/// unchanged, which the removal, disposal and collection tests rely on.
	/// </summary>
	string RaiseRegisterstatus()
	{
		string status = "Unregistered";
		// The lambda captures status, so ref edits made by sinks land in the variable that is
		// returned.
		control.Raise(sink => sink.Registerstatus(ref status, 2));
		return status;
	}

	[Fact]
	public void ProviderHandsTheEventToItsHandlerAndRefEditsBackToTheControl()
	{
		Interop._DSoftlocx6Events_Event events = NewProvider();
		string seen = null;
		events.Error += delegate(short number, ref string description, int scode, string source, string helpFile, int helpContext, ref bool cancelDisplay)
		{
			seen = number + " " + description + " " + scode + " " + source + " " + helpFile + " " + helpContext + " " + cancelDisplay;
			description = "Handled";
			cancelDisplay = true;
		};
		string text = "Licence file not found";
		bool cancel = false;
		// Traced: seen gets "7 Licence file not found 9 Softlocx6 help.chm 3 False", then the
		// handler sets text to "Handled" and cancel to true through the ref parameters.
		control.Raise(sink => sink.Error(7, ref text, 9, "Softlocx6", "help.chm", 3, ref cancel));
		Assert.Equal("7 Licence file not found 9 Softlocx6 help.chm 3 False", seen);
		Assert.Equal("Handled", text);
		Assert.True(cancel);
	}

	[Fact]
	public void RemovingOneOfTwoHandlersLeavesTheOtherAdvised()
	{
		Interop._DSoftlocx6Events_Event events = NewProvider();
		Interop._DSoftlocx6Events_RegisterstatusEventHandler first = delegate(ref string status, int level) { status += " first"; };
		Interop._DSoftlocx6Events_RegisterstatusEventHandler second = delegate(ref string status, int level) { status += " second"; };
		events.Registerstatus += first;
		events.Registerstatus += second;
		// Both handlers append to the same ref string in the order they were added, giving
		// "Unregistered first second".
		Assert.Equal("Unregistered first second", RaiseRegisterstatus());
		events.Registerstatus -= first;
		Assert.Equal("Unregistered second", RaiseRegisterstatus());
	}

	[Fact]
	public void AddingAfterTheLastRemovalFindsTheConnectionPointAgain()
	{
		// Removing the only handler and then adding it again must advise a new sink; the second
		// raise gives "Registered 2", with 2 being the level RaiseRegisterstatus passes.
		Interop._DSoftlocx6Events_Event events = NewProvider();
		Interop._DSoftlocx6Events_RegisterstatusEventHandler handler = delegate(ref string status, int level) { status = "Registered " + level; };
		events.Registerstatus += handler;
		events.Registerstatus -= handler;
		Assert.Equal("Unregistered", RaiseRegisterstatus());
		events.Registerstatus += handler;
		Assert.Equal("Registered 2", RaiseRegisterstatus());
	}

	[Fact]
	public void DisposeUnadvisesEverySink()
	{
		// Handlers for two different events are attached, and one Dispose must stop both, so calls
		// stays 0.
		Interop._DSoftlocx6Events_Event events = NewProvider();
		int calls = 0;
		events.Registerstatus += delegate(ref string status, int level) { calls++; };
		events.OnError += delegate(int code, string message) { calls++; };
		((IDisposable)events).Dispose();
		RaiseRegisterstatus();
		control.Raise(sink => sink.OnError(1, "x"));
		Assert.Equal(0, calls);
	}

	/// <summary>
	/// NoInlining keeps the provider local to this frame, so nothing in the test method still
	/// references it once this returns.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	void AddToAProviderLeftUndisposed(Interop._DSoftlocx6Events_RegisterstatusEventHandler handler)
	{
		NewProvider().Registerstatus += handler;
	}

	[Fact]
	public void CollectedProviderUnadvisesItsSinks()
	{
		int calls = 0;
		AddToAProviderLeftUndisposed(delegate(ref string status, int level) { calls++; });
		// Collect and WaitForPendingFinalizers let the unreferenced provider be finalized before
		// the raise; any sink still advised would bump calls.
		GC.Collect();
		GC.WaitForPendingFinalizers();
		RaiseRegisterstatus();
		Assert.Equal(0, calls);
	}

	[Fact]
	public void WrapperRaisesEachEventWithItselfAsSenderAndPassesEditsBack()
	{
		// Each handler checks that sender is the wrapper, records its arguments, and writes to the
		// event object's fields; the test expects those writes back in the ref locals.
		AxSoftlocx6 ax = new AxSoftlocx6();
		string seen = "";
		ax.Error += delegate(object sender, _DSoftlocx6Events_ErrorEvent e)
		{
			seen += (sender == ax) + " " + e.number + e.description + e.scode + e.source + e.helpFile + e.helpContext + e.cancelDisplay + ";";
			e.description = "d";
			e.cancelDisplay = true;
		};
		ax.NetworkLicenseStatus += delegate(object sender, _DSoftlocx6Events_NetworkLicenseStatusEvent e)
		{
			seen += (sender == ax) + " " + e.status + e.unc + e.netLicenses + ";";
			e.status = "s";
			e.unc = "u";
			e.netLicenses = "n";
		};
		ax.CurrentStatus += delegate(object sender, _DSoftlocx6Events_CurrentStatusEvent e)
		{
			seen += (sender == ax) + " " + e.status + e.level + e.serial + e.expireVal + ";";
			e.status = "c";
			e.serial = "cs";
			e.expireVal = "ce";
		};
		ax.DesktopStatus += delegate(object sender, _DSoftlocx6Events_DesktopStatusEvent e)
		{
			seen += (sender == ax) + " " + e.status + e.level + e.serial + e.expireVal + ";";
			e.status = "t";
			e.serial = "ts";
			e.expireVal = "te";
		};
		ax.Registerstatus += delegate(object sender, _DSoftlocx6Events_RegisterstatusEvent e)
		{
			seen += (sender == ax) + " " + e.status + e.level + ";";
			e.status = "r";
		};
		ax.OnError += delegate(object sender, _DSoftlocx6Events_OnErrorEvent e)
		{
			seen += (sender == ax) + " " + e.errorCode + e.errorMessage + ";";
		};
		int cookie;
		// The multicaster is advised directly, with no provider in between.
		control.Advise(new AxSoftlocx6EventMulticaster(ax), out cookie);
		string a = "A", b = "B", c = "C", d = "D", e2 = "E", f = "F", g = "G", h = "H", r = "R", t = "T", u = "U";
		bool cancel = false;
		control.Raise(sink => sink.Error(1, ref a, 2, "src", "hlp", 3, ref cancel));
		control.Raise(sink => sink.NetworkLicenseStatus(ref b, ref c, ref d));
		control.Raise(sink => sink.CurrentStatus(ref e2, 4, ref f, ref g));
		control.Raise(sink => sink.DesktopStatus(ref h, 5, ref t, ref u));
		control.Raise(sink => sink.Registerstatus(ref r, 6));
		control.Raise(sink => sink.OnError(7, "V"));
		Assert.Equal("True 1A2srchlp3False;True BCD;True E4FG;True H5TU;True R6;True 7V;", seen);
		// OnError has no ref arguments and Registerstatus and the status events take level by
		// value, so only these twelve locals can change: for example, Error leaves a as "d" and
		// cancel true.
		Assert.Equal(new object[] { "d", true, "s", "u", "n", "c", "cs", "ce", "t", "ts", "te", "r" }, new object[] { a, cancel, b, c, d, e2, f, g, h, t, u, r });
	}

	[Fact]
	public void WrapperEventWithNoHandlerRaisesNothing()
	{
		// No handlers are attached, so raising through the multicaster must neither throw nor
		// alter the ref status, which stays "Trial".
		AxSoftlocx6 ax = new AxSoftlocx6();
		int cookie;
		control.Advise(new AxSoftlocx6EventMulticaster(ax), out cookie);
		string status = "Trial";
		control.Raise(sink => sink.Registerstatus(ref status, 1));
		control.Raise(sink => sink.OnError(1, "x"));
		Assert.Equal("Trial", status);
	}
}
