/*
 * Runs ObreVia.exe against a fresh pyftpdlib server for each test, types console commands on its
 * standard input, and checks the printed replies or the server folder afterwards. Each input ends
 * with exit so that the process stops by itself, which FtpServer.Run requires along with exit code
 * 0.
 */
using System.Diagnostics;
using System.IO;
using Xunit;

public class FtpConsoleTests
{
	[Fact]
	public void LoginThenDirListsFilesAndFolders()
	{
		using (FtpServer ftp = new FtpServer())
		{
			File.WriteAllText(Path.Combine(ftp.Root, "a.txt"), "hello");
			Directory.CreateDirectory(Path.Combine(ftp.Root, "sub"));
			// An owner and group of eight characters and a seven-digit size leave little padding.
			File.WriteAllBytes(Path.Combine(ftp.Root, "big.bin"), new byte[1000000]);
			Process.Start("chown", "10000000:10000000 " + Path.Combine(ftp.Root, "big.bin")).WaitForExit();
			string output = ftp.Run("dir\nexit\n");
			Assert.Contains("REPLY: 230 ", output);
			// The listing is reprinted as date, 12-hour time, tab, size, tab, name; a.txt holds
			// "hello", hence size 5.
			Assert.Matches(@"\n\d+/\d+/\d{4} \d+:\d\d [AP]M\t5\ta\.txt\r?\n", output);
			// Folders show <DIR> in place of a size.
			Assert.Matches(@"\n\d+/\d+/\d{4} \d+:\d\d [AP]M\t<DIR>\tsub\r?\n", output);
			Assert.Matches(@"\n\d+/\d+/\d{4} \d+:\d\d [AP]M\t1000000\tbig\.bin\r?\n", output);
		}
	}

	[Fact]
	public void CdChangesTheRemoteDirectoryThatPwdAndCwdShow()
	{
		using (FtpServer ftp = new FtpServer())
		{
			Directory.CreateDirectory(Path.Combine(ftp.Root, "sub"));
			string output = ftp.Run("cd sub\npwd\ncwd\nexit\n");
			Assert.Contains("REPLY: 250 \"/sub\" is the current directory.", output);
			// Also expects a bare /sub line from pwd or cwd; carriage returns are removed first so
			// that Windows-style line ends still match.
			Assert.Contains("\n/sub\n", output.Replace("\r", ""));
		}
	}

	[Fact]
	public void MkdirAndRmdirChangeTheServersFolders()
	{
		using (FtpServer ftp = new FtpServer())
		{
			Directory.CreateDirectory(Path.Combine(ftp.Root, "old"));
			ftp.Run("mkdir new\nrmdir old\nexit\n");
			Assert.True(Directory.Exists(Path.Combine(ftp.Root, "new")));
			Assert.False(Directory.Exists(Path.Combine(ftp.Root, "old")));
		}
	}

	[Fact]
	public void DelRemovesTheFile()
	{
		using (FtpServer ftp = new FtpServer())
		{
			File.WriteAllText(Path.Combine(ftp.Root, "a.txt"), "hello");
			ftp.Run("del a.txt\nexit\n");
			Assert.False(File.Exists(Path.Combine(ftp.Root, "a.txt")));
		}
	}

	[Fact]
	public void RenAsksForTheNewName()
	{
		using (FtpServer ftp = new FtpServer())
		{
			File.WriteAllText(Path.Combine(ftp.Root, "a.txt"), "hello");
			// ren takes the old name on its own line, prompts, and reads the new name from the
			// next input line.
			string output = ftp.Run("ren a.txt\nb.txt\nexit\n");
			Assert.Contains("Rename \"a.txt\" to: ", output);
			Assert.False(File.Exists(Path.Combine(ftp.Root, "a.txt")));
			Assert.Equal("hello", File.ReadAllText(Path.Combine(ftp.Root, "b.txt")));
		}
	}

	[Fact]
	public void HelpListsTheCommandsAndAnUnknownWordIsRefused()
	{
		using (FtpServer ftp = new FtpServer())
		{
			string output = ftp.Run("help\nfetch\nexit\n");
			// The leading space and the trailing space, comma or line end stop dir from matching
			// inside mkdir or rmdir.
			foreach (string command in new[] { "dir", "cd", "pwd", "cwd", "mkdir", "rmdir", "del", "ren", "get", "send", "pasv", "queuesend", "queueget", "viewqueue", "removequeueitem", "startqueue", "relogin", "exit" })
				Assert.Matches(@"Commands:.* " + command + "[ ,\r\n]", output);
			Assert.Contains("ERROR: Invalid mCommand", output);
		}
	}

	[Fact]
	public void ReloginAfterAWrongPasswordLogsIn()
	{
		using (FtpServer ftp = new FtpServer())
		{
			// Logging in with password "wrong" gives a 530; relogin then reads the user and
			// password from the next two input lines.
			string output = ftp.RunAs("wrong", "relogin\nuser\npass\npwd\nexit\n");
			Assert.Contains("REPLY: 530 ", output);
			int relogin = output.IndexOf("Password: ");
			// A 230 must come after the relogin's password prompt, which proves the second login
			// succeeded.
			Assert.True(relogin > 0 && output.IndexOf("REPLY: 230 ", relogin) > 0, output);
			Assert.Contains("REPLY: 257 \"/\" is the current directory.", output.Substring(relogin));
		}
	}

	[Fact]
	public void ExitSaysGoodbyeAndEnds()
	{
		using (FtpServer ftp = new FtpServer())
			Assert.EndsWith("REPLY: 221 Goodbye.\r\n", ftp.Run("exit\n"));
	}

	[Fact]
	public void NoServerOnThePortIsSaidWithoutAStackTrace()
	{
		FtpServer ftp = new FtpServer();
		ftp.Dispose();
		// The server was killed before this run, so nothing listens on the port, yet Run still
		// requires a normal exit with code 0.
		Assert.Contains("No FTP server at 127.0.0.1:" + ftp.Port, ftp.Run(""));
	}
}
