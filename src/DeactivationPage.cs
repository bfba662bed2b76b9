/*
 * Shows the page that follows a successful licence deactivation, filling its list and text from a
 * selection object that attached handlers fill in on demand. PopulateListView lists the features
 * of the first serial number in the selection. Each time the page becomes visible, the handlers
 * are asked again and the header, the per-serial message and the remaining-licences message are
 * rebuilt with substitutions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;

internal class DeactivationPage : SuccessPageBase
{
	private readonly TextSubstitutor substitutor;
	/// <summary>
	/// Multicast delegate: every attached handler fills the same selection object in turn.
	/// </summary>
	private DeactivationDialog.SelectionChangedHandler deactivationHandler;

	internal DeactivationPage(LicensingWizardBase.WizardParameters wizfrmparampacket, DeactivationDialog.SelectionChangedHandler selectionHandler, Image imgIcon)
		: base(wizfrmparampacket, imgIcon)
	{
		substitutor = wizfrmparampacket.Substitutions;
		// The handler is attached before the page subscribes to VisibleChanged, so any later show
		// already has a source for its selection.
		deactivationHandler += selectionHandler;
		this.VisibleChanged += new EventHandler(DeactivationPage_VisibleChanged);
		this.Visible = false;
		this.GetProductList().SetDotColor(Color.Red);
	}

	internal void AddDeactivationHandler(DeactivationDialog.SelectionChangedHandler handler)
	{
		deactivationHandler += handler;
	}

	internal void RemoveDeactivationHandler(DeactivationDialog.SelectionChangedHandler handler)
	{
		deactivationHandler -= handler;
	}

	protected override void PopulateListView()
	{
		this.GetProductList().Items.Clear();

		DeactivationDialog.DeactivationSelection selection = new DeactivationDialog.DeactivationSelection();
		// At least one handler must be attached when this runs, since the delegate is invoked here
		// without a null check.
		deactivationHandler(this, selection);

		string serialNumber = "";

		// Only the first key in enumeration order is used. With no keys, the lookup below keeps
		// the initial value and lists nothing unless that key is present.
		foreach (string key in selection.SerialProducts.Keys)
		{
			serialNumber = key;
			break;
		}
		IList<Licence.LicenceFeature> products;
		if (selection.SerialProducts.TryGetValue(serialNumber, out products))
		{
			foreach (Licence.LicenceFeature p in products)
			{
				// Each feature appears as its string form, indented with five spaces.
				this.GetProductList().Items.Add("     " + p);
			}
		}

		this.GetRtfComment().Visible = true;
	}

	private void DeactivationPage_VisibleChanged(object sender, System.EventArgs e)
	{
		// Does nothing when the page is being hidden or no handler is attached.
		if (deactivationHandler != null && this.Visible)
		{
			DeactivationDialog.DeactivationSelection selection = new DeactivationDialog.DeactivationSelection();
			deactivationHandler(this, selection);

			this.GetHeaderLabel().Text = substitutor.Substitute(ClientResources.DEACTIVATION_PAGE_SUCCESS_TITLE);

			// For generating the serial number deactivated messages
			TextSubstitutor mappedStrings = new TextSubstitutor(substitutor, selection);
			mappedStrings.AddSubstitution("{SERIAL_NUMBER}", new DeactivationDialog.ContextTextProvider(DeactivationDialog.GetSerialNumbersText));

			if (selection.SerialProducts != null)
			{
				RtfTextBox information = this.GetProductsText();
				string serialNumber = "";

				foreach (string key in selection.SerialProducts.Keys)
				{
					serialNumber = key;
					break;
				}

				IList<Licence.LicenceFeature> products;

				if (selection.SerialProducts.TryGetValue(serialNumber, out products))
				{
					// Exactly one feature picks the singular text; zero, two or more pick the
					// plural text.
					if (products.Count == 1)
					{
						mappedStrings.SubstituteToControl(ClientResources.DEACTIVATION_PAGE_SUCCESS_SERIAL_NUMBER_DEACTIVATED_SINGULAR, ref information);
					}
					else
					{
						mappedStrings.SubstituteToControl(ClientResources.DEACTIVATION_PAGE_SUCCESS_SERIAL_NUMBER_DEACTIVATED_PLURAL, ref information);
					}
				}
				else
				{
					// The first serial number's features were not found, so the products text box
					// is hidden.
					information.Visible = false;
				}
			}

			// For generating "System currently has X licenses remaining..." message
			RtfTextBox remaining = this.GetRtfComment();
			// Written whether or not SerialProducts was null, using the same substitutions as
			// above.
			mappedStrings.SubstituteToControl(ClientResources.DEACTIVATION_PAGE_SUCCESS_LICENSES_REMAINING, ref remaining);
		}
	}
}
