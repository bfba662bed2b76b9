using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;
using ZalriLio.Licensing.Client;


/// <summary>
/// First wizard page: lists the serial numbers with licensed products and shows the products of the
/// selected one.
/// </summary>
class DeactivationPageIntro : LicensingPageBase
{
	readonly LicensingWizardBase.WizardParameters m_wizfrmparampacket;

	private LicensingPageBase.ButtonStateHandler m_buttonStateHandlers;

	/// <summary>
	/// This method Add the handler sent by the parameter to the button state listeners
	/// </summary>
	/// <param name="handler"></param>
	protected void AddStatusListener(LicensingPageBase.ButtonStateHandler handler)
	{
		this.m_buttonStateHandlers += handler;
	}

	/// <summary>
	/// This method Remove the handler sent by the parameter from the button state listeners
	/// </summary>
	/// <param name="handler"></param>
	protected void RemoveStatusListener(LicensingPageBase.ButtonStateHandler handler)
	{
		this.m_buttonStateHandlers -= handler;
	}

	// Constructor for the DeactivationPageIntro class

	internal DeactivationPageIntro(LicensingWizardBase.WizardParameters wizfrmparampacket, Image imgIcon)
		: base(wizfrmparampacket, imgIcon)
	{
		

		// Init the screen for rendering in designer. Sorts the correct sizes of
		// all the controls.

		InitializeComponent();

		// Must be assigned before FillListOfSerNumbers, which reads the licence and the callback
		// from it.
		m_wizfrmparampacket = wizfrmparampacket;
		// We always want to hear about this event first so we can 
		// sort out the state of the wizard
		m_buttonStateHandlers += m_wizfrmparampacket.SetButtons;
		this.VisibleChanged += new EventHandler(this.DeactivationPageIntro_VisibleChanged);

		// The listbox holds the serial numbers retrieved from the licence
		// server so we fill it now
		FillListOfSerNumbers();

		// Sort out the title and instructions to the user

		m_lblDescription.Text = m_wizfrmparampacket.Substitutions.Substitute(ClientResources.DEACTIVATION_PAGE_INTRO_DESCRIPTION);
		this.GetHeaderLabel().Text = m_wizfrmparampacket.Substitutions.Substitute(ClientResources.DEACTIVATION_PAGE_INTRO_HEADER);

		// Wired after the list is filled; FillListOfSerNumbers calls the handler directly when it
		// auto-selects the only entry.
		m_lbSerNum.SelectedIndexChanged += new EventHandler(lbSerNum_SelectedIndexChanged);
		
		m_wizfrmparampacket.Substitutions.SubstituteToControl(ClientResources.DEACTIVATION_PAGE_INTRO_PRODUCTS_DEACTIVATED, ref m_rtlProductsDeactivated);
		m_wizfrmparampacket.Substitutions.SubstituteToControl(ClientResources.DEACTIVATION_PAGE_INTRO_PRODUCTS_SERIAL_NUMBER, ref m_rtlSerialNo);
	} // internal DeactivationPageIntro - Constructor

	void lbSerNum_SelectedIndexChanged(object sender, EventArgs e)
	{
		SerialNumberEntry entry = m_lbSerNum.SelectedItem as SerialNumberEntry;
		if (entry != null)
		{
			m_lbProd.Items.Clear();
			foreach (Licence.LicenceFeature product in entry.Products)
			{
				m_lbProd.Items.Add(product.ToString());
			}
		}

		// Make sure buttons are sensible
		m_buttonStateHandlers(ButtonEventRouter.ButtonId.Next, (m_lbSerNum.SelectedItem != null), true);
	}


	/// <summary>
	/// deal with page visibility change (for instance the user pressed back)
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private void DeactivationPageIntro_VisibleChanged(object sender, EventArgs e)
	{
		if (this.Visible)
		{
			m_buttonStateHandlers(ButtonEventRouter.ButtonId.Next, m_lbSerNum.SelectedItem != null, true);
			// Aligns the products caption with the product list; the 3 is a fixed offset added to
			// the splitter position and the Panel2 margin and padding.
			m_rtlProductsDeactivated.Left= 3+this.m_splc.SplitterDistance + this.m_splc.Panel2.Margin.Left + this.m_splc.Panel2.Padding.Left;
		}
	}


