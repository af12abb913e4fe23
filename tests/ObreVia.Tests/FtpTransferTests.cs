/*
 * Checks ObreVia's file transfers against pyftpdlib. Through the console it covers get, send, the
 * transfer queue and active mode, with each file dialog answered in turn from the paths passed to
 * Run. One test downloads through the library API directly. File contents are seeded random bytes,
 * so each check compares exactly the bytes written earlier.
 */
using System;
using System.IO;
using ObreVia;
using Xunit;

public class FtpTransferTests
{
	/// <summary>
	/// The same length and seed give the same bytes, so Content can be called again to get the
	/// expected data.
	/// </summary>
	static byte[] Content(int length, int seed)
	{
		byte[] content = new byte[length];
		new Random(seed).NextBytes(content);
		return content;
	}

	[Fact]
	public void GetSavesWhereTheDialogSaysOverwritingWhatIsThere()
	{
		using (FtpServer ftp = new FtpServer())
		{
			byte[] content = Content(5000, 1);
			File.WriteAllBytes(Path.Combine(ftp.Root, "a.bin"), content);
			string local = Path.Combine(Desktop.NewFolder(), "saved.bin");
			// A longer 9000-byte file already sits at the target, so the 5000-byte download must
			// replace it, not just overwrite its start.
			File.WriteAllBytes(local, Content(9000, 2));
			ftp.Run("get a.bin\nexit\n", local);
			Assert.Equal(content, File.ReadAllBytes(local));
		}
	}

	[Fact]
	public void SendStoresANewFileAndOneOverAnExistingFile()
	{
		using (FtpServer ftp = new FtpServer())
		{
			Directory.CreateDirectory(Path.Combine(ftp.Root, "sub"));
			File.WriteAllBytes(Path.Combine(ftp.Root, "old.bin"), Content(9000, 3));
			string folder = Desktop.NewFolder();
			File.WriteAllBytes(Path.Combine(folder, "new.bin"), Content(3000, 4));
			File.WriteAllBytes(Path.Combine(folder, "old.bin"), Content(2000, 5));
			// The two sends take the two dialog paths in turn; old.bin on the server shrinks from
			// 9000 to 2000 bytes only if STOR replaces it.
			ftp.Run("send\nsend\nexit\n", Path.Combine(folder, "new.bin"), Path.Combine(folder, "old.bin"));
			Assert.Equal(Content(3000, 4), File.ReadAllBytes(Path.Combine(ftp.Root, "new.bin")));
			Assert.Equal(Content(2000, 5), File.ReadAllBytes(Path.Combine(ftp.Root, "old.bin")));
		}
	}

	[Fact]
	public void CancelledDialogsTransferAndQueueNothing()
	{
		using (FtpServer ftp = new FtpServer())
		{
			File.WriteAllBytes(Path.Combine(ftp.Root, "cancelled.bin"), Content(100, 12));
			// The four nulls cancel the dialogs of send, queuesend, get and queueget in turn;
			// after that no queue item 0 may be listed.
			string output = ftp.Run("send\nqueuesend\nget cancelled.bin\nqueueget cancelled.bin\nviewqueue\nexit\n", null, null, null, null);
			Assert.DoesNotContain("\n0\t", output);
			Assert.False(File.Exists("cancelled.bin"));
		}
	}

