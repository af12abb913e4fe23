namespace ObreVia
{
	// Enumeraion structure to hold the list of FTP functions available to us.
	internal enum FtpFunct
	{
		/// <summary>
		/// GetFile is 0, so default(FtpFunct) is GetFile. Append new functions after 20 to keep the
		/// existing codes unchanged.
		/// </summary>
		GetFile = 0,
		SendFile = 1,
		Connect = 2,
		ShowDir = 3,
		DeleteDir = 4,
		CreateDir = 5,
		MivaNorFTPTransfer = 6,
		Login = 7,
		Exit = 8,
		Help = 9,
		ChangeDir = 10,
		CurrentDir = 11,
		AppendSendFile = 12,
		RenameFile = 13,
		DeleteFile = 14,
		CommandQueue = 15,
		QueueSend = 16,
		QueueGet = 17,
		PasvShowDir = 18,
		PasvSendFile = 19,
		PasvGetFile = 20
	}
}
