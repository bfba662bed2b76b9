/*
 * Declares, for platform invoke, the Windows access-control types and the two advapi32 calls that
 * build an access-control list from explicit entries and apply it to a named object. The enums
 * keep Windows' own numbering, because each value reaches advapi32 as the number it stands for.
 * Both calls return a Win32 error code, which is 0 on success.
 */
using System;
using System.Runtime.InteropServices;

/// <summary>
/// The advapi32 access-control declarations that Lockout uses, as Windows declares them.
/// </summary>
internal partial class MachineSecurity {
    private enum SeObjectType {
        UnknownObjectType = 0,
        FileObject,
        Service,
        Printer,
        RegistryKey,
        LmShare,
        KernelObject,
        WindowObject,
        DsObject,
        DsObjectAll,
        ProviderDefinedObject,
        WmiGuidObject,
        RegistryWow6432Key
    }

    /// <summary>
    /// GrantAccess merges the trustee's rights with the rights it already has, while SetAccess
    /// replaces them.
    /// </summary>
    private enum AccessMode {
        NotUsedAccess = 0,
        GrantAccess,
        SetAccess,
        DenyAccess,
        RevokeAccess,
        SetAuditSuccess,
        SetAuditFailure
    }

    [Flags]
    private enum Inheritance : uint {
        NoInheritance = 0,
        ObjectInherit = 1,
        ContainerInherit = 2,
        /// <summary>
        /// 3 is ObjectInherit | ContainerInherit, so both files and subfolders receive the entry.
        /// </summary>
        SubContainersAndObjectsInherit = 3,
        NoPropagateInherit = 4,
        InheritOnly = 8
    }

    private enum MultipleTrusteeOperation {
        MultipleTrusteeOperationNO = 0,
        TrusteeIsImpersonate
    }

    private enum TrusteeForm {
        TrusteeIsSid = 0,
        TrusteeIsName,
        TrusteeBadForm,
        TrusteeIsObjectsAndSid,
        TrusteeIsObjectsAndName
    }

    private enum TrusteeType {
        TrusteeIsUnknown = 0,
        TrusteeIsUser,
        TrusteeIsGroup,
        TrusteeIsDomain,
        TrusteeIsAlias,
        TrusteeIsWellKnownGroup,
        TrusteeIsDeleted,
        TrusteeIsInvalid,
        TrusteeIsComputer
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    private struct Trustee {
        internal IntPtr pMultipleTrustee;
        internal MultipleTrusteeOperation MULTIPLE_TRUSTEE_OPERATION;
        internal TrusteeForm TrusteeForm;
        internal TrusteeType TrusteeType;
        /// <summary>
        /// Windows reads this slot as a SID or as a name pointer, according to TrusteeForm.
        /// </summary>
        internal IntPtr TrusteePSID;
    }

    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Auto)]
    private struct ExplicitAccess {
        internal uint grfAccessPermissions;
        internal AccessMode grfAccessMode;
        internal Inheritance grfInheritance;
        internal Trustee trustee;
    }

    /// <summary>
    /// The ref parameter passes a single entry, so the count must be 1. Windows allocates NewAcl,
    /// and it is released with LocalFree.
    /// </summary>
    [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
    private static extern uint SetEntriesInAcl(int cCountOfExplicitEntries, ref ExplicitAccess pListOfExplicitEntries, IntPtr OldAcl, out IntPtr NewAcl);

    [DllImport("advapi32.dll", CharSet = CharSet.Auto)]
    private static extern uint SetNamedSecurityInfo(string pObjectName, SeObjectType ObjectType, int SecurityInfo, IntPtr psidOwner, IntPtr psidGroup, IntPtr pDacl, IntPtr pSacl);
}
