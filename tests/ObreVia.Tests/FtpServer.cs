using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ObreVia;
using Xunit;

/// <summary>
/// pyftpdlib on 127.0.0.1 with a free port over a new folder, and ObreVia.exe run against it.
/// </summary>
sealed class FtpServer : IDisposable
{
	public readonly string Root = Desktop.NewFolder();
	public readonly int Port;
	readonly Process server;

	public FtpServer()
	{
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		Port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		ProcessStartInfo start = new ProcessStartInfo("/usr/bin/python3", "-m pyftpdlib -i 127.0.0.1 -p " + Port + " -w -d " + Root + " -u user -P pass") { UseShellExecute = false, RedirectStandardError = true };
		server = Process.Start(start);
		server.ErrorDataReceived += delegate { };
		server.BeginErrorReadLine();
		for (int i = 0; ; i++)
		{
			try
			{
				using (new TcpClient("127.0.0.1", Port))
					break;
			}
			catch (SocketException)
			{
				Assert.True(i < 100, "pyftpdlib did not start");
				Thread.Sleep(100);
			}
		}
	}

	/// <summary>
	/// Types the input into ObreVia.exe, answers its file dialogs with the paths given, in turn
	/// (null cancels one), and returns what it wrote once it has ended by itself.
	/// </summary>
	public string RunAs(string password, string input, params string[] dialogPaths)
	{
		string exe = typeof(MivaNorFTPTransfer).Assembly.Location;
		ProcessStartInfo start = new ProcessStartInfo("mono", "\"" + exe + "\" 127.0.0.1 " + Port + " user " + password) { UseShellExecute = false, RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true };
		using (Process process = Process.Start(start))
		{
			var output = process.StandardOutput.ReadToEndAsync();
			var errors = process.StandardError.ReadToEndAsync();
			process.StandardInput.Write(input);
			process.StandardInput.Flush();
			bool answered = true;
			foreach (string path in dialogPaths)
				answered = answered && Desktop.Answer("(Open|Save As)", path, path == null ? "Escape" : "Return");
			bool ended = answered && process.WaitForExit(60000);
			if (!ended && !process.HasExited)
				process.Kill();
			Assert.True(ended, (answered ? "ObreVia did not end: " : "No file dialog came up: ") + output.Result + errors.Result);
			Assert.Equal(0, process.ExitCode);
			return output.Result;
		}
	}

	public string Run(string input, params string[] dialogPaths)
	{
		return RunAs("pass", input, dialogPaths);
	}

	public void Dispose()
	{
		server.Kill();
		server.WaitForExit();
	}
}
