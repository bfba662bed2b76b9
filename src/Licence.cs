using System;
using System.Collections.Generic;
using System.Drawing;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Web.Services.Protocols;
using System.Xml;
using Microsoft.Win32;
using ZalriLio.Licensing.Client;
using ZalriLio.Licensing.Client.localhost;

/// <summary>
/// A licence on this machine: the product and serial number the wizards work on, the requests
/// sent to the activation server, the checks on its responses, and the registry store under
/// SOFTWARE\ZalriLio\Licensing that keeps the result.
/// </summary>
/// <remarks>
/// The store holds "product name\major.minor" keys with a "Serial number" value, and product-code
/// entries (keys named like a licence key) with the "Licence key", "User" and "Activation" values.
/// </remarks>
internal class Licence
{
	private const string LicensingPath = "ZalriLio\\Licensing";

	// Verifies the server's signature on a response. It is a placeholder, so every response is
	// refused by the signature check.
	private const string ResponseVerificationKeyXml = "RSA_PUBLIC_KEY_XML_PLACEHOLDER";

	private readonly string m_productName;
	private string m_serialNumber;
	private string m_session;
	private bool m_online = true;
	private bool m_cancelled;
	private string m_result = "";
	private string m_pendingResponse;
	private string m_responseType = "";
	private bool m_activated;
	private IList<LicenceFeature> m_resultFeatures;

	// The product-code entry of the store, with the scope and client data it was loaded for.
	private string m_productCode;
	private string m_licenceKey;
	private string m_user;
	private string m_activation;
	private string m_clientData;
	private readonly LicenceFeature m_scope = new LicenceFeature();

	internal Licence() : this(null)
	{
	}

	internal Licence(string strProductName)
	{
		m_productName = strProductName;
	}

	#region Wizards

	/// <summary>
	/// Shows the deactivation wizard for the serial numbers stored on this machine.
	/// </summary>
	internal void Deactivate(Icon icon)
	{
		new DeactivationDialog(this, icon).ShowWizard();
	}

	/// <summary>
	/// Shows the activation wizard for this licence's product.
	/// </summary>
	internal void Activate(Icon icon)
	{
		new ActivationWizard(this, icon).ShowWizard();
	}

	internal string GetProductName()
	{
		return m_productName ?? "";
	}

	internal string GetEmail()
	{
		return m_user ?? "";
	}

	/// <summary>
	/// The serial number this licence works on, or null before one is given.
	/// </summary>
	internal string GetSerialNumber()
	{
		return m_serialNumber;
	}

	internal void SetSerialNumber(string strSerialNumber)
	{
		m_serialNumber = strSerialNumber;
	}

	/// <summary>
	/// True while the activation server answers; a connection failure makes the licence offline.
	/// </summary>
	internal bool OnlineMode()
	{
		return m_online;
	}

	/// <summary>
	/// The products of the last response applied, or null before any.
	/// </summary>
	internal IList<LicenceFeature> Result
	{
		get { return m_resultFeatures; }
	}

	/// <summary>
	/// Sets the result text that the host reads: "" for no error. A failed or cancelled step sets
	/// it to its message.
	/// </summary>
	internal void SetResult(string strResult)
	{
		m_result = strResult;
	}

	internal bool IsCancelled()
	{
		return m_cancelled;
	}

	internal bool IsValidDeactivateResponse()
	{
		return m_responseType == "deactivated";
	}

	internal bool IsSuccessfulWebResponse()
	{
		return m_responseType == "success";
	}

	internal bool IsActivationLimitWebResponse()
	{
		return m_responseType == "activationlimit";
	}

	internal bool IsActivated()
	{
		return m_activated;
	}

	/// <summary>
	/// Keeps a response for the host's callback; a processed response is not kept.
	/// </summary>
	internal void SetResponse(string strResponse, bool fProcessed)
	{
		m_pendingResponse = fProcessed ? null : strResponse;
	}

