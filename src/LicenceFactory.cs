using System;
using ZalriLio.Licensing.Client;

// this class deals with decoding the error reports received from the server
class LicenceFactory
{
	// don't call this constructor
	private LicenceFactory()
	{

	}


	internal static string FormatMessage( string strEntity, bool bPlural )
	{
		// The resource string is a format pattern into which the entity name is inserted as {0}.
		return string.Format(bPlural? ClientResources.ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_PLURAL :ClientResources.ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_SINGULAR, strEntity);
	}

	/// <summary>
	/// uses LicenceParser to decode an error report received from the server
	/// </summary>
	/// <param name="strEntity">
	/// The error report, as XML
	/// </param>
	/// <param name="strCaption">The caption of the dialog that shows the report</param>
	/// <returns>A structure the contains the decoded fields.</returns>
	internal static ProductInfo ParseLicenceDetails( string strEntity, string strCaption)
	{
		ProductInfo info = new ProductInfo();

		try
		{
			LicenceParser parser = new LicenceParser();
			parser.Load(strEntity);

			// A missing icon falls back to the default one; the title and description below
			// fall back only when they are empty.
			if( ( info.Icon = parser.GetIcon()) == null)
			{
				info.Icon = ClientResources.Exclam;
			}

			info.Caption = strCaption;
			if( ( info.Title = parser.GetTitle()) == "" )
			{
				info.Title =  ClientResources.ERROR_DEFAULT_TITLE;
			}

			// only an explicit "false" hides the manual button
			string show = parser.GetManualButtonShow();
			info.ShowManualButton = (show != "false");

			if ( ( info.Description = parser.GetDescription()) == "")
			{
				info.Description = ClientResources.ERROR_PAGE_DEFAULT_ERROR_DESCRIPTION;
			}
			info.HelpUrl = parser.GetHelp();
		}
		catch( Exception )
		{
			info.Icon = ClientResources.Exclam;
			info.Title =  ClientResources.ERROR_DEFAULT_TITLE;
			info.Caption = strCaption;
			info.ShowManualButton = true;
			info.Description = strEntity;
			info.HelpUrl = "";
		}

		return info;
	}
} // class LicenceFactory
