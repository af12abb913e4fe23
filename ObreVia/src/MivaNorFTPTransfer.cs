/*
 * Runs an FTP client session over a control socket plus a separate data socket, taking commands
 * from the console and file choices from Windows file dialogs. Each action sends one FTP command
 * and passes the next reply line to ProcessFtpRply. That method picks the follow-up from the reply
 * code and from lastCmdSent's command and function tag, then recurses, so an exchange such as
 * TYPE, PASV or PORT, RETR, the data transfer and the closing reply all finish inside the first
 * call. Fields such as filename, cwd, rDir, ioStream and currentQueueNode carry state between
 * those steps. Queued transfers are stored as CommandQueueNode entries and replayed in order.
 */
using System;
using System.Text;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Collections;

namespace ObreVia
{
	public partial class MivaNorFTPTransfer
	{
		/// <summary>
		/// Entries from the most recent ShowDir, rebuilt on every call; FileExists and the queue
		/// checks read it right after ShowDir fills it.
		/// </summary>
		ArrayList dirListing;
		/// <summary>
		/// CommandQueueNode entries run in list order by ExecuteCommandQueue; a node's index here
		/// is the number ViewCommandQueue prints and removequeueitem takes.
		/// </summary>
		ArrayList commandQueue;
		Socket ctrlConn = null;
		/// <summary>
		/// Listening socket used only in active (PORT) mode; AcceptDataConn turns the server's
		/// incoming connection into txConn.
		/// </summary>
		Socket dataConn = null;
		/// <summary>
		/// The socket that carries listing and file bytes: connected out by CreatePasvConn in
		/// passive mode, or accepted from dataConn in active mode.
		/// </summary>
		Socket txConn = null;
		AppState appState;
		/// <summary>
		/// Control-connection bytes received but not yet returned as a line; CmdCtrlRecvCmd keeps
		/// any text after the first CRLF here for the next call.
		/// </summary>
		StringBuilder replyCmd;
		string STATUS = "STATUS: ";
		string COMMAND = "Enter COMMAND: ";
		string CFTP = "cFTP: ";
		string ERROR = "ERROR: ";
		string REPLY = "REPLY: ";
		/// <summary>
		/// Listing text that the LIST branch of ProcessFtpRply stores and ShowDir reads back once
		/// the reply chain returns.
		/// </summary>
		StringBuilder rDir;
		string userName;
		string passWord;
		string cwd;
		/// <summary>
		/// Trimmed name from the last ShowDir call, sent as the argument of LIST, RETR, STOR and
		/// APPE later in the same chain and matched against entries by FileExists.
		/// </summary>
		string filename;
		string renTo;
		string renFrom;
		string lastCmdRecv;
		/// <summary>
		/// Chunk sizes in bytes: each Receive reads up to recvBufferSize, received data is written
		/// to disk once at least ioBufferSize has built up, and each Send passes at most
		/// sendBufferSize.
		/// </summary>
		int recvBufferSize = 1024;
		int ioBufferSize = 1024;
		int sendBufferSize = 1024;
		/// <summary>
		/// Its cmd and function tag decide which branch ProcessFtpRply takes for the reply that
		/// follows.
		/// </summary>
		CmdString lastCmdSent = CmdString.None;
		/// <summary>
		/// Local file for the transfer in progress; callers open it before starting the reply
		/// chain, and its Position or Length supplies APPE and REST offsets.
		/// </summary>
		FileStream ioStream = null;
		/// <summary>
		/// Set by the REST 0 probe during Login: true on a 350 reply, false on 502.
		/// </summary>
		bool canResume = false;
		/// <summary>
		/// Set by GetFile around a resumed download so the PORT and PASV branches send REST with
		/// the local length before RETR.
		/// </summary>
		bool resumeFile = false;
		/// <summary>
		/// While true, ShowDir and DisplayReply print nothing; FileExists sets it around its silent
		/// listing.
		/// </summary>
		bool hidden = false;
		/// <summary>
		/// Cleared when an APPE gets a 502 reply; EnqueueTxCommand and SendFile check it before
		/// appending.
		/// </summary>
		bool canAppend = false;
		bool autoResume = false;
		bool autoAppend = false;
		/// <summary>
		/// Selects PASV (client connects out) or PORT (server connects back) for each data
		/// transfer; the console command pasv toggles it.
		/// </summary>
		bool pasvMode = true;
		/// <summary>
		/// Node that ExecuteCommandQueue is running; the CommandQueue branches of ProcessFtpRply
		/// read its command, parameter and type.
		/// </summary>
		CommandQueueNode currentQueueNode = null;
		#region FTP LOGIN PROCEDURES
		/// <summary>
		/// Closes any leftover data sockets first, then signs in and probes the server; each step
		/// sends one command and lets ProcessFtpRply follow up on the reply.
		/// </summary>
		private void Login() {
			//Close existing data connection
			CloseDataConn();
			//Login sequence
			SendFtpCmd(FtpCmd.USER, userName, FtpFunct.Login);
			// A 331 reply makes ProcessFtpRply send PASS with passWord, and a 230 reply makes it
			// send PWD, so the whole sign-in finishes inside this call.
			ProcessFtpRply(CmdCtrlRecvCmd());
			// The credentials are cleared only after PASS has gone out within the USER reply chain
			// above; relogin asks for them again.
			userName = null;
			passWord = null;
			// REST 0 with the Login tag tests whether the server supports restart: a 350 reply
			// sets canResume and a 502 clears it.
			SendFtpCmd(FtpCmd.REST, "0", FtpFunct.Login);
			ProcessFtpRply(CmdCtrlRecvCmd());
			// The 257 reply to PWD stores the quoted path in cwd.
			SendFtpCmd(FtpCmd.PWD, "", FtpFunct.Login);
			ProcessFtpRply(CmdCtrlRecvCmd());
		}
		#endregion
		#region COMMAND QUEUE
		/// <summary>
		/// Replays every queued node in order, opening the local file in the mode its command needs
		/// and then starting a chain with CWD to the node's stored directory. The reply to that CWD
		/// leads to TYPE, PASV or PORT, and then the transfer, all inside ProcessFtpRply. Nodes
		/// stay in commandQueue after they run.
		/// </summary>
		private void ExecuteCommandQueue() {
			foreach (CommandQueueNode node in commandQueue) {
				// Must be set before the CWD goes out, because the CommandQueue branches read it
				// several replies deep.
				currentQueueNode = node;
				switch(node.Command) {
					case FtpCmd.STOR:
						// STOR sends the whole local file from position 0.
						ioStream = new FileStream(node.LocalPath, FileMode.Open);
						// The CommandQueue tag makes the 250 reply continue with TYPE using the
						// node's Type value.
						SendFtpCmd(FtpCmd.CWD, node.RemoteDirectory, FtpFunct.CommandQueue);
						ProcessFtpRply(CmdCtrlRecvCmd());
						// DataCtrlSendBin or DataCtrlRecvBin may already have closed the stream;
						// closing it again here has no effect.
						ioStream.Close();
						break;
					case FtpCmd.APPE:
						ioStream = new FileStream(node.LocalPath, FileMode.Open);
						// DataCtrlSendBin sends from the current position, so only the bytes past
						// RemoteFilesize are appended on the server.
						ioStream.Position = node.RemoteFilesize;
						SendFtpCmd(FtpCmd.CWD, node.RemoteDirectory, FtpFunct.CommandQueue);
						ProcessFtpRply(CmdCtrlRecvCmd());
						ioStream.Close();
						break;
					case FtpCmd.REST:
						// Append mode leaves Position at the end of the existing local file, and
						// that Position becomes the REST offset; the received bytes are then
						// written after it.
						ioStream = new FileStream(node.LocalPath, FileMode.Append);
						SendFtpCmd(FtpCmd.CWD, node.RemoteDirectory, FtpFunct.CommandQueue);
						ProcessFtpRply(CmdCtrlRecvCmd());
						ioStream.Close();
						break;
					case FtpCmd.RETR:
						// Create truncates an existing local file, so RETR writes a full fresh
						// copy.
						ioStream = new FileStream(node.LocalPath, FileMode.Create);
						SendFtpCmd(FtpCmd.CWD, node.RemoteDirectory, FtpFunct.CommandQueue);
						ProcessFtpRply(CmdCtrlRecvCmd());
						ioStream.Close();
						break;
				}
			}
		}
		/// <summary>
		/// Add a command to the queue
		/// returns true if the FtpCmd was valid
		/// </summary>
		private bool EnqueueTxCommand(QueueCmd cmd, string parameter, string localPath) {
			CommandQueueNode workNode = null;
			System.IO.FileInfo info = null;
			bool bExists = false;
			FileInfoNode nfo = null;
			char response = ' ';
			switch (cmd) {
					#region STOR
				case QueueCmd.SendFile:
					// The local file must exist before any remote check is made.
					info = new System.IO.FileInfo(localPath);
					if (!info.Exists) return false;
					// FileExists lists the remote name silently, and it always sets nfo, using an
					// empty node when nothing matches, so nfo is non-null below.
					bExists = FileExists(parameter, out nfo);
					// A directory match, or a listing with more than one entry for this name, is
					// refused.
					if (nfo.IsDirectory || dirListing.Count > 1) return false;
					if (bExists) {
						while (true) {
							response = 'o';
							switch (response) {
								case 'a':
									//Abort
									return false;
								case 'o':
									//Overwrite
									workNode = new CommandQueueNode(FtpCmd.STOR, parameter, cwd, localPath, nfo.Size, 0, "I");
									commandQueue.Add(workNode);
									return true;
								case 'r':
									//Resume
									if (!canAppend) {
										//file server cant handle this operation
										response = 'x';
										break;
									}
									workNode = new CommandQueueNode(FtpCmd.APPE, parameter, cwd, localPath, nfo.Size, info.Length, "I");
									commandQueue.Add(workNode);
									return true;
							}
						}
					}
					//File does not exist
					workNode = new CommandQueueNode(FtpCmd.STOR, parameter, cwd, localPath, 0, info.Length, "I");
					commandQueue.Add(workNode);
					return true;
					#endregion
				case QueueCmd.GetFile:
					// A download needs a remote entry whose name matches exactly and which is not
					// a directory.
					bExists = FileExists(parameter, out nfo);
					if (!bExists) return false;
					if (nfo.IsDirectory) return false;
					// Checks whether the local target already exists; the result decides between
					// overwrite and plain download.
					info = new System.IO.FileInfo(localPath);
					if (info.Exists) {
						while (true) {
							if (canResume) {
								Console.WriteLine("{0}{1} exists. [o]verwrite, [r]esume, [a]bort", ERROR, info.Name);
							} else {
								Console.WriteLine("{0}{1} exists. [o]verwrite, [a]bort", ERROR, info.Name);
							}
							response = 'o';
							switch (response) {
								case 'a':
									//Abort
									return false;
								case 'o':
									//Overwrite
									workNode = new CommandQueueNode(FtpCmd.RETR, parameter, cwd, localPath, nfo.Size, 0, "I");
									commandQueue.Add(workNode);
									return true;
								case 'r':
									//Resume
									if (!canResume) {
										//file server cant handle this operation
										response = 'x';
										break;
									}
									workNode = new CommandQueueNode(FtpCmd.REST, parameter, cwd, localPath, nfo.Size, info.Length, "I");
									commandQueue.Add(workNode);
									return true;
							}
						}
					}
					//local file does not exist.
					//must grab whole thing
					workNode = new CommandQueueNode(FtpCmd.RETR, parameter, cwd, localPath, nfo.Size, 0, "I");
					commandQueue.Add(workNode);
					return true;
				// Any other QueueCmd value queues nothing.
				default:
					return false;
			}
		}
		/// <summary>
		/// Prints each node with its list position, which is the index removequeueitem expects.
		/// </summary>
		private void ViewCommandQueue() {
			int count = 0;
			foreach (CommandQueueNode node in commandQueue) {
				Console.WriteLine("{0}\t{1}\t{2}\t{3}", count, node.Command, node.Parameter, node.LocalPath);
				count++;
			}
		}
		private void DequeueCommand(int index) {
			// Indexes out of range, including the -1 that FtpCmdBuilder uses for unparsable input,
			// are ignored.
			if (index < 0 || index >= commandQueue.Count) return;
			commandQueue.RemoveAt(index);
		}
		/// <summary>
		/// Exchanges two queue positions to change run order; it returns false without changing
		/// anything if either index is out of range.
		/// </summary>
		private bool SwapCommand(int swapA, int withB) {
			if ( swapA < 0 || swapA >= commandQueue.Count) return false;
			if ( withB < 0 || withB >= commandQueue.Count) return false;
			CommandQueueNode tempNode = (CommandQueueNode)commandQueue[swapA];
			commandQueue[swapA] = commandQueue[withB];
			commandQueue[withB] = tempNode;
			return true;
		}
		private void ClearCommandQueue() {
			commandQueue.Clear();
		}
		#endregion
		#region FTP CMD BUILDER
		/// <summary>
		/// Reads console lines until exit or relogin returns. The text before the first space is
		/// the command, lower-cased, and the rest is the parameter with its case kept. For example,
		/// "GET Docs/A.txt" gives cmd "get" and param "Docs/A.txt".
		/// </summary>
		private void FtpCmdBuilder() {
			while (true) {
				string cmd = "";
				string param = "";
				string tmpStr = Console.ReadLine();
				// A line with no space becomes a command with an empty parameter.
				if (tmpStr.IndexOf(" ") >= 0) {
					cmd = tmpStr.Substring(0, tmpStr.IndexOf(" "));
					if (tmpStr.Length > cmd.Length) {
						param = tmpStr.Substring(cmd.Length + 1);
					}
				} else {
					cmd = tmpStr;
				}
				cmd = cmd.ToLower();
				switch(cmd) {
					case "pasv":
						// Only changes which data-connection method later transfers use; a
						// transfer already running is not affected.
						pasvMode = !pasvMode;
						if (pasvMode) {
							Console.WriteLine("PASV mode enabled");
						} else {
							Console.WriteLine("PASV mode disabled");
						}
						break;
					case "send":
						SendFile();
						break;
					case "queuesend":
						OpenFileDialog ofd = new OpenFileDialog();
						ofd.Filter = "All files (*.*)|*.*";
						ofd.DefaultExt = "*";
						if (ofd.ShowDialog() != DialogResult.OK) break;
						FileInfo fInfo = new FileInfo(ofd.FileName);
						// Only the bare file name is used as the remote name, so the file is
						// queued for upload into the current remote directory.
						if (EnqueueTxCommand(QueueCmd.SendFile, fInfo.Name, ofd.FileName)) {
							Console.WriteLine("{0}Command queued", CFTP);
						} else {
							Console.WriteLine("{0}Command not queued", ERROR);
						}
						break;
					case "queueget":
						SaveFileDialog sfd = new SaveFileDialog();
						// The save dialog is offered the last path segment. For example,
						// "pub/a.txt" becomes "a.txt" after leading and trailing spaces and
						// trailing slashes are trimmed. The untrimmed param is still what gets
						// queued.
						string remoteName = param;
						while (remoteName.EndsWith("/")) remoteName = remoteName.Remove(remoteName.Length-1, 1); //remove trailing "/"
						while (remoteName.EndsWith(" ")) remoteName = remoteName.Remove(remoteName.Length-1, 1); //remove trailing " "
						while (remoteName.StartsWith(" ")) remoteName = remoteName.Remove(0, 1); //remove leading " "
						remoteName = remoteName.Substring(remoteName.LastIndexOf('/')+1);
						sfd.Filter = "All files (*.*)|*.*";
						sfd.DefaultExt = "*";
						sfd.FileName = remoteName;
						if (sfd.ShowDialog() != DialogResult.OK) break;
						if (EnqueueTxCommand(QueueCmd.GetFile, param, sfd.FileName)) {
							Console.WriteLine("{0}Command queued", CFTP);
						} else {
							Console.WriteLine("{0}Command not queued", ERROR);
						}
						break;
					case "viewqueue":
						ViewCommandQueue();
						break;
					case "removequeueitem":
						// A parameter that cannot be parsed becomes -1, which DequeueCommand
						// ignores.
						int index = 0;
						try {
							index = Convert.ToInt32(param);
						} catch (Exception) {
							index = -1;
						}
						DequeueCommand(index);
						break;
					case "startqueue":
						ExecuteCommandQueue();
						break;
					case "get":
						GetFile(param, "");
						break;
					case "cd":
						StringBuilder work = null;
						// Builds an absolute path from cwd. For example, cwd "/pub" with "docs"
						// gives "/pub/docs", and cwd "/" gives "/docs".
						if (cwd.EndsWith("/")) {
							work = new StringBuilder();
							work.Append(cwd);
							work.Append(param);
							param = work.ToString();
						} else {
							work = new StringBuilder();
							work.Append(cwd);
							work.Append("/");
							work.Append(param);
							param = work.ToString();
						}
						// CurrentDir sends PWD so that cwd shows the directory the server actually
						// entered.
						ChangeDir(param);
						CurrentDir();
						break;
					case "pwd":
						// Any 257 reply to PWD updates cwd whatever the function tag is, so
						// reusing the Login tag here is enough.
						SendFtpCmd(FtpCmd.PWD, "", FtpFunct.Login);
						ProcessFtpRply(CmdCtrlRecvCmd());
						break;
					case "mkdir":
						CreateDir(param);
						break;
					case "rmdir":
						DeleteDir(param);
						break;
					case "exit":
						// Sends QUIT and closes the sockets, then leaves the loop.
						Exit();
						return;
					case "del":
						DeleteFile(param);
						break;
					case "help":
						Console.WriteLine("{0}Commands: dir [NAME], cd NAME, pwd, cwd, mkdir NAME, rmdir NAME, del NAME, ren NAME, get NAME, send, pasv, queuesend, queueget NAME, viewqueue, removequeueitem N, startqueue, relogin, help, exit", CFTP);
						break;
					case "cwd":
						Console.WriteLine(cwd);
						break;
					case "dir":
						ShowDir(param);
						break;
					case "relogin":
						Console.Write("{0}User: ", CFTP);
						userName = Console.ReadLine();
						Console.Write("{0}Password: ", CFTP);
						passWord = Console.ReadLine();
						// Login runs the sign-in again on the open control connection; this loop
						// then returns.
						Login();
						return;
					case "ren":
						Console.Write("{0}Rename \"{1}\" to: ", CFTP, param);
						// The new name is read from the console; RenameFile does nothing if either
						// name is empty.
						RenameFile(param, Console.ReadLine());
						break;
					default:
						Console.WriteLine("{0}Invalid mCommand", ERROR);
						break;
				}
			}
		}
		#endregion
		/// <summary>
		/// Refreshes cwd through the 257 reply to PWD.
		/// </summary>
		private void CurrentDir() {
			SendFtpCmd(FtpCmd.PWD, "", FtpFunct.CurrentDir);
			ProcessFtpRply(CmdCtrlRecvCmd());
		}
		/// <summary>
		/// Each Close sits in its own try, so a socket that is null or already closed does not stop
		/// the other from closing.
		/// </summary>
		private void CloseDataConn() {
			try {
				txConn.Close();
			} catch (Exception) { }
			try {
				dataConn.Close();
			} catch (Exception) { }
		}
		/// <summary>
		/// The 221 reply to QUIT closes the control socket inside ProcessFtpRply; the data sockets
		/// are closed afterwards.
		/// </summary>
		private void Exit() {
			SendFtpCmd(FtpCmd.QUIT, "", FtpFunct.Exit);
			ProcessFtpRply(CmdCtrlRecvCmd());
			CloseDataConn();
		}
		/// <summary>
		/// Lists a remote name or directory: TYPE A starts a chain through PASV or PORT to LIST,
		/// whose data is stored in rDir. Each line is then parsed into dirListing, and the entries
		/// are printed unless hidden is set.
		/// </summary>
		private void ShowDir(string theFile) {
			//Trim leading/trailing/postfix '/' & ' '
			while(theFile.EndsWith("/")) theFile = theFile.Remove(theFile.Length-1, 1);
			while(theFile.EndsWith(" ")) theFile = theFile.Remove(theFile.Length-1, 1);
			while(theFile.StartsWith(" ")) theFile = theFile.Remove(0,1);
			//set Filename;
			filename = theFile;
			// Reset before the chain, so a failed LIST leaves an empty listing rather than the
			// previous one.
			rDir = new StringBuilder();
			// The 200 reply to TYPE with the ShowDir tag leads to PASV or PORT and then LIST with
			// filename.
			SendFtpCmd(FtpCmd.TYPE, "A", FtpFunct.ShowDir);
			ProcessFtpRply(CmdCtrlRecvCmd());
			dirListing = new ArrayList();
			// Lines that FileInfoNode.Parse rejects are dropped, so dirListing.Count counts only
			// parsed entries.
			StringReader tmp = new StringReader(rDir.ToString());
			while (tmp.Peek() != -1) {
				FileInfoNode node = new FileInfoNode(tmp.ReadLine());
				if (node.Parse() == true) {
					dirListing.Add(node);
					if (!hidden) Console.WriteLine("{0}\t{1}\t{2}", node.Date, node.IsDirectory ? "<DIR>" : node.Size.ToString(), node.Filename);
				}
			}
		}
		private void CreateDir(string dirName) {
			SendFtpCmd(FtpCmd.MKD, dirName, FtpFunct.CreateDir);
			ProcessFtpRply(CmdCtrlRecvCmd());
		}
		/// <summary>
		/// RNFR goes out first; its 350 reply makes ProcessFtpRply send RNTO with renTo. The
		/// function tag is not read on that path.
		/// </summary>
		private void RenameFile(string from, string to) {
			if (from.Length == 0 || to.Length == 0) return;
			renTo = to;
			renFrom = from;
			SendFtpCmd(FtpCmd.RNFR, renFrom, FtpFunct.CreateDir);
			ProcessFtpRply(CmdCtrlRecvCmd());
		}
		private void DeleteDir(string dirName) {
			// The DeleteDir tag is not read by any reply branch for RMD or DELE, so the result
			// only shows as the printed reply.
			SendFtpCmd(FtpCmd.RMD, dirName, FtpFunct.DeleteDir);
			ProcessFtpRply(CmdCtrlRecvCmd());
		}
		private void DeleteFile(string fileName) {
			SendFtpCmd(FtpCmd.DELE, fileName, FtpFunct.DeleteDir);
			ProcessFtpRply(CmdCtrlRecvCmd());
		}
		private void GetFile(string file, string SaveToFolder) {
			// FileExists passes this through ShowDir, which replaces filename with its trimmed
			// form; RETR later sends that form.
			filename = file;
			while (file.EndsWith("/")) file = file.Remove(file.Length-1, 1); //remove trailing "/"
			while (file.EndsWith(" ")) file = file.Remove(file.Length-1, 1); //remove trailing " "
			while (file.StartsWith(" ")) file = file.Remove(0, 1); //remove leading " "
			// Only the last path segment is kept for the local name. For example, " dir/x.bin/"
			// becomes "x.bin".
			file = file.Substring(file.LastIndexOf('/')+1);
			bool bExists = false;
			FileInfoNode nfo = null;
			bExists = FileExists(filename, out nfo);
			if (!bExists) return;
			if (nfo.IsDirectory) return;
			// An empty SaveToFolder means the user picks the target in a save dialog.
			if (SaveToFolder.Length == 0) {
				SaveFileDialog fd = new SaveFileDialog();
				fd.FileName = file;
				fd.Filter = "All files (*.*)|*.*";
				fd.DefaultExt = "*";
				if (fd.ShowDialog() != DialogResult.OK) return;
				file = fd.FileName;  //Full Path + Name
			} else {
				// Plain concatenation with no separator added, so SaveToFolder must end with a
				// path separator, as in "dl\" plus "x.bin".
				file = SaveToFolder + file;
			}
			FileInfo info = new FileInfo(file);
			if (info.Exists) {
				while (true) {
					char response = 'o';
					switch (response) {
						case 'a':
							//abort
							return;
						case 'o':
							//overwrite
							ioStream = new FileStream(file, FileMode.Truncate);
							SendFtpCmd(FtpCmd.TYPE, "I", FtpFunct.GetFile);
							ProcessFtpRply(CmdCtrlRecvCmd());
							ioStream.Close();
							return;
						case 'r':
							//resume
							if (canResume) {
								ioStream = new FileStream(file, FileMode.Append);
								resumeFile = true;
								SendFtpCmd(FtpCmd.TYPE, "I", FtpFunct.GetFile);
								ProcessFtpRply(CmdCtrlRecvCmd());
								ioStream.Close();
								resumeFile = false;
								return;
							}
							response = 'x';
							break;
					}
				}
			}
			// A new local file is created when none exists.
			ioStream = new FileStream(file, FileMode.Create);
			SendFtpCmd(FtpCmd.TYPE, "I", FtpFunct.GetFile);
			ProcessFtpRply(CmdCtrlRecvCmd());
			ioStream.Close();
		}
		/// <summary>
		/// Enters a directory given relative to cwd and downloads one file from it. For example,
		/// cwd "/pub" and directory "logs" gives CWD "/pub/logs"; PWD then refreshes cwd before
		/// GetFile runs there.
		/// </summary>
		public void GetFileFromServer(string directory, string filename, string SaveToFolder) {
			if (cwd.EndsWith("/")) {
				directory = cwd + directory;
			} else {
				directory = cwd + "/" + directory;
			}
			ChangeDir(directory);
			CurrentDir();
			GetFile(filename, SaveToFolder);
		}
		private bool FileExists(string theFile, out FileInfoNode nfo) {
			// hidden keeps the listing and its replies off the console, and it is cleared again
			// once ShowDir returns.
			hidden = true;
			ShowDir(theFile);
			hidden = false;
			// nfo always gets a value, so callers can read nfo.IsDirectory even when the result is
			// false.
			nfo = new FileInfoNode("");
			foreach (FileInfoNode node in dirListing) {
				// Matches against the trimmed filename that ShowDir stored, and not against the
				// raw theFile argument.
				if (node.Filename == filename) {
					nfo = node;
					return true;
				}
			}
			return false;
		}
		private void SendFile() {
			OpenFileDialog fd = new OpenFileDialog();
			fd.Filter = "All files (*.*)|*.*";
			fd.DefaultExt = "*";
			if (fd.ShowDialog() != DialogResult.OK) return;
			FileInfo info = new FileInfo(fd.FileName);
			if (!info.Exists) return;
			bool bExists = false;
			FileInfoNode nfo = null;
			// A remote directory, or a listing with more than one entry for this name, stops the
			// upload.
			bExists = FileExists(info.Name, out nfo);
			if (nfo.IsDirectory || dirListing.Count > 1) return;
			if (bExists) {
				while (true) {
					char response = 'o';
					switch (response) {
						case 'a':
							return;
						case 'o':
							// The stream starts at position 0, so the whole file is sent and
							// replaces the remote copy.
							ioStream = new FileStream(fd.FileName, FileMode.Open);
							SendFtpCmd(FtpCmd.TYPE, "I", FtpFunct.SendFile);
							ProcessFtpRply(CmdCtrlRecvCmd());
							ioStream.Close();
							return;
						case 'r':
							ioStream = new FileStream(fd.FileName, FileMode.Open);
							ioStream.Position = nfo.Size;
							SendFtpCmd(FtpCmd.TYPE, "I", FtpFunct.AppendSendFile);
							ProcessFtpRply(CmdCtrlRecvCmd());
							ioStream.Close();
							if (canAppend) return;
							break;
					}
				}
			}
			// No remote file of this name exists, so the whole file is sent with STOR.
			ioStream = new FileStream(fd.FileName, FileMode.Open);
			SendFtpCmd(FtpCmd.TYPE, "I", FtpFunct.SendFile);
			ProcessFtpRply(CmdCtrlRecvCmd());
			ioStream.Close();
		}
		
