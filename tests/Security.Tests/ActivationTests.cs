/*
 * Drives the activation wizard and its failure dialogs through the Ui helpers, and checks the
 * image writing used for error reports. Each test gets a new instance, so the constructor's
 * Store.Reset gives every test an empty store. Scripted steps find the open forms and press
 * buttons by their text.
 */
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using System.Xml;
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
        // Returns false when no wizard is open yet, and otherwise whether Next was clicked.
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
                // The header names the product given to the Licence.
                Assert.Equal("Activate Widget Studio", Ui.Find<IntroPage>(wizard).GetHeaderLabel().Text);
                // A serial in lower case with a trailing space is still accepted, while the trial
                // phrase must be in capitals.
                foreach (string accepted in new[] { Serial, "ab-1-2-12345-af01 ", "123-456-123456-ADB9", "I NEED MORE TIME" })
                {
                    SerialBox(wizard).Text = accepted;
                    Assert.True(Ui.Button(wizard, "Next >").Enabled, accepted);
                }
                // Each refused entry differs from an accepted one by a single change: the last
                // character, a shorter group, or the letter case of the phrase.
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
        // Starts true, so the Assert.False below fails if the dialog step never ran.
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
        // A refusal from the server offers no manual activation.
        Assert.False(manualOffered);
    }

    [Fact]
    public void WithoutTheServerTheFailureDialogOpensTheManualPage()
    {
        string request = null;
        using (new Server(false))
        {
            // With no server, activation fails and the failure dialog offers Activate Manually.
            Ui.Run(() => Ui.Script(() => new Licence("Widget Studio").Activate(null),
                EnterSerialAndPressNext,
                () => Ui.Click(Ui.Form<DialogForm>(), "Activate Manually"),
                () =>
                {
                    ActivationWizard wizard = Ui.Form<ActivationWizard>();
                    ManualActivationPage manual = Ui.Find<ManualActivationPage>(wizard);
                    // Waits until the failure dialog has gone and the manual page is on screen;
                    // its text box holds the request.
                    if (Ui.Form<DialogForm>() != null || manual == null) return false;
                    request = Ui.Find<TextBox>(manual).Text;
                    return Ui.Click(wizard, "Cancel");
                },
                () => Ui.Click(Ui.Form<DialogForm>(), "Exit")));
        }
        Assert.Contains("<serialnumber>" + Serial + "</serialnumber>", request);
    }

    /// <summary>
    /// The pixel data of a server's error-report icon, as ImageSerializer writes it: 3-byte
    /// blocks, each followed by its count of repeats.
    /// </summary>
    [Fact]
    public void ErrorReportIconIsWrittenInWholeBlocksOfItsPixels()
    {
        string ImageData(int width, int height, PixelFormat format)
        {
            Bitmap icon = new Bitmap(width, height, format);
            for (int x = 0; x < width; x++)
                for (int y = 0; y < height; y++)
                    icon.SetPixel(x, y, Color.FromArgb(200, 10, 20, 30));
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(ImageSerializer.ToXml(icon, "IMAGE_ICON"));
            return doc.SelectSingleNode("//ImageData").InnerText;
        }

        // The 4 bytes of one 32 bpp pixel: a second block padded with zeros.
        Assert.Matches(@"^.{6}\[1\].{6}\[1\]$", ImageData(1, 1, PixelFormat.Format32bppArgb));
        // 24 bpp rows of 9 bytes in a stride of 12: six pixels of one colour, without the padding.
        Assert.Matches(@"^.{6}\[6\]$", ImageData(3, 2, PixelFormat.Format24bppRgb));

        // A format that it cannot write is left unlocked.
        Bitmap indexed = new Bitmap(2, 2, PixelFormat.Format8bppIndexed);
        // If ToXml left the bitmap locked, the LockBits call below would throw
        // InvalidOperationException and fail the test.
        ImageSerializer.ToXml(indexed, "IMAGE_ICON");
        indexed.UnlockBits(indexed.LockBits(new Rectangle(0, 0, 2, 2), ImageLockMode.ReadOnly, indexed.PixelFormat));
    }
}