	internal string GetPendingResponse()
	{
		return m_pendingResponse ?? "";
	}

	internal void MarkProcessed(bool fProcessed)
	{
		if (fProcessed)
		{
			m_pendingResponse = null;
		}
	}

	/// <summary>
	/// A copy whose activation is read again from the store.
	/// </summary>
	internal Licence Reload()
	{
		Licence licence = (Licence)MemberwiseClone();
		licence.m_activated = m_serialNumber != null && LicenseHelper.LoadLicenses(m_serialNumber, false).ContainsKey(m_serialNumber);
		return licence;
	}

	/// <summary>
	/// The activation request for this machine: serial number, product, session and machine hash.
	/// </summary>
	internal string GetActivationRequest()
	{
		if (m_session == null)
		{
			m_session = Guid.NewGuid().ToString();
		}
		List<LicenceFeature> products = new List<LicenceFeature>(1);
		LicenceFeature product = new LicenceFeature();
		product.SetName(GetProductName());
		products.Add(product);
		return "<activationrequest>\r\n" + LicenseHelper.BuildRequestData(m_serialNumber, m_session, products, MachineSecurity.GetMachineKey()) + "\r\n</activationrequest>\r\n";
	}

	/// <summary>
	/// Sends the activation request to the server and applies its response.
	/// </summary>
	internal void ActivateOnline()
	{
		RunGuarded(delegate
		{
			string response = Exchange(true, GetActivationRequest());
			SetResponse(response, false);
			ActivateFromXML(response, 0);
		});
	}

	/// <summary>
	/// Deactivates the named products of a serial number on the server; on its confirmation the
	/// serial's entries are removed from the store when fPurge is set.
	/// </summary>
	internal void SetFeatures(string strSerialNumber, bool fPurge, List<string> productNames)
	{
		RunGuarded(delegate
		{
			List<LicenceFeature> products = new List<LicenceFeature>(productNames.Count);
			foreach (string name in productNames)
			{
				LicenceFeature product = new LicenceFeature();
				product.SetName(name);
				products.Add(product);
			}
			m_serialNumber = strSerialNumber;
			m_session = Guid.NewGuid().ToString();
			string request = LicenseHelper.BuildDeactivationRequest(strSerialNumber, m_session, products, MachineSecurity.GetMachineKey());
			ActivateFromXML(Exchange(false, request), 0);
			if (fPurge && IsValidDeactivateResponse())
			{
				RemoveSerial(strSerialNumber);
			}
		});
	}

	/// <summary>
	/// The deactivation of SetFeatures; a purge also clears the activation of the product code's
	/// entry.
	/// </summary>
	internal void DeactivateLicence(string strLicenceKey, string strProductCode, bool fPurge, IList<string> products)
	{
		SetFeatures(strLicenceKey, fPurge, products == null ? new List<string>() : new List<string>(products));
		if (fPurge && strProductCode != null)
		{
			ClearActivation(strProductCode, false);
		}
	}

	/// <summary>
	/// Applies a response after the checks for format, session, machine and signature; a failed
	/// check throws an ActivationConnectionException with its message. Mode 0 also stores the
	/// activation; with mode 1 the host's callback has taken the response and stores it itself.
	/// </summary>
	internal void ActivateFromXML(string strResponse, int iMode)
	{
		XmlDocument doc = new XmlDocument();
		try
		{
			doc.LoadXml(strResponse);
		}
		catch (XmlException)
		{
			throw new ActivationConnectionException(ClientResources.RESPONSE_WRONG_FORMAT);
		}
		LicenceData data = new LicenceData();
		data.ExpectedSession = m_session ?? "";
		if (!ReadAcknowledgement(doc, ref data))
		{
			throw new ActivationConnectionException(data.Error);
		}
		ProcessActivationXmlDoc(GetProductCode(), doc, null, iMode != 0);
	}

