/*
 * Runs the product activation wizard on top of LicensingWizardBase as four pages: intro, automatic
 * activation, manual activation and success. PageHandlerConfigure registers each page with its
 * buttons. Every button click, the worker's completion and Help requests end up in OnButtonCommand
 * as a ButtonClickArgs, and its Command string picks the action. GoToPage indices come from the
 * order of the registration array, so the switch cases depend on that order. Failures open a step
 * dialog through RunWizardStep with an "aa-" or "ma-" prefix and OnButtonCommand as handler, and
 * the map holds prefixed entries for the commands those dialogs return.
 */
using ZalriLio.Licensing.Client;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Security.Cryptography;
using System.Windows.Forms;

internal class ActivationWizard : LicensingWizardBase
{
    /// <summary>
    /// Uses the licence's product name as the wizard's name and passes true to mark this as an
    /// activation wizard. The base constructor may already have set DialogResult to Abort.
    /// </summary>
    internal ActivationWizard(Licence licence, Icon icon) : base(licence, licence.GetProductName(), true, icon)
    {
        this.InitializeWizard();
    }

    /// <summary>
    /// With this overload, responses go through the parseResponse callback; see WizardParameters.Process.
    /// </summary>
    internal ActivationWizard(Licence licence, ParseLicenceResponse parseResponse, object objContext, Icon icon) : base(parseResponse, objContext, licence, licence.GetProductName(), true, icon)
    {
        this.InitializeWizard();
    }

    /// <summary>
    /// Does nothing if the base constructor aborted, which happens when the user chose close in the
    /// multiple-instances dialog. Pages are built only here, so PageController stays null after an
    /// abort, which is why ClosePage and OnWorkerFinished test it.
    /// </summary>
    private void InitializeWizard()
    {
        if (base.DialogResult == DialogResult.Abort)
        {
            return;
        }
        // Help (for example F1) goes through the same dispatch as the buttons, under the
        // "HelpRequested" command.
        base.HelpRequested += new HelpEventHandler(this.ActivationWizard_HelpRequested);
        this.ConfigurePages();
    }