	[Fact]
	public void QueuedTransfersAreListedRemovedAndRun()
	{
		using (FtpServer ftp = new FtpServer())
		{
			File.WriteAllBytes(Path.Combine(ftp.Root, "a.bin"), Content(4000, 6));
			File.WriteAllBytes(Path.Combine(ftp.Root, "b.bin"), Content(10, 7));
			string folder = Desktop.NewFolder();
			File.WriteAllBytes(Path.Combine(folder, "up.bin"), Content(6000, 8));
			string output = ftp.Run("queuesend\nqueueget a.bin\nqueueget b.bin\nviewqueue\nremovequeueitem 2\nviewqueue\nstartqueue\nexit\n",
				Path.Combine(folder, "up.bin"), Path.Combine(folder, "a.bin"), Path.Combine(folder, "b.bin"));
			// Each viewqueue prints the item 0 line, so splitting on it gives three parts: before
			// the first listing, the rest of the first, and the rest of the second.
			string[] lists = output.Replace("\r", "").Split(new[] { "\n0\tSTOR\tup.bin\t" }, StringSplitOptions.None);
			Assert.Equal(3, lists.Length);
			// Items are numbered from 0 in the order they were queued, and each RETR row ends with
			// its local path.
			Assert.Contains("\n1\tRETR\ta.bin\t" + Path.Combine(folder, "a.bin") + "\n2\tRETR\tb.bin\t", lists[1]);
			// removequeueitem 2 took out b.bin, so startqueue uploads up.bin and downloads only
			// a.bin.
			Assert.DoesNotContain("\n2\t", lists[2]);
			Assert.Equal(Content(6000, 8), File.ReadAllBytes(Path.Combine(ftp.Root, "up.bin")));
			Assert.Equal(Content(4000, 6), File.ReadAllBytes(Path.Combine(folder, "a.bin")));
			Assert.False(File.Exists(Path.Combine(folder, "b.bin")));
		}
	}

	[Fact]
	public void QueuegetOfADirectoryIsRefused()
	{
		using (FtpServer ftp = new FtpServer())
		{
			Directory.CreateDirectory(Path.Combine(ftp.Root, "sub"));
			// A dialog path is given because Run fails when no dialog comes up; the directory is
			// still not queued.
			string output = ftp.Run("queueget sub\nviewqueue\nexit\n", Path.Combine(Desktop.NewFolder(), "sub"));
			Assert.Contains("ERROR: Command not queued", output);
			Assert.DoesNotContain("\n0\t", output);
		}
	}

	[Fact]
	public void ActiveModeListsGetsAndSends()
	{
		using (FtpServer ftp = new FtpServer())
		{
			File.WriteAllBytes(Path.Combine(ftp.Root, "a.bin"), Content(5000, 9));
			string folder = Desktop.NewFolder();
			File.WriteAllBytes(Path.Combine(folder, "up.bin"), Content(7000, 10));
			string output = ftp.Run("pasv\ndir\nget a.bin\nsend\nexit\n", Path.Combine(folder, "a.bin"), Path.Combine(folder, "up.bin"));
			Assert.Contains("PASV mode disabled", output);
			// 227 answers a PASV command, so no PASV was sent for the listing or for either
			// transfer.
			Assert.DoesNotContain("REPLY: 227", output);
			Assert.Contains("\t5000\ta.bin", output);
			Assert.Equal(Content(5000, 9), File.ReadAllBytes(Path.Combine(folder, "a.bin")));
			Assert.Equal(Content(7000, 10), File.ReadAllBytes(Path.Combine(ftp.Root, "up.bin")));
		}
	}

	[Fact]
	public void LibraryDownloadsIntoAFolderWithoutADialog()
	{
		using (FtpServer ftp = new FtpServer())
		{
			Directory.CreateDirectory(Path.Combine(ftp.Root, "sub"));
			File.WriteAllBytes(Path.Combine(ftp.Root, "sub", "a.bin"), Content(3000, 11));
			string folder = Desktop.NewFolder() + Path.DirectorySeparatorChar;
			MivaNorFTPTransfer transfer = new MivaNorFTPTransfer("127.0.0.1", ftp.Port, "user", "pass");
			// Downloads sub/a.bin into the folder without any file dialog; the constructor has
			// already logged in.
			transfer.GetFileFromServer("sub", "a.bin", folder);
			transfer.CloseFTPConnection();
			Assert.Equal(Content(3000, 11), File.ReadAllBytes(folder + "a.bin"));
		}
	}
}
