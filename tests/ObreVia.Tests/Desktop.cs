using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Xunit;

// Windows on the X display are answered as a person would; one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class Desktop
{
	public static string NewFolder()
	{
		string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(folder);
		return folder;
	}

	/// <summary>
	/// Waits for the window, types text (if any) in place of what its focused box holds, presses
	/// the key (Return, or Escape to cancel), and waits for the window to close, confirming a Save
	/// box that asks to overwrite.
	/// Keys typed while the window is still busy can be lost: then it types again, as a person would.
	/// False when no such window came up.
	/// </summary>
	public static bool Answer(string windowName, string text, string key = "Return")
	{
		string window = "";
		for (int i = 0; window == "" && i < 300; i++, Thread.Sleep(100))
			window = Toplevel(windowName);
		if (window == "")
			return false;
		window = window.Split('\n')[0];
		for (int attempt = 0; attempt < 3; attempt++)
		{
			if (text != null)
			{
				Press(window, "ctrl+a");
				Xdotool("type --window " + window + " \"" + text + "\"");
			}
			Press(window, key);
			for (int i = 0; i < 50; i++, Thread.Sleep(100))
			{
				if (Array.IndexOf(Toplevel(windowName).Split('\n'), window) < 0)
					return true;
				string confirm = Toplevel("Save");
				if (confirm != "")
					Press(confirm.Split('\n')[0], "Return");
			}
		}
		return true;
	}

	// Top-level windows only: the controls inside a window are X windows too, named by their text.
	static string Toplevel(string name)
	{
		return Xdotool("search --onlyvisible --maxdepth 1 --name \"^" + name + "$\"");
	}

	static void Press(string window, string key)
	{
		Xdotool("windowfocus --sync " + window);
		Thread.Sleep(300);
		Xdotool("key --window " + window + " " + key);
	}

	static string Xdotool(string arguments)
	{
		ProcessStartInfo start = new ProcessStartInfo("xdotool", arguments) { UseShellExecute = false, RedirectStandardOutput = true };
		using (Process process = Process.Start(start))
		{
			string output = process.StandardOutput.ReadToEnd().Trim();
			process.WaitForExit();
			return output;
		}
	}
}