	/// <summary>
	/// True when the text has the shape of an activation response; response is then the trimmed
	/// text.
	/// </summary>
	internal static bool TryParseResponse(string strText, out string response)
	{
		response = null;
		string trimmed = (strText ?? "").Trim();
		XmlDocument doc = new XmlDocument();
		try
		{
			doc.LoadXml(trimmed);
		}
		catch (XmlException)
		{
			return false;
		}
		if (doc.DocumentElement.Name != "activationresponse" || doc.DocumentElement.SelectSingleNode("data") == null)
		{
			return false;
		}
		response = trimmed;
		return true;
	}

	/// <summary>
	/// Every failure leaves as an ActivationBaseException or a LicensingBaseException, so nothing
	/// else escapes a worker thread; the message becomes the result text.
	/// </summary>
	private void RunGuarded(ThreadStart work)
	{
		try
		{
			work();
		}
		catch (ThreadAbortException)
		{
			// The abort goes on after this block; the licence stays marked cancelled.
			m_cancelled = true;
			m_result = ClientResources.MessageCancel;
		}
		catch (ActivationBaseException ex)
		{
			m_result = ex.Message;
			throw;
		}
		catch (LicensingBaseException ex)
		{
			m_result = ex.Message;
			throw;
		}
		catch (Exception ex)
		{
			m_result = string.Format(ClientResources.UNEXPECTED_ERROR, ex.Message);
			throw new ActivationFailedException(m_result, ex);
		}
	}

	/// <summary>
	/// Sends a request through the web-service client. A refusal comes back as an error report and
	/// is thrown as it is, for the failure dialog to show.
	/// </summary>
	private string Exchange(bool fActivate, string strRequest)
	{
		string response;
		using (Activation client = new Activation())
		{
			try
			{
				response = fActivate ? client.Activate(strRequest) : client.Deactivate(strRequest);
			}
			catch (SoapException)
			{
				throw new ActivationConnectionException(ClientResources.RESPONSE_SOAP_ERROR);
			}
			catch (WebException ex)
			{
				m_online = false;
				throw new ActivationConnectionException(string.Format(fActivate ? ClientResources.ACTIVATION_ERROR_MESSAGE_WRAP_SYSTEM_CONNECTION_ERROR : ClientResources.DEACTIVATION_ERROR_MESSAGE_WRAP_SYSTEM_CONNECTION_ERROR, ex.Message), true);
			}
		}
		XmlDocument doc = new XmlDocument();
		try
		{
			doc.LoadXml(response);
		}
		catch (XmlException)
		{
			return response;
		}
		if (doc.DocumentElement.Name == "Error")
		{
			throw new ActivationFailedException(response);
		}
		return response;
	}

	#endregion Wizards

	#region Responses

	/// <summary>
	/// Checks a response for format, session (when data.ExpectedSession is set), machine and
	/// signature, then reads it into data. On a failed check it returns false with the message in
	/// data.Error.
	/// </summary>
	internal static bool ReadAcknowledgement(XmlNode root, ref LicenceData data)
	{
		XmlNode dataNode = root == null ? null : root.SelectSingleNode("*/data");
		XmlNode session = dataNode == null ? null : dataNode.SelectSingleNode("session");
		XmlNode machineHash = dataNode == null ? null : dataNode.SelectSingleNode("machinehash");
		XmlNode signature = root == null ? null : root.SelectSingleNode("*/signature");
		if (session == null || machineHash == null)
		{
			data.Error = ClientResources.RESPONSE_WRONG_FORMAT;
		}
		else if (data.ExpectedSession != null && session.InnerText != data.ExpectedSession)
		{
			data.Error = ClientResources.RESPONSE_WRONG_SESSION;
		}
		else if (machineHash.InnerText != MachineSecurity.GetMachineKey())
		{
			data.Error = ClientResources.RESPONSE_WRONG_PC;
		}
		else if (signature == null || signature.InnerText.Trim() == "")
		{
			data.Error = ClientResources.RESPONSE_NO_SIGNATURE;
		}
		else if (!IsSignedByServer(dataNode.OuterXml, signature.InnerText.Trim()))
		{
			data.Error = ClientResources.RESPONSE_WRONG_SIGNATURE;
		}
		else
		{
			ReadResponseData(dataNode, data);
			return true;
		}
		return false;
	}

