// ServiceProviderExample HTMLFILE FOLDER: converts the HTML to XHTML, formats it and saves it
// in FOLDER under the next free Order name.
using System;
using System.IO;
using System.Xml;
using ObreVia;

class Program
{
	static void Main(string[] args)
	{
		ServiceProvider provider = new ServiceProvider();
		XmlDocument document = new XmlDocument();
		// There is no network for the DTD.
		document.XmlResolver = null;
		string xhtml = provider.ConvertHTMLToXML(args[0]);
		// ConvertHTMLToXML has shown its warning.
		if (xhtml == "")
			return;
		document.LoadXml(xhtml);
		StringWriter writer = new StringWriter();
		provider.FormatXMLDOM(document, 0, false, ref writer);
		string name = provider.GetNextOrderFileName(args[1], "xml", "Order.xml");
		provider.SaveContentToFile(Path.Combine(args[1], name), writer.ToString());
		Console.WriteLine("Saved {0}", name);
		Console.Write(writer.ToString());
	}
}
