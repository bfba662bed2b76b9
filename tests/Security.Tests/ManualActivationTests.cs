/*
 * These tests cover manual activation: the request a licence builds, the shape filter that
 * TryParseResponse applies to pasted text, the checks ActivateFromXML makes in turn, and a
 * scripted wizard run through the manual page. The UI test runs the wizard on the Ui helper's STA
 * thread. Its steps run in order from a timer, and each one returns false until the form it needs
 * is visible.
 */
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using Xunit;

public class ManualActivationTests
{
    /// <summary>
    /// {0} is the session, {1} the machine hash, and {2} any text after the data element; the UI
    /// test fills it with string.Format, while the theory rows use Replace.
    /// </summary>
    private const string Response = "<activationresponse><data><session>{0}</session><machinehash>{1}</machinehash></data>{2}</activationresponse>";

    public ManualActivationTests()
    {
        Store.Reset();
    }

    [Fact]
    public void RequestNamesSerialProductSessionAndMachine()
    {
        Licence licence = new Licence("Widget Studio");
        licence.SetSerialNumber(ActivationTests.Serial);
        XmlDocument request = new XmlDocument();
        request.LoadXml(licence.GetActivationRequest());
        Assert.Equal(ActivationTests.Serial, request.SelectSingleNode("/activationrequest/data/serialnumber").InnerText);
        Assert.Equal("Widget Studio", request.SelectSingleNode("/activationrequest/data/products/product/@name").Value);
        Assert.Equal(MachineSecurity.GetMachineKey(), request.SelectSingleNode("/activationrequest/data/machinehash").InnerText);
        // The last assert shows that a second call to GetActivationRequest carries the same
        // session, so the session stays fixed for one Licence instance.
        string session = request.SelectSingleNode("/activationrequest/data/session").InnerText;
        Assert.NotEmpty(session);
        Assert.Contains("<session>" + session + "</session>", licence.GetActivationRequest());
    }

    [Fact]
    public void OnlyTextShapedLikeAResponseIsAccepted()
    {
        string response;
        // Leading spaces and the trailing CRLF are trimmed away. The texts that are turned down
        // are empty text, plain text, a request root, a response element with no content and an
        // Error document, and each leaves the out value null.
        Assert.True(Licence.TryParseResponse("  <activationresponse><data /></activationresponse>\r\n", out response));
        Assert.Equal("<activationresponse><data /></activationresponse>", response);
        foreach (string other in new[] { "", "not a response", "<activationrequest><data /></activationrequest>", "<activationresponse />", "<Error><Title>No</Title></Error>" })
        {
            Assert.False(Licence.TryParseResponse(other, out response), other);
            Assert.Null(response);
        }
    }

    /// <summary>
    /// Each row fails a different check, in this order: format, session, machine hash, presence of
    /// a signature, then signature verification. For example, the "other" session row carries the
    /// right machine hash but is still refused for the session.
    /// </summary>
    [Theory]
    [InlineData("no xml", "The response is not in the expected format.")]
    [InlineData("<activationresponse><data /></activationresponse>", "The response is not in the expected format.")]
    [InlineData("<activationresponse><data><session>other</session><machinehash>{1}</machinehash></data></activationresponse>", "The response does not answer this activation request.")]
    [InlineData("<activationresponse><data><session>{0}</session><machinehash>0000-0000-0000-0000</machinehash></data></activationresponse>", "The response was made for another computer.")]
    [InlineData("<activationresponse><data><session>{0}</session><machinehash>{1}</machinehash></data></activationresponse>", "The response is not signed.")]
    [InlineData("<activationresponse><data><session>{0}</session><machinehash>{1}</machinehash></data><signature>c2lnbmVk</signature></activationresponse>", "The signature of the response could not be verified.")]
    public void EveryResponseFailsOneOfTheChecks(string response, string message)
    {
        Licence licence = new Licence("Widget Studio");
        XmlDocument request = new XmlDocument();
        request.LoadXml(licence.GetActivationRequest());
        // The session comes from this licence's own request and the machine key is real, so only
        // the part a row changes can fail.
        string text = response.Replace("{0}", request.SelectSingleNode("//session").InnerText).Replace("{1}", MachineSecurity.GetMachineKey());
        ActivationConnectionException refusal = Assert.Throws<ActivationConnectionException>(() => licence.ActivateFromXML(text, 0));
        Assert.Equal(message, refusal.Message);
        Assert.False(licence.IsActivated());
    }

    /// <summary>
    /// Closes the wizard's window, as its title bar's close button does.
    /// </summary>
    private static bool CloseWindow()
    {
        // The close is posted with BeginInvoke so it runs after the timer tick returns; the
        // confirmation dialog that closing opens would otherwise hold the tick.
        ActivationWizard wizard = Ui.Form<ActivationWizard>();
        wizard.BeginInvoke((MethodInvoker)wizard.Close);
        return true;
    }

    [Fact]
    public void ManualPageRefusesTheResponseAndAsksBeforeClosing()
    {
        // These start at values that make the final asserts fail if a step never records its
        // result.
        bool activateForOtherText = true;
        string message = null;
        bool stillOpenAfterCancel = false;
        // Server(false) points the client at a free local port and starts no process there, after
        // which the test expects a dialog offering "Activate Manually".
        using (new Server(false))
        {
            Ui.Run(() => Ui.Script(() => new Licence("Widget Studio").Activate(null),
                ActivationTests.EnterSerialAndPressNext,
                () => Ui.Click(Ui.Form<DialogForm>(), "Activate Manually"),
                () =>
                {
                    ManualActivationPage manual = Ui.Find<ManualActivationPage>(Ui.Form<ActivationWizard>());
                    // The step waits until the earlier dialog is gone and the manual page shows;
                    // returning false makes the timer try again.
                    if (Ui.Form<DialogForm>() != null || manual == null) return false;
                    TextBox responseBox = (TextBox)Ui.All(manual).Single(c => c.Name == "m_txtBoxManualActivationLoadText");
                    // Text not shaped like a response must leave Activate disabled, and the step
                    // records that.
                    responseBox.Text = "<licence>not a response</licence>";
                    activateForOtherText = Ui.Button(Ui.Form<ActivationWizard>(), "Activate").Enabled;
                    // This passes the shape filter but fails the session check, because its
                    // session is "other" and {2} is empty.
                    responseBox.Text = string.Format(Response, "other", MachineSecurity.GetMachineKey(), "");
                    return Ui.Click(Ui.Form<ActivationWizard>(), "Activate");
                },
                () =>
                {
                    DialogForm failure = Ui.Form<DialogForm>();
                    if (failure == null) return false;
                    message = Ui.Message(failure);
                    return Ui.Click(failure, "Close");
                },
                () => Ui.Form<DialogForm>() == null && CloseWindow(),
                () => Ui.Click(Ui.Form<DialogForm>(), "Cancel"),
                () =>
                {
                    if (Ui.Form<DialogForm>() != null) return false;
                    stillOpenAfterCancel = Ui.Find<ManualActivationPage>(Ui.Form<ActivationWizard>()) != null;
                    return CloseWindow();
                },
                () => Ui.Click(Ui.Form<DialogForm>(), "Exit")));
        }
        Assert.False(activateForOtherText);
        Assert.Equal("The response does not answer this activation request.", message);
        Assert.True(stillOpenAfterCancel);
    }
}
