using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;

#region LicensingPageBase
/// <summary>
/// LicensingPageBase is the LicensingPage UserControl that provides the basic layout of a LicensingPage.
/// It is inherited by the custom license pages to ensure similar style and behaviour.
/// </summary>
/// <remarks>
/// Centers around showing a header (m_lblHeader) at the top of the screen. Bulk of the page is devoted
/// to controls from derived class(es), i.e. allow 33-ish pixels between the base of the header and the first pixel
/// your control will draw on.
/// </remarks>
class LicensingPageBase : UserControl
{
	/// <summary>
	/// GetPageIcon and GetHeaderLabel hand out the image and label set at construction, so derived
	/// pages can fill in the header without reaching the private fields.
	/// </summary>
	internal System.Drawing.Image GetPageIcon()
	{
		return m_imgIcon;
	}

	internal System.Windows.Forms.Label GetHeaderLabel()
	{
		return m_lblHeader;
	}
	
	// Delegates and supporting classes
	internal class TextFileBinding
	{
		/// <summary>
		/// Either delegate may be null: import then reads the file and drops the text, and export
		/// writes an empty file.
		/// </summary>
		internal LicensingPageBase.TextProvider TextProvider;
		internal LicensingPageBase.TextReceiver TextReceiver;
		/// <summary>
		/// When null, the file dialogs fall back to "file.txt".
		/// </summary>
		internal string DefaultFileName;
	}

	internal delegate string TextProvider();

	internal delegate void TextReceiver(string strText);

	internal delegate void ButtonStateHandler(ButtonEventRouter.ButtonId buttonId, bool fButtonAvailable, bool fProvideDefault);

	//_______.
	// Members.
	//-------.

	// Internal variables used by this class.
	private readonly System.Drawing.Image m_imgIcon;
	private readonly LicensingWizardBase.WizardParameters m_wizfrmparampacket;

	#region LicensingPageBase_Constructors
	/// <summary>
	/// Default constructor.
	/// </summary>
	internal LicensingPageBase() : this(null)
	{ }
	
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="wizfrmparampacket">Wizard Form parameter packet.</param>
	internal LicensingPageBase(LicensingWizardBase.WizardParameters wizfrmparampacket) : this(wizfrmparampacket, null)
	{ }

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="wizfrmparampacket">Wizard Form parameter packet.</param>
	/// <param name="imgIcon">The header icon associated with this page.</param>
	internal LicensingPageBase(LicensingWizardBase.WizardParameters wizfrmparampacket, System.Drawing.Image imgIcon)
	{
		InitializeComponent();
		
		m_imgIcon = imgIcon;
		// The page starts hidden so that its VisibleChanged handlers fire only when the wizard
		// shows it.
		Visible = false;
		VisibleChanged += new System.EventHandler(VisibleChangedEvtHandlr);
		m_wizfrmparampacket = wizfrmparampacket;
	} // Constructor.
	
	/// <summary>
	/// VisibleChanged event handler.
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	private static void VisibleChangedEvtHandlr(object sender, EventArgs e)
	{ }
	#endregion LicensingPageBase_Constructors
	
	#region LicensingPageBase_Methods
	/// <summary>
	/// An empty string means the page has no help link unless a derived page overrides this.
	/// </summary>
	internal virtual string StrGetHelpURL()
	{
		return "";
	}

	internal virtual int GetHeight()
	{
		// Derived pages must override this before any caller asks for their height; the base has
		// no height of its own to report.
		throw new NotSupportedException("GetHeight should always be overriden if used.");
	}

	/// <summary>
	/// Ctrl+A selects all the text because a plain TextBox does nothing with that key; both letter
	/// cases are matched, and other Ctrl chords pass through untouched.
	/// </summary>
	internal static void HandleCtrlASelectAll(TextBox sender, KeyEventArgs evtArgs)
	{
		if(evtArgs.Control)
		{
			switch(evtArgs.KeyValue)
			{
				case 'A':
				case 'a':
					sender.SelectAll();

					// Consume the event so that the beep won't sound
					evtArgs.SuppressKeyPress = true;

					break;
			}
		}
	} // HandleCtrlASelectAll.