	/// <summary>
	/// Retrieve the serial number and products that the user selected
	/// </summary>
	internal void FillSelection(Dictionary<string, IList<Licence.LicenceFeature>> sNumOfDeactProd)
	{
		// Clears the dictionary first, so it holds at most one serial number and is empty when
		// nothing is selected.
		sNumOfDeactProd.Clear();
		if (m_lbSerNum.SelectedItem != null)
		{

			SerialNumberEntry products = m_lbSerNum.SelectedItem as SerialNumberEntry;
			if (products != null)
			{
				sNumOfDeactProd.Add(products.Serial, products.Products);
			}
		}
	}//end FillSelection


	/// <summary>
	/// This function is called to insert the serial numbers retrieved from the server
	/// into the listbox on the deactivation intro page
	/// </summary>
	private void FillListOfSerNumbers()
	{
		string userGivenCriteria = m_wizfrmparampacket.Licence.GetEmail();
		
		// An empty email is passed to the callback as null.
		if(userGivenCriteria == "")
		{
			userGivenCriteria = null;
		}

		// Retrieve a list of serial numbers

		IDictionary<string, IList<Licence.LicenceFeature>> serialProducts;
		
		m_wizfrmparampacket.ProductsCallback.Invoke(userGivenCriteria, out serialProducts, m_wizfrmparampacket.Context);

		// If we do have data then list it on the page

		if( serialProducts != null )
		{ 
			// Populate the listbox with serial numbers
			foreach (string serialNumber in serialProducts.Keys)
			{
				IList<Licence.LicenceFeature> licences;
				// Serial numbers with no products are left out of the list.
				if (serialProducts.TryGetValue(serialNumber, out licences) && licences.Count > 0)
				{
					m_lbSerNum.Items.Add(new SerialNumberEntry(serialNumber, licences));
				}
				
			}

			// With exactly one serial number it is preselected, so the products show and Next is
			// enabled without any user action.
			if (m_lbSerNum.Items.Count == 1)
			{
				//only one serial nummber so product control shows correct subset
				m_lbSerNum.SelectedIndex = 0;
				lbSerNum_SelectedIndexChanged(m_lbSerNum, new EventArgs());
			}
		} // if( serialProducts != null )
	} // private void FillListOfSerNumbers()

