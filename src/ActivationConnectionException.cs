/*
 * Activation error that carries one flag, read through IsConnectionError. Only the constructor
 * taking a bool can set the flag; every other constructor leaves it false.
 */
using System;
using System.Runtime.Serialization;
using System.Security.Permissions;

internal class ActivationConnectionException : ActivationBaseException
{
	/// <summary>
	/// Readonly, so the flag is fixed once construction ends.
	/// </summary>
	private readonly bool connectionError;

	public ActivationConnectionException()
	{
		connectionError = false;
	}

	public ActivationConnectionException(string message)
		: base(message)
	{
		connectionError = false;
	}

	/// <summary>
	/// This is the only constructor that lets the caller set the flag.
	/// </summary>
	public ActivationConnectionException(string message, bool fConnectionError)
		: base(message)
	{
		connectionError = fConnectionError;
	}

	public ActivationConnectionException(string message, Exception innerException)
		: base(message, innerException)
	{
		connectionError = false;
	}

	public ActivationConnectionException(SerializationInfo info, StreamingContext context)
		: base(info, context)
	{
		connectionError = false;
	}

	internal bool IsConnectionError()
	{
		return connectionError;
	}
}
