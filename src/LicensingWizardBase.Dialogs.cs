using System;
using System.Collections.Generic;
using ZalriLio.Licensing.Client;

internal partial class LicensingWizardBase
{
    /// <summary>
    /// Shows Parameters.StatusMessage, read as a server error report by
    /// LicenceFactory.ParseLicenceDetails, in a modal dialog with the given button (when the report
    /// allows it) and a close button. The buttons' commands come back to eh with the prefix, as
    /// "&lt;prefix&gt;&lt;strDefButtonId&gt;" and "&lt;prefix&gt;LicDlgClose".
    /// </summary>
    internal static void ShowStepDialog(WizardParameters wizfrmparampacket, int iContext, object payload, string strMsgPrefix, EventArgs e, ButtonEventRouter.ButtonId buttons, string strDefButtonId, WizardEventHandler eh, bool fShowInTaskbar)
    {
        ActivationPageEvents dlgParamPkt = default(ActivationPageEvents);
        dlgParamPkt.Args = e;
        dlgParamPkt.Handler = eh;
        dlgParamPkt.Prefix = strMsgPrefix;
        dlgParamPkt.Payload = payload;
        ProductInfo messageInfo = LicenceFactory.ParseLicenceDetails(wizfrmparampacket.StatusMessage, wizfrmparampacket.Substitutions.Substitute(ClientResources.PROBLEM_ENCOUNTERED));
        List<ButtonEventRouter.ButtonConfig> buttonsCollection = new List<ButtonEventRouter.ButtonConfig>(2);
        // The report's ManualButton flag can withhold the extra button.
        if (buttons != ButtonEventRouter.ButtonId.None && messageInfo.ShowManualButton)
        {
            buttonsCollection.Add(new ButtonEventRouter.ButtonConfig(buttons, true, true, new EventHandler<EventArgs>(ForwardButtonEvent), strDefButtonId, dlgParamPkt));
        }
        buttonsCollection.Add(new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Cancel, true, true, new EventHandler<EventArgs>(ForwardButtonEvent), "LicDlgClose", dlgParamPkt, ClientResources.BUTTON_TEXT_CLOSE));
        ActivationContext controlHandler = new ActivationContext(wizfrmparampacket, messageInfo, messageInfo.Icon);
        ShowActivationDialog(wizfrmparampacket, (DialogForm.DialogContext)iContext, controlHandler, buttonsCollection.ToArray(), new EventHandler<EventArgs>(ForwardButtonEvent), dlgParamPkt, messageInfo.Caption, fShowInTaskbar);
    }

    internal partial class PageNavigationException
    {
        private readonly PageNavigationKind kind;

        internal enum PageNavigationKind
        {
            BeforeFirstPage,
            PastLastPage
        }
    }

    internal partial class WizardParameters
    {
        /// <summary>
        /// Set by the wizard form that owns these parameters to its SetButtonState.
        /// </summary>
        internal LicensingPageBase.ButtonStateHandler ButtonStateHandler;

        internal void SetButtons(ButtonEventRouter.ButtonId buttonId, bool fButtonAvailable, bool fProvideDefault)
        {
            if (this.ButtonStateHandler != null)
            {
                this.ButtonStateHandler(buttonId, fButtonAvailable, fProvideDefault);
            }
        }
    }
}
