using System;
using System.Collections.Generic;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;

/// <summary>
/// Wizard dialog that deactivates the products of a selected serial number.
/// </summary>
class DeactivationDialog : LicensingWizardBase
{
	private Dictionary<string, IList<Licence.LicenceFeature>> m_sNumOfDeactProd;

	// Constructors for the DeactivationDialog class

	internal DeactivationDialog(Licence licence, System.Drawing.Icon icon
		)
		: base(licence, ClientResources.ZALRILIO, false, icon)
	{
		// The base constructor can set DialogResult to Abort, in which case no pages or help
		// handler are set up.
		if (DialogResult != DialogResult.Abort)
		{
			HelpRequested += new HelpEventHandler(DeactivationFormDialog_OnHelpButtonPressed);

			ConfigurePages();
		}
	}

	internal DeactivationDialog(Licence licence
		, LicenceUpdateCallback updateCallback, RegisteredProductsCallback productsCallback
		, object objContext
		, System.Drawing.Icon icon
		)
		: base(updateCallback, productsCallback, objContext, licence,
			ClientResources.ZALRILIO, false, icon)
	{
		if (DialogResult != DialogResult.Abort)
		{
			HelpRequested += new HelpEventHandler(DeactivationFormDialog_OnHelpButtonPressed);

			ConfigurePages();
		}
	}
	/// <summary>
	/// Routes F1/help through OnButtonClicked as a "HelpRequested" command instead of handling it
	/// directly.
	/// </summary>
	void DeactivationFormDialog_OnHelpButtonPressed(object sender, HelpEventArgs e)
	{
		// need to redirect the help request into the click handler to escape modal window
		// issue for help provider
		OnButtonClicked(new ButtonEventRouter.ButtonClickArgs("HelpRequested", null, sender, (PageNavigator)null), new EventArgs());
	}