	private static bool IsSignedByServer(string strSignedText, string strSignature)
	{
		try
		{
			using (RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				rsa.FromXmlString(ResponseVerificationKeyXml);
				return rsa.VerifyData(Encoding.UTF8.GetBytes(strSignedText), new SHA1Managed(), Convert.FromBase64String(strSignature));
			}
		}
		catch (Exception)
		{
			return false;
		}
	}

	private static void ReadResponseData(XmlNode dataNode, LicenceData data)
	{
		XmlNode serialNumber = dataNode.SelectSingleNode("serialnumber");
		XmlNode result = dataNode.SelectSingleNode("result");
		data.SerialNumber = serialNumber == null ? null : serialNumber.InnerText;
		data.ResponseType = result == null ? "" : result.InnerText;
		data.NoMoreOffers = data.ResponseType == "nomoreoffers";
		data.Products = new List<LicenceFeature>();
		foreach (XmlElement element in dataNode.SelectNodes("products/product"))
		{
			LicenceFeature product = new LicenceFeature();
			product.SetName(LicenseHelper.GetCurrentProductName(element.GetAttribute("name")));
			product.SetType(element.GetAttribute("type"));
			product.SetAction(ReadNumber(element, "action"));
			product.SetMajorVersion(ReadNumber(element, "major"));
			product.SetMinorVersion(ReadNumber(element, "minor"));
			data.Products.Add(product);
		}
	}

	private static int ReadNumber(XmlElement element, string strAttribute)
	{
		int value;
		return int.TryParse(element.GetAttribute(strAttribute), out value) ? value : -1;
	}

	/// <summary>
	/// Takes the result of a checked response into this licence.
	/// </summary>
	internal void ApplyLicenceData(LicenceData data)
	{
		m_responseType = data.ResponseType ?? "";
		m_resultFeatures = data.Products;
		if (!string.IsNullOrEmpty(data.SerialNumber))
		{
			m_serialNumber = data.SerialNumber;
		}
		m_activated = IsSuccessfulWebResponse();
	}

	/// <summary>
	/// Applies a checked response document. An activation is stored, under each product and on the
	/// product code's entry, unless the host stores it; the component is then told.
	/// </summary>
	internal void ProcessActivationXmlDoc(string strProductCode, XmlDocument doc, ILicensable component, bool fHostStores)
	{
		LicenceData data = new LicenceData();
		ReadResponseData(doc.SelectSingleNode("*/data"), data);
		ApplyLicenceData(data);
		if (!fHostStores && m_activated)
		{
			foreach (LicenceFeature product in data.Products)
			{
				string path = LicensingPath + "\\" + product.GetName() + (product.GetMajorVersion() >= 0 ? "\\" + product.GetMajorVersion() + "." + product.GetMinorVersion() : "");
				RegistryKey key = OpenRegistryKey(0, path, true, true);
				if (key == null)
				{
					throw new LicenseStateException(ClientResources.LICENSING_REGISTRY_CORRUPTED_DETAIL);
				}
				key.SetValue("Serial number", m_serialNumber ?? "");
				key.Close();
			}
			if (strProductCode != null)
			{
				m_activation = MachineSecurity.GetMachineKey();
				Store(strProductCode, this);
			}
		}
		if (component != null)
		{
			component.OnLicenceChanged(this);
		}
	}