		private void ChangeDir(string dir) {
			SendFtpCmd(FtpCmd.CWD, dir, FtpFunct.ChangeDir);
			ProcessFtpRply(CmdCtrlRecvCmd());
		}
		/// <summary>
		/// Reads the server greeting, collapsing a multi-line greeting to its last line, and
		/// accepts only a reply whose code begins with 220.
		/// </summary>
		private bool GetWelcomeMsg() {
			string welcomeMsg = CmdCtrlRecvCmd();
			welcomeMsg = RemoveMultiLine(welcomeMsg);
			string code = GetReplyCode(welcomeMsg);
			//verify reply code
			if (!code.StartsWith("220") || welcomeMsg.Length==0) {
				return false;
			}
			return true;
		}
		/// <summary>
		/// A reply whose fourth character is '-' starts a multi-line reply. Each line is shown and
		/// the next one read until a line starts with the same code followed by a space and ends
		/// with CRLF; that last line is returned. For example, "230-Hello" is followed by lines up
		/// to "230 Done".
		/// </summary>
		private string RemoveMultiLine(string msg) {
			string shortCode = GetReplyCode(msg);
			if (shortCode[3] == '-') {
				// The end marker is the three-digit code plus a space, such as "230 ".
				shortCode = shortCode.Substring(0, 3) + " ";
				do {
					DisplayReply(msg);
					msg = CmdCtrlRecvCmd();
				} while (!msg.StartsWith(shortCode) || !msg.EndsWith("\r\n"));
				return msg;
			}
			DisplayReply(msg);
			return msg;
		}
		/// <summary>
		/// Does not connect; it only reports whether ctrlConn is connected and records the matching
		/// appState.
		/// </summary>
		private bool CmdCtrlConnect() {
			if (!ctrlConn.Connected) {
				appState = AppState.NotConnected;
				return false;
			}
			appState = AppState.CtrlConnected;
			return true;
		}

