using System;
using System.Drawing;
using ZalriLio.Licensing.Client;

/// <summary>
/// Worker page that sends the activation request to the server on the background thread and
/// hands the licence on to WizardParameters.Process.
/// </summary>
class ActivatingPage : LicensingWorkerThreadPage
{
	internal ActivatingPage(LicensingWizardBase.WizardParameters wizfrmparampacket, LicensingWorkerEventHandler workerEventHandler, Image imgIcon)
		: base(wizfrmparampacket, workerEventHandler, imgIcon)
	{
		TranslateStrings();
	}

	internal override void DoWork()
	{
		wizardParams.Licence.ActivateOnline();
		wizardParams.Process(wizardParams.Licence, wizardParams.Context);
	}

	internal override void HandleButtons(ButtonHandlerInfo handlerInfo, object source, EventArgs e, String strCmd)
	{
		// Stops the worker before the cancel handler runs, as DeactivatingPage does.
		if (strCmd == "ActivationPageActivating-Cancel")
		{
			this.AbortWorker();
			handlerInfo.clickHandler(source, e);
		}
	}

	/// <summary>
	/// The special serial number asks for a longer trial rather than an activation.
	/// </summary>
	private bool IsTrialExtension()
	{
		return wizardParams.Licence.GetSerialNumber() == LicenseHelper.SpecialSerialNumber;
	}

	private void TranslateStrings()
	{
		this.GetHeaderLabel().Text = wizardParams.Substitutions.Substitute(IsTrialExtension() ? ClientResources.ACTIVATION_PAGE_ACTIVATING_TRIAL_EXTENSION : ClientResources.ACTIVATION_PAGE_ACTIVATING_CONNECT);
		this.GetConnectLabel().Text = wizardParams.Substitutions.Substitute(IsTrialExtension() ? ClientResources.ACTIVATION_PAGE_ACTIVATING_TRIAL_EXTENDING : ClientResources.ACTIVATION_PAGE_ACTIVATING_CONNECTING);
		this.GetPleaseWaitLabel().Text = wizardParams.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_ACTIVATING_PLEASE_WAIT);
	}

	internal override void SetFailureMessages()
	{
		this.GetConnectLabel().Text = wizardParams.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_ACTIVATING_CONNECTION_FAILED_CONNECT);
		this.GetPleaseWaitLabel().Text = "";
	}

	internal override void DoVisibleWork()
	{
		// The serial number, and with it the texts, may have changed since the last display.
		TranslateStrings();
	}
}
