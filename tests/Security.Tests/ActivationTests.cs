using System.Windows.Forms;
using Xunit;

public class ActivationTests
{
    internal const string Serial = "AB-1-2-12345-AF01";

    public ActivationTests()
    {
        Store.Reset();
    }

    private static TextBox SerialBox(Form wizard)
    {
        return Ui.Find<TextBox>(Ui.Find<IntroPage>(wizard));
    }

    /// <summary>
    /// Types the serial number and presses Next on the intro page.
    /// </summary>
    internal static bool EnterSerialAndPressNext()
    {
        ActivationWizard wizard = Ui.Form<ActivationWizard>();
        if (wizard == null) return false;
        SerialBox(wizard).Text = Serial;
        return Ui.Click(wizard, "Next >");
    }

    [Fact]
    public void NextNeedsAValidOrTrialSerialNumber()
    {
        Ui.Run(() =>
        {
            using (ActivationWizard wizard = new ActivationWizard(new Licence("Widget Studio"), null))
            {
                wizard.Show();
                Assert.Equal("Activate Widget Studio", Ui.Find<IntroPage>(wizard).GetHeaderLabel().Text);
                foreach (string accepted in new[] { Serial, "ab-1-2-12345-af01 ", "123-456-123456-ADB9", "I NEED MORE TIME" })
                {
                    SerialBox(wizard).Text = accepted;
                    Assert.True(Ui.Button(wizard, "Next >").Enabled, accepted);
                }
                foreach (string refused in new[] { "", "AB-1-2-12345-AF02", "123-456-12345-ADB9", "I need more time" })
                {
                    SerialBox(wizard).Text = refused;
                    Assert.False(Ui.Button(wizard, "Next >").Enabled, refused);
                }
                wizard.Close();
            }
        });
    }

    [Fact]
    public void TheServersRefusalReachesTheFailureDialog()
    {
        string message = null;
        bool manualOffered = true;
        using (new Server(true))
        {
            Ui.Run(() => Ui.Script(() => new Licence("Widget Studio").Activate(null),
                EnterSerialAndPressNext,
                () =>
                {
                    DialogForm failure = Ui.Form<DialogForm>();
                    if (failure == null) return false;
                    message = Ui.Message(failure);
                    manualOffered = Ui.Button(failure, "Activate Manually") != null;
                    return Ui.Click(failure, "Close");
                },
                () => Ui.Form<DialogForm>() == null && Ui.Find<IntroPage>(Ui.Form<ActivationWizard>()) != null && Ui.Click(Ui.Form<ActivationWizard>(), "Cancel")));
        }
        Assert.Contains("refused serial number " + Serial + " for the computer " + MachineSecurity.GetMachineKey(), message);
        Assert.False(manualOffered);
    }

    [Fact]
    public void WithoutTheServerTheFailureDialogOpensTheManualPage()
    {
        string request = null;
        using (new Server(false))
        {
            Ui.Run(() => Ui.Script(() => new Licence("Widget Studio").Activate(null),
                EnterSerialAndPressNext,
                () => Ui.Click(Ui.Form<DialogForm>(), "Activate Manually"),
                () =>
                {
                    ActivationWizard wizard = Ui.Form<ActivationWizard>();
                    ManualActivationPage manual = Ui.Find<ManualActivationPage>(wizard);
                    if (Ui.Form<DialogForm>() != null || manual == null) return false;
                    request = Ui.Find<TextBox>(manual).Text;
                    return Ui.Click(wizard, "Cancel");
                },
                () => Ui.Click(Ui.Form<DialogForm>(), "Exit")));
        }
        Assert.Contains("<serialnumber>" + Serial + "</serialnumber>", request);
    }
}