	/// <summary>
	/// Removes the serial number from every product and version key, and the product keys that are
	/// left empty.
	/// </summary>
	private static void RemoveSerial(string strSerialNumber)
	{
		RegistryKey licensing = OpenRegistryKey(0, LicensingPath, true);
		if (licensing == null)
		{
			return;
		}
		try
		{
			foreach (string productName in licensing.GetSubKeyNames())
			{
				RegistryKey product = LicenseHelper.IsValidKey(productName) ? null : licensing.OpenSubKey(productName, true);
				if (product == null)
				{
					continue;
				}
				foreach (string versionName in product.GetSubKeyNames())
				{
					RegistryKey version = product.OpenSubKey(versionName, false);
					bool fMatch = version != null && strSerialNumber == version.GetValue("Serial number") as string;
					if (version != null)
					{
						version.Close();
					}
					if (fMatch)
					{
						product.DeleteSubKeyTree(versionName);
					}
				}
				if (strSerialNumber == product.GetValue("Serial number") as string)
				{
					product.DeleteValue("Serial number");
				}
				bool fEmpty = product.SubKeyCount == 0 && product.ValueCount == 0;
				product.Close();
				if (fEmpty)
				{
					licensing.DeleteSubKey(productName);
				}
			}
		}
		finally
		{
			licensing.Close();
		}
	}

	#endregion Responses

	#region Store

	internal static RegistryKey OpenRegistryKey(int iRoot, string strPath, bool fWritable)
	{
		return OpenRegistryKey(iRoot, strPath, fWritable, false);
	}

	/// <summary>
	/// Opens, or with fCreate creates, a key under SOFTWARE (root 0) or under the classes root
	/// (any other root). Null when it is missing.
	/// </summary>
	internal static RegistryKey OpenRegistryKey(int iRoot, string strPath, bool fWritable, bool fCreate)
	{
		if (iRoot != 0)
		{
			return MachineSecurity.OpenClassesKey(fWritable, strPath);
		}
		RegistryKey software = MachineSecurity.OpenSoftwareKey(fWritable || fCreate, null);
		if (software == null)
		{
			return null;
		}
		try
		{
			return fCreate ? software.CreateSubKey(strPath) : software.OpenSubKey(strPath, fWritable);
		}
		finally
		{
			software.Close();
		}
	}

	/// <summary>
	/// The store path of a product code's entry; with no code, the key that holds all of them.
	/// </summary>
	internal static string GetProductKey(string strProductCode, string strComponentName, int iComponentMinimumMajorVersion, int iComponentMaximumMajorVersion)
	{
		return strProductCode == null ? LicensingPath : LicensingPath + "\\" + strProductCode;
	}

	/// <summary>
	/// Reads the entry of a product code, for the given scope; with no code, a licence with no
	/// entry.
	/// </summary>
	internal static Licence Load(string strProductCode, int iProductVersionMajor, string strComponentName, int iComponentMinimumMajorVersion, int iComponentMaximumMajorVersion, string strProductClientData)
	{
		Licence licence = new Licence();
		licence.m_productCode = strProductCode;
		licence.m_clientData = strProductClientData;
		licence.m_scope.SetProductVersionMajor(iProductVersionMajor);
		licence.m_scope.SetComponentName(strComponentName);
		licence.m_scope.SetComponentMinimumMajorVersion(iComponentMinimumMajorVersion);
		licence.m_scope.SetComponentMaximumMajorVersion(iComponentMaximumMajorVersion);
		if (strProductCode != null)
		{
			RegistryKey key = OpenRegistryKey(0, GetProductKey(strProductCode, strComponentName, iComponentMinimumMajorVersion, iComponentMaximumMajorVersion), false);
			if (key != null)
			{
				licence.m_licenceKey = key.GetValue("Licence key") as string;
				licence.m_user = key.GetValue("User") as string;
				licence.m_activation = key.GetValue("Activation") as string;
				key.Close();
			}
		}
		return licence;
	}

