/*
 * Collects the serial number for the activation wizard. The constructor fills the labels through
 * the wizard's substitutions and prefills the text box from the licence. Text changes and each
 * display recompute Next's state, and hiding the page writes the normalised serial back to the
 * licence.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;

/// <summary>
/// First page of the activation wizard: takes the serial number to activate. Next is enabled only
/// while the text is a serial number that LicenseHelper.IsTrialOrValidKey accepts.
/// </summary>
class IntroPage : LicensingPageBase
{
	private readonly LicensingWizardBase.WizardParameters m_wizfrmparampacket;

	internal IntroPage(LicensingWizardBase.WizardParameters wizfrmparampacket, Image imgIcon)
		: base(wizfrmparampacket, imgIcon)
	{
		InitializeComponent();
		m_wizfrmparampacket = wizfrmparampacket;
		GetHeaderLabel().Text = m_wizfrmparampacket.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_INTRO_HEADER);
		m_lblDescription.Text = m_wizfrmparampacket.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_INTRO_DESCRIPTION);
		m_lblSerialNumber.Text = m_wizfrmparampacket.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_INTRO_SERIAL_NUMBER);
		// A licence with no serial yet starts with an empty box.
		m_txtSerialNumber.Text = m_wizfrmparampacket.Licence.GetSerialNumber() ?? "";
		// Subscribed after the prefill, so setting Text above raises no button update; the display
		// handler covers that instead.
		m_txtSerialNumber.TextChanged += new EventHandler(OnSerialNumberChanged);
		VisibleChanged += new EventHandler(OnVisibleChanged);
	}

	private bool HasValidSerialNumber()
	{
		return LicenseHelper.IsTrialOrValidKey(m_txtSerialNumber.Text);
	}

	private void OnSerialNumberChanged(object sender, EventArgs e)
	{
		m_wizfrmparampacket.SetButtons(ButtonEventRouter.ButtonId.Next, HasValidSerialNumber(), HasValidSerialNumber());
	}

	/// <summary>
	/// Leaving the page, by Next or by Activate Manually, gives the serial number to the licence.
	/// </summary>
	private void OnVisibleChanged(object sender, EventArgs e)
	{
		if (Visible)
		{
			// Recomputes Next on each display, since the prefilled text raised no TextChanged.
			m_wizfrmparampacket.SetButtons(ButtonEventRouter.ButtonId.Next, HasValidSerialNumber(), true);
			m_txtSerialNumber.Focus();
		}
		else
		{
			// Trimmed and upper-cased, so " ab12 " is stored as "AB12".
			m_wizfrmparampacket.Licence.SetSerialNumber(m_txtSerialNumber.Text.Trim().ToUpper());
		}
	}

	private void InitializeComponent()
	{
		this.m_tlp3 = new System.Windows.Forms.TableLayoutPanel();
		this.m_lblDescription = new System.Windows.Forms.Label();
		this.m_lblSerialNumber = new System.Windows.Forms.Label();
		this.m_txtSerialNumber = new System.Windows.Forms.TextBox();
		this.m_tlp3.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_tlp3
		// 
		this.m_tlp3.ColumnCount = 1;
		this.m_tlp3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.m_tlp3.Controls.Add(this.m_lblDescription, 0, 0);
		this.m_tlp3.Controls.Add(this.m_lblSerialNumber, 0, 1);
		this.m_tlp3.Controls.Add(this.m_txtSerialNumber, 0, 2);
		this.m_tlp3.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_tlp3.Location = new System.Drawing.Point(0, 60);
		this.m_tlp3.Name = "m_tlp3";
		this.m_tlp3.RowCount = 4;
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.m_tlp3.Size = new System.Drawing.Size(606, 412);
		this.m_tlp3.TabIndex = 2;
		// 
		// m_lblDescription
		// 
		this.m_lblDescription.AutoSize = true;
		this.m_lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblDescription.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_lblDescription.Name = "m_lblDescription";
		this.m_lblDescription.Padding = new System.Windows.Forms.Padding(0, 0, 0, 15);
		this.m_lblDescription.TabIndex = 0;
		this.m_lblDescription.Text = "DESIGN: Description";
		// 
		// m_lblSerialNumber
		// 
		this.m_lblSerialNumber.AutoSize = true;
		this.m_lblSerialNumber.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_lblSerialNumber.Name = "m_lblSerialNumber";
		this.m_lblSerialNumber.TabIndex = 1;
		this.m_lblSerialNumber.Text = "DESIGN: Serial number";
		// 
		// m_txtSerialNumber
		// 
		this.m_txtSerialNumber.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_txtSerialNumber.Name = "m_txtSerialNumber";
		this.m_txtSerialNumber.Size = new System.Drawing.Size(260, 21);
		this.m_txtSerialNumber.TabIndex = 2;
		// 
		// IntroPage
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.m_tlp3);
		this.Name = "ActivationPageIntro";
		this.Controls.SetChildIndex(this.m_tlp3, 0);
		this.m_tlp3.ResumeLayout(false);
		this.m_tlp3.PerformLayout();
		this.ResumeLayout(false);
	}

	private TableLayoutPanel m_tlp3;
	private Label m_lblDescription;
	private Label m_lblSerialNumber;
	private TextBox m_txtSerialNumber;
}