	/// <summary>
	/// The control's Tag must hold a TextFileBinding; any other Tag, including null, makes this do
	/// nothing.
	/// </summary>
	protected static void ImportTextFile(object sender, EventArgs e)
	{
		Control objControl = (Control)sender;
		if(objControl.Tag is TextFileBinding)
		{
			TextFileBinding objAttrib = (TextFileBinding)objControl.Tag;

			OpenFileDialog objDialog = new OpenFileDialog();
			objDialog.FileName = objAttrib.DefaultFileName ?? "file.txt";
			objDialog.CheckPathExists = true;
			objDialog.Filter = "Text Files (*.txt)|*.txt";
			objDialog.Title = ClientResources.ACTIVATIONREQUEST_SAVE_FILE_DIALOG_TITLE;
			if(objDialog.ShowDialog() == DialogResult.OK)
			{
				string str = objDialog.FileName;
				// Any failure while opening or reading the file is reported in a message box and
				// the receiver is not called, so the page keeps its current text.
				try
				{
					using(StreamReader reader = File.OpenText(str))
					{
						if(objAttrib.TextReceiver != null)
						{
							objAttrib.TextReceiver(reader.ReadToEnd());
						}

						reader.Close();
					}
				}
				catch
				{
					MessageBox.Show(String.Format(ClientResources.CANT_READ_FILE, str), ClientResources.CANT_READ_FILE_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				}
			}
			objDialog.Dispose();
		}
	} // ImportTextFile.

	/// <summary>
	/// Export writes whatever the provider returns; an empty result still creates or truncates the
	/// chosen file.
	/// </summary>
	protected void ExportTextFile(object sender, EventArgs e)
	{
		Control objControl = (Control)sender;
		if(objControl.Tag is TextFileBinding)
		{
			TextFileBinding objAttrib = (TextFileBinding)objControl.Tag;

			SaveFileDialog objDialog = new SaveFileDialog();
			objDialog.FileName = objAttrib.DefaultFileName ?? "file.txt";
			objDialog.CheckPathExists = true;
			objDialog.OverwritePrompt = true;
			objDialog.Filter = "Text Files (*.txt)|*.txt";
			objDialog.Title = ClientResources.ACTIVATIONREQUEST_SAVE_FILE_DIALOG_TITLE;
			if(objDialog.ShowDialog() == DialogResult.OK)
			{
				string str = objDialog.FileName;
				try
				{
					using(StreamWriter writer = new StreamWriter(str))
					{
						string text = ((objAttrib.TextProvider != null) ? objAttrib.TextProvider() : "");
						// Empty text is skipped, leaving a zero-length file on disk.
						if(text != "")
						{
							writer.Write(text);
						}

						writer.Close();
					}
				}
				catch
				{
					MessageBox.Show(String.Format(ClientResources.CANT_SAVE_FILE, str), ClientResources.CANT_SAVE_FILE_TITLE, MessageBoxButtons.OK, MessageBoxIcon.Exclamation, MessageBoxDefaultButton.Button1, MessageBoxOptions.DefaultDesktopOnly);
				}
			}
			// Disposed whether the user chose a file or cancelled.
			objDialog.Dispose();
		}
	} // ExportTextFile.
	#endregion LicensingPageBase_Methods
	
	#region LicensingPageBase_Destructor
	/// <summary>
	/// Releases the unmanaged resources used.
	/// </summary>
	/// <param name="disposing">True to release managed resources as well.</param>
	protected override void Dispose(bool disposing)
	{
		// Designer components are freed only on explicit disposal, not when called from a
		// finalizer.
		if(disposing)
		{
			//1. Dispose of all the sub-classed components.
			if(components != null)
			{
				components.Dispose();
			}
		}
		
		// 2. Now that we are finished, pass on the message to the parent dude to clean up any resources he may have lying around.
		base.Dispose(disposing);
	} // Destructor.
	#endregion LicensingPageBase_Destructor
	
	#region SubClassAttributes
	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;
	private System.Windows.Forms.Label m_lblHeader;
	#endregion SubClassAttributes

	#region LicensingPageBaseDesignerGeneratedCode

	private void InitializeComponent()
	{
		this.m_lblHeader = new System.Windows.Forms.Label();
		this.SuspendLayout();
		// 
		// m_lblHeader
		// 
		this.m_lblHeader.AccessibleRole = System.Windows.Forms.AccessibleRole.None;
		this.m_lblHeader.Dock = System.Windows.Forms.DockStyle.Top;
		this.m_lblHeader.Font = new System.Drawing.Font("Arial", 11.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_lblHeader.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
		this.m_lblHeader.Location = new System.Drawing.Point(0, 0);
		this.m_lblHeader.Name = "m_lblHeader";
		this.m_lblHeader.Padding = new System.Windows.Forms.Padding(0, 5, 0, 15);
		this.m_lblHeader.Size = new System.Drawing.Size(606, 60);
		this.m_lblHeader.TabIndex = 24;
		this.m_lblHeader.Text = "DESIGN: Header";
		this.m_lblHeader.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
		// 
		// LicensingPageBase
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.m_lblHeader);
		this.Name = "LicensingPageBase";
		this.Size = new System.Drawing.Size(606, 472);
		this.ResumeLayout(false);
	}

	#endregion LicensingPageBaseDesignerGeneratedCode
} // Class: LicensingPageBase
#endregion LicensingPageBase

#region SuccessPageBase
class SuccessPageBase : LicensingPageBase
{
	#region SuccessPageBase_Constructors
	/// <summary>
	/// Default constructor.
	/// </summary>
	internal SuccessPageBase() : base(null)
	{ }

	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="wizfrmparampacket">Wizard Form parameter packet.</param>
	/// <param name="imgIcon">The header icon associated with this page.</param>
	internal SuccessPageBase(LicensingWizardBase.WizardParameters wizfrmparampacket, System.Drawing.Image imgIcon) : base(wizfrmparampacket, imgIcon)
	{
		InitializeComponent();
		
		// WizardParams must be non-null once the page becomes visible, because RefreshOnVisible
		// and SuccessPage read it.
		WizardParams = wizfrmparampacket;
		VisibleChanged += new System.EventHandler(this.RefreshOnVisible);
		Visible = false;
	} // Constructor.
	