	internal static void Store(string strProductCode, Licence licence)
	{
		RegistryKey key = OpenRegistryKey(0, GetProductKey(strProductCode, licence.GetComponentName(), licence.GetComponentMinimumMajorVersion(), licence.GetComponentMaximumMajorVersion()), true, true);
		if (key == null)
		{
			throw new LicenseStateException(ClientResources.LICENSING_REGISTRY_CORRUPTED_DETAIL);
		}
		try
		{
			WriteValue(key, "Licence key", licence.m_licenceKey);
			WriteValue(key, "User", licence.m_user);
			WriteValue(key, "Activation", licence.m_activation);
		}
		finally
		{
			key.Close();
		}
	}

	private static void WriteValue(RegistryKey key, string strName, string strValue)
	{
		if (strValue == null)
		{
			key.DeleteValue(strName, false);
		}
		else
		{
			key.SetValue(strName, strValue);
		}
	}

	/// <summary>
	/// Valid when the entry's key is the one made for its code, user and scope, and it is
	/// activated on this machine.
	/// </summary>
	internal bool IsValid()
	{
		return m_productCode != null && m_licenceKey != null && m_activation != null
			&& m_licenceKey == GenerateKey(m_productCode, m_user, m_scope)
			&& m_activation == MachineSecurity.GetMachineKey();
	}

	internal void SetProductCode(string strProductCode)
	{
		m_productCode = strProductCode;
	}

	/// <summary>
	/// The licence key of a product code for a user and a scope; a code that is not a valid key
	/// throws.
	/// </summary>
	internal static string GenerateKey(string strProductCode, string strUsername, LicenceFeature scope)
	{
		if (!LicenseHelper.IsValidKey(strProductCode))
		{
			throw new LicenseStateException(ClientResources.INVALID_SERIAL_NUMBER);
		}
		return MachineSecurity.BuildLicenseKey(strProductCode, strUsername ?? "", scope.GetComponentName() + ":" + scope.GetComponentMinimumMajorVersion() + "-" + scope.GetComponentMaximumMajorVersion() + ":" + scope.GetProductVersionMajor());
	}

	/// <summary>
	/// Clears the activation of a product code's entry (this licence's own with null), and with
	/// fPurge its licence key too. False when the entry is not in the store.
	/// </summary>
	internal bool ClearActivation(string strProductCode, bool fPurge)
	{
		string productCode = strProductCode ?? m_productCode;
		RegistryKey key = OpenRegistryKey(0, GetProductKey(productCode, GetComponentName(), GetComponentMinimumMajorVersion(), GetComponentMaximumMajorVersion()), true);
		if (key == null)
		{
			return false;
		}
		try
		{
			key.DeleteValue("Activation", false);
			if (fPurge)
			{
				key.DeleteValue("Licence key", false);
			}
		}
		finally
		{
			key.Close();
		}
		if (productCode == m_productCode)
		{
			m_activation = null;
			if (fPurge)
			{
				m_licenceKey = null;
			}
		}
		return true;
	}

	/// <summary>
	/// Deactivates a product code's entry when its key and user are the given ones (null matches
	/// any): mode 0 clears its activation, any other mode its licence key too.
	/// </summary>
	internal static void DeactivateLicenceKey(string strLicenceKey, string strProductCode, string strUsername, LicenceFeature scope, int iMode, ILicensable component, string strProductClientData)
	{
		Licence licence = Load(strProductCode, scope.GetProductVersionMajor(), scope.GetComponentName(), scope.GetComponentMinimumMajorVersion(), scope.GetComponentMaximumMajorVersion(), strProductClientData);
		if ((strLicenceKey != null && strLicenceKey != licence.m_licenceKey) || (strUsername != null && strUsername != licence.m_user))
		{
			return;
		}
		licence.ClearActivation(strProductCode, iMode != 0);
		if (component != null)
		{
			component.OnLicenceChanged(licence);
		}
	}

	internal string GetProductCode()
	{
		return m_productCode;
	}

	internal int GetProductVersionMajor()
	{
		return m_scope.GetProductVersionMajor();
	}