		private void DisplayReply(string text) {
			if (!hidden) Console.Write("{0}{1}", REPLY, text);
		}
		/// <summary>
		/// Returns the first four characters, the three digits and the separator, so a reply
		/// shorter than four characters throws.
		/// </summary>
		private string GetReplyCode(string message) {
			return message.Substring(0, 4);
		}
		/// <summary>
		/// Returns one CRLF-terminated line from the control connection, reading more only when
		/// replyCmd holds no full line. For example, if "220-A\r\n220 B\r\n" arrives in one
		/// receive, the first call returns "220-A\r\n" and the next returns "220 B\r\n" without
		/// reading from the socket.
		/// </summary>
		private string CmdCtrlRecvCmd() {
			string msg = "";
			int index = replyCmd.ToString().IndexOf("\r\n");
			byte[] rawMsg = null;
			int msgSize = 0;
			// Receive returns 0 when the peer has closed; no CRLF can arrive then, so that throws.
			while (index < 0) {
				rawMsg = new byte[recvBufferSize];
				msgSize = ctrlConn.Receive(rawMsg, 0, recvBufferSize, SocketFlags.None);
				if (msgSize == 0) throw new SocketException((int)SocketError.ConnectionReset);
				msg = Encoding.ASCII.GetString(rawMsg, 0, msgSize);
				replyCmd.Append(msg);
				index = replyCmd.ToString().IndexOf("\r\n");
			}
			// The returned line keeps its CRLF, which RemoveMultiLine checks for.
			msg = replyCmd.ToString().Substring(0, index + 2);
			replyCmd.Remove(0, index + 2);
			return msg;
		}
		/// <summary>
		/// Collects a directory listing until the server closes the data connection, which shows as
		/// a Receive result of 0. Decoding each chunk separately works because ASCII maps one byte
		/// to one character.
		/// </summary>
		private string DataCtrlRecvList() {
			StringBuilder rDir = new StringBuilder();
			byte[] rDat = new byte[recvBufferSize];
			int rAmt = txConn.Receive(rDat, 0, recvBufferSize, SocketFlags.None);
			while (rAmt > 0) {
				rDir.Append(Encoding.ASCII.GetString(rDat, 0, rAmt));
				rDat = new byte[recvBufferSize];
				rAmt = txConn.Receive(rDat, 0, recvBufferSize, SocketFlags.None);
			}
			return rDir.ToString();
		}
		/// <summary>
		/// Receives text into ioStream through a StreamWriter, saving up chunks until at least
		/// ioBufferSize characters are ready and writing the rest once Receive returns 0.
		/// </summary>
		private void DataCtrlRecvAscii() {
			StringBuilder rDat = new StringBuilder();
			StreamWriter writer = new StreamWriter(ioStream);
			byte[] rRaw = new byte[recvBufferSize];
			int rAmt = 1;
			while (rAmt > 0) {
				rAmt = txConn.Receive(rRaw, 0, recvBufferSize, SocketFlags.None);
				rDat.Append(Encoding.ASCII.GetString(rRaw, 0, rAmt));
				if (rDat.Length >= ioBufferSize) {
					writer.Write(rDat.ToString());
					rDat.Remove(0, rDat.Length);
				}
				rRaw = new byte[recvBufferSize];
			}
			//write out whats left
			writer.Write(rDat.ToString());
		}
		//Copys some data from one array to a new array
		internal static byte[] TrimByteArray(byte[] array, int newLength) {
			// Copies the first newLength bytes; newLength must not be larger than array.Length.
			byte[] rtn = new byte[newLength];
			for (int i=0; i<newLength; i++) {
				rtn[i] = array[i];
			}
			return rtn;
		}
		/// <summary>
		/// Returns everything after the first amt bytes. For example, amt 200 on a 300-byte array
		/// leaves the last 100 bytes.
		/// </summary>
		internal static byte[] TrimFrontByteArray(byte[] array, int amt) {
			byte[] rtn = new byte[array.Length - amt];
			int fromWhere = amt;			
			for (int i=0; i<array.Length-amt; i++) {
				rtn[i] = array[fromWhere];
				fromWhere++;
			}
			return rtn;
		}
		/// <summary>
		/// Returns array1 followed by array2 in a new array; neither input is changed.
		/// </summary>
		internal static byte[] ConcatByteArray(byte[] array1, byte[] array2) {
			byte[] rtn = new byte[array1.Length+array2.Length];
			int i;
			for (i=0; i<array1.Length; i++) {
				rtn[i] = array1[i];
			}
			int indx = array1.Length;
			for (int j=0; j<array2.Length; j++) {
				rtn[indx] = array2[j];
				indx++;
			}
			return rtn;
		}
		/// <summary>
		/// Receives file bytes until the server closes the data connection. Chunks are collected
		/// and written to ioStream each time at least ioBufferSize bytes are held; for example, two
		/// receives of 600 bytes make 1200, which are written at once. The method closes ioStream
		/// and txConn itself, so later closes by callers act on closed objects.
		/// </summary>
		private void DataCtrlRecvBin() {
			byte[] buffer = new byte[0];
			byte[] recv = new byte[recvBufferSize];
			int amt = 1;
			while (amt > 0) {
				amt = txConn.Receive(recv, 0, recv.Length, SocketFlags.None);
				// Cuts the fixed-size buffer down to the bytes actually received, so no trailing
				// zeros reach the file.
				recv = TrimByteArray(recv, amt);
				buffer = ConcatByteArray(buffer, recv);
				if (buffer.Length >= ioBufferSize) {
					ioStream.Write(buffer, 0, buffer.Length);
					buffer = new byte[0];
				}
				recv = new byte[recvBufferSize]; //empty array
			}
			ioStream.Write(buffer, 0, buffer.Length); //write remaining bytes
			ioStream.Flush();
			ioStream.Close();
			txConn.Shutdown(SocketShutdown.Both);
			txConn.Close();
		}