	/// <summary>
	/// VisibleChanged event handler.
	/// </summary>
	/// <param name="sender">Sender of the event.</param>
	/// <param name="e">Event arguments.</param>
	protected void RefreshOnVisible(object sender, System.EventArgs e)
	{
		// The list is rebuilt every time the page is shown, so it reflects the latest licence
		// result.
		if(this.Visible)
		{
			PopulateListView();
			WizardParams.SetButtons(ButtonEventRouter.ButtonId.Cancel, true, true);
		}
	}
	#endregion SuccessPageBase_Constructors
	
	#region Methods
	protected virtual void PopulateListView()
	{ }

	/// <summary>
	/// The text above the product list.
	/// </summary>
	internal RtfTextBox GetProductsText()
	{
		return m_lblActionProducts;
	}

	internal RtfTextBox GetRtfComment()
	{
		return m_lblActionComment;
	}

	internal ProductListView GetProductList()
	{
		return m_lvActionProducts;
	}
	#endregion Methods
	
	#region SubClassAttributes
	protected readonly LicensingWizardBase.WizardParameters WizardParams;

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components = null;

	#region Action variables
	//m_tlpActionProduct.
	private System.Windows.Forms.TableLayoutPanel m_tlp;
	private RtfTextBox m_lblActionProducts;
	private ProductListView m_lvActionProducts;
	private RtfTextBox m_lblActionComment;
	#endregion Action variables

