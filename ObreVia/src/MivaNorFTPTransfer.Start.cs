using System;
using System.Net.Sockets;
using System.Text;
using System.Collections;

namespace ObreVia
{
	public partial class MivaNorFTPTransfer
	{
		/// <summary>
		/// Connects to the server, reads its greeting and logs in.
		/// </summary>
		public MivaNorFTPTransfer(string server, int port, string user, string password) {
			commandQueue = new ArrayList();
			replyCmd = new StringBuilder();
			dirListing = new ArrayList();
			ctrlConn = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
			try {
				ctrlConn.Connect(server, port);
			} catch (SocketException) { }
			if (!CmdCtrlConnect() || !GetWelcomeMsg()) {
				Console.WriteLine("{0}No FTP server at {1}:{2}", ERROR, server, port);
				CloseFTPConnection();
				return;
			}
			userName = user;
			passWord = password;
			Login();
		}
		/// <summary>
		/// ObreVia HOST PORT USER PASSWORD: reads typed commands until the connection is closed;
		/// relogin returns from the command loop, exit closes the connection.
		/// </summary>
		[STAThread]
		static void Main(string[] args) {
			if (args.Length < 4) {
				Console.WriteLine("Usage: ObreVia HOST PORT USER PASSWORD");
				return;
			}
			MivaNorFTPTransfer ftp = new MivaNorFTPTransfer(args[0], Convert.ToInt32(args[1]), args[2], args[3]);
			while (ftp.CmdCtrlConnect()) {
				ftp.FtpCmdBuilder();
			}
		}
		private void SendFtpCmd(FtpCmd cmd, string param, FtpFunct function) {
			lastCmdSent = new CmdString(function, cmd, param);
			CmdCtrlSend(Encoding.ASCII.GetBytes(CreateFtpCmd(cmd, param)));
		}
	}
}
