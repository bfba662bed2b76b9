/*
 * Root of the licensing exceptions, kept apart from ActivationBaseException so that a catch for
 * one family misses the other. The constructors only forward to ApplicationException.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

internal class LicensingBaseException : ApplicationException
{
	public LicensingBaseException()
	{
	}

	public LicensingBaseException(string message)
		: base(message)
	{
	}

	public LicensingBaseException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	public LicensingBaseException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
