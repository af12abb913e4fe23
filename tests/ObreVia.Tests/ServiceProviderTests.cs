/*
 * Tests check ServiceProvider helpers that turn HTML into strict XHTML, indent an XML DOM, choose
 * the next numbered order file name, read and save text, and report the operating system name.
 * Each test gets a new provider and a new folder from Desktop.NewFolder.
 */
using System;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using System.Xml;
using ObreVia;
using Xunit;

public class ServiceProviderTests
{
	readonly ServiceProvider provider = new ServiceProvider();
	readonly string folder = Desktop.NewFolder();

	[Fact]
	public void ConvertHTMLToXMLGivesStrictXhtml()
	{
		string html = Path.Combine(folder, "page.html");
		File.WriteAllText(html, "<html><head><title>Tom & Jerry</title></head><body><p></p><p>Cats</p></body></html>");
		string xhtml = provider.ConvertHTMLToXML(html);
		Assert.StartsWith("<?xml version=\"1.0\"", xhtml);
		Assert.Contains("<!DOCTYPE html PUBLIC \"-//W3C//DTD XHTML 1.0 Strict//EN\"", xhtml);
		Assert.Contains("<title>Tom &amp; Jerry</title>", xhtml);
		// Splitting on "<p" counts its occurrences, so the empty paragraph must be dropped and
		// only "<p>Cats" kept.
		Assert.Equal(1, xhtml.Split(new[] { "<p" }, StringSplitOptions.None).Length - 1);
	}

	[Fact]
	public void ConvertHTMLToXMLOfAMissingFileWarnsAndGivesNothing()
	{
		// Answer runs on another task while the conversion blocks; a false result is reported as
		// no warning box having appeared.
		Task<bool> answer = Task.Run(() => Desktop.Answer("Message", null));
		Assert.Equal("", provider.ConvertHTMLToXML(Path.Combine(folder, "missing.html")));
		Assert.True(answer.Result, "no warning box");
	}

	[Fact]
	public void FormatXMLDOMIndentsOneTabPerLevel()
	{
		XmlDocument document = new XmlDocument();
		document.LoadXml("<a x=\"1\"><b> text\n</b><!--note--><c><d/></c><![CDATA[1<2]]></a>");
		StringWriter writer = new StringWriter();
		provider.FormatXMLDOM(document, 0, false, ref writer);
		// Traced: the text " text\n" is trimmed and followed by a newline and indent, the comment
		// and CDATA are each followed by a blank line, and the empty d is written as <d></d>.
		// Removing \r makes the check independent of newline style.
		Assert.Equal("<a x=\"1\">\n\t<b>text\n\t</b>\n\t<!--note-->\n\n\t<c>\n\t\t<d></d>\n\t</c>\n\t<![CDATA[1<2]]>\n\n</a>\n\n", writer.ToString().Replace("\r", ""));
	}

	[Fact]
	public void GetNextOrderFileNameCountsTheNamesPresent()
	{
		File.WriteAllText(Path.Combine(folder, "Order1.txt"), "");
		File.WriteAllText(Path.Combine(folder, "order2.txt"), "");
		File.WriteAllText(Path.Combine(folder, "Other.txt"), "");
		// Order1 and order2 match regardless of case and Other does not, so two are present and
		// the next is Order3.
		Assert.Equal("Order3.txt", provider.GetNextOrderFileName(folder, "txt", "Order.txt"));
		Assert.Equal("Untitled1.txt", provider.GetNextOrderFileName(folder, "txt", ""));
	}

	[Fact]
	public void FileHelpersReadWithLineFeedsAndSaveInPlaceOfTheOldFile()
	{
		string file = Path.Combine(folder, "a.txt");
		File.WriteAllText(file, "one\r\ntwo\r\n");
		// CRLF becomes LF, and every line, the last included, ends with \n.
		Assert.Equal("one\ntwo\n", provider.GetContentFromFile(file));
		provider.SaveContentToFile(file, "3");
		Assert.Equal("3", File.ReadAllText(file));
		MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes("x\r\ny"));
		stream.ReadByte();
		// A byte was already read, yet the result starts with x, so the helper reads from the
		// start rather than the current position; the reader below behaves the same way.
		Assert.Equal("x\ny\n", provider.GetContentFromStream(stream));
		StreamReader reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes("p\r\nq")));
		reader.ReadLine();
		Assert.Equal("p\nq\n", provider.GetContentFromFileSream(reader));
	}

	[Fact]
	public void GetOperatingSystemNameIsEmptyOffWindows()
	{
		Assert.Equal("", provider.GetOperatingSystemName());
	}
}
