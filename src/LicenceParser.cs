using System.IO;
using System.Xml.Xsl;
using System.Xml;
using System.Drawing;

/// <summary>
/// Read an error report received from the server as XML
/// </summary>
class LicenceParser
{
	/// <summary>
	/// One document per parser. Each Load replaces what the getters read.
	/// </summary>
	private readonly XmlDocument m_xdocXmlDoc;

	internal LicenceParser()
	{
		m_xdocXmlDoc = new XmlDocument();
		m_xdocXmlDoc.XmlResolver = null;
	}

	/// <summary>
	/// Malformed XML throws from here. The getters all select paths under a root element named
	/// "Error", so any other root makes them return their defaults.
	/// </summary>
	internal void Load(string xml) 
	{
		XmlReaderSettings settings = new XmlReaderSettings();
		settings.DtdProcessing = DtdProcessing.Parse;
		settings.MaxCharactersFromEntities = 10000000L;
		settings.XmlResolver = null;
		using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
		{
			m_xdocXmlDoc.Load(reader);
		}
	}

	/// <summary>
	/// Check if a manual button is required to be displayed if an error is shown
	/// </summary>
	/// <remarks>
	/// Examine the node: do not crash if it does not exist
	/// </remarks>
	internal string GetManualButtonShow()
	{
		XmlNode xn = m_xdocXmlDoc.SelectSingleNode("Error/ManualButton");
		
		if (xn == null)
			return "";

		if (xn.Attributes["show"] == null) 
			return "";

		// Returns "" both when the node is missing and when the attribute is missing. Callers
		// cannot tell the two cases apart.
		return xn.Attributes["show"].Value;
	}

	/// <summary>
	/// Get the title message for this error page
	/// </summary>
	internal string GetTitle()
	{
		XmlNode xn = m_xdocXmlDoc.SelectSingleNode("Error/Title");

		// if node does not exist, return empty string
		if (xn == null)
			return "";

		return LicenseHelper.ReplaceProductNames(xn.InnerText);
	}

	/// <summary>
	/// Get the URL to the help page for this error
	/// </summary>
	internal string GetHelp()
	{
		XmlNode xn = m_xdocXmlDoc.SelectSingleNode("Error/Help");

		// if node does not exist, return empty string
		if (xn == null)
			return "";

		return LicenseHelper.ReplaceProductNames(xn.InnerText);
	}

	/// <summary>
	/// Get the icon image for this message
	/// </summary>
	internal Image GetIcon()
	{
		XmlNode xn = m_xdocXmlDoc.SelectSingleNode("Error/Icon");
		try
		{
			// Any failure while decoding the icon gives null, the same result as a missing node.
			return xn == null ? null : ImageSerializer.FromXml(xn.InnerXml, "IMAGE_ICON");
		} catch {
			return null;
		}
	}

	/// <summary>
	/// Get the description converted to RTF
	/// </summary>
	internal string GetDescription()
	{
		XmlNode xn = m_xdocXmlDoc.SelectSingleNode("Error/Description");

		// if node does not exist, return empty string
		if (xn == null)
			return "";

		// Uses InnerXml rather than InnerText, so markup in the description reaches the
		// HTML-to-RTF converter. The result is "" when that markup does not parse.
		return HtmlTextConverter.ConvertToText(LicenseHelper.ReplaceProductNames(xn.InnerXml));
	}
}
