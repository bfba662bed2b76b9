using System;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// One page shown as a modal dialog with the given buttons, on a copy of the owner's parameters
/// (no instance mutex). A button press closes it and hands the press on to the button handler as
/// the parameter packet, whose Payload then carries the button's command.
/// </summary>
internal class DialogForm : LicensingWizardBase
{
    internal enum DialogContext
    {
        Step = 0,
        Message = 2
    }

    private readonly LicensingPageBase page;
    private readonly ButtonEventRouter.ButtonConfig[] buttons;
    private readonly EventHandler<EventArgs> buttonHandler;
    private readonly ActivationPageEvents paramPacket;
    private readonly string formText;
    private bool fButtonPressed;

    internal DialogForm(LicensingPageBase controlHandler, WizardParameters wizfrmparampacket, DialogContext context, ButtonEventRouter.ButtonConfig[] buttonsCollection, EventHandler<EventArgs> dlgButtonEvtHandler, ActivationPageEvents dlgParamPkt, string strFormText)
        : base(new WizardParameters(wizfrmparampacket), false, null)
    {
        this.page = controlHandler;
        this.buttonHandler = dlgButtonEvtHandler;
        this.paramPacket = dlgParamPkt;
        this.formText = strFormText ?? "";
        this.buttons = Array.ConvertAll(buttonsCollection, b => new ButtonEventRouter.ButtonConfig(b.ButtonType, b.Enabled, b.Visible, new EventHandler<EventArgs>(this.OnDialogButton), b.Command, b.Data, b.Text));
        base.Name = "DialogForm" + context;
        // The page's own height, before the wizard's content panel sizes it.
        int iPageHeight = this.page.GetHeight();
        this.ConfigurePages();
        base.ClientSize = new Size(base.ClientSize.Width, iPageHeight + this.GetButtonsHeight());
        // The first button is the default one.
        this.Parameters.SetButtons(this.buttons[0].ButtonType, true, true);
        base.FormClosing += new FormClosingEventHandler(this.OnDialogClosing);
    }

    protected override PageHandler PageHandlerConfigure()
    {
        return new PageHandler(new PageRegistration[]
        {
            new PageRegistration(new EventHandler<IconChangedEventArgs>(this.OnChangeIcon), this.page, new ButtonEventRouter(this.buttons))
        });
    }

    protected override string StrGetTitle()
    {
        return this.formText;
    }

    private void OnDialogButton(object sender, EventArgs e)
    {
        this.fButtonPressed = true;
        base.DialogResult = DialogResult.OK;
        base.Close();
        this.HandOn(((ButtonEventRouter.ButtonClickArgs)sender).Command, e);
    }

    /// <summary>
    /// Closing the window without a button counts as a press of its Cancel button, if it has one.
    /// </summary>
    private void OnDialogClosing(object sender, FormClosingEventArgs e)
    {
        if (this.fButtonPressed)
        {
            return;
        }
        this.fButtonPressed = true;
        foreach (ButtonEventRouter.ButtonConfig config in this.buttons)
        {
            if (config.ButtonType == ButtonEventRouter.ButtonId.Cancel)
            {
                this.HandOn(config.Command, e);
                return;
            }
        }
    }

    private void HandOn(object command, EventArgs e)
    {
        ActivationPageEvents dlgParamPkt = this.paramPacket;
        ButtonEventRouter.ButtonClickArgs clickArgs = (ButtonEventRouter.ButtonClickArgs)dlgParamPkt.Payload;
        clickArgs.Command = command;
        dlgParamPkt.Payload = clickArgs;
        this.buttonHandler(dlgParamPkt, e);
    }
}
