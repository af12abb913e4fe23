namespace ObreVia
{
	// Enumeration for FTP Comamnd Queueing
	internal enum QueueCmd
	{
		/// <summary>
		/// SendFile is 0, so default(QueueCmd) is SendFile.
		/// </summary>
		SendFile = 0x0,
		GetFile = 0x1,
	}
}
