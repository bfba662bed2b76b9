/*
 * Builds a wizard page that shows a title and description taken from a ProductInfo. The
 * constructor runs both through the wizard's substitutions, loads the description as RTF and falls
 * back to plain text if that fails, then sizes the page to hold the header plus the text up to its
 * last character. GetHeight reports that height to the wizard, and StrGetHelpURL returns the help
 * address from the same ProductInfo.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

class ActivationContext : LicensingPageBase {
	private readonly string m_strHelp;
	private System.ComponentModel.IContainer m_container = null;
	private RtfTextBox m_rtlExplanation;
	private System.Windows.Forms.TableLayoutPanel m_tlp3;

	internal ActivationContext(LicensingWizardBase.WizardParameters wizfrmparampacket, ProductInfo errorReport, Image imgIcon) : base(wizfrmparampacket, imgIcon) {
		this.InitializeComponent();
		
		m_strHelp = errorReport.HelpUrl;

		// An empty title hides the header label instead of showing a blank one.
		if (errorReport.Title == "") {
			this.GetHeaderLabel().Visible = false;
		} else {
			this.GetHeaderLabel().Text = wizfrmparampacket.Substitutions.Substitute(errorReport.Title);
		}

		string strDescriptionRtfRaw = wizfrmparampacket.Substitutions.Substitute(errorReport.Description);

		// SetRtf can throw on text that is not valid RTF; the catch shows the substituted string
		// as plain text so the page still shows something.
		try {
			m_rtlExplanation.SetRtf(strDescriptionRtfRaw);
		} catch {
			m_rtlExplanation.Text = strDescriptionRtfRaw;
		}

		// we want to accommodate the header AND the whole explanation text
		this.Height = this.GetHeaderLabel().Height + this.m_rtlExplanation.GetTextBox().GetPositionFromCharIndex(this.m_rtlExplanation.GetTextBox().TextLength - 1).Y + 50;

		// to make the initial visibility look nicer
		this.Visible = false;
	}

	/**
	 * Calculate the height the user needs to view the page on their system, used
	 * to pass the maximum height of all pages after all dynamic sizing is done.
	 */
	override internal int GetHeight() {
		// Returns the height set in the constructor: header height plus the Y position of the last
		// text character plus a 50 pixel margin.
		return this.Height;
	}

	/**
	 * Get the address of the help page
	 */
	override internal string StrGetHelpURL() {
		return m_strHelp;
	}

	/// <summary> 
	/// Clean up any resources being used.
	/// </summary>
	protected override void Dispose(bool disposing) {
		if (disposing) {
			if (m_container != null) {
				m_container.Dispose();
			}
		}
		base.Dispose(disposing);
	}

	/// <summary>
	/// Lays out a one-column table that fills the page, with the RTF box docked to fill its first
	/// cell and starting from a default RTF body.
	/// </summary>
	private void InitializeComponent() {
		this.m_tlp3 = new System.Windows.Forms.TableLayoutPanel();
		this.m_rtlExplanation = new RtfTextBox();
		this.m_tlp3.SuspendLayout();
		this.SuspendLayout();

		// 
		// m_tlp3
		// 
		this.m_tlp3.ColumnCount = 1;
		this.m_tlp3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.m_tlp3.Controls.Add(this.m_rtlExplanation, 0, 0);
		this.m_tlp3.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_tlp3.Location = new System.Drawing.Point(0, 60);
		this.m_tlp3.Name = "m_tlp3";
		this.m_tlp3.RowCount = 1;
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
		this.m_tlp3.Size = new System.Drawing.Size(426, 54);
		this.m_tlp3.TabIndex = 3;
		// 
		// m_rtlExplanation
		// 
		this.m_rtlExplanation.BackColor = System.Drawing.Color.White;
		this.m_rtlExplanation.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_rtlExplanation.Location = new System.Drawing.Point(3, 3);
		this.m_rtlExplanation.Name = "m_rtlExplanation";
		this.m_rtlExplanation.SetRtf("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang2057{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\r\n\\vi" +
				"ewkind4\\uc1\\pard\\f0\\fs17\\par\r\n}\r\n");
		this.m_rtlExplanation.Size = new System.Drawing.Size(420, 48);
		this.m_rtlExplanation.TabIndex = 29;
		// 
		// LicensingErrorPage
		//
		
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.m_tlp3);
		this.Name = "LicensingErrorPage";
		this.Controls.SetChildIndex(this.m_tlp3, 0);
		this.m_tlp3.ResumeLayout(false);
		this.ResumeLayout(false);
	}
}
