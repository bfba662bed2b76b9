/*
 * Static licensing helpers cover key and serial format checks, argument checks, product name
 * mapping and the license store in the registry. The format checks rely on CRC-16 checksums from
 * MachineSecurity. LoadLicenses builds a dictionary from serial number to features. It reads each
 * product subkey of the licensing key twice, first through its version subkeys and then through
 * the serial stored on the product key itself, and both passes merge into the same dictionary.
 * ProductNameMap is shared by the name helpers and by BuildRequestData. BuildRequestData turns
 * current names back into legacy names before BuildDeactivationRequest signs the data with RSA
 * over SHA-1.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Collections;
using Microsoft.Win32;
using System.Text.RegularExpressions;
using System.Text;
using System.Windows.Forms;
using System.Security.Cryptography;
using ZalriLio.Licensing.Client;
using System.Management;

internal static class LicenseHelper
{
	/// <summary>
	/// IsTrialOrValidKey accepts this value with no checksum check. The comparison is exact, so
	/// case and spacing must match.
	/// </summary>
	internal static string SpecialSerialNumber = "I NEED MORE TIME";

	/// <summary>
	/// Each row holds a legacy name followed by its current name. Every helper skips any row that
	/// does not have exactly two entries.
	/// </summary>
	internal static string[][] ProductNameMap = new[]
	{
		new[] { "SQL Dependency Viewer", "SQL Dependency Tracker" },
		new[] { "SQL DOC", "SQL Doc" },
		new[] { "SQL Toolkit", "SQL Comparison SDK" }
	};

	/// <summary>
	/// The regex has no anchors, so the key pattern may appear anywhere in key. It matches
	/// upper-case hex only.
	/// </summary>
	internal static bool IsValidKey(string key)
	{
		var pattern = new Regex("[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}-[0-9A-F]{4}");
		if (!(pattern.IsMatch(key)))
		{
			return false;
		}

		// The checksum covers the first 14 characters, for example "1234-5678-9ABC". The key must
		// end with the CRC-16 of that text written as 4 hex digits.
		var body = key.Substring(0, 14);
		var checksum = string.Format("{0:X4}", MachineSecurity.ComputeCrc16(body));
		if (!(key.EndsWith(checksum)))
		{
			return false;
		}

		return true;
	}

	internal static void ThrowIfNull(object value, string paramName)
	{
		if (value == null)
		{
			throw new ArgumentNullException(paramName);
		}
	}

	/// <summary>
	/// A null value passes when it is not required. Lengths are checked only for non-null values,
	/// and both bounds are inclusive: with min 1 and max 4, "ab" passes and "" throws.
	/// </summary>
	internal static void ValidateStringLength(string value, bool required, int minLength, int maxLength, string paramName)
	{
		if (value == null)
		{
			if (required)
			{
				throw new ArgumentNullException(paramName);
			}
		}
		else
		{
			if (value.Length < minLength)
			{
				throw new ArgumentOutOfRangeException(paramName, value, "Str Length is less than " + minLength);
			}

			if (value.Length > maxLength)
			{
				throw new ArgumentOutOfRangeException(paramName, value, "Str Length is greater than " + maxLength);
			}
		}
	}

	/// <summary>
	/// Both bounds are inclusive. The message names the bound that was crossed.
	/// </summary>
	internal static void ValidateRange(int value, int min, int max, string paramName)
	{
		if (value < min)
		{
			throw new ArgumentOutOfRangeException(paramName, value, "Value is less than " + min);
		}

		if (value > max)
		{
			throw new ArgumentOutOfRangeException(paramName, value, "Value is greater than " + max);
		}
	}

	/// <summary>
	/// Two keys match when both pass IsValidKey and any one of their first three four-character
	/// groups is equal. The fourth group, the checksum, is never compared. For example,
	/// 1111-2222-3333-xxxx and 9999-2222-8888-yyyy match on the second group.
	/// </summary>
	internal static bool KeysMatch(string first, string second)
	{
		if (!IsValidKey(first) || !IsValidKey(second))
		{
			return false;
		}

		if (first.Substring(0, 4) == second.Substring(0, 4)
		    || first.Substring(5, 4) == second.Substring(5, 4)
		    || first.Substring(10, 4) == second.Substring(10, 4))
		{
			return true;
		}

		return false;
	}

	internal static bool IsTrialOrValidKey(string key)
	{
		// The special serial is compared before any trimming or upper-casing, so only the exact
		// text takes this branch.
		return SpecialSerialNumber == key || IsValidSerialNumber(key);
	}

	/// <summary>
	/// Two layouts are accepted after upper-casing and trimming. The new layout, such as
	/// AB-1-C-12345-XXXX, checksums its first 12 characters, which run up to the end of the five
	/// digits. The old layout, ddd-ddd-dddddd-XXXX, checksums its first 14 characters. In both
	/// cases the serial must end with that CRC-16 written as four upper-case hex digits.
	/// </summary>
	internal static bool IsValidSerialNumber(string serial)
	{
		serial = serial.ToUpper().Trim();
		var newFormat = new Regex("^[A-Z]{2}-[0-9A-Z]{1}-[0-9A-Z]{1}-\\d{5}-[0-9A-F]{4}$");
		var oldFormat = new Regex("^\\d{3}-\\d{3}-\\d{6}-[0-9A-F]{4}$");
		if (newFormat.IsMatch(serial))
		{
			var newBody = serial.Substring(0, 12);
			var newChecksum = string.Format("{0:X4}", MachineSecurity.ComputeCrc16(newBody));
			if (!(serial.EndsWith(newChecksum)))
			{
				return false;
			}
		}
		else if (oldFormat.IsMatch(serial))
		{
			var oldBody = serial.Substring(0, 14);
			var oldChecksum = string.Format("{0:X4}", MachineSecurity.ComputeCrc16(oldBody));
			if (!(serial.EndsWith(oldChecksum)))
			{
				return false;
			}
		}
		else
		{
			return false;
		}

		return true;
	}

	/// <summary>
	/// The folder lives under the common application data path and is created and protected on
	/// first use. Any failure there is rethrown as an ActivationConnectionException, and the
	/// original exception is dropped.
	/// </summary>
	internal static string GetLicenseFolder()
	{
		var folder =
			Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "ZalriLio\\Licenses");

		if (!(Directory.Exists(folder)))
		{
			try
			{
				Directory.CreateDirectory(folder);
				MachineSecurity.ProtectFile(folder);
			}
			catch
			{
				throw new ActivationConnectionException(ClientResources.UnableToCreate);
			}
		}

		return folder;
	}

	/// <summary>
	/// The name is the prefix, then the suffix if it is non-empty, then the versions and the
	/// extension. For example, suffix "X", prefix "P", 3 and 1 give "PX_v3_1.lic".
	/// </summary>
	internal static string BuildLicenseFileName(string suffix, string prefix, int majorVersion, int minorVersion)
	{
		return string.Format("{0}{1}_v{2}_{3}.{4}", prefix, string.IsNullOrEmpty(suffix) ? "" : suffix, majorVersion, minorVersion, "lic");
	}

	internal static IDictionary<string, IList<Licence.LicenceFeature>> LoadLicenses(bool includeVersions)
	{
		// A null filter means every serial is loaded.
		return LoadLicenses(null, includeVersions);
	}

	/// <summary>
	/// Replaces every occurrence of each legacy name with its current name, in map order and
	/// case-sensitively. For example, "SQL DOC 2" becomes "SQL Doc 2".
	/// </summary>
	internal static string ReplaceProductNames(string text)
	{
		var builder = new StringBuilder(text);
		foreach (string[] names in ProductNameMap)
		{
			if (names.Length == 2)
			{
				builder.Replace(names[0], names[1]);
			}
		}

		return builder.ToString();
	}

	/// <summary>
	/// Needs an exact, case-sensitive match on the current name. An unknown name comes back
	/// unchanged.
	/// </summary>
	internal static string GetLegacyProductName(string name)
	{
		foreach (string[] names in ProductNameMap)
		{
			if (names.Length == 2 && name == names[1])
			{
				return names[0];
			}
		}

		return name;
	}

	/// <summary>
	/// Reverse of GetLegacyProductName: a legacy name maps to its current name, and any other name
	/// comes back unchanged.
	/// </summary>
	internal static string GetCurrentProductName(string name)
	{
		foreach (string[] names in ProductNameMap)
		{
			if (names.Length == 2 && name == names[0])
			{
				return names[1];
			}
		}

		return name;
	}

	/// <summary>
	/// Each version subkey, named like "3.1", may hold its own serial. A serial that passes the
	/// filter gets an entry in licences. With includeVersions, every version adds a feature
	/// carrying that major and minor. Without it, a serial gets at most one feature per product
	/// name, with both versions set to -1.
	/// </summary>
	internal static void AddLicensesFromSubKeys(Dictionary<string, IList<Licence.LicenceFeature>> licences, string serialFilter, string productName, RegistryKey productKey, bool includeVersions)
	{
		foreach (var versionName in productKey.GetSubKeyNames())
		{
			var versionKey = productKey.OpenSubKey(versionName, false);
			if (versionKey != null)
			{
				try
				{
					var serialNumber = (string)versionKey.GetValue("Serial number");
					// Empty serials are skipped, and a null filter accepts every serial.
					if (serialNumber != null && serialNumber != "" && (serialFilter == null || serialNumber == serialFilter))
					{
						if (!(licences.ContainsKey(serialNumber)))
						{
							licences.Add(serialNumber, new List<Licence.LicenceFeature>());
						}

						IList<Licence.LicenceFeature> features;
						licences.TryGetValue(serialNumber, out features);
						var currentName = GetCurrentProductName(productName);
						if (includeVersions)
						{
							var versionFeature = new Licence.LicenceFeature();
							versionFeature.SetName(currentName);
							versionFeature.SetType("");
							versionFeature.SetAction(-1);
							// For "3.1" this gives major 3 and minor 1. A name with no dot or a
							// non-number part throws here. The empty catch below then skips that
							// subkey, but the serial's entry added above stays in the dictionary.
							versionFeature.SetMajorVersion(int.Parse(versionName.Substring(0, versionName.IndexOf('.'))));
							versionFeature.SetMinorVersion(int.Parse(versionName.Substring(versionName.IndexOf('.') + 1)));
							features.Add(versionFeature);
						}
						else
						{
							var found = false;
							foreach (var existing in features)
							{
								if (existing.GetName() == currentName)
								{
									found = true;
									break;
								}
							}

							if (!(found))
							{
								var productFeature = new Licence.LicenceFeature();
								productFeature.SetName(currentName);
								productFeature.SetType("");
								productFeature.SetAction(-1);
								productFeature.SetMajorVersion(-1);
								productFeature.SetMinorVersion(-1);
								features.Add(productFeature);
							}
						}
					}
				}
				catch
				{
				}
				finally
				{
					// Runs on every path, including after an error the catch swallows.
					versionKey.Close();
				}
			}
		}
	}

	/// <summary>
	/// Handles a serial stored directly on the product key. With includeVersions, it lists the
	/// versions under the legacy product key, drops every version the current product key already
	/// has as a subkey, and adds one feature per remaining version. For example, legacy 2.0 and 3.0
	/// with a current subkey 3.0 leaves only 2.0. Without includeVersions, it adds one unversioned
	/// feature.
	/// </summary>
	internal static void AddLicensesFromProductKey(Dictionary<string, IList<Licence.LicenceFeature>> licences, string serialFilter, string productName, RegistryKey productKey, bool includeVersions)
	{
		var serialNumber = (string)productKey.GetValue("Serial number");
		if (serialNumber != null && serialNumber != "" && (serialFilter == null || serialNumber == serialFilter))
		{
			var currentName = GetCurrentProductName(productName);
			var features = new List<Licence.LicenceFeature>();
			if (includeVersions)
			{
				var versionNames = new List<string>();
				var legacyKey = Licence.OpenRegistryKey(0, "Thingummy Software\\Licensing\\" + productName, false);
				// If the legacy key is absent, nothing is added for this serial, not even an empty
				// list.
				if (legacyKey == null)
				{
					return;
				}

				foreach (var legacyVersion in legacyKey.GetSubKeyNames())
				{
					versionNames.Add(legacyVersion);
				}

				legacyKey.Close();
				foreach (var knownVersion in productKey.GetSubKeyNames())
				{
					versionNames.Remove(knownVersion);
				}

				foreach (var versionName in versionNames)
				{
					var versionFeature = new Licence.LicenceFeature();
					versionFeature.SetName(currentName);
					versionFeature.SetType("");
					versionFeature.SetAction(-1);
					versionFeature.SetMajorVersion(int.Parse(versionName.Substring(0, versionName.IndexOf('.'))));
					versionFeature.SetMinorVersion(int.Parse(versionName.Substring(versionName.IndexOf('.') + 1)));
					features.Add(versionFeature);
				}
			}
			else
			{
				// features was created empty above, so this search finds nothing and the product
				// feature is always added to the new list.
				var found = false;
				foreach (var existing in features)
				{
					if (existing.GetName() == currentName)
					{
						found = true;
						break;
					}
				}

				if (!(found))
				{
					var productFeature = new Licence.LicenceFeature();
					productFeature.SetName(currentName);
					productFeature.SetType("");
					productFeature.SetAction(-1);
					productFeature.SetMajorVersion(-1);
					productFeature.SetMinorVersion(-1);
					features.Add(productFeature);
				}
			}

			// An existing list for the serial is extended without comparing feature names.
			if (!(licences.ContainsKey(serialNumber)))
			{
				licences.Add(serialNumber, features);
			}
			else
			{
				IList<Licence.LicenceFeature> existingFeatures;
				licences.TryGetValue(serialNumber, out existingFeatures);
				foreach (var feature in features)
				{
					existingFeatures.Add(feature);
				}
			}
		}
	}

	/// <summary>
	/// A LicenseStateException while reading empties the dictionary, so callers get either every
	/// entry read or none. Other exceptions propagate to the caller.
	/// </summary>
	internal static IDictionary<string, IList<Licence.LicenceFeature>> LoadLicenses(string serialFilter, bool includeVersions)
	{
		var licences = new Dictionary<string, IList<Licence.LicenceFeature>>();
		try
		{
			LoadLicensesFromRegistry(serialFilter, includeVersions, ref licences);
		}
		catch (LicenseStateException)
		{
			licences.Clear();
		}

		return licences;
	}

	internal static void LoadLicensesFromRegistry(string serialFilter, bool includeVersions, ref Dictionary<string, IList<Licence.LicenceFeature>> licences)
	{
		var licensingKey = Licence.OpenRegistryKey(0, "ZalriLio\\Licensing", true, false);
		// A missing licensing key leaves licences as it was.
		if (licensingKey == null)
		{
			return;
		}

		foreach (var productName in licensingKey.GetSubKeyNames())
		{
			// Subkey names that pass IsValidKey are skipped; only the others are read as product
			// names.
			if (!IsValidKey(productName))
			{
				var productKey = licensingKey.OpenSubKey(productName, false);
				if (productKey != null)
				{
					// Version subkeys are read first, so features from the product key's own
					// serial are appended after theirs.
					AddLicensesFromSubKeys(licences, serialFilter, productName, productKey, includeVersions);
					AddLicensesFromProductKey(licences, serialFilter, productName, productKey, includeVersions);
					productKey.Close();
				}
			}
		}

		licensingKey.Close();
	}

	/// <summary>
	/// Returns the text between realm=" and the next quote, or ClientResources.HTTProxy when the
	/// header lacks realm=". For Basic realm="Proxy", start points at P and end at the closing
	/// quote, which gives Proxy.
	/// </summary>
	internal static string GetRealm(string header)
	{
		var realm = ClientResources.HTTProxy;
		if (header != null && header.IndexOf("realm=\"") >= 0)
		{
			var start = header.IndexOf("realm=\"") + "realm=\"".Length;
			var end = header.IndexOf("\"", start + 1);
			realm = header.Substring(start, end - start);
		}

		return realm;
	}

	/// <summary>
	/// The signature covers the UTF-8 bytes of the exact data text, CRLF line breaks included. Any
	/// change to BuildRequestData therefore changes what is signed. The data and the Base64
	/// signature are then wrapped in a deactivationrequest element.
	/// </summary>
	internal static string BuildDeactivationRequest(string serialNumber, string session, List<Licence.LicenceFeature> products, string machineHash)
	{
		var data = BuildRequestData(serialNumber, session, products, machineHash);
		// The key container is opened in the machine key store rather than the user's.
		var rsa = new RSACryptoServiceProvider(new CspParameters
		                                       {
		                                       	Flags =
		                                       		CspProviderFlags.UseMachineKeyStore
		                                       });

		const string signingKeyXml = "RSA_PRIVATE_KEY_XML_PLACEHOLDER";
		rsa.FromXmlString(signingKeyXml);
		var dataBytes = Encoding.UTF8.GetBytes(data);
		var signatureBytes = rsa.SignData(dataBytes, new SHA1Managed());
		var signature = Convert.ToBase64String(signatureBytes);
		var request = "<deactivationrequest>\r\n" + data + "\r\n<signature>\r\n" + signature + "\r\n</signature>\r\n</deactivationrequest>\r\n";

		return request;
	}

	/// <summary>
	/// The data element of a request, the part that a deactivation request signs.
	/// </summary>
	internal static string BuildRequestData(string serialNumber, string session, List<Licence.LicenceFeature> products, string machineHash)
	{
		var builder = new StringBuilder();
		builder.Append("<data>\r\n");
		builder.Append("<version>3</version>\r\n");
		builder.Append("<machinehash>" + machineHash + "</machinehash>\r\n");
		builder.Append("<serialnumber>" + serialNumber + "</serialnumber>\r\n");
		builder.Append("<session>" + session + "</session>\r\n");
		// A null product list leaves out the products element entirely, while an empty list writes
		// an empty one.
		if (products != null)
		{
			builder.Append("<products>\r\n");
			foreach (var product in products)
			{
				var name = product.GetName();
				// Current names are sent in their legacy form, the same mapping as
				// GetLegacyProductName. For example, SQL Doc is sent as SQL DOC.
				foreach (var names in ProductNameMap)
				{
					if (names.Length == 2 && name == names[1])
					{
						name = names[0];
					}
				}

				builder.Append("<product name=\"" + name + "\" />\r\n");
			}

			builder.Append("</products>\r\n");
		}

		builder.Append("</data>");
		return builder.ToString();
	}
}
