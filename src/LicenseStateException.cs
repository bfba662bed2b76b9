/*
 * Licensing error that LoadLicenses and ManualActivationPage catch by type. Its constructors add
 * nothing and only forward to LicensingBaseException.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

internal class LicenseStateException : LicensingBaseException
{
	public LicenseStateException()
	{
	}

	public LicenseStateException(string message)
		: base(message)
	{
	}

	public LicenseStateException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public LicenseStateException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
