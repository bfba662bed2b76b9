using System;
using System.Windows.Forms;
using System.Drawing;
using ZalriLio.Licensing.Client;

/// <summary>
/// Worker page that runs the deactivation callback on the background thread.
/// </summary>
class DeactivatingPage : LicensingWorkerThreadPage
{
	// See base class LicensingWorkerThreadPage for fields and functions
	// passes our actual work to our parents OnDoWork() method
	// which runs it on a worker thread and calls our DoWork() method;
	// on returning results the thread executes the LicensingWorkerEventHandler
	// the Thread/Eventhandler approach is used to prevent locking of UI thread
	// if this occured the UI would look and behave like a locked up/ modal windows UI

	internal DeactivatingPage(LicensingWizardBase.WizardParameters wizfrmparampacket, LicensingWorkerEventHandler workerEventHandler, Image imgIcon)
		: base(wizfrmparampacket, workerEventHandler, imgIcon)
	{
		TranslateStrings();
	} // internal DeactivatingPage

	// Work to be done on the thread is called here

	internal override void DoWork()
	{
		// Runs on the worker thread; exceptions from the callback are caught and sorted by
		// OnDoWork.
		wizardParams.UpdateCallback.Invoke(wizardParams.Licence, wizardParams.Context);
	} // internal override void DoWork()

	internal override void HandleButtons(ButtonHandlerInfo handlerInfo, object source, EventArgs e, String strCmd)
	{
		// Stops the worker before running the cancel handler, so the deactivation does not keep
		// running after the wizard responds to the cancel.
		if (strCmd == "DeactivationPageDeactivating-Cancel")
		{
			this.AbortWorker();
			handlerInfo.clickHandler(source, e);
		}
	}
	
	#region private methods
	private void TranslateStrings()
	{
		this.GetConnectLabel().Text = wizardParams.Substitutions.Substitute(ClientResources.DEACTIVATION_PAGE_DEACTIVATING_CONNECTING);
		this.GetHeaderLabel().Text = wizardParams.Substitutions.Substitute(ClientResources.DEACTIVATION_PAGE_DEACTIVATING_CONNECT);
		this.GetPleaseWaitLabel().Text = wizardParams.Substitutions.Substitute(ClientResources.DEACTIVATION_PAGE_DEACTIVATING_PLEASE_WAIT);
	}

	#endregion //ndef private methods

	// For errors...

	internal override void SetFailureMessages()
	{
		this.GetConnectLabel().Text = wizardParams.Substitutions.Substitute(ClientResources.DEACTIVATION_PAGE_DEACTIVATING_CONNECTION_FAILED_CONNECT);
		// Cleared so that only the failure text shows on the connect label.
		this.GetPleaseWaitLabel().Text = "";
	} // internal override void SetFailureMessages

	// Do some work once per time the screen is displayed...

	internal override void DoVisibleWork()
	{
		// Re-translated on each display because SetFailureMessages may have replaced the label
		// texts on an earlier run.
		TranslateStrings();
	}


} // class DeactivatingPage : LicensingWorkerThreadPage
