/*
 * Exception raised by the licensing code, for example when the WMI machine hash cannot be
 * computed; each constructor passes its arguments to System.Exception.
 */
using System;
using System.Runtime.Serialization;

internal class LicensingException : System.Exception
{
	internal LicensingException()
	{
	}

	internal LicensingException(string message)
		: base(message)
	{
	}

	internal LicensingException(string message, System.Exception innerException)
		: base(message, innerException)
	{
	}

	internal LicensingException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
