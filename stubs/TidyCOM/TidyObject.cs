// Stand-in for the TidyCOM component, which can't be had here. It hands the work on to
// Debian's libtidy (package libtidy5deb1) and has only the members that ObreVia calls.
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TidyCOM
{
	public class TidyOptions
	{
		public string Doctype = "auto";
		public bool Clean;
		public bool QuoteAmpersand = true;
		public bool QuoteNbsp = true;
		public bool DropEmptyParas = true;
		// libtidy 5.6 has no drop-font-tags option and always keeps font tags.
		public bool DropFontTags;
		public bool OutputXhtml;
		public bool AddXmlDecl;
	}

	public class TidyObject
	{
		const string Lib = "libtidy.so.5deb1";
		[DllImport(Lib)] static extern IntPtr tidyCreate();
		[DllImport(Lib)] static extern void tidyRelease(IntPtr doc);
		[DllImport(Lib)] static extern IntPtr tidySetErrorFile(IntPtr doc, string path);
		[DllImport(Lib)] static extern int tidyOptParseValue(IntPtr doc, string name, string value);
		[DllImport(Lib)] static extern int tidyParseString(IntPtr doc, byte[] content);
		[DllImport(Lib)] static extern int tidyCleanAndRepair(IntPtr doc);
		[DllImport(Lib)] static extern int tidySaveString(IntPtr doc, byte[] buffer, ref uint length);

		public TidyOptions Options = new TidyOptions();

		/// <summary>
		/// Parses, cleans and repairs the HTML with the options set, and returns the output text.
		/// </summary>
		public string TidyMemToMem(string html)
		{
			IntPtr doc = tidyCreate();
			try
			{
				// Tidy's report goes nowhere, as a component's would.
				tidySetErrorFile(doc, "/dev/null");
				Set(doc, "doctype", Options.Doctype);
				Set(doc, "clean", YesNo(Options.Clean));
				Set(doc, "quote-ampersand", YesNo(Options.QuoteAmpersand));
				Set(doc, "quote-nbsp", YesNo(Options.QuoteNbsp));
				Set(doc, "drop-empty-paras", YesNo(Options.DropEmptyParas));
				Set(doc, "output-xhtml", YesNo(Options.OutputXhtml));
				Set(doc, "add-xml-decl", YesNo(Options.AddXmlDecl));
				if (tidyParseString(doc, Encoding.UTF8.GetBytes(html + "\0")) < 0 || tidyCleanAndRepair(doc) < 0)
					throw new Exception("Tidy could not read the HTML");
				uint length = 0;
				tidySaveString(doc, null, ref length);
				byte[] output = new byte[length];
				if (tidySaveString(doc, output, ref length) < 0)
					throw new Exception("Tidy could not write the XHTML");
				return Encoding.UTF8.GetString(output, 0, (int)length);
			}
			finally
			{
				tidyRelease(doc);
			}
		}

		static string YesNo(bool value)
		{
			return value ? "yes" : "no";
		}

		static void Set(IntPtr doc, string name, string value)
		{
			if (tidyOptParseValue(doc, name, value) == 0)
				throw new Exception("Tidy has no value " + value + " for " + name);
		}
	}
}
