using System;
using ZalriLio.Licensing.Client;

// this class deals with decoding the embedded licence `properties`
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
	/// uses LicenceParser to decode the embedded 'properties' of a licence
	/// </summary>
	/// <param name="strEntity">
	/// Embedded properies of the licence
	/// </param>
	/// <param name="strDefaultLicenceName">The product key to store</param>
	/// <returns>A structure the contains the decoded fields.</returns>
	internal static ProductInfo ParseLicenceDetails( string strEntity, string strDefaultLicenceName)
	{
		ProductInfo lb;
		lb = new ProductInfo();

		try
		{
			LicenceParser rk = new LicenceParser();
			rk.Load(strEntity);

			// A null licence type falls back to the default name; the product name and edition
			// below fall back only when they are empty.
			if( ( lb.Logo = rk.GetIcon()) == null)
			{
				lb.Logo = ClientResources.Exclam;
			}

			lb.ProductKey = strDefaultLicenceName;
			if( ( lb.ProductName = rk.GetTitle()) == "" )
			{
				lb.ProductName =  ClientResources.ERROR_DEFAULT_TITLE;
			}

			// only an explicit "false" counts as false
			string def = rk.GetManualButtonShow();
			// Anything other than the exact string "false", including null, marks the licence as a
			// trial.
			lb.IsTrial = (def != "false");

			if ( ( lb.Edition = rk.GetDescription()) == "")
			{
				lb.Edition = ClientResources.ERROR_PAGE_DEFAULT_ERROR_DESCRIPTION;
			}
			lb.Version = rk.GetHelp();
		}
		catch( Exception )
		{
			lb.Logo = ClientResources.Exclam;
			lb.ProductName =  ClientResources.ERROR_DEFAULT_TITLE;
			lb.ProductKey = strDefaultLicenceName;
			lb.IsTrial = true;
			lb.Edition = strEntity;
			lb.Version = "";
		}

		return lb;
	}
} // class LicenceFactory