		/// <summary>
		/// Sends ioStream from its current Position to its end, which lets APPE start at a preset
		/// offset. It then shuts down the send side, which signals end of file to the server, and
		/// closes the socket and the stream.
		/// </summary>
		private void DataCtrlSendBin() {
			int amt = 0;
			int rd = 0;
			byte[] hunk = new byte[ioBufferSize];
			//send file in blocks equal to the io buffer size
			while (ioStream.Position < ioStream.Length) {
				// The last read can return fewer bytes than ioBufferSize, so the chunk is cut to
				// rd to avoid sending padding.
				hunk = new byte[ioBufferSize];
				rd = ioStream.Read(hunk, 0, ioBufferSize);
				if (rd != ioBufferSize) {
					hunk = TrimByteArray(hunk, rd);
				}
				// Send may accept fewer bytes than offered, so the unsent tail is kept and sent
				// again until the chunk is empty.
				while (hunk.Length > 0) {
					if (hunk.Length > sendBufferSize) {
						amt = txConn.Send(hunk, 0, sendBufferSize, SocketFlags.None);
					} else {
						amt = txConn.Send(hunk, 0, hunk.Length, SocketFlags.None);
					}
					// For example, a 300-byte chunk with 200 bytes accepted leaves 100 bytes for
					// the next Send.
					hunk = TrimFrontByteArray(hunk, amt);
				}
			}
			txConn.Shutdown(SocketShutdown.Send);
			txConn.Close();
			ioStream.Close();
		}