    /// <summary>
    /// Builds the page table. Array position is the page index used by GoToPage: 0 intro, 1
    /// activating, 2 manual, 3 success. Each ButtonConfig ties a button id to a handler and a
    /// command string, and every command string must be a key in OnButtonCommand's map or the click
    /// is ignored. The activating and manual pages are held in locals because their Cancel and
    /// Activate buttons go to the page's own handler first, with OnButtonCommand passed along in a
    /// context object.
    /// </summary>
    protected override LicensingWizardBase.PageHandler PageHandlerConfigure()
    {
        // The worker page reports completion to OnWorkerFinished, which turns the outcome into a
        // Next button value.
        ActivatingPage activatingPage = new ActivatingPage(this.Parameters, new LicensingWorkerThreadPage.LicensingWorkerEventHandler(this.OnWorkerFinished), this.Parameters.CurrentIcon);
        // Gives the manual page ClosePage, so it can trigger Cancel on the current page.
        ManualActivationPage manualPage = new ManualActivationPage(this.Parameters, new ClosePageHandler(this.ClosePage), this.Parameters.CurrentIcon);
        LicensingWizardBase.PageRegistration[] rgActivationPages = new LicensingWizardBase.PageRegistration[]
        {
            new LicensingWizardBase.PageRegistration(new EventHandler<LicensingWizardBase.IconChangedEventArgs>(this.OnChangeIcon), new IntroPage(this.Parameters, this.Parameters.CurrentIcon), new ButtonEventRouter(new ButtonEventRouter.ButtonConfig[]
            {
                new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.ActivateManually, true, false, new EventHandler<EventArgs>(this.OnButtonCommand), "ActivationPageIntro-ActivateManually", null),
                new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Next, false, new EventHandler<EventArgs>(this.OnButtonCommand), "ActivationPageIntro-Next"),
                new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Cancel, true, new EventHandler<EventArgs>(this.OnButtonCommand), "Cancel")
            })),
            new LicensingWizardBase.PageRegistration(new EventHandler<LicensingWizardBase.IconChangedEventArgs>(this.OnChangeIcon), activatingPage, new ButtonEventRouter(new ButtonEventRouter.ButtonConfig[]
            {
                new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Next, false, new EventHandler<EventArgs>(this.OnButtonCommand), "ActivationPageActivating-Next"),
                new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Cancel, true, new EventHandler<EventArgs>(activatingPage.OnButtonClicked), "ActivationPageActivating-Cancel", new LicensingWorkerThreadPage.ButtonHandlerInfo(new EventHandler<EventArgs>(this.OnButtonCommand), activatingPage))
            })),
            new LicensingWizardBase.PageRegistration(new EventHandler<LicensingWizardBase.IconChangedEventArgs>(this.OnChangeIcon), manualPage, new ButtonEventRouter(new ButtonEventRouter.ButtonConfig[]
            {
                new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Previous, true, new EventHandler<EventArgs>(this.OnButtonCommand), "ActivationPageManualActivation-Previous"),
                new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Activate, false, new EventHandler<EventArgs>(ManualActivationPage.OnCommandClicked), "ActivationPageManualActivation-Next", new ManualActivationPage.PageCommandContext(new EventHandler<EventArgs>(this.OnButtonCommand), manualPage)),
                new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Cancel, true, new EventHandler<EventArgs>(this.OnButtonCommand), "ActivationPageManualActivation-Cancel")
            })),
            new LicensingWizardBase.PageRegistration(new EventHandler<LicensingWizardBase.IconChangedEventArgs>(this.OnChangeIcon), new SuccessPage(this.Parameters, this.Parameters.CurrentIcon), new ButtonEventRouter(new ButtonEventRouter.ButtonConfig[]
            {
                new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Close, true, new EventHandler<EventArgs>(this.OnButtonCommand), "CloseSuccess")
            }))
        };
        return new LicensingWizardBase.PageHandler(rgActivationPages);
    }

    protected override string StrGetTitle()
    {
        return ClientResources.ACTIVATION_WIZARD_TITLE;
    }

    /// <summary>
    /// Acts as if Cancel had been pressed on whichever page is current, so the close reaches
    /// OnButtonCommand through that page's Cancel config.
    /// </summary>
    private void ClosePage()
    {
        if (this.PageController != null)
        {
            this.PageController.ApplyButtonValue(ButtonEventRouter.ButtonId.Cancel, null);
        }
    }

    /// <summary>
    /// Runs when the activation worker ends. A cancelled run is treated as Cancel. Otherwise the
    /// success flag goes to the Next button as its value, which arrives as clickArgs.Data in
    /// OnButtonCommand, and the message is kept for the failure dialog.
    /// </summary>
    private void OnWorkerFinished(object sender, LicensingWorkerThreadPage.WorkerEventArgs e)
    {
        if (this.PageController != null)
        {
            if (e.Cancelled)
            {
                this.PageController.ApplyButtonValue(ButtonEventRouter.ButtonId.Cancel, null);
                return;
            }
            this.Parameters.StatusMessage = e.Message;
            this.PageController.ApplyButtonValue(ButtonEventRouter.ButtonId.Next, e.Succeeded);
        }
    }

    /// <summary>
    /// Wraps the help request in a ButtonClickArgs with command "HelpRequested", so it maps to code
    /// 0 like any button.
    /// </summary>
    private void ActivationWizard_HelpRequested(object sender, HelpEventArgs e)
    {
        this.OnButtonCommand(new ButtonEventRouter.ButtonClickArgs("HelpRequested", null, sender, null), new EventArgs());
    }

    /// <summary>
    /// Central dispatcher for wizard buttons and step-dialog buttons. Only a ButtonClickArgs sender
    /// with a string Command is handled, and other senders or unknown commands are ignored. The
    /// command is mapped to an integer code and switched on. For example,
    /// "ActivationPageIntro-Next" gives 1, which shows page 1.
    /// </summary>
    internal void OnButtonCommand(object sender, EventArgs e)
    {
        if (sender is ButtonEventRouter.ButtonClickArgs)
        {
            ButtonEventRouter.ButtonClickArgs clickArgs = (ButtonEventRouter.ButtonClickArgs)sender;
            string command;
            if ((command = clickArgs.Command as string) != null)
            {
                // The map is built on the first call and cached in a static, so every later call
                // and every wizard instance shares it.
                if (LookupTables.CommandCodeMap == null)
                {
                    Dictionary<string, int> dictionary = new Dictionary<string, int>(15);
                    dictionary.Add("HelpRequested", 0);
                    dictionary.Add("ActivationPageIntro-Next", 1);
                    dictionary.Add("ActivationPageIntro-ActivateManually", 2);
                    dictionary.Add("ActivationPageActivating-Next", 3);
                    dictionary.Add("aa-ActivateManually", 4);
                    dictionary.Add("aa-LicDlgClose", 5);
                    dictionary.Add("ma-ActivateManually", 6);
                    dictionary.Add("ma-LicDlgClose", 7);
                    dictionary.Add("ActivationPageManualActivation-Previous", 8);
                    dictionary.Add("ActivationPageManualActivation-Next", 9);
                    dictionary.Add("ActivationPageManualActivation-Cancel", 10);
                    dictionary.Add("ActivationPageActivating-Cancel", 11);
                    dictionary.Add("Cancel", 12);
                    dictionary.Add("INVALID", 13);
                    dictionary.Add("CloseSuccess", 14);
                    LookupTables.CommandCodeMap = dictionary;
                }
                int code;
                // Codes with no case below, such as 7, fall to default and do nothing.
                if (LookupTables.CommandCodeMap.TryGetValue(command, out code))
                {
                    switch (code)
                    {
                        // Opens the help page through the shell, which normally uses the default
                        // browser.
                        case 0:
                            Process.Start("http://www.licensing-help.example/Products/Licensing/v_2/ActivationHelp");
                            break;
                        case 1:
                            clickArgs.Owner.GoToPage(1);
                            break;
                        case 2:
                            clickArgs.Owner.GoToPage(2);
                            break;
                        // Data is the success flag that OnWorkerFinished applied to Next. True
                        // shows the success page. False in online mode opens an "aa-" step dialog
                        // with no extra button. False offline offers ActivateManually as the
                        // default. Example: Succeeded false and OnlineMode false, and the user
                        // picks ActivateManually, which comes back as "aa-ActivateManually" and
                        // reaches code 4, the manual page.
                        case 3:
                            if (clickArgs.Data != null && clickArgs.Data is bool)
                            {
                                if ((bool)clickArgs.Data)
                                {
                                    clickArgs.Owner.GoToPage(3);
                                    return;
                                }
                                if (this.Parameters.Licence.OnlineMode())
                                {
                                    this.RunWizardStep(sender, "aa-", e, ButtonEventRouter.ButtonId.None, "", new LicensingWizardBase.WizardEventHandler(this.OnButtonCommand));
                                    return;
                                }
                                this.RunWizardStep(sender, "aa-", e, ButtonEventRouter.ButtonId.ActivateManually, "ActivateManually", new LicensingWizardBase.WizardEventHandler(this.OnButtonCommand));
                            }
                            break;
                        // The failure dialog's ActivateManually choice moves to the manual page.
                        case 4:
                            clickArgs.Owner.GoToPage(2);
                            break;
                        // Closing the failure dialog returns to the intro page.
                        case 5:
                            clickArgs.Owner.GoToPage(0);
                            break;
                        case 6:
                            clickArgs.Owner.GoToPage(2);
                            break;
                        // ShowButton acts on the current page, so it must run after GoToPage(0) to
                        // show the intro page's ActivateManually button.
                        case 8:
                            clickArgs.Owner.GoToPage(0);
                            this.PageController.ShowButton(ButtonEventRouter.ButtonId.ActivateManually);
                            break;
                        // When Data carries a bool, true shows the success page and false opens an
                        // "ma-" step dialog. Its ActivateManually command returns here as code 6
                        // and keeps the user on the manual page.
                        case 9:
                            if (clickArgs.Data != null && clickArgs.Data is bool)
                            {
                                if ((bool)clickArgs.Data)
                                {
                                    clickArgs.Owner.GoToPage(3);
                                    return;
                                }
                                this.RunWizardStep(sender, "ma-", e, ButtonEventRouter.ButtonId.None, "", new LicensingWizardBase.WizardEventHandler(this.OnButtonCommand));
                            }
                            break;
                        // Every cancel path records an empty result, closes the form and releases
                        // the instance mutex. The Closed handler also releases it, but
                        // ReleaseInstanceMutex nulls its field, so the second call does nothing.
                        case 10:
                        case 11:
                        case 12:
                        case 13:
                            this.Parameters.Licence.SetResult("");
                            base.Close();
                            this.Parameters.ReleaseInstanceMutex();
                            break;
                        // Only the success page's Close sets DialogResult to OK before closing.
                        // Cancel paths leave the Ignore value set by the base constructor.
                        case 14:
                            base.DialogResult = DialogResult.OK;
                            base.Close();
                            this.Parameters.ReleaseInstanceMutex();
                            break;
                        default:
                            break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Signature of the ClosePage callback handed to ManualActivationPage.
    /// </summary>
    internal delegate void ClosePageHandler();
}
