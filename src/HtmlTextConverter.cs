using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Xsl;
using ZalriLio.Licensing.Client;

/// <summary>
/// Has only static members. The private constructor prevents instances.
/// </summary>
class HtmlTextConverter
{
	private HtmlTextConverter() {
	}

	private static XslCompiledTransform LoadXSLT()
	{
		XslCompiledTransform xslt = new XslCompiledTransform();
		XmlDocument doc = new XmlDocument();
		doc.LoadXml(ClientResources.Html2Rtf);
		xslt.Load(doc);
		return xslt;
	}

	/// <summary>
	/// The stylesheet is compiled once, on first use of the class. If the resource fails to load,
	/// every later call fails with a type initialization error.
	/// </summary>
	private static readonly XslCompiledTransform m_tForRtf = LoadXSLT();

	/// <summary>
	/// Process a string, converting embedded HTML into RTF
	/// </summary>

	internal static string ConvertToText(string strHTML) {

		// Only text starting with "<p", in any case, is wrapped. For example "<P>Hi</P>" becomes
		// "<html><body><P>Hi</P></body></html>".
		if (strHTML.ToLower().StartsWith("<p")) {
			// HTML detected, wrap it in <html+body> tags for slightly more
			// robust conversion to RTF. 
			StringBuilder strMyHTML = new StringBuilder(strHTML, strHTML.Length + 20);
			strMyHTML.Insert(0, "<html><body>");
			strMyHTML.Append("</body></html>");
			strHTML = strMyHTML.ToString();
		}

		// if the string contains valid HTML or valid xHTML, this will return it
		// converted to RTF. If not, return an empty string
		try {
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.ProhibitDtd = false;
			settings.MaxCharactersFromEntities = 10000000L;
			settings.XmlResolver = null;
			settings.ValidationType = ValidationType.None;
			settings.IgnoreComments = true;
			settings.IgnoreProcessingInstructions = true;
			settings.ConformanceLevel = ConformanceLevel.Auto;

			XmlReader reader = XmlReader.Create(new StringReader(strHTML), settings);

			StringWriter result = new StringWriter();
			m_tForRtf.Transform(reader, null, result);

			return result.ToString();
		}
		catch (XmlException) {
			// Only XmlException is caught. Markup that does not parse gives "", which callers read
			// as "show the text as it is". Transform errors still propagate.
			return "";
		}

	}
}
