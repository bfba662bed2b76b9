/*
 * Reset creates Wow6432Node if it is missing and deletes the ZalriLio tree below it, without error
 * when that tree does not exist. AddSerial writes a serial under Licensing\product\version.
 */
using Microsoft.Win32;

/// <summary>
/// The licence store of the test run's registry (MONO_REGISTRY_PATH), emptied before each test.
/// </summary>
internal static class Store
{
    internal const string Licensing = @"SOFTWARE\Wow6432Node\ZalriLio\Licensing";

    internal static void Reset()
    {
        Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Wow6432Node").DeleteSubKeyTree("ZalriLio", false);
    }

    internal static void AddSerial(string product, string version, string serialNumber)
    {
        using (RegistryKey key = Registry.LocalMachine.CreateSubKey(Licensing + @"\" + product + @"\" + version))
        {
            key.SetValue("Serial number", serialNumber);
        }
    }

    internal static RegistryKey Open(string path)
    {
        // A null path opens Licensing itself. OpenSubKey returns null for a missing key, which the
        // tests assert.
        return Registry.LocalMachine.OpenSubKey(Licensing + (path == null ? "" : @"\" + path));
    }
}
