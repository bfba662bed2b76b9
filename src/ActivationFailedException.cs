/*
 * Activation error type whose constructors are all internal, so only code in this assembly can
 * create one. Each constructor forwards to ActivationBaseException.
 */
using System;
using System.Security.Permissions;
using System.Runtime.Serialization;

internal class ActivationFailedException : ActivationBaseException
{
	internal ActivationFailedException()
	{
	}

	internal ActivationFailedException(string message)
		: base(message)
	{
	}

	internal ActivationFailedException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	internal ActivationFailedException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
