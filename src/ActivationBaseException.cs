/*
 * Base type for the activation exceptions. Every constructor only forwards its arguments to the
 * matching ApplicationException constructor and adds no state of its own.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

internal class ActivationBaseException : ApplicationException
{
	public ActivationBaseException()
	{
	}

	public ActivationBaseException(string message)
		: base(message)
	{
	}

	public ActivationBaseException(string message, Exception innerException)
		: base(message, innerException)
	{
	}

	/// <summary>
	/// Used when an instance is rebuilt from serialized data.
	/// </summary>
	public ActivationBaseException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
	}
}