	#endregion SubClassAttributes

	protected override void Dispose(bool disposing)
	{
		if(disposing)
		{
			//1. Dispose of all the sub-classed components.
			if(components != null)
			{
				components.Dispose();
			}
		}
		
		// 2. Now that we are finished, pass on the message to the parent dude to clean up any resources he may have lying around.
		base.Dispose(disposing);
	}

	#region SuccessPageBaseDesignerGeneratedCode

	private void InitializeComponent()
	{
		this.m_tlp = new System.Windows.Forms.TableLayoutPanel();
		this.m_lblActionProducts = new RtfTextBox();
		this.m_lvActionProducts = new ProductListView();
		this.m_lblActionComment = new RtfTextBox();
		this.m_tlp.SuspendLayout();
		this.SuspendLayout();
		// 
		// m_tlp
		// 
		this.m_tlp.ColumnCount = 1;
		this.m_tlp.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.m_tlp.Controls.Add(this.m_lblActionProducts, 0, 1);
		this.m_tlp.Controls.Add(this.m_lvActionProducts, 0, 2);
		this.m_tlp.Controls.Add(this.m_lblActionComment, 0, 3);
		this.m_tlp.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_tlp.Location = new System.Drawing.Point(0, 60);
		this.m_tlp.Name = "m_tlp";
		this.m_tlp.RowCount = 4;
		this.m_tlp.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 45F));
		this.m_tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.m_tlp.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
		this.m_tlp.Size = new System.Drawing.Size(606, 412);
		this.m_tlp.TabIndex = 3;
		// 
		// m_lblActionProducts
		// 
		this.m_lblActionProducts.AutoSize = true;
		this.m_lblActionProducts.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblActionProducts.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_lblActionProducts.Location = new System.Drawing.Point(3, 3);
		this.m_lblActionProducts.Name = "m_rtlActionProducts";
		this.m_lblActionProducts.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
		this.m_lblActionProducts.SetRtf("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang2057{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\r" +
"\n\\viewkind4\\uc1\\pard\\f0\\fs17 DESIGN: The following products were succesfully <action" +
"> on this computer.\\par\r\n}\r\n");
		this.m_lblActionProducts.Size = new System.Drawing.Size(600, 39);
		this.m_lblActionProducts.TabIndex = 33;
		// 
		// m_lvActionProducts
		// 
		this.m_lvActionProducts.Alignment = System.Windows.Forms.ListViewAlignment.Default;
		this.m_lvActionProducts.BorderStyle = System.Windows.Forms.BorderStyle.None;
		this.m_lvActionProducts.CausesValidation = false;
		this.m_lvActionProducts.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lvActionProducts.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
		this.m_lvActionProducts.Location = new System.Drawing.Point(3, 48);
		this.m_lvActionProducts.MultiSelect = false;
		this.m_lvActionProducts.Name = "m_lvActionProducts";
		this.m_lvActionProducts.OwnerDraw = true;
		this.m_lvActionProducts.Size = new System.Drawing.Size(600, 311);
		this.m_lvActionProducts.TabIndex = 34;
		this.m_lvActionProducts.TabStop = false;
		this.m_lvActionProducts.UseCompatibleStateImageBehavior = false;
		this.m_lvActionProducts.View = System.Windows.Forms.View.List;
		// 
		// m_lblActionComment
		// 
		this.m_lblActionComment.AutoSize = true;
		this.m_lblActionComment.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_lblActionComment.Location = new System.Drawing.Point(3, 365);
		this.m_lblActionComment.Name = "m_rtlActionComment";
		this.m_lblActionComment.Padding = new System.Windows.Forms.Padding(0, 10, 0, 10);
		this.m_lblActionComment.SetRtf("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang2057{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\r" +
"\n\\viewkind4\\uc1\\pard\\f0\\fs17 DESIGN: ActionComment\\par\r\n}\r\n");
		this.m_lblActionComment.Size = new System.Drawing.Size(600, 44);
		this.m_lblActionComment.TabIndex = 35;
		// 
		// LicensingPageSuccess
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.m_tlp);
		this.Name = "LicensingPageSuccess";
		this.Controls.SetChildIndex(this.m_tlp, 0);
		this.m_tlp.ResumeLayout(false);
		this.m_tlp.PerformLayout();
		this.ResumeLayout(false);
	}

	#endregion SuccessPageBaseDesignerGeneratedCode
} // Class: SuccessPageBase
#endregion SuccessPageBase