	internal string GetComponentName()
	{
		return m_scope.GetComponentName();
	}

	internal int GetComponentMinimumMajorVersion()
	{
		return m_scope.GetComponentMinimumMajorVersion();
	}

	internal int GetComponentMaximumMajorVersion()
	{
		return m_scope.GetComponentMaximumMajorVersion();
	}

	internal string GetProductClientData()
	{
		return m_clientData;
	}

	#endregion Store

	/// <summary>
	/// A product of a licence, with its type, the server's action code (-1 when none) and
	/// version; as a scope, the component and versions a licence key is made for.
	/// </summary>
	internal class LicenceFeature
	{
		private string m_name = "";
		private string m_type = "";
		private int m_action = -1;
		private int m_majorVersion = -1;
		private int m_minorVersion = -1;
		private string m_componentName = "";
		private int m_componentMinimumMajorVersion;
		private int m_componentMaximumMajorVersion;
		private int m_productVersionMajor;

		internal void SetName(string strName) { m_name = strName; }
		internal string GetName() { return m_name; }
		internal void SetType(string strType) { m_type = strType; }
		internal string Type { get { return m_type; } }
		internal void SetAction(int iAction) { m_action = iAction; }
		internal void SetMajorVersion(int iMajorVersion) { m_majorVersion = iMajorVersion; }
		internal int GetMajorVersion() { return m_majorVersion; }
		internal void SetMinorVersion(int iMinorVersion) { m_minorVersion = iMinorVersion; }
		internal int GetMinorVersion() { return m_minorVersion; }
		internal void SetComponentName(string strComponentName) { m_componentName = strComponentName ?? ""; }
		internal string GetComponentName() { return m_componentName; }
		internal void SetComponentMinimumMajorVersion(int iVersion) { m_componentMinimumMajorVersion = iVersion; }
		internal int GetComponentMinimumMajorVersion() { return m_componentMinimumMajorVersion; }
		internal void SetComponentMaximumMajorVersion(int iVersion) { m_componentMaximumMajorVersion = iVersion; }
		internal int GetComponentMaximumMajorVersion() { return m_componentMaximumMajorVersion; }
		internal void SetProductVersionMajor(int iVersion) { m_productVersionMajor = iVersion; }
		internal int GetProductVersionMajor() { return m_productVersionMajor; }

		/// <summary>
		/// Action 0 means the server has nothing more for the user to do with this product.
		/// </summary>
		internal bool NeedsAction()
		{
			return m_action != 0;
		}

		public override string ToString()
		{
			return m_majorVersion < 0 ? m_name : m_name + " " + m_majorVersion + "." + m_minorVersion;
		}
	}

	/// <summary>
	/// What a response says. ExpectedSession is given to the check; Error is its message.
	/// </summary>
	internal class LicenceData
	{
		internal string ExpectedSession;
		internal string Error;
		internal string SerialNumber;
		internal string ResponseType = "";
		internal bool NoMoreOffers;
		internal IList<LicenceFeature> Products = new List<LicenceFeature>();
	}

	/// <summary>
	/// A store key that is opened on first use.
	/// </summary>
	internal class RegistryKeyDeferrer
	{
		private readonly string m_path;
		private RegistryKey m_key;
		private bool m_fOpened;

		internal RegistryKeyDeferrer(string strPath)
		{
			m_path = strPath;
		}

		private RegistryKey Key
		{
			get
			{
				if (!m_fOpened)
				{
					m_fOpened = true;
					m_key = OpenRegistryKey(0, m_path, false);
				}
				return m_key;
			}
		}

		internal bool IsOpen()
		{
			return Key != null;
		}

		internal string[] GetSubKeyNames()
		{
			return Key == null ? new string[0] : Key.GetSubKeyNames();
		}

		internal void CloseKey()
		{
			if (m_key != null)
			{
				m_key.Close();
				m_key = null;
			}
		}
	}
}
