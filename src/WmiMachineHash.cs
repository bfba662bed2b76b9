/*
 * Builds a machine identifier from WMI data and manages stored licences. ComputeMachineHash
 * connects to root\cimv2 on the named machine and reads three values: the computer system name,
 * the first local disk's volume serial number, and the first IP-enabled adapter's MAC address. It
 * fills defaults for the last two and passes all three to MachineSecurity to build a key. The
 * remaining methods work through Licence to load licences with a fallback, generate keys, apply a
 * server acknowledgement, and clear activations for every product subkey registered under a
 * component.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Management;
using System.Xml;
using ZalriLio.Licensing.Client;

internal static class WmiMachineHash
{
	#region Delegate and event utils for ComputeMachineHash

	private delegate void ManagementObjectAction(ManagementObject obj);

	/// <summary>
	/// Each result object is passed to acceptMethod and then disposed, so a callback must copy any
	/// value it needs instead of keeping the object.
	/// </summary>
	private static void foreachManagementObject(ManagementScope scope, string query, ManagementObjectAction acceptMethod)
	{
		ObjectQuery objectQuery = new ObjectQuery(query);
		using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(scope, objectQuery))
		{
			using (ManagementObjectCollection queryCollection = searcher.Get())
			{
				foreach (ManagementObject obj in queryCollection)
				{
					acceptMethod(obj);
					obj.Dispose();
				}
			}
		}
	}

	/// <summary>
	/// Only the first result's property is kept, because the ret.Length check skips later results.
	/// An empty result set gives String.Empty.
	/// </summary>
	private static string getWmiProperty(ManagementScope scope, string query, string propertyName)
	{
		string ret = String.Empty;
		foreachManagementObject(scope, query,
			delegate(ManagementObject obj)
			{
				// A null property value makes ToString throw; inside ComputeMachineHash that
				// surfaces as a LicensingException.
				if (ret.Length == 0)
					ret = obj[propertyName].ToString();
			});

		return ret;
	}

	#endregion

	/// <summary>
	/// Get the hash for the local machine.
	/// </summary>
	/// <returns>
	/// Returns the hash given a machine name
	/// </returns>
	public static string GetMachineHash(string machineName)
	{
		// Null credentials leave the ConnectionOptions defaults, which means the current process
		// identity is used. This path also asks for the non-strong key.
		return GetMachineHashForCredentials(machineName, null, null);
	}

	/// <summary>
	/// Get the machine hash for the given machine.
	/// </summary>
	/// <param name="machineName">Can be the name of the local machine.</param>
	/// <param name="username">Username to connect to remote machine, or null to use the current Windows credentials for a local machine.</param>
	/// <param name="password">Password to match username for remote machine, or null to use the current Windows password for a local machine.</param>
	/// <returns>Returns the hash given a machine name.</returns>
	public static string GetMachineHashForCredentials(string machineName, string username, string password)
	{
		return ComputeMachineHash(machineName, username, password, false);
	}

	public static string ComputeMachineHash(string machineName, string username, string password, bool strong)
	{
		// Any failure in this block, including the argument checks and the
		// ActivationConnectionException below, is rethrown as a LicensingException that keeps only
		// the message text.
		try
		{
			if (machineName == null)
				throw new ArgumentNullException("machineName");

			ConnectionOptions connection = new ConnectionOptions();
			if (username != null)
				connection.Username = username;
			if (password != null)
				connection.Password = password;

			if (machineName.Length > 255)
				throw new ArgumentException("Machine name is too long", "machineName");

			// For example, machineName "PC1" gives the scope path \\PC1\root\cimv2.
			ManagementScope scope = new ManagementScope(@"\\" + machineName + @"\root\cimv2", connection);
			scope.Connect();

			// domainName holds the Name of the Win32_ComputerSystem result. No key is built
			// without it, so an empty value throws.
			string domainName = getWmiProperty(scope, "select Name from Win32_ComputerSystem", "Name");
			if (domainName.Length == 0)
				throw new ActivationConnectionException("Cannot get Machine Hash via WMI");

			// DriveType=3 limits the query to local fixed disks. Only the first result's serial
			// number is used.
			string volumeSerialNumber = getWmiProperty(scope, "select VolumeSerialNumber from Win32_LogicalDisk where DriveType=3", "VolumeSerialNumber");

			string macAddress = "";

			foreachManagementObject(scope, "select MacAddress from Win32_NetworkAdapterConfiguration  where IPEnabled=TRUE",
				delegate(ManagementObject obj)
				{
					if (macAddress.Length == 0)
						macAddress = (string)obj["MacAddress"];
				});

			// Missing values are replaced by fixed strings so the key can still be built. Two
			// machines that both lack these values then differ only by their name.
			if (volumeSerialNumber == "")
				volumeSerialNumber = "12345678";
			if (macAddress == "")
				macAddress = "NO CARD";
			
			// Colons are stripped from the MAC address and the serial number is lowercased, so
			// "00:1A:2B:3C:4D:5E" becomes "001A2B3C4D5E". The strong flag chooses
			// BuildMachineBoundKey over BuildLicenseKey; both receive the same three inputs.
			if (strong)
				return MachineSecurity.BuildMachineBoundKey(macAddress.Replace(":", ""), volumeSerialNumber.ToLower(), domainName);
			else
				return MachineSecurity.BuildLicenseKey(macAddress.Replace(":", ""), volumeSerialNumber.ToLower(), domainName);
		}
		catch (System.Exception ex)
		{
			throw new LicensingException("Cannot get Machine Hash via WMI : Exception " + ex.Message);
		}
	}

	public static Licence GetLicence(string productName, int productVersionMajor, string componentName, int componentMinimumMajorVersion, int componentMaximumMajorVersion, string strProductClientData)
	{
		// A null, empty or invalid productName returns null before any licence is read.
		if (string.IsNullOrEmpty(productName) || !LicenseHelper.IsValidKey(productName))
			return null;

		// read the licence from Registry
		Licence licence = Licence.Load(productName, productVersionMajor, componentName, componentMinimumMajorVersion, componentMaximumMajorVersion, strProductClientData);
		// If the product's own licence is not valid, the licence loaded with a null product name
		// is given this product code, stored under productName, and loaded again. The returned
		// licence can still be invalid, so callers must check it.
		if (!licence.IsValid())
		{
			licence = Licence.Load(null, productVersionMajor, componentName, componentMinimumMajorVersion, componentMaximumMajorVersion, strProductClientData);
			licence.SetProductCode(productName);

			// save them to the registry
			Licence.Store(productName, licence);

			// reread ALL data
			licence = Licence.Load(productName, productVersionMajor, componentName, componentMinimumMajorVersion, componentMaximumMajorVersion, strProductClientData);
		}

		return licence;
	}

	/// <summary>
	/// Builds a feature from the component name and version bounds and asks Licence.GenerateKey for
	/// a key. Any exception gives false and an empty key instead of propagating.
	/// </summary>
	public static bool TryGenerateKey(string productCode, string username, int productVersionMajor, string componentName, int componentMinimumMajorVersion, int componentMaximumMajorVersion, out string licenceKey)
	{
		try
		{
			Licence.LicenceFeature feature = new Licence.LicenceFeature();
			feature.SetComponentName(componentName);
			feature.SetComponentMinimumMajorVersion(componentMinimumMajorVersion);
			feature.SetComponentMaximumMajorVersion(componentMaximumMajorVersion);
			feature.SetProductVersionMajor(productVersionMajor);
			licenceKey = Licence.GenerateKey(productCode, username, feature);
		}
		catch
		{
			licenceKey = "";
			return false;
		}
		return true;
	}

	public static bool ProcessLicenceRequest(string licencekey, string productCode, bool topurge, IList<string> productsToActivate)
	{
		// Returns true whenever DeactivateLicence returns without throwing.
		new Licence().DeactivateLicence(licencekey, productCode, topurge, productsToActivate);
		return true;
	}

	public static bool ApplyLicenceXml(Licence licence, string xml, ILicensable component)
	{
		if (licence == null)
			throw new ArgumentNullException("licence");
		if (xml == null)
			throw new ArgumentNullException("xml");

		XmlDocument doc = new XmlDocument();
		// The reply is parsed with whitespace preserved, no resolver, and entity expansion limited
		// to 10,000,000 characters. Any parse failure becomes an ActivationConnectionException
		// carrying the wrong-format message.
		try
		{
			doc.PreserveWhitespace = true;
			doc.XmlResolver = null;
			XmlReaderSettings settings = new XmlReaderSettings();
			settings.DtdProcessing = DtdProcessing.Parse;
			settings.MaxCharactersFromEntities = 10000000L;
			settings.XmlResolver = null;
			using (XmlReader reader = XmlReader.Create(new StringReader(xml), settings))
			{
				doc.Load(reader);
			}
		}
		catch
		{
			throw new ActivationConnectionException(ClientResources.RESPONSE_WRONG_FORMAT);
		}

		Licence.LicenceData data = new Licence.LicenceData();
		// A reply without a readable acknowledgement returns false before the licence is changed.
		if (!Licence.ReadAcknowledgement(doc.SelectSingleNode("/"), ref data))
		{
			return false;
		}

		// A NoMoreOffers acknowledgement deactivates every product for this licence's component
		// instead of applying the reply.
		if (data.NoMoreOffers)
		{
			return DeactivateAllProducts(licence.GetProductVersionMajor(),
										licence.GetComponentName(),
										licence.GetComponentMinimumMajorVersion(),
										licence.GetComponentMaximumMajorVersion(),
										licence.GetProductClientData());
		}

		// Otherwise the reply document is applied under the licence's own product code.
		licence.ProcessActivationXmlDoc(licence.GetProductCode(), doc, component, false);

		return true;
	}

	private static bool DeactivateAllProducts(int productversionmajor,
												string componentname,
												int componentminimummajorversion,
												int componentmaximummajorversion,
												string productClientData)
	{
		// The activation loaded with a null product name is cleared first. If that fails, false is
		// returned and no product is deactivated.
		Licence licence = Licence.Load(null, productversionmajor, componentname, componentminimummajorversion, componentmaximummajorversion, productClientData);

		if (!licence.ClearActivation(null, true))
		{
			return false;
		}

		// Valid subkey names are collected and the key is closed before any deactivation call
		// runs.
		List<string> productGUIDs = new List<string>(10);
		Licence.RegistryKeyDeferrer keyReader = new Licence.RegistryKeyDeferrer(Licence.GetProductKey(null, componentname, componentminimummajorversion, componentmaximummajorversion));
		if (keyReader.IsOpen())
		{
			foreach (string key in keyReader.GetSubKeyNames())
			{
				if (LicenseHelper.IsValidKey(key))
					productGUIDs.Add(key);
			}
			keyReader.CloseKey();
		}

		Licence.LicenceFeature feature = new Licence.LicenceFeature();
		feature.SetComponentName(componentname);
		feature.SetComponentMinimumMajorVersion(componentminimummajorversion);
		feature.SetComponentMaximumMajorVersion(componentmaximummajorversion);
		feature.SetProductVersionMajor(productversionmajor);

		// Deactivate each licence currently in the licence cache.
		foreach (string name in productGUIDs)
			Licence.DeactivateLicenceKey(null, name, null, feature, 0, null, "");

		return true;
	}

	/// <summary>
	/// This attribute hides the method from editor completion lists; it stays public and callable.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static bool UnregisterLicenceSubKeys(int productversionmajor, string componentname, int componentminimummajorversion, int componentmaximummajorversion, string productClientData)
	{
		Licence licence = Licence.Load(null, productversionmajor, componentname, componentminimummajorversion, componentmaximummajorversion, productClientData);

		// Unlike DeactivateAllProducts, this passes false to ClearActivation.
		if (!licence.ClearActivation(null, false))
			return false;

		Licence.RegistryKeyDeferrer keyReader = new Licence.RegistryKeyDeferrer(Licence.GetProductKey(null, componentname, componentminimummajorversion, componentmaximummajorversion));
		if (keyReader.IsOpen())
		{
			foreach (string key in keyReader.GetSubKeyNames())
			{
				if (LicenseHelper.IsValidKey(key))
				{
					licence = Licence.Load(key, productversionmajor, componentname, componentminimummajorversion, componentmaximummajorversion, productClientData);
					// Only products whose stored licence loads as invalid have their activation
					// cleared; products with valid licences are left alone.
					if (!licence.IsValid())
					{
						licence.ClearActivation(key, false);
					}
				}
			}
			keyReader.CloseKey();
		}

		return true;
	}
}