#region SuccessPage
/// <summary>
/// SuccessPage provides the LicensingPage that informs the user of the successful 
/// deactivation of the organizations specified when that page is displayed, if any were specified.
/// </summary>
class SuccessPage : SuccessPageBase
{
	#region SuccessPage_Constructors
	/// <summary>
	/// Constructor.
	/// </summary>
	internal SuccessPage(LicensingWizardBase.WizardParameters wizfrmparampacket, System.Drawing.Image imgIcon) : base(wizfrmparampacket, imgIcon)
	{
		// 1. Setup the main header label, replacing any tokens necessary.
		GetHeaderLabel().Text = WizardParams.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_ACTIVATION_SUCCESS_TITLE);

		// 2. Set the statuses OK.
		GetProductList().SetDotColor(Color.GreenYellow);

		// 3. Blank out the comments.
		GetRtfComment().Text = "";
	} // Constructor.
	
	/// <summary>
	/// Populates this page's list with information on the deactivated organizations.
	/// </summary>
	protected override void PopulateListView()
	{
		// Clear the list.
		GetProductList().Items.Clear();

		// With a null result or a single entry, the singular wording is used.
		bool boolSeveralOrganizations = WizardParams.Licence.Result != null && WizardParams.Licence.Result.Count > 1;

		bool bAnyDeactivationsNeeded = false;
		if(WizardParams.Licence.Result != null)
		{
			// For a deactivate response only entries of type "evaluation" switch to the
			// "deactivations needed" wording, but every entry needing action is still listed.
			if(WizardParams.Licence.IsValidDeactivateResponse())
			{
				foreach(Licence.LicenceFeature organization in WizardParams.Licence.Result)
				{
					if(organization.NeedsAction())
					{
						if (organization.Type == "evaluation")
						{
							bAnyDeactivationsNeeded = true;
						}
						// The leading spaces indent each entry in the owner-drawn list.
						GetProductList().Items.Add("     " + organization);
					}
				}
			}
			else if(WizardParams.Licence.IsSuccessfulWebResponse() ||
					WizardParams.Licence.IsActivationLimitWebResponse())
			{
				// For a successful or activation-limit response, any entry needing action switches
				// the wording.
				foreach(Licence.LicenceFeature organization in WizardParams.Licence.Result)
				{
					if(organization.NeedsAction())
					{
						GetProductList().Items.Add("     " + organization);
						bAnyDeactivationsNeeded = true;
					}
				}
			}
		}
		// Four texts cover the combinations: needed with several entries, needed with one, not
		// needed with several, and not needed with one.
		if (bAnyDeactivationsNeeded)
		{
			if (boolSeveralOrganizations)
			{
				GetProductsText().Text = WizardParams.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_TRIAL_PLURAL);
			}
			else
			{
				GetProductsText().Text = WizardParams.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_TRIAL_SINGULAR);
			}
		}
		else
		{
			if (boolSeveralOrganizations)
			{
				GetProductsText().Text = WizardParams.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_PLURAL);
			}
			else
			{
				GetProductsText().Text = WizardParams.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_ACTIVATION_SUCCESS_PRODUCTS_ACTIVATED_SINGULAR);
			}
		}
	} // PopulateListView.
	#endregion SuccessPage_Constructors
} // SuccessPage.
#endregion SuccessPage
