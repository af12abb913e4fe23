using System;
using System.Text;
namespace ObreVia
{
	class FileInfoNode
	{
		private DateTime dt;
		private string permissions;
		private string owner;
		private string group;
		private string month;
		private string day;
		private string filename;
		private string time;
		private string date;
		private string list;
		private long size;
		private int inode;
		private int year;
		private bool autoAppend;
		private bool autoResume;
		private bool isDir;

		internal FileInfoNode(string theList)
		{
			list = theList;
		}

		internal bool Parse()
		{
			string[] columns = list.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);

			// if there are 9 or more columns lets break them up
			if (columns.Length >= 9)
			{
				string[] theParse = new string[9];
				// grab the first eight nodes
				for (int i = 0; i < 8; i++)
				{
					// Takes the next column off the front, then strips the run of spaces after it,
					// so whatever is left after eight columns is the filename, spaces included.
					theParse[i] = list.Substring(0, list.IndexOf(" "));
					list = list.Remove(0, list.IndexOf(" "));

					while (list.IndexOf(" ") == 0)
						list = list.Remove(0, 1);
				} // ends for loop

				time = "";
				permissions = theParse[0];

				// Permission strings must be exactly ten characters, such as "drwxr-xr-x"; the
				// leading "d" marks a directory.
				if (permissions.Length != 10)
					return false;

				if (permissions.StartsWith("d"))
					isDir = true;
				else
					isDir = false;

				inode = Convert.ToInt32(theParse[1]);
				owner = theParse[2];
				group = theParse[3];
				size = Convert.ToInt64(theParse[4]);
				month = theParse[5];
				day = theParse[6];

				int hour = 0;
				string min = "00";
				string noonq = "AM";

				// The eighth column holds either a year ("2004") or a time ("14:05"); a time means
				// the current year, or the year before for a date ahead of today, and hour and
				// minute are taken from it.
				if (theParse[7].IndexOf(":") == -1)
				{
					year = Convert.ToInt32(theParse[7]);
				}
				else
				{
					year = DateTime.Now.Year;
					time = theParse[7];
					hour = Convert.ToInt32(time.Substring(0, time.IndexOf(":")));
					min = time.Substring(time.IndexOf(":") + 1);
				} // ends if/else

				filename = list;
				StringBuilder sb = new StringBuilder();
				sb.Append(month);
				sb.Append(" ");
				sb.Append(day);
				sb.Append(" ");
				sb.Append(year);
				// Parses text such as "Mar 7 2004" with the invariant culture, since listings name
				// months in English; an unrecognised month or a non-numeric column throws rather
				// than returning false.
				dt = DateTime.Parse(sb.ToString(), System.Globalization.CultureInfo.InvariantCulture);
				// A time is shown for the last six months, so a date more than a day ahead is last
				// year's (a December file listed in January).
				if (time.Length > 0 && dt > DateTime.Now.AddDays(1))
				{
					year--;
					dt = dt.AddYears(-1);
				}

				sb = new StringBuilder();
				sb.Append(dt.Month);
				sb.Append("/");
				sb.Append(dt.Day);
				sb.Append("/");
				sb.Append(year);
				date = sb.ToString();

				// Converts to 12-hour form: 14:05 becomes 2:05 PM, 12:30 becomes 12:30 PM and
				// 00:15 becomes 12:15 AM. A year-only entry keeps the 12:00 AM default.
				if (hour >= 12)
				{
					noonq = "PM";
					hour -= 12;
				} // ends if (hour...
				if (hour == 0)
					hour = 12;

				sb = new StringBuilder();
				sb.Append(date);
				sb.Append(" ");
				sb.Append(hour);
				sb.Append(":");
				sb.Append(min);
				sb.Append(" ");
				sb.Append(noonq);
				date = sb.ToString();

				return true;
			} // ends if (columns.Length)
			else
				return false;
		} // ends method Parse()

		// accessors
		internal bool IsDirectory { get { return isDir; } }
		internal string Permissions { get { return permissions; } }
		internal string Owner { get { return owner; } }
		internal string Group { get { return group; } }
		internal string Date { get { return date; } }
		internal string Filename { get { return filename; } }
		internal long Size { get { return size; } }
	}
}
