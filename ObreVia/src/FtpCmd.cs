namespace ObreVia
{
	// Enumeraion structure to hold the list of FTP COmmands
	internal enum FtpCmd
	{
		/// <summary>
		/// The values are explicit, so reordering members keeps each command's number.
		/// </summary>
		CWD = 0x0,
		DELE = 0x1,
		PASS = 0x2,
		PORT = 0x3,
		RETR = 0x4,
		STOR = 0x5,
		TYPE = 0x6,
		USER = 0x7,
		ABOR = 0x8,
		LIST = 0x9,
		PWD = 0xa,
		QUIT = 0xb,
		CLOSE = 0xc,
		CONNECT = 0xd,
		RNTO = 0xe,
		APPE = 0xf,
		RNFR = 0x10,
		RMD = 0x11,
		MKD = 0x12,
		REST = 0x13,
		PASV = 0x14,
		/// <summary>
		/// NULL is a member like the others, 0x15, not a missing value.
		/// </summary>
		NULL = 0x15,
	}
}
