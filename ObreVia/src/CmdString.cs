/*
 * Holds a command, its parameter string and an FtpFunct value as a mutable value type, copied on
 * assignment.
 */
namespace ObreVia
{
	internal struct CmdString
	{
		public FtpCmd cmd;
		public string param;
		public FtpFunct function;

		// No command sent yet.
		internal static readonly CmdString None = new CmdString(0, FtpCmd.NULL, "");

		internal CmdString(FtpFunct ftpFunct, FtpCmd ftpCmd, string parm)
		{
			function = ftpFunct;
			cmd = ftpCmd;
			param = parm;
		}
	}
}