	/// <summary>
	/// Create an instance of each wizard page and store its to use later
	/// </summary>
	protected override PageHandler PageHandlerConfigure()
	{
		DeactivationPageIntro introPage = new DeactivationPageIntro(Parameters, Parameters.CurrentIcon);
		DeactivatingPage deactivatingPage = new DeactivatingPage(Parameters, new LicensingWorkerThreadPage.LicensingWorkerEventHandler(
			OnDeactivatingLicenseEventHandler), Parameters.CurrentIcon);

		// The array will defined the page order

		return new PageHandler(new PageRegistration[] {
			new PageRegistration(new EventHandler<IconChangedEventArgs>(OnChangeIcon), introPage, 
				new ButtonEventRouter(new ButtonEventRouter.ButtonConfig[] {
					new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Next, false, new EventHandler<EventArgs>(OnButtonClicked), "DeactivationPageIntro-Next", introPage),
					new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Cancel, true, new EventHandler<EventArgs>(OnButtonClicked), "Cancel")})),
			new PageRegistration(new EventHandler<IconChangedEventArgs>(OnChangeIcon), deactivatingPage,
				new ButtonEventRouter(new ButtonEventRouter.ButtonConfig[] {
					new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Next, false, new EventHandler<EventArgs>(OnButtonClicked), "DeactivationPageDeactivating-Next"),
					new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Cancel, true, new EventHandler<EventArgs>(deactivatingPage.OnButtonClicked), "DeactivationPageDeactivating-Cancel", new LicensingWorkerThreadPage.ButtonHandlerInfo(new EventHandler<EventArgs>(OnButtonClicked), deactivatingPage))})),
			new PageRegistration(new EventHandler<IconChangedEventArgs>(OnChangeIcon),
				new DeactivationPage(Parameters, new SelectionChangedHandler(OnDeactivationCompleteEventHandler), Parameters.CurrentIcon),
				new ButtonEventRouter(new ButtonEventRouter.ButtonConfig[] {
					new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Finish, true, new EventHandler<EventArgs>(OnButtonClicked), "CloseSuccess")}))
			});
	} // protected override PageHandler PageHandlerConfigure()


	/// <summary>
	/// Gives the final page the selection captured when Next was pressed on the intro page.
	/// </summary>
	void OnDeactivationCompleteEventHandler(object sender, DeactivationSelection e)
	{
		e.SerialProducts = m_sNumOfDeactProd;
	}

	void OnDeactivatingLicenseEventHandler(object sender, LicensingWorkerThreadPage.WorkerEventArgs e)
	{
		if (PageController != null)
		{
			// A cancelled worker presses Cancel; otherwise Next is pressed with the success flag
			// as its value.
			if (e.Cancelled)
			{
				PageController.ApplyButtonValue(ButtonEventRouter.ButtonId.Cancel, null);
			}
			else
			{
				Parameters.StatusMessage = e.Message;
				PageController.ApplyButtonValue(ButtonEventRouter.ButtonId.Next, e.Succeeded);
			}
		}
	} // private void OnDeactivatingLicenseEventHandler()

	// Used by DeactivationPage to fill in the {SERIAL_NUMBER} placeholder
	internal static string GetSerialNumbersText(object objContext)
	{
		// Joins the serial numbers into a list; for example, three keys A, B and C become "A",
		// delimiter, "B", the AND text, "C".
		DeactivationSelection selection = (DeactivationSelection)objContext;
		System.Text.StringBuilder sb = new System.Text.StringBuilder("");
		int count = 0;
		foreach (String s in selection.SerialProducts.Keys)
		{
			sb.Append(s);
			if (count < selection.SerialProducts.Keys.Count - 2)
			{
				sb.Append(ClientResources.SEPARATOR);
			}
			else if (count < selection.SerialProducts.Keys.Count - 1)
			{
				sb.Append(ClientResources.PENULTIMATE_ITEM_SEPARATOR);
			}

			count++;
		}

		return sb.ToString();
	}

	protected override string StrGetTitle()
	{
		return ClientResources.DEACTIVATION_WIZARD_TITLE;
	}

	/// <summary>
	/// Handles the buttons of all pages; the command string sent with the
	/// button identifies what was pressed
	/// </summary>
	internal void OnButtonClicked(object sender, EventArgs e)
	{
		if (sender is ButtonEventRouter.ButtonClickArgs)
		{
			ButtonEventRouter.ButtonClickArgs clickArgs = (ButtonEventRouter.ButtonClickArgs)sender;
			// Each case matches the command string registered with a button in
			// PageHandlerConfigure.
			switch (clickArgs.Command as string)
			{
				case "HelpRequested":
					{
						System.Diagnostics.Process.Start("http://www.licensing.example/Products/Licensing/v_2/DeactivationHelp");
						break;
					}
				case "DeactivationPageIntro-Next":
					{
						if (clickArgs.Data != null && clickArgs.Data is DeactivationPageIntro)
						{
							//create list of required deactivations
							m_sNumOfDeactProd = new Dictionary<string, IList<Licence.LicenceFeature>>();
							((DeactivationPageIntro)clickArgs.Data).FillSelection(m_sNumOfDeactProd);
							Parameters.PendingData = m_sNumOfDeactProd;
							clickArgs.Owner.GoToPage(1);
						}
						break;
					}
				case "DeactivationPageDeactivating-Next":
					{
						if (clickArgs.Data != null && clickArgs.Data is bool)
						{
							bool val = (bool)clickArgs.Data;
							// On success the wizard moves to the completion page; on failure it
							// shows the shared "ad-" step, whose Close comes back here as "ad-LicDlgClose".
							if (val == true)
							{
								clickArgs.Owner.GoToPage(2);
							}
							else
							{
								this.RunWizardStep(sender, "ad-", e, ButtonEventRouter.ButtonId.None, "", new WizardEventHandler(OnButtonClicked));
							}
						}
						break;
					}
				case "ad-LicDlgClose":
					{
						clickArgs.Owner.GoToPage(0);
						break;
					}
				case "DeactivationPageDeactivating-Cancel":
				case "Cancel":
					{
						// A result is written only if the licence is not already marked cancelled.
						if (!(Parameters.Licence.IsCancelled()))
						{
							Parameters.Licence.SetResult("");
						}
						Close();
						// The instance mutex is released after Close in both close paths.
						Parameters.ReleaseInstanceMutex();
						break;
					}
				case "CloseSuccess":
					{
						Parameters.Licence.SetResult("");
						DialogResult = DialogResult.OK;
						Close();
						Parameters.ReleaseInstanceMutex();
						break;
					}
				default:
					break;
			}
		}
	} // internal void OnButtonClicked( object sender, EventArgs e )

	/// <summary>
	/// Holds the serial numbers and products that were deactivated
	/// </summary>
	internal class DeactivationSelection
	{
		Dictionary<string, IList<Licence.LicenceFeature>> _sNumOfDeactProd;

		internal DeactivationSelection()
		{
			_sNumOfDeactProd = null;
		}

		#region property methods
		internal Dictionary<string, IList<Licence.LicenceFeature>> SerialProducts
		{
			get { return _sNumOfDeactProd; }
			set { _sNumOfDeactProd = value; }
		}
		#endregion //ndef property methods
	}

	internal delegate string ContextTextProvider(object objContext);

	internal delegate void SelectionChangedHandler(object sender, DeactivationSelection e);
} // class DeactivationDialog : LicensingWizardBase
