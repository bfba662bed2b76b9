/*
 * Wraps the NativeQueryProductInfo, NativeQueryProductNames and NativeQueryProductStatus calls.
 * Each wrapper turns managed arguments into the fixed-size StringBuilder buffers and integer flags
 * these calls take, makes the call, and copies the results back into ref or out parameters. The
 * ETYPE result is returned unchanged.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

partial class NativeLicenseInterop
{
	internal static ETYPE QueryProductInfo(
		NativeProductInfo structMessageStruct,
		string szMessage,
		int iReason,
		ref string pszSemaphoreError,
		ref string pszSemaphoreHelp,
		ref bool blReactivate,
		ProgressCallback callback
		)
	{
		// The native call takes the reactivate flag as an int by reference, so the bool becomes 0
		// or 1 here; after the call any nonzero value converts back to true.
		int iReactivateBitField = Convert.ToInt32(blReactivate);
		// Both buffers are created with 100 characters and 100 is passed as their capacity, so the
		// two numbers must change together.
		StringBuilder semaphoreErrorRef = new StringBuilder(100);
		StringBuilder semaphoreHelpRef = new StringBuilder(100);

		// structSize is set from the marshalled size just before the call, so callers need not set
		// it. The struct was passed to this method by value, so changes the native side makes to
		// it do not reach the caller.
		structMessageStruct.structSize = Marshal.SizeOf(structMessageStruct);

		ETYPE retval = NativeQueryProductInfo(ref structMessageStruct, szMessage, IntPtr.Zero, iReason, semaphoreErrorRef, 100, semaphoreHelpRef, 100, ref iReactivateBitField, callback);

		pszSemaphoreError = semaphoreErrorRef.ToString();
		pszSemaphoreHelp = semaphoreHelpRef.ToString();
		blReactivate = Convert.ToBoolean(iReactivateBitField);

		return retval;
	}

	internal static ETYPE QueryProductNames(string strProductCode, out string strLicenceKeyG, out string strUsernameG)
	{
		StringBuilder strLicenceKey = new StringBuilder(100);
		StringBuilder strUsername = new StringBuilder(100);

		ETYPE eReturnType = NativeQueryProductNames(strProductCode, strLicenceKey, 100, strUsername, 100);

		strLicenceKeyG = strLicenceKey.ToString();
		strUsernameG = strUsername.ToString();

		return eReturnType;
	}

	internal static ETYPE QueryProductStatus(string strProductCode, bool blFlag)
	{
		return NativeQueryProductStatus(strProductCode, blFlag);
	}

	// struct passed to the native licensing library
	internal struct NativeProductInfo
	{
		/// <summary>
		/// Byte size of the marshalled struct, filled in by QueryProductInfo.
		/// </summary>
		internal int structSize;
		internal IntPtr reservedPointer;
		/// <summary>
		/// The strings are marshalled as pointers to null-terminated UTF-16 text.
		/// </summary>
		[MarshalAs(UnmanagedType.LPWStr)]
		internal string name;
		[MarshalAs(UnmanagedType.LPWStr)]
		internal string description;
		internal IntPtr reservedHandle;
	}
}