	/// <summary>
	/// Free up member resources.
	/// </summary>
	/// <param name="disposing">Indicates whether to dispose member resources.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing && components != null)
		{
			components.Dispose();
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.m_tlp3 = new System.Windows.Forms.TableLayoutPanel();
		this.m_lblDescription = new System.Windows.Forms.Label();
		this.m_splcMain = new System.Windows.Forms.SplitContainer();
		this.m_rtlProductsDeactivated = new RtfTextBox();
		this.m_rtlSerialNo = new RtfTextBox();
		this.m_splc = new System.Windows.Forms.SplitContainer();
		this.m_lbSerNum = new System.Windows.Forms.ListBox();
		this.m_lbProd = new System.Windows.Forms.ListBox();
		this.m_tlp3.SuspendLayout();
		this.m_splcMain.Panel1.SuspendLayout();
		this.m_splcMain.Panel2.SuspendLayout();
		this.m_splcMain.SuspendLayout();
		this.m_splc.Panel1.SuspendLayout();
		this.m_splc.Panel2.SuspendLayout();
		this.m_splc.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_tlp3
		// 
		this.m_tlp3.ColumnCount = 1;
		this.m_tlp3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.m_tlp3.Controls.Add(this.m_lblDescription, 0, 1);
		this.m_tlp3.Controls.Add(this.m_splcMain, 0, 2);
		this.m_tlp3.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_tlp3.Location = new System.Drawing.Point(0, 60);
		this.m_tlp3.Name = "m_tlp3";
		this.m_tlp3.RowCount = 4;
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 86.4F));
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 13.6F));
		this.m_tlp3.Size = new System.Drawing.Size(606, 412);
		this.m_tlp3.TabIndex = 2;
		// 
		// m_lblDescription
		// 
		this.m_lblDescription.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
		this.m_lblDescription.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblDescription.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_lblDescription.Location = new System.Drawing.Point(0, 0);
		this.m_lblDescription.Margin = new System.Windows.Forms.Padding(0);
		this.m_lblDescription.Name = "m_lblDescription";
		this.m_lblDescription.Padding = new System.Windows.Forms.Padding(0, 0, 0, 10);
		this.m_lblDescription.Size = new System.Drawing.Size(606, 30);
		this.m_lblDescription.TabIndex = 24;
		this.m_lblDescription.Text = "D: All the products associated with the selected serial number will be deactivat" +
			"ed.";
		// 
		// m_splcMain
		// 
		this.m_splcMain.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_splcMain.IsSplitterFixed = true;
		this.m_splcMain.Location = new System.Drawing.Point(3, 33);
		this.m_splcMain.Margin = new System.Windows.Forms.Padding(3, 3, 70, 3);
		this.m_splcMain.Name = "m_splc2";
		this.m_splcMain.Orientation = System.Windows.Forms.Orientation.Horizontal;
		// 
		// m_splcMain.Panel1
		// 
		this.m_splcMain.Panel1.Controls.Add(this.m_rtlProductsDeactivated);
		this.m_splcMain.Panel1.Controls.Add(this.m_rtlSerialNo);
		// 
		// m_splcMain.Panel2
		// 
		this.m_splcMain.Panel2.Controls.Add(this.m_splc);
		this.m_splcMain.Size = new System.Drawing.Size(533, 324);
		this.m_splcMain.SplitterDistance = 59;
		this.m_splcMain.TabIndex = 25;
		// 
		// m_rtlProductsDeactivated
		// 
		this.m_rtlProductsDeactivated.AutoSize = true;
		this.m_rtlProductsDeactivated.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_rtlProductsDeactivated.Location = new System.Drawing.Point(274, 0);
		this.m_rtlProductsDeactivated.Name = "m_rtlProductsDeactivated";
		this.m_rtlProductsDeactivated.SetRtf("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang2057{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\r\n\\" +
			"viewkind4\\uc1\\pard\\f0\\fs17 Associated Products.\\par\r\n}\r\n");
		this.m_rtlProductsDeactivated.Size = new System.Drawing.Size(256, 57);
		this.m_rtlProductsDeactivated.TabIndex = 1;
		// 
		// m_rtlSerialNo
		// 
		this.m_rtlSerialNo.AutoSize = true;
		this.m_rtlSerialNo.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_rtlSerialNo.Location = new System.Drawing.Point(0, 0);
		this.m_rtlSerialNo.Name = "m_rtlSerialNo";
		this.m_rtlSerialNo.SetRtf("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang2057{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\r\n\\" +
			"viewkind4\\uc1\\pard\\f0\\fs17 D: Serial No.\\par\r\n}\r\n");
		this.m_rtlSerialNo.Size = new System.Drawing.Size(259, 56);
		this.m_rtlSerialNo.TabIndex = 0;
		// 
		// m_splc
		// 
		this.m_splc.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_splc.IsSplitterFixed = true;
		this.m_splc.Location = new System.Drawing.Point(0, 0);
		this.m_splc.Margin = new System.Windows.Forms.Padding(0, 3, 80, 20);
		this.m_splc.Name = "m_splc";
		// 
		// m_splc.Panel1
		// 
		this.m_splc.Panel1.Controls.Add(this.m_lbSerNum);
		this.m_splc.Panel1.Margin = new System.Windows.Forms.Padding(0, 0, 15, 0);
		this.m_splc.Panel1.Padding = new System.Windows.Forms.Padding(0, 0, 7, 0);
		this.m_splc.Panel1.RightToLeft = System.Windows.Forms.RightToLeft.No;
		this.m_splc.Panel1MinSize = 50;
		// 
		// m_splc.Panel2
		// 
		this.m_splc.Panel2.Controls.Add(this.m_lbProd);
		this.m_splc.Panel2.Margin = new System.Windows.Forms.Padding(0, 0, 15, 0);
		this.m_splc.Panel2.Padding = new System.Windows.Forms.Padding(7, 0, 0, 0);
		this.m_splc.Panel2.RightToLeft = System.Windows.Forms.RightToLeft.No;
		this.m_splc.Panel2MinSize = 50;
		this.m_splc.Size = new System.Drawing.Size(533, 261);
		this.m_splc.SplitterDistance = 266;
		this.m_splc.TabIndex = 26;
		// 
		// m_lbSerNum
		// 
		this.m_lbSerNum.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.m_lbSerNum.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lbSerNum.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_lbSerNum.FormattingEnabled = true;
		this.m_lbSerNum.Location = new System.Drawing.Point(0, 0);
		this.m_lbSerNum.Margin = new System.Windows.Forms.Padding(3, 3, 20, 3);
		this.m_lbSerNum.Name = "m_lbSerNum";
		this.m_lbSerNum.Size = new System.Drawing.Size(259, 249);
		this.m_lbSerNum.TabIndex = 0;
		// 
		// m_lbProd
		// 
		this.m_lbProd.BackColor = System.Drawing.SystemColors.Control;
		this.m_lbProd.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
		this.m_lbProd.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lbProd.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_lbProd.FormattingEnabled = true;
		this.m_lbProd.Location = new System.Drawing.Point(7, 0);
		this.m_lbProd.Margin = new System.Windows.Forms.Padding(20, 3, 3, 3);
		this.m_lbProd.Name = "m_lbProd";
		this.m_lbProd.SelectionMode = System.Windows.Forms.SelectionMode.None;
		this.m_lbProd.Size = new System.Drawing.Size(256, 249);
		this.m_lbProd.TabIndex = 0;
		// 
		// DeactivationPageIntro
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.m_tlp3);
		this.Name = "DeactivationPageIntro";
		this.Controls.SetChildIndex(this.m_tlp3, 0);
		this.m_tlp3.ResumeLayout(false);
		this.m_splcMain.Panel1.ResumeLayout(false);
		this.m_splcMain.Panel1.PerformLayout();
		this.m_splcMain.Panel2.ResumeLayout(false);
		this.m_splcMain.ResumeLayout(false);
		this.m_splc.Panel1.ResumeLayout(false);
		this.m_splc.Panel2.ResumeLayout(false);
		this.m_splc.ResumeLayout(false);
		this.ResumeLayout(false);

	}

	#endregion
	#region Fields

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;

	private TableLayoutPanel m_tlp3;
	private Label m_lblDescription;
	private SplitContainer m_splcMain;
	private SplitContainer m_splc;
	private ListBox m_lbSerNum;
	private ListBox m_lbProd;
	private RtfTextBox m_rtlProductsDeactivated;
	private RtfTextBox m_rtlSerialNo;
	#endregion

	/// <summary>
	/// A serial number together with the products it licenses
	/// </summary>
	internal class SerialNumberEntry
	{
		readonly string _serial;
		readonly IList<Licence.LicenceFeature> _products;

		internal SerialNumberEntry(string strSerialNumber, IList<Licence.LicenceFeature> lstProducts)
		{
			_serial = strSerialNumber;
			_products = lstProducts;
		}

		#region property methods
		internal IList<Licence.LicenceFeature> Products
		{
			get { return _products; }
		}


		internal string Serial
		{
			get { return _serial; }
		}
		#endregion

		public override string ToString()
		{
			return _serial;
		}
	}
}
