using System.Drawing;

/// <summary>
/// The fields decoded from a server error report by LicenceFactory.ParseLicenceDetails: Logo is
/// the icon, ProductName the title, Edition the description, Version the help URL, IsTrial whether
/// the manual button is shown and ProductKey the dialog's caption.
/// </summary>
class ProductInfo
{
	internal Image Logo;
	internal string ProductKey;
	internal string ProductName;
	internal string Edition;
	internal string Version;
	internal bool IsTrial;
}
