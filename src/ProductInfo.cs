using System.Drawing;

/// <summary>
/// The fields decoded from a server error report by LicenceFactory.ParseLicenceDetails, and the
/// caption of the dialog that shows it.
/// </summary>
class ProductInfo
{
	internal Image Icon;
	internal string Caption;
	internal string Title;
	internal string Description;
	internal string HelpUrl;
	internal bool ShowManualButton;
}
