using System;

// Data structure to hold commands to the ftp server
namespace ObreVia
{
	/// <summary>
	/// One queued FTP command with its parameter, the remote directory it runs in, local path, both
	/// file sizes and transfer type.
	/// </summary>
	internal class CommandQueueNode
	{
		private string type;				// the type of file to transfer
		private FtpCmd command;			// stores command to be executed
		private string localPath;			// path to file on the local filesystem
		private string parameter;			// stores parameter of command (remote path/file for server)
		private long localFilesize;
		private long remoteFilesize;
		private string remoteDirectory;

		// Constructor
		internal CommandQueueNode(FtpCmd cmd, string param, string cwd, string lclPth, long remoteFs, long lclFs, string txType)
		{
			// The transfer type is upper-cased before comparing, so "a" counts as ASCII; a null
			// txType throws here.
			txType = txType.ToUpper();

			// Any value other than "A" maps to binary "I"; for "A" the field stays null and Type
			// returns null.
			if (txType != "A")
				type = "I";

			localFilesize = lclFs;
			remoteFilesize = remoteFs;
			command = cmd;
			parameter = param;
			remoteDirectory = cwd;
			localPath = lclPth;
		}

		// accessors
		internal FtpCmd Command{ get { return command; } }								// return commmand ID
		internal string	Parameter{ get { return parameter; } }							// return parameter of command
		internal string RemoteDirectory { get { return remoteDirectory; } }
		internal string LocalPath { get { return localPath; } }
		internal long RemoteFilesize { get { return remoteFilesize; } }
		internal long LocalFilesize { get { return localFilesize; } }
		internal string Type { get { return type; } }
	}
}
