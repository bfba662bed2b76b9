/*
 * Binds the native licensing library's exports under private names and passes strings as UTF-16.
 * Each call returns an ETYPE severity.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

/// <summary>
/// Declarations of the native licensing library's entry points; the wrappers are in
/// NativeLicenseInterop.Wrappers.cs.
/// </summary>
partial class NativeLicenseInterop
{
	/// <summary>
	/// The library is looked up only at the first call, so a missing file shows up then as
	/// DllNotFoundException.
	/// </summary>
	private const string NativeLibrary = "ZalriLioLicensing.dll";

	internal enum ETYPE
	{
		OK = 0,
		WARNING = 1,
		ERROR = 2
	}

	internal delegate void ProgressCallback(int iPercentDone);

	/// <summary>
	/// Each StringBuilder must hold at least the count passed after it, and the delegate must stay
	/// referenced until the call returns.
	/// </summary>
	[DllImport(NativeLibrary, CharSet = CharSet.Unicode, EntryPoint = "QueryProductInfo")]
	private static extern ETYPE NativeQueryProductInfo(ref NativeProductInfo structMessageStruct, string szMessage, IntPtr pReserved, int iReason, StringBuilder szSemaphoreError, int cchSemaphoreError, StringBuilder szSemaphoreHelp, int cchSemaphoreHelp, ref int iReactivateBitField, ProgressCallback callback);

	[DllImport(NativeLibrary, CharSet = CharSet.Unicode, EntryPoint = "QueryProductNames")]
	private static extern ETYPE NativeQueryProductNames(string strProductCode, StringBuilder strLicenceKey, int cchLicenceKey, StringBuilder strUsername, int cchUsername);

	[DllImport(NativeLibrary, CharSet = CharSet.Unicode, EntryPoint = "QueryProductStatus")]
	private static extern ETYPE NativeQueryProductStatus(string strProductCode, bool blFlag);
}
