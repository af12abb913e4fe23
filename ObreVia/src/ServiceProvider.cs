/*
 * Gathers independent helpers for reading and saving text, tidying HTML, naming the platform,
 * numbering file names and writing indented XML. The three readers rebuild content line by line,
 * ending every line with "\n", and close the reader they use. ConvertHTMLToXML reads its input
 * through GetContentFromFile and hands it to the Tidy COM object. ConvertHTMLToXML,
 * GetOperatingSystemName and GetNextOrderFileName return an empty string on any exception.
 * FormatXMLDOM recurses through a node tree, writing into one shared StringWriter.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Xml ;
using System.Text ;

using TidyCOM;

namespace ObreVia
{
	public class ServiceProvider
	{
		public ServiceProvider()
		{
		}
		/// <summary>
		/// Example: a file holding "a\r\nb" yields "a\nb\n"; an empty file yields an empty string
		/// because Peek returns -1 at once.
		/// </summary>
		public string GetContentFromFile(string filename)
		{
			StringBuilder Conts = new StringBuilder();
			Conts.Length = 0;
			StreamReader sr = new StreamReader(filename);
			sr.BaseStream.Seek(0, SeekOrigin.Begin);
			while(sr.Peek() > -1)
			{
				Conts.Append(sr.ReadLine());
				Conts.Append("\n");
			}
			sr.Close();
			return Conts.ToString();
		}
		
		/// <summary>
		/// Takes over the reader: closing it also closes its stream, so the caller cannot use
		/// either afterwards.
		/// </summary>
		public string GetContentFromFileSream(StreamReader sr)
		{
			StringBuilder Conts = new StringBuilder();
			Conts.Length = 0;
			// Rewinds the underlying stream and drops what the reader had buffered, so reading
			// starts at the beginning even if it was partly read; the reader, and so the stream,
			// is closed afterwards.
			sr.BaseStream.Seek(0, SeekOrigin.Begin);			
			sr.DiscardBufferedData();
			while(sr.Peek() > -1)
			{
				Conts.Append(sr.ReadLine());
				Conts.Append("\n");
			}

			sr.Close();
			return Conts.ToString();
		}

		/// <summary>
		/// Deleting first matters because OpenWrite does not truncate, so shorter new content would
		/// otherwise leave the old file's tail behind.
		/// </summary>
		public void SaveContentToFile(string fileName,string Content)
	{
			File.Delete(fileName);   
			FileStream fsFileStream = File.OpenWrite(fileName);
			using (StreamWriter sw = new StreamWriter(fsFileStream))
			    sw.Write(Content);
			fsFileStream.Close();
	}

/// <summary>
/// The stream is rewound, so it must support seeking, and it is closed along with the reader at the
/// end.
/// </summary>
public string GetContentFromStream(Stream fileStream)
	{

		StringBuilder Conts = new StringBuilder();
		Conts.Length = 0;
		StreamReader sr = new StreamReader(fileStream);
		sr.BaseStream.Seek(0, SeekOrigin.Begin);			
		while(sr.Peek() > -1)
		{
			Conts.Append(sr.ReadLine());
			Conts.Append("\n");
		}

		sr.Close();
		return Conts.ToString();
	}


		/// <summary>
		/// Returns tidied XHTML with an XML declaration and strict doctype, or an empty string
		/// after a warning box if reading or conversion fails.
		/// </summary>
		public string ConvertHTMLToXML(string HTMLFile)
		{
			string strHTMLContents = "";
			
			try
			{
				string theFile = GetContentFromFile(HTMLFile);
				TidyObject to = new TidyObject(); 
				to.Options.Doctype = "strict";
				to.Options.Clean = false;
				to.Options.QuoteAmpersand= true;
				to.Options.QuoteNbsp= false;
				to.Options.DropEmptyParas= true;
				to.Options.DropFontTags= false;
				to.Options.OutputXhtml = true;
				to.Options.AddXmlDecl= true;
				strHTMLContents = to.TidyMemToMem(theFile);				
			}
			catch (Exception e)
			{
				// error in reading or converting the file.
				MessageBox.Show(e.Message,"Message",System.Windows.Forms.MessageBoxButtons.OK,System.Windows.Forms.MessageBoxIcon.Warning);
			}
			return strHTMLContents;
		}

		public string GetOperatingSystemName()
		{
			string sName = "";
			try
			{
				OperatingSystem os = Environment.OSVersion;
				Version vs = os.Version;
				// NT 5.0 is Windows 2000; any higher 5.x minor, such as 5.1, counts as Windows XP.
				if (os.Platform == PlatformID.Win32NT && vs.Major == 5)
				{
					if (vs.Minor > 0)
					{
						sName = "Windows XP";
					}
					else
					{
						sName = "Windows 2000";
					}
				}
				else if (os.Platform == PlatformID.Win32NT && vs.Major <= 4)
				{
					sName = "Windows NT 4";
				}
				else if (os.Platform == PlatformID.Win32Windows)
				{
					// On the 9x line a minor of 0, as in 4.0, means Windows 95; minors 1 to 89
					// (4.10) mean Windows 98 and 90 or more (4.90) Windows ME.
					if (vs.Major >= 4 && vs.Minor > 0)
					{
						if (vs.Minor < 90)
						{
							sName = "Windows 98";
						}
						else
						{
							sName = "Windows ME";
						}
					}
					else
					{
						sName = "Windows 95";
					}
				}
				else if (os.Platform == PlatformID.Win32S)
				{
					sName = "Windows 32s";
				}
			}
			catch (Exception)
			{
				return "";
			}


			return sName;
		}

		/// <summary>
		/// Example: for SearchName Report.txt with Report1.txt and Report2.txt in Path, each longer
		/// name starting with REPORT adds one, giving Report3.txt; the result counts matches rather
		/// than reading their numbers.
		/// </summary>
		public string GetNextOrderFileName(string Path, string SearchExtension, string SearchName)
		{
			string strValue = "";
			try
			{
				StringBuilder sExtension = new StringBuilder();
				sExtension.Append("*.");
				sExtension.Append(SearchExtension);
				string[] fName = Directory.GetFiles(Path, sExtension.ToString());
				// remove the post fix of the search name
				int removePos = SearchName.LastIndexOf(".");
				if (removePos != -1)
				{
					SearchName = SearchName.Remove(removePos, SearchName.Length - removePos);
				}
				//see the the length of the file to be saved			
				string sName = SearchName;
				string sCloneSearchName = SearchName;
				if (sName.Length == 0)
				{
					// A name with nothing before its last dot, such as .txt, becomes Untitled.
					sCloneSearchName = "Untitled"; 
					sName = sCloneSearchName;
				}
				sName = sName.ToUpper();			

				int nOrderFile = 1;
				string sFoundName;
				string sCSFoundName;
				foreach(string s in fName)
				{
					//get the File name from the absolute path
					sFoundName = s.Remove(0, (s.LastIndexOf(System.IO.Path.DirectorySeparatorChar) + 1));
					sCSFoundName = "";
					//Length of found file is greater than that of the seach name
					if (sFoundName.Length > sName.Length)
					{
						// Comparison covers only the leading characters, in upper case, so
						// report7.TXT also matches REPORT.
						sCSFoundName = sFoundName.Substring(0, sName.Length);
						sCSFoundName = sCSFoundName.ToUpper();
						if (sCSFoundName == sName)
						{
							nOrderFile = nOrderFile + 1 ;
						}
					}
				}
				StringBuilder sFinalFile = new StringBuilder();
				sFinalFile.Append(sCloneSearchName);
				sFinalFile.Append(nOrderFile.ToString());
				sFinalFile.Append(".");
				sFinalFile.Append(SearchExtension);
				strValue = sFinalFile.ToString();			
			}
			catch (Exception)
			{
				// Just ignore.
			}
			return strValue;
		}

		/// <summary>
		/// Level 1 gets no tabs and each child one more; lastElem tells whether the previous output
		/// left a line open, so a following element or doctype first ends it.
		/// </summary>
		public void FormatXMLDOM(XmlNode pNode, int Level, bool lastElem, ref StringWriter strFormatedXML)
		{
			string nodeName = pNode.Name;
			char xmlWhiteSpaceChar = '\t';
			XmlNodeType nType = pNode.NodeType ; 
			StringBuilder sbTabs = new StringBuilder();
			switch (nType)
			{

				case XmlNodeType.Element:

					if (lastElem == true)
					{
						strFormatedXML.WriteLine("");
					}

					for(int i=1; i < Level; i++)
					{
						sbTabs.Append(xmlWhiteSpaceChar);
					}

					sbTabs.Append("<");
					sbTabs.Append(nodeName);

					if (pNode.Attributes != null)
					{
						StringBuilder sbAttr = new StringBuilder();
						foreach (XmlAttribute xmlAttrs in pNode.Attributes) 
						{
							sbAttr.Append(" ");
							// OuterXml keeps each attribute's name, quotes and escaped value, so
							// it is copied back as written.
							sbAttr.Append(xmlAttrs.OuterXml);
						}

						sbTabs.Append(sbAttr.ToString());
						sbTabs.Append(">");
					}
					// Handed to the children, so the first child element starts on a new line
					// while trimmed text stays on the tag's line.
					lastElem = true;
					strFormatedXML.Write(sbTabs.ToString());

					break;

				case XmlNodeType.Text:
				case XmlNodeType.CDATA:
				case XmlNodeType.Comment:

					lastElem = false;

					string theValue1 = pNode.OuterXml;
				

					if (theValue1.Length > 0)
					{

						if (nType == XmlNodeType.Comment || nType == XmlNodeType.CDATA)
						{
							if (lastElem == true)
							{
								strFormatedXML.WriteLine("");
							}
							for(int i=1; i < Level; i++)
							{
								sbTabs.Append(xmlWhiteSpaceChar);
							}

							sbTabs.Append(theValue1);
						}
						else
						{
							if (nType == XmlNodeType.Text  )
							{
								theValue1 = theValue1.Trim();
								sbTabs.Append(theValue1);
							}
						}
						lastElem = true;

						strFormatedXML.WriteLine(sbTabs);
					}
					break;

				case XmlNodeType.XmlDeclaration:

					string thePI = pNode.OuterXml;
					for(int i=1; i < Level; i++)
					{
						sbTabs.Append(xmlWhiteSpaceChar);
					}

					sbTabs.Append(thePI);
					strFormatedXML.WriteLine(sbTabs);
					break;

				case XmlNodeType.DocumentType:

					string theDocType = pNode.OuterXml;
					if (lastElem == true)
					{
						strFormatedXML.WriteLine("");
					}

					for(int i=1; i < Level; i++)
					{
						sbTabs.Append(xmlWhiteSpaceChar);
					}

					sbTabs.Append(theDocType);
					strFormatedXML.WriteLine(sbTabs);
					break;

				case XmlNodeType.Attribute:
				case XmlNodeType.Document:
					break;
			}
			XmlNode xmlChldNode = pNode.FirstChild;
			while(xmlChldNode != null)
			{
				FormatXMLDOM(xmlChldNode , (Level + 1), lastElem, ref strFormatedXML);
				// Later children get false; a childless element keeps true and closes on the same
				// line, as <a></a>, while one with children indents its closing tag.
				lastElem = false;
				xmlChldNode = xmlChldNode.NextSibling;
			}
			if (nType == XmlNodeType.Element)
			{
				StringBuilder sbEleName = new StringBuilder();
				if (lastElem == false)
				{
					for(int i=1; i < Level; i++)
					{
						sbEleName.Append(xmlWhiteSpaceChar);
					}
				}
				sbEleName.Append("</");
				sbEleName.Append(nodeName);
				sbEleName.Append(">");
				strFormatedXML.Write(sbEleName.ToString());
				strFormatedXML.WriteLine("");
			}
			else
				if (nType == XmlNodeType.Comment || nType == XmlNodeType.CDATA || nType == XmlNodeType.ProcessingInstruction || nType == XmlNodeType.Document )
			{
				// Comments and CDATA already ended their line above, so this extra break leaves a
				// blank line after them.
				strFormatedXML.WriteLine("");
			}

		}
	}
}
