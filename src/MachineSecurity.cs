/*
 * Static machine-level helpers: registry key openers that switch to the Wow6432Node branch when
 * Is64Bit is set, DES encryption and decryption with a fixed key and vector, and CRC-16 keys in
 * the form XXXX-XXXX-XXXX-XXXX built from strings or from the MAC address, the first fixed
 * volume's serial and the machine name. It also updates a luafv registry value and replaces an
 * object's DACL through advapi32. Is64Bit is computed once when the type is initialized and is
 * read by every registry helper.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.NetworkInformation;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using Microsoft.Win32;

internal partial class MachineSecurity {
    private MachineSecurity() {
    }

    [DllImport("kernel32.dll")]
    private static extern bool GetVolumeInformation(
        string RootPathName,
        IntPtr VolumeNameBuffer,
        uint VolumeNameSize,
        ref uint VolumeSerialNumber,
        IntPtr MaximumComponentLength,
        IntPtr FileSystemFlags,
        IntPtr FileSystemName,
        uint FileSystemNameSize);

    private static bool Get_OS_Is64Bit() {
        return IsArchitecture64Bit(Environment.GetEnvironmentVariable("PROCESSOR_ARCHITECTURE"));
    }

    /// <summary>
    /// True when the string contains "64": "AMD64" gives true and "x86" gives false.
    /// </summary>
    internal static bool IsArchitecture64Bit(string strProcArch) {
        return !(strProcArch.IndexOf("64") == -1);
    }

    internal static RegistryKey OpenLocalMachineKey(bool fWritable) {
        return OpenSoftwareKey(fWritable, null);
    }

    /// <summary>
    /// With Is64Bit set and strAppName "App", this opens SOFTWARE\Wow6432Node\App under HKLM; a
    /// null or empty name opens the branch itself. OpenSubKey returns null when the key is missing,
    /// and the caller owns the returned key and must close it.
    /// </summary>
    internal static RegistryKey OpenSoftwareKey(bool fWritable, string strAppName) {
        string subKeyPath = Is64Bit ? @"SOFTWARE\Wow6432Node" : @"SOFTWARE";
        if (!string.IsNullOrEmpty(strAppName)) {
            subKeyPath += @"\" + strAppName;
        }
        return Registry.LocalMachine.OpenSubKey(subKeyPath, fWritable);
    }

    internal static RegistryKey OpenClassesRootKey(bool fWritable) {
        return OpenClassesKey(fWritable, null);
    }

    /// <summary>
    /// On 64-bit both forms go through HKLM\SOFTWARE\Wow6432Node\Classes; otherwise
    /// HKEY_CLASSES_ROOT is used, and with no path the root key itself is returned, so fWritable
    /// has no effect in that case.
    /// </summary>
    internal static RegistryKey OpenClassesKey(bool fWritable, string strKeyPath) {
        if (String.IsNullOrEmpty(strKeyPath)) {
            return (Is64Bit) ? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Classes", fWritable) : Registry.ClassesRoot;
        }

        return (Is64Bit) ? Registry.LocalMachine.OpenSubKey(@"SOFTWARE\Wow6432Node\Classes\" + strKeyPath, fWritable) : Registry.ClassesRoot.OpenSubKey(strKeyPath, fWritable);
    }

    /// <summary>
    /// Makes the same branch choice as OpenSoftwareKey, written with the MACHINE\ prefix that
    /// named-object security calls such as the one in Lockout take for registry paths.
    /// </summary>
    internal static string GetRegistryRootPath() {
        return Is64Bit ? @"MACHINE\SOFTWARE\Wow6432Node" : @"MACHINE\SOFTWARE";
    }

    /// <summary>
    /// Uses DES in its default CBC mode with PKCS7 padding, so the output length is the next
    /// multiple of 8 above the input length: 5 bytes give 8, and 8 bytes give 16. FlushFinalBlock
    /// must run before ToArray, or the padded last block would be missing.
    /// </summary>
    internal static byte[] EncryptData(byte[] dataIn) {
        MemoryStream ms = new MemoryStream();
        var des = new DESCryptoServiceProvider();
        byte[] key = { 1, 35, 69, 103, 137, 171, 205, 239 };
        byte[] vector = { 211, 131, 170, 36, 186, 45, 174, 176 };
        CryptoStream cs = new CryptoStream(ms, des.CreateEncryptor(key, vector), CryptoStreamMode.Write);
        cs.Write(dataIn, 0, dataIn.Length);
        cs.FlushFinalBlock();
        var ret = ms.ToArray();
        cs.Close();
        return ret;
    }

    /// <summary>
    /// Reverses EncryptData with the same key and vector. Closing the CryptoStream writes the final
    /// block and strips the padding, which is why ToArray comes after Close; input that is not
    /// valid ciphertext makes Close throw.
    /// </summary>
    internal static byte[] DecryptData(byte[] dataIn) {
        MemoryStream ms = new MemoryStream();
        byte[] key = { 1, 35, 69, 103, 137, 171, 205, 239 };
        byte[] vector = { 211, 131, 170, 36, 186, 45, 174, 176 };
        var des = new DESCryptoServiceProvider();
        CryptoStream cs = new CryptoStream(ms, des.CreateDecryptor(key, vector), CryptoStreamMode.Write);
        cs.Write(dataIn, 0, dataIn.Length);
        cs.Flush();
        cs.Close();
        var ret = ms.ToArray();
        return ret;
    }

    /// <summary>
    /// Computes a bitwise CRC-16, shifting most significant bit first from a zero register and
    /// feeding in only the low 8 bits of each char, so characters above 0xFF contribute just their
    /// low byte. Masking to 15 bits before the shift keeps the result within 0 to 0xFFFF; an empty
    /// string gives 0.
    /// </summary>
    internal static uint ComputeCrc16(string input) {
        long reg = 0;
        for (int i = 0; i < input.Length; i++) {
            var bytChr = input[i];
            for (int j = 7; j >= 0; j--) {
                // The feedback bit is the register's top bit XOR the current input bit: with reg
                // at 0 and a first char of 0x80, bit 7 sets the flag and reg becomes 0x1021.
                var flag = (((reg & 0x8000) == 0x8000) ^ ((bytChr & (1 << j)) != 0));
                reg = (reg & 0x7FFF) << 1;
                if (flag) {
                    reg ^= 0x1021;
                }
            }
        }
        return (uint)reg;
    }

    /// <summary>
    /// Joins three four-digit upper-case hex CRCs with dashes, then adds a fourth group that is the
    /// CRC of those first 14 characters, dashes included, so the result is always 19 characters
    /// long.
    /// </summary>
    internal static string BuildLicenseKey(string strSig1, string strSig2, string strSig3) {
        var iCRC = ComputeCrc16(strSig1);
        var iCRC2 = ComputeCrc16(strSig2);
        var iCRC3 = ComputeCrc16(strSig3);
        var strResult = String.Format("{0:X4}-{1:X4}-{2:X4}", iCRC, iCRC2, iCRC3);
        var iCRCTotal = ComputeCrc16(strResult);
        return String.Format("{0}-{1:X4}", strResult, iCRCTotal);
    }

    internal static string BuildMachineBoundKey(string strSig1, string strSig2, string strSig3) {
        uint iCRC = ComputeCrc16(strSig1);
        uint iCRCValNew = ComputeCrc16(InternalGetMacAddress());
        // XOR is applied only when the two CRCs differ, so equal values leave the group unchanged
        // instead of making it zero: 0x1234 against 0x1234 stays 0x1234, while 0x1234 against
        // 0x0F0F gives 0x1D3B.
        if (iCRC != iCRCValNew) {
            iCRC ^= iCRCValNew;
        }

        uint iCRC2 = ComputeCrc16(strSig2);
        uint iCRCValNew2 = ComputeCrc16(InternalGetVolumeSerial());
        if (iCRC2 != iCRCValNew2) {
            iCRC2 ^= iCRCValNew2;
        }

        uint iCRC3 = ComputeCrc16(strSig3);
        uint iCRCValNew3 = ComputeCrc16(Environment.MachineName);
        if (iCRC3 != iCRCValNew3) {
            iCRC3 ^= iCRCValNew3;
        }

        var strResult = String.Format("{0:X4}-{1:X4}-{2:X4}", iCRC, iCRC2, iCRC3);
        var iCRCTotal = ComputeCrc16(strResult);
        return String.Format("{0}-{1:X4}", strResult, iCRCTotal);
    }

    /// <summary>
    /// Gives the same key across calls only while the MAC address, the first fixed volume's serial
    /// and the machine name stay the same.
    /// </summary>
    internal static string GetMachineKey() {
        return BuildLicenseKey(InternalGetMacAddress(), InternalGetVolumeSerial(), Environment.MachineName);
    }

    internal static bool IsWindowsVista() {
        // Matches any 6.x version, not just one release.
        return Environment.OSVersion.Version.Major == 6;
    }

    /// <summary>
    /// Returns the physical address of the first interface, in enumeration order, that is not PPP,
    /// loopback or SLIP, as the hex digits PhysicalAddress.ToString gives with no separators.
    /// Returns "NO CARD" when the network is unavailable or no interface qualifies.
    /// </summary>
    private static string InternalGetMacAddress() {
        if (!NetworkInterface.GetIsNetworkAvailable())
            return ("NO CARD");

        NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();
        foreach (NetworkInterface ni in interfaces) {
            if (ni.NetworkInterfaceType != NetworkInterfaceType.Ppp && ni.NetworkInterfaceType != NetworkInterfaceType.Loopback && ni.NetworkInterfaceType != NetworkInterfaceType.Slip)
                return ni.GetPhysicalAddress().ToString();
        }
        return "NO CARD";
    }

    /// <summary>
    /// Takes the first fixed drive whose GetVolumeInformation call succeeds and formats its serial
    /// as lower-case hex without padding, so 0x1A2B gives "1a2b". With no such drive, or on an IO
    /// or access exception, a fixed fallback string is returned.
    /// </summary>
    private static string InternalGetVolumeSerial() {
        try {
            var drives = System.IO.DriveInfo.GetDrives();
            foreach (var drive in drives) {
                if (drive.DriveType == System.IO.DriveType.Fixed) {
                    UInt32 serialNum = 0;
                    if (GetVolumeInformation(drive.Name, IntPtr.Zero, 0, ref serialNum, IntPtr.Zero, IntPtr.Zero, IntPtr.Zero, 0)) {
                        return string.Format("{0:x}", serialNum);
                    }
                }
            }
        } catch (System.IO.IOException) {
        } catch (UnauthorizedAccessException) {
        }
        return "12345678";
    }

    internal static void AddExcludedExtensions(string[] rgStrNewExtensions) {
        if (!IsWindowsVista())
            return;

        // If the key is missing, nothing is written.
        var luafvParamsKey = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Services\luafv\Parameters", writable: true);
        if (luafvParamsKey != null) {
            var oCurrentExtensions = luafvParamsKey.GetValue("ExcludedExtensionsAdd");
            string[] rgStrExtNew;
            // With no existing value, or with one that is not a string array, the new list is
            // written as given and replaces it.
            if (oCurrentExtensions == null) {
                rgStrExtNew = rgStrNewExtensions;
            } else {
                var rgExistingExts = oCurrentExtensions as string[];
                if (rgExistingExts != null) {
                    bool fChanged = false;
                    var ourList = new List<string>(rgExistingExts);
                    foreach (var strNewExtension in rgStrNewExtensions) {
                        // The comparison is exact and case-sensitive. Each added name joins
                        // ourList at once, so a name repeated in the input is added only once, and
                        // when nothing new is found the value is not rewritten.
                        if (ourList.Find(delegate(String strToMatch) { return strToMatch == strNewExtension; }) == null) {
                            ourList.Add(strNewExtension);
                            fChanged = true;
                        }
                    }

                    if (!fChanged)
                        return;

                    rgStrExtNew = ourList.ToArray();
                } else {
                    rgStrExtNew = rgStrNewExtensions;
                }
            }

            luafvParamsKey.SetValue("ExcludedExtensionsAdd", rgStrExtNew, RegistryValueKind.MultiString);
            luafvParamsKey.Close();
        }
    }

    #region ACL functions

    private const int DaclSecurityInformation = 4;

    /// <summary>
    /// Replaces the DACL of the named file or directory; see Lockout.
    /// </summary>
    internal static void ProtectFile(string strDir) {
        Lockout(strDir, SeObjectType.FileObject);
    }

    /// <summary>
    /// The path must use the registry form that SetNamedSecurityInfo expects, such as one built on
    /// GetRegistryRootPath.
    /// </summary>
    internal static void ProtectRegistryKey(string strKeyPathToLockDown) {
        Lockout(strKeyPathToLockDown, SeObjectType.RegistryKey);
    }
    /// <summary>
    /// Six-byte identifier authority, passed by reference to AllocateAndInitializeSid.
    /// </summary>
    private struct SidBytes {
        [MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 6, ArraySubType = System.Runtime.InteropServices.UnmanagedType.VariantBool)]
        internal readonly byte[] Bytes;

        public SidBytes(byte[] value) {
            this.Bytes = value;
        }
    }

    [DllImport("advapi32.dll", SetLastError = true)]
    private static extern bool AllocateAndInitializeSid(ref SidBytes pIdentifierAuthority, byte nSubAuthorityCount, int dwSubAuthority0, int dwSubAuthority1, int dwSubAuthority2, int dwSubAuthority3, int dwSubAuthority4, int dwSubAuthority5, int dwSubAuthority6, int dwSubAuthority7, out IntPtr pSid);

    [DllImport("advapi32.dll")]
    private static extern IntPtr FreeSid(IntPtr pSid);
    /// <summary>
    /// Builds the SID the code names world, with one subauthority of 0, and wraps it in a single
    /// explicit access entry with SetAccess and subcontainer-and-object inheritance. It builds a
    /// new ACL from that entry alone, since no existing ACL is passed in, and applies it as the
    /// DACL only, leaving owner, group and SACL untouched. Any failing step throws
    /// ActivationConnectionException. The finally block frees the SID with FreeSid and the ACL with
    /// Marshal.FreeHGlobal, ignoring any errors during that cleanup.
    /// </summary>
    private static void Lockout(string pszPath, SeObjectType objectType) {
        IntPtr pSidWorld = IntPtr.Zero;
        IntPtr pAcl = IntPtr.Zero;

        try {
            var authNT = new SidBytes(new byte[] { 0, 0, 0, 0, 0, 1 });
            if (!AllocateAndInitializeSid(ref authNT, 1, 0, 0, 0, 0, 0, 0, 0, 0, out pSidWorld)) {
                throw new ActivationConnectionException("Couldn't allocate world sid");
            }

            ExplicitAccess ea = new ExplicitAccess();
            ea.grfAccessPermissions = 0x1FFFFF;
            ea.grfAccessMode = AccessMode.SetAccess;
            ea.grfInheritance = Inheritance.SubContainersAndObjectsInherit;
            Trustee t = new Trustee();
            t.pMultipleTrustee = IntPtr.Zero;
            t.MULTIPLE_TRUSTEE_OPERATION = MultipleTrusteeOperation.MultipleTrusteeOperationNO;
            t.TrusteeForm = TrusteeForm.TrusteeIsSid;
            t.TrusteeType = TrusteeType.TrusteeIsWellKnownGroup;
            t.TrusteePSID = pSidWorld;
            ea.trustee = t;

            if (SetEntriesInAcl(1, ref ea, IntPtr.Zero, out pAcl) != 0) {
                throw new ActivationConnectionException("Could not set entries in ACL");
            }

            if (SetNamedSecurityInfo(pszPath, objectType, DaclSecurityInformation, IntPtr.Zero, IntPtr.Zero, pAcl, IntPtr.Zero) != 0) {
                throw new ActivationConnectionException("Could not set security info");
            }
        } finally {
            if (pSidWorld != IntPtr.Zero) {
                try {
                    FreeSid(pSidWorld);
                } catch (Exception) {
                }
            }

            if (pAcl != IntPtr.Zero) {
                try {
                    Marshal.FreeHGlobal(pAcl);
                } catch (Exception) {
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Computed once during type initialization from the process's PROCESSOR_ARCHITECTURE variable.
    /// </summary>
    internal static bool Is64Bit = Get_OS_Is64Bit();
}
