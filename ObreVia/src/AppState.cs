namespace ObreVia
{
	// Enumeration for FTP Application States
	internal enum AppState
	{
		/// <summary>
		/// NotConnected is 0, so a default or uninitialized AppState reads as not connected.
		/// </summary>
		NotConnected = 0x0,
		CtrlConnected = 0x1,
		DataConnected = 0x2,
		Connecting = 0x3,
		Initializing = 0x4,
	}
}
