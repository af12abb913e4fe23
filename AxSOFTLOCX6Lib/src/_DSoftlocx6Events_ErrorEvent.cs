namespace AxSOFTLOCX6Lib
{
	/// <summary>
	/// Arguments of the control's Error event; handlers may change description and cancelDisplay.
	/// </summary>
	public class _DSoftlocx6Events_ErrorEvent
	{
		public short number;
		public string description;
		public int scode;
		public string source;
		public string helpFile;
		public int helpContext;
		public bool cancelDisplay;

		public _DSoftlocx6Events_ErrorEvent(short number, string description, int scode, string source, string helpFile, int helpContext, bool cancelDisplay)
		{
			this.number = number;
			this.description = description;
			this.scode = scode;
			this.source = source;
			this.helpFile = helpFile;
			this.helpContext = helpContext;
			this.cancelDisplay = cancelDisplay;
		}
	}
}