		/// <summary>
		/// Acts on one reply by nested switches over the code digits and on lastCmdSent. Branches
		/// that send a follow-up command read the next reply and call this method again, so the
		/// call depth equals the length of the command chain. Branches for transfers also run the
		/// data move and then read its closing reply.
		/// </summary>
		private void ProcessFtpRply(string reply) {
			RemoveMultiLine(reply);
			lastCmdRecv = reply;
			// reply must contain a space; rcode is the text before it, for example "150" from "150
			// Opening\r\n".
			string rcode = reply.Substring(0, reply.IndexOf(" "));
			// code keeps the separator, as in "150 ", which is what the 125/150 match compares
			// against.
			string code = GetReplyCode(reply);
			// msg is the text after the code, which the 227 and 257 branches parse.
			string msg = reply.Substring(reply.IndexOf(" ") + 1);
			switch(rcode[0]) {
				case '1':
					switch(rcode[1]) {
						case '1':
							switch(rcode[2]) {
								case '0':
									//MARKER
								break;
							}
						break;
						case '2':
						case '5':
							// 125 (data connection already open) and 150 (about to open) start the
							// transfer alike.
							switch(code) {
								case "125 ":
								case "150 ":
									switch(lastCmdSent.cmd) {
										case FtpCmd.LIST:
											// In active mode the server connects back to us (already
											// for 125, next for 150), so the listening socket must
											// accept before any data is read.
											if (!pasvMode) AcceptDataConn();
											// The listing goes into the rDir field, which ShowDir
											// reads after this chain returns; the reply read next
											// is the server's transfer-complete reply.
											rDir = new StringBuilder(DataCtrlRecvList());
											// Reading the completion reply only after the data
											// connection has drained keeps the control reply
											// stream in step with the transfer.
											ProcessFtpRply(CmdCtrlRecvCmd());
											CloseDataConn();
											break;
										case FtpCmd.RETR:
											if (!pasvMode) AcceptDataConn();
											DataCtrlRecvBin();
											ProcessFtpRply(CmdCtrlRecvCmd());
											CloseDataConn();
											break;
										case FtpCmd.STOR:
											if (!pasvMode) AcceptDataConn();
											DataCtrlSendBin();
											ProcessFtpRply(CmdCtrlRecvCmd());
											CloseDataConn();
											break;
										case FtpCmd.APPE:
											if (!pasvMode) AcceptDataConn();
											DataCtrlSendBin();
											ProcessFtpRply(CmdCtrlRecvCmd());
											CloseDataConn();
											break;
									}
								break;
							}
						break;
						case '3':
						break;
						case '4':
						break;
					}
				break;
				case '2':
					switch(rcode[1]) {
						case '0':
							switch(rcode[2]) {
								case '0':
									// A 200 reply to TYPE starts the data connection for the
									// tagged function: PASV in passive mode, or a new listening
									// socket announced with PORT in active mode.
									switch(lastCmdSent.cmd) {
										case FtpCmd.TYPE:
											switch(lastCmdSent.function) {
												case FtpFunct.ShowDir:
													if (pasvMode) {
														SendFtpCmd(FtpCmd.PASV, "", lastCmdSent.function);
													} else {
														// SpawnDataConn has to run before CreatePortParam,
														// which reads the port of the socket it creates.
														SpawnDataConn();
														SendFtpCmd(FtpCmd.PORT, CreatePortParam(), lastCmdSent.function);
													}
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpFunct.GetFile:
													if (pasvMode) {
														SendFtpCmd(FtpCmd.PASV, "", lastCmdSent.function);
													} else {
														SpawnDataConn();
														SendFtpCmd(FtpCmd.PORT, CreatePortParam(), lastCmdSent.function);
													}
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpFunct.SendFile:
													if (pasvMode) {
														SendFtpCmd(FtpCmd.PASV, "", lastCmdSent.function);
													} else {
														SpawnDataConn();
														SendFtpCmd(FtpCmd.PORT, CreatePortParam(), lastCmdSent.function);
													}
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpFunct.AppendSendFile:
													if (pasvMode) {
														SendFtpCmd(FtpCmd.PASV, "", lastCmdSent.function);
													} else {
														SpawnDataConn();
														SendFtpCmd(FtpCmd.PORT, CreatePortParam(), lastCmdSent.function);
													}
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpFunct.CommandQueue:
													if (pasvMode) {
														SendFtpCmd(FtpCmd.PASV, "", lastCmdSent.function);
													} else {
														SpawnDataConn();
														SendFtpCmd(FtpCmd.PORT, CreatePortParam(), lastCmdSent.function);
													}
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
											}
										break;
										// A 200 reply to PORT means the server knows where to
										// connect, so the real command for the function goes out
										// next.
										case FtpCmd.PORT:
											switch(lastCmdSent.function) {
												case FtpFunct.ShowDir:
													SendFtpCmd(FtpCmd.LIST, filename, lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpFunct.GetFile:
													// Resuming sends REST with the local file's length
													// first. For example, a 4096-byte partial file gives
													// "REST 4096"; the 350 reply then leads to RETR, and
													// the data is appended.
													if (resumeFile && canResume) {
														SendFtpCmd(FtpCmd.REST, ioStream.Length.ToString(), lastCmdSent.function);
													} else {
														SendFtpCmd(FtpCmd.RETR, filename, lastCmdSent.function);
													}
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpFunct.SendFile:
													SendFtpCmd(FtpCmd.STOR, filename, lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpFunct.AppendSendFile:
													SendFtpCmd(FtpCmd.APPE, filename, lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												// Queued nodes choose their command from
												// currentQueueNode instead of the function tag
												// alone.
												case FtpFunct.CommandQueue:
														switch(currentQueueNode.Command) {
															case FtpCmd.APPE:
																SendFtpCmd(FtpCmd.APPE, currentQueueNode.Parameter, lastCmdSent.function);
																ProcessFtpRply(CmdCtrlRecvCmd());
																break;
															case FtpCmd.STOR:
																SendFtpCmd(FtpCmd.STOR, currentQueueNode.Parameter, lastCmdSent.function);
																ProcessFtpRply(CmdCtrlRecvCmd());
																break;
															case FtpCmd.REST:
																// A REST node's stream was opened in Append mode, so
																// Position equals the local file length and serves
																// as the restart offset.
																SendFtpCmd(FtpCmd.REST, ioStream.Position.ToString(), lastCmdSent.function);
																ProcessFtpRply(CmdCtrlRecvCmd());
																break;
															case FtpCmd.RETR:
																SendFtpCmd(FtpCmd.RETR, currentQueueNode.Parameter, lastCmdSent.function);
																ProcessFtpRply(CmdCtrlRecvCmd());
																break;
														}
													break;
											}
										break;
										case FtpCmd.PASS:
											//CMD PASS SENT
										break;
									}
								break;
								case '1':
								break;
								case '2':
									switch(lastCmdSent.cmd) {
										case FtpCmd.PASS:
										break;
										case FtpCmd.USER:
										break;
									}
								break;
							}
						break;
						case '1':
							switch(rcode[2]) {
								case '0':
								break;
								case '1':
								break;
								case '2':
								break;
								case '3':
								break;
								case '4':
								break;
								case '5':
								break;
							}
						break;
						case '2':
							switch(rcode[2]) {
								case '0':
								break;
								case '1':
									switch(lastCmdSent.cmd) {
										// A 221 reply to QUIT closes the control connection.
										case FtpCmd.QUIT:
											CloseFTPConnection();
										break;
									}
								break;
								case '5':
								break;
								case '6':
									// A 226 reply after LIST, STOR or APPE means the transfer is
									// complete, so the data sockets are closed.
									switch(lastCmdSent.cmd) {
										case FtpCmd.LIST:
											CloseDataConn();
											break;
										case FtpCmd.STOR:
											CloseDataConn();
											break;
										case FtpCmd.APPE:
											CloseDataConn();
											break;
									}
								break;
								case '7':
									// 227 carries the passive address. The data socket is
									// connected before the command is sent, so the server's 150
									// reply finds the connection already open.
									switch(lastCmdSent.function) {
										case FtpFunct.ShowDir:
											// CreatePasvParam converts the reply text to
											// "ip:port"; CreatePasvConn uses only the port, with
											// the control connection's host.
											CreatePasvConn(CreatePasvParam(msg));
											SendFtpCmd(FtpCmd.LIST, filename, lastCmdSent.function);
											ProcessFtpRply(CmdCtrlRecvCmd());
											break;
										case FtpFunct.GetFile:
											CreatePasvConn(CreatePasvParam(msg));
											if (resumeFile && canResume) {
												SendFtpCmd(FtpCmd.REST, ioStream.Length.ToString(), lastCmdSent.function);
											} else {
												SendFtpCmd(FtpCmd.RETR, filename, lastCmdSent.function);
											}
											ProcessFtpRply(CmdCtrlRecvCmd());
											break;
										case FtpFunct.SendFile:
											CreatePasvConn(CreatePasvParam(msg));
											SendFtpCmd(FtpCmd.STOR, filename, lastCmdSent.function);
											ProcessFtpRply(CmdCtrlRecvCmd());
											break;
										case FtpFunct.AppendSendFile:
											CreatePasvConn(CreatePasvParam(msg));
											SendFtpCmd(FtpCmd.APPE, filename, lastCmdSent.function);
											ProcessFtpRply(CmdCtrlRecvCmd());
											break;
										case FtpFunct.CommandQueue:
											switch (currentQueueNode.Command) {
												case FtpCmd.APPE:
													CreatePasvConn(CreatePasvParam(msg));
													SendFtpCmd(FtpCmd.APPE, currentQueueNode.Parameter, lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpCmd.STOR:
													CreatePasvConn(CreatePasvParam(msg));
													SendFtpCmd(FtpCmd.STOR, currentQueueNode.Parameter, lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpCmd.REST:
													CreatePasvConn(CreatePasvParam(msg));
													SendFtpCmd(FtpCmd.REST, ioStream.Position.ToString(), lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpCmd.RETR:
													CreatePasvConn(CreatePasvParam(msg));
													SendFtpCmd(FtpCmd.RETR, currentQueueNode.Parameter, lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
											}
										break;
									}
								break;
								case '2':
								case '3':
								case '4':
								break;
							}
						break;
						case '3':
							switch(rcode[2]) {
								case '0':
									switch(lastCmdSent.cmd) {
										case FtpCmd.USER:
											switch(lastCmdSent.function) {
												case FtpFunct.Login:
													SendFtpCmd(FtpCmd.PWD, "", lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
											}
										break;
										case FtpCmd.PASS:
											switch(lastCmdSent.function) {
												case FtpFunct.Login:
													SendFtpCmd(FtpCmd.PWD, "", lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
											}
										break;
									}
								break;
							}
						break;
						case '5':
							switch(rcode[2]) {
								case '0':
									switch(lastCmdSent.cmd) {
										// A 250 reply to CWD continues only for ShowDir and queued
										// nodes; a plain cd stops here.
										case FtpCmd.CWD:
											switch(lastCmdSent.function) {
												case FtpFunct.ShowDir:
													SendFtpCmd(FtpCmd.TYPE, "A", lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpFunct.CommandQueue:
													// The queued node's Type, "I" for every node
													// EnqueueTxCommand builds, sets the transfer type.
													SendFtpCmd(FtpCmd.TYPE, currentQueueNode.Type, lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
											}
										break;
										case FtpCmd.LIST:
											CloseDataConn();
										break;
									}
								break;
								case '7':
									switch(lastCmdSent.cmd) {
										case FtpCmd.PWD:
											// Takes the text between the first pair of quotes. For
											// example, msg "\"/pub\" is current" gives "/pub".
											cwd = msg.Substring(1, msg.IndexOf("\"", 1) - 1);
										break;
										case FtpCmd.MKD:
										break;
									}
								break;
							}
						break;
						case '6':
						break;
						case '4':
						break;
					}
				break;
				case '3':
					switch(rcode[1]) {
						case '3':
							switch(rcode[2]) {
								case '1':
									switch(lastCmdSent.cmd) {
										case FtpCmd.USER:
											switch(lastCmdSent.function) {
												case FtpFunct.Login:
													// 331 means the server wants a password, so PASS
													// goes out with the stored passWord before Login
													// clears it.
													SendFtpCmd(FtpCmd.PASS, passWord, lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
											}
										break;
									}
								break;
								case '2':
									switch(lastCmdSent.cmd) {
										case FtpCmd.USER:
											//CMD USER SENT
											switch(lastCmdSent.function) {
												case FtpFunct.Login:
													break;
											}
										break;
										case FtpCmd.PASS:
											//CMD PASS SENT
										break;
									}
								break;
							}
						break;
						case '5':
							switch(rcode[2]) {
								case '0':
									switch(lastCmdSent.cmd) {
										case FtpCmd.REST:
											switch(lastCmdSent.function) {
												case FtpFunct.Login:
													// A 350 reply to the REST 0 probe marks the server
													// as able to restart transfers.
													canResume = true;
													break;
												case FtpFunct.GetFile:
													// After the server accepts the restart offset, RETR
													// fetches the remainder of the file.
													SendFtpCmd(FtpCmd.RETR, filename, lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
												case FtpFunct.CommandQueue:
													SendFtpCmd(FtpCmd.RETR, currentQueueNode.Parameter, lastCmdSent.function);
													ProcessFtpRply(CmdCtrlRecvCmd());
													break;
											}
										break;
										case FtpCmd.RNFR:
											// 350 after RNFR means the source exists, so RNTO
											// completes the rename with renTo.
											SendFtpCmd(FtpCmd.RNTO, renTo, lastCmdSent.function);
											ProcessFtpRply(CmdCtrlRecvCmd());
										break;
									}
								break;
							}
						break;
						case '4':
						break;
					}
				break;
				case '4':
					switch(rcode[1]) {
						case '2':
							switch(rcode[2]) {
								case '1':
									// 421 means the service is closing, so the data sockets are
									// closed whatever the last command was.
									CloseDataConn();
								break;
								case '5':
									switch(lastCmdSent.cmd) {
										case FtpCmd.LIST:
											CloseDataConn();
											break;
										case FtpCmd.APPE:
											CloseDataConn();
											break;
										case FtpCmd.STOR:
											CloseDataConn();
											break;
										case FtpCmd.RETR:
											CloseDataConn();
											break;
									}
								break;
								case '6':
									switch(lastCmdSent.cmd) {
										case FtpCmd.LIST:
											CloseDataConn();
										break;
										case FtpCmd.STOR:
											CloseDataConn();
										break;
										case FtpCmd.RETR:
											CloseDataConn();
										break;
										case FtpCmd.APPE:
											CloseDataConn();
										break;
									}
								break;
							}
						break;
						case '5':
							switch(rcode[2]) {
								case '0':
									CloseDataConn();
								break;
								case '1':
									switch(lastCmdSent.cmd) {
										case FtpCmd.LIST:
											CloseDataConn();
										break;
										case FtpCmd.STOR:
											CloseDataConn();
										break;
										case FtpCmd.RETR:
											CloseDataConn();
										break;
										case FtpCmd.APPE:
											CloseDataConn();
										break;
									}
								break;
								case '2':
								break;
							}
						break;
					}
				break;
				case '5':
					switch(rcode[1]) {
						case '0':
							switch(rcode[2]) {
								case '0':
								break;
								case '1':
									CloseDataConn();
								break;
								case '2':
									switch(lastCmdSent.cmd) {
										case FtpCmd.REST:
											switch(lastCmdSent.function) {
												case FtpFunct.Login:
													// 502 to the REST probe means restart is not
													// supported.
													canResume = false;
													break;
											}
										break;
										case FtpCmd.APPE:
											// A refused APPE closes the local stream and the data
											// sockets, and later appends are turned off.
											canAppend = false;
											ioStream.Close();
											CloseDataConn();
										break;
									}
								break;
								case '3':
									switch(lastCmdSent.cmd) {
										case FtpCmd.PASS:
										break;
									}
								break;
								case '4':
									CloseDataConn();
								break;
							}
						break;
						case '3':
							switch(rcode[2]) {
								case '0':
								break;
								case '2':
								break;
								case '1':
								break;
							}
						break;
						case '5':
							switch(rcode[2]) {
								case '0':
									switch(lastCmdSent.cmd) {
										case FtpCmd.RETR:
											CloseDataConn();
										break;
									}
								break;
								case '1':
								break;
								case '2':
								break;
								case '3':
								break;
							}
						break;
						case '4':
						break;
					}
				break;
			}
		}
		/// <summary>
		/// Closes the control socket; errors on close, including a null socket, are ignored.
		/// </summary>
		public void CloseFTPConnection() {
			try {
				ctrlConn.Close();
			} catch (Exception) { }
		}
		private void SpawnDataConn() {
			IPHostEntry ipHost = Dns.Resolve(Dns.GetHostName());
			// Binds the first IPv4 address to port 0, so the system picks a free port, which
			// CreatePortParam then reports to the server.
			IPEndPoint epHost = new IPEndPoint(Array.Find(ipHost.AddressList, a => a.AddressFamily == AddressFamily.InterNetwork), 0);
			dataConn = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			dataConn.Bind(epHost);
			dataConn.Listen(5);
		}
		/// <summary>
		/// Blocks until the server connects to the socket that PORT announced.
		/// </summary>
		private void AcceptDataConn() {
			txConn = dataConn.Accept();
		}
		private void CreatePasvConn(string ipandport) {
			//Split ip and port; the data connection goes to the host of the control connection
			string[] parameter = ipandport.Split(":".ToCharArray());
			IPAddress ctrlHost = ((IPEndPoint)ctrlConn.RemoteEndPoint).Address;
			// Only the port part of "ip:port" is used; the address comes from the control
			// connection.
			int port = Convert.ToInt32(parameter[1]);
			IPEndPoint epHost = new IPEndPoint(ctrlHost, port);
			txConn = new Socket(epHost.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
			txConn.Connect(epHost);
		}
		/// <summary>
		/// Turns the text of a 227 reply into "ip:port". It expects exactly "Entering Passive Mode
		/// (" (23 characters) before the numbers, because the count is fixed.
		/// </summary>
		private string CreatePasvParam(string param) {
			//Remove the leading 23 characters up to and including "(",
			//leaving h1,h2,h3,h4,p1,p2)
			param = param.Remove(0, 23);
			string[] rIP = param.Split(",".ToCharArray());
			string ipAddr = rIP[0] + "." + rIP[1] + "." + rIP[2] + "." + rIP[3];  //ip address to connect with
			// The port is the high byte times 256 plus the low byte. For example, 19,137 gives
			// 19*256+137 = 5001.
			int port = 256*Convert.ToInt32(rIP[4]);
			// Cuts the last field at ')', dropping the parenthesis and the trailing CRLF.
			rIP[5] = rIP[5].Substring(0,rIP[5].IndexOf(')'));
			port += Convert.ToInt32(rIP[5]);  //port to connect to
			ipAddr += ":" + port;
			return ipAddr;			
		}
		/// <summary>
		/// Builds the PORT argument: the four parts of the host's first IPv4 address followed by
		/// the listening port split into high and low bytes.
		/// </summary>
		private string CreatePortParam() {
			//w,x,y,z,a,b
			string ip = Dns.GetHostName();  //full qualified host name
			IPHostEntry ipHost = Dns.GetHostByName(ip);  //IP address
			ip = Array.Find(ipHost.AddressList, a => a.AddressFamily == AddressFamily.InterNetwork).ToString();
			int i = 0;
			// Walks the characters of the dotted address, ending each of the four segments at a
			// '.' or at the end of the text.
			System.Collections.IEnumerator charsInIP = ip.GetEnumerator();
			string[] ipSegments = new string[4];
			// Walks the dotted IPv4 address one character at a time into four segments.
			for (; i < 4; i++) {
				// Steps onto the first character, or past the dot that ended the previous segment.
				charsInIP.MoveNext();
				while (charsInIP.Current.ToString() != ".") {
					ipSegments[i] = ipSegments[i] + charsInIP.Current.ToString();
					if (!charsInIP.MoveNext()) break;
				}
			}
			int port = ((IPEndPoint)dataConn.LocalEndPoint).Port;
			// For example, port 5001 gives p1 = 19 and p2 = 5001 - 4864 = 137.
			int p1 = port / 256;
			int p2 = port - (p1 * 256);
			StringBuilder portParam = new StringBuilder();
			portParam.Append(ipSegments[0]);
			portParam.Append(",");
			portParam.Append(ipSegments[1]);
			portParam.Append(",");
			portParam.Append(ipSegments[2]);
			portParam.Append(",");
			portParam.Append(ipSegments[3]);
			portParam.Append(",");
			portParam.Append(p1);
			portParam.Append(",");
			portParam.Append(p2);
			return portParam.ToString();
		}
		/// <summary>
		/// Send may accept only part of the buffer, so the loop resends from the offset until every
		/// byte has gone out.
		/// </summary>
		private void CmdCtrlSend(byte[] data) {
			int total = ctrlConn.Send(data, 0, data.Length, SocketFlags.None);
			while (total < data.Length) {
				total += ctrlConn.Send(data, total, data.Length - total, SocketFlags.None);
			}
		}
		/// <summary>
		/// Formats a command line as the enum name, a space and the parameter, ending in CRLF, as
		/// in "RETR a.txt\r\n". An empty parameter gives the name and CRLF only, as in "PWD\r\n"; a
		/// null parameter throws.
		/// </summary>
		private string CreateFtpCmd(FtpCmd cmd, string param) {
			StringBuilder ftpcmd = null;
			if (param.Length == 0) {
				ftpcmd = new StringBuilder();
				ftpcmd.Append(cmd.ToString());
				ftpcmd.Append("\r\n");
				return ftpcmd.ToString();
			}
			ftpcmd = new StringBuilder();
			ftpcmd.Append(cmd.ToString());
			ftpcmd.Append(" ");
			ftpcmd.Append(param);
			ftpcmd.Append("\r\n");
			return ftpcmd.ToString();
		}
	}
}
