/*
 * These tests check the registry-backed licence store and the machine-hash helpers against what
 * each test asserts: which product codes GetLicence accepts and what it writes, key generation,
 * refusal of unsigned activation XML, the WMI machine hash, and the removal of activations. Each
 * test starts from an empty store, and some write store entries straight into the registry with
 * AddEntry before calling the code under test.
 */
using System;
using Microsoft.Win32;
using Xunit;

public class LicenceStoreTests
{
    // Made-up product codes, written like a licence key (the last group is the checksum), in
    // digits alone: Mono's registry gives key names back in lower case.
    private const string WidgetCode = "1002-5678-9012-9829";
    private const string GadgetCode = "1003-5678-9012-4060";

    /// <summary>
    /// xUnit builds a new instance for each test, so this constructor empties the store before
    /// every test; the first test relies on that when it expects no entry for WidgetCode.
    /// </summary>
    public LicenceStoreTests()
    {
        Store.Reset();
    }

    /// <summary>
    /// Writes a store entry under Licensing\code with the three values the unregister test reads
    /// back; the user value is the same for every entry.
    /// </summary>
    private static void AddEntry(string code, string key, string activation)
    {
        using (RegistryKey entry = Registry.LocalMachine.CreateSubKey(Store.Licensing + @"\" + code))
        {
            entry.SetValue("Licence key", key);
            entry.SetValue("User", "dana@example.test");
            entry.SetValue("Activation", activation);
        }
    }

    [Fact]
    public void GetLicenceRejectsABadCodeAndStoresANewOne()
    {
        // "WIDGET-STUDIO" lacks the digit-group shape, so GetLicence returns null, and the next
        // assert shows it created no store entry.
        Assert.Null(WmiMachineHash.GetLicence("WIDGET-STUDIO", 3, "Widget", 1, 4, ""));
        Assert.Null(Store.Open(WidgetCode));

        // A well-formed code gives a licence that is not yet valid, but GetLicence has now created
        // the code's entry in the store.
        Licence licence = WmiMachineHash.GetLicence(WidgetCode, 3, "Widget", 1, 4, "");
        Assert.False(licence.IsValid());
        Assert.Equal(WidgetCode, licence.GetProductCode());
        Assert.NotNull(Store.Open(WidgetCode));
    }

    [Fact]
    public void TryGenerateKeyMakesAValidKeyOrFails()
    {
        string key;
        Assert.True(WmiMachineHash.TryGenerateKey(WidgetCode, "dana@example.test", 3, "Widget", 1, 4, out key));
        Assert.True(LicenseHelper.IsValidKey(key));
        // On failure the out key is set to the empty string, not to null.
        Assert.False(WmiMachineHash.TryGenerateKey("not a code", "dana@example.test", 3, "Widget", 1, 4, out key));
        Assert.Equal("", key);
    }

    [Fact]
    public void ApplyLicenceXmlRefusesWhatFailsTheChecks()
    {
        Licence licence = new Licence("Widget Studio");
        Assert.Throws<ArgumentNullException>(() => WmiMachineHash.ApplyLicenceXml(null, "<activationresponse />", null));
        Assert.Throws<ArgumentNullException>(() => WmiMachineHash.ApplyLicenceXml(licence, null, null));
        // Text that is not XML comes out as ActivationConnectionException with this message;
        // Assert.Throws needs that exact type.
        ActivationConnectionException notXml = Assert.Throws<ActivationConnectionException>(() => WmiMachineHash.ApplyLicenceXml(licence, "not xml", null));
        Assert.Equal("The response is not in the expected format.", notXml.Message);
        // The response carries this machine's key and a success result but no signature, so
        // ApplyLicenceXml returns false instead of throwing, and the licence stays unactivated.
        string unsigned = "<activationresponse><data><session>s</session><machinehash>" + MachineSecurity.GetMachineKey() + "</machinehash><result>success</result></data></activationresponse>";
        Assert.False(WmiMachineHash.ApplyLicenceXml(licence, unsigned, null));
        Assert.False(licence.IsActivated());
    }

    [Fact]
    public void GetMachineHashGivesAKeyForThisMachineOnly()
    {
        // The local machine name must yield a key that passes IsValidKey; any other host makes the
        // call throw LicensingException with the given message prefix.
        Assert.True(LicenseHelper.IsValidKey(WmiMachineHash.GetMachineHash(Environment.MachineName)));
        LicensingException unreachable = Assert.Throws<LicensingException>(() => WmiMachineHash.GetMachineHash("other-host.example.test"));
        Assert.StartsWith("Cannot get Machine Hash via WMI", unreachable.Message);
    }

    [Fact]
    public void UnregisterLicenceSubKeysClearsOnlyInvalidEntries()
    {
        string key;
        Assert.True(WmiMachineHash.TryGenerateKey(WidgetCode, "dana@example.test", 3, "Widget", 1, 4, out key));
        // Both entries get the key generated for WidgetCode, so the Gadget entry holds a key made
        // for another code, while the Widget licence counts as valid.
        AddEntry(WidgetCode, key, MachineSecurity.GetMachineKey());
        AddEntry(GadgetCode, key, MachineSecurity.GetMachineKey());
        Assert.True(WmiMachineHash.GetLicence(WidgetCode, 3, "Widget", 1, 4, "").IsValid());

        // After the call, only the Gadget entry loses its Activation value; its Licence key stays,
        // and the valid Widget entry keeps its activation.
        Assert.True(WmiMachineHash.UnregisterLicenceSubKeys(3, "Widget", 1, 4, ""));

        Assert.Equal(MachineSecurity.GetMachineKey(), Store.Open(WidgetCode).GetValue("Activation"));
        Assert.Null(Store.Open(GadgetCode).GetValue("Activation"));
        Assert.Equal(key, Store.Open(GadgetCode).GetValue("Licence key"));
    }
}
