/*
 * Wizard page for activation without a live connection. The user copies or saves the activation
 * request, then pastes or loads the reply. Showing the page fills in the request from the licence,
 * sets the wizard buttons and hooks the owner's Closing event so that closing asks for
 * confirmation; hiding the page unhooks it. Each change to the reply text parses it into
 * activationResponse, and Activate is enabled only when parsing succeeds. OnCommandClicked routes
 * the page's Next command to TryActivate, which applies the parsed reply either through the wizard
 * callback or directly on the licence.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using ZalriLio.Licensing.Client;
using System.Security.Cryptography;

internal class ManualActivationPage : LicensingPageBase
{
	/// <summary>
	/// Travels in a click's Data so that the static OnCommandClicked knows which page to activate
	/// and which handler to call afterwards.
	/// </summary>
	internal class PageCommandContext
	{
		internal EventHandler<EventArgs> clickHandler;

		internal ManualActivationPage page;

		internal PageCommandContext(EventHandler<EventArgs> clickHandler, ManualActivationPage page)
		{
			this.clickHandler = clickHandler;
			this.page = page;
		}
	}

	private readonly LicensingWizardBase.WizardParameters parameters;

	/// <summary>
	/// Set only through TryParseResponse in OnLoadTextChanged and read by TryActivate, so the reply
	/// must be parsed before activation.
	/// </summary>
	private string activationResponse;

	private ActivationWizard.ClosePageHandler closePageHandler;

	private IContainer components;

	private TableLayoutPanel layoutPanel;

	private RtfTextBox step1Text;

	private TextBox requestTextBox;

	private Panel savePanel;

	private Button saveButton;

	private Panel loadPanel;

	private Button loadButton;

	private TextBox responseTextBox;

	private RtfTextBox step2Text;

	/// <summary>
	/// Each file button carries a TextFileBinding in its Tag, giving the file handlers a default
	/// file name and either a text source or a target. The page starts hidden, and the request text
	/// is filled in only once it is shown.
	/// </summary>
	internal ManualActivationPage(LicensingWizardBase.WizardParameters wizfrmparampacket, ActivationWizard.ClosePageHandler closeHandler, Image imgIcon)
		: base(wizfrmparampacket, imgIcon)
	{
		InitializeComponent();
		closePageHandler = closeHandler;
		parameters = wizfrmparampacket;
		saveButton.Text = ClientResources.BUTTON_TEXT_SAVE_TO_FILE;
		loadButton.Text = ClientResources.BUTTON_TEXT_LOAD_FROM_FILE;
		var saveBinding = new LicensingPageBase.TextFileBinding();
		saveBinding.DefaultFileName = "activation.txt";
		saveBinding.TextProvider = new LicensingPageBase.TextProvider(GetRequestText);
		saveButton.Tag = saveBinding;
		saveButton.Click += new EventHandler(ExportTextFile);
		var loadBinding = new LicensingPageBase.TextFileBinding();
		loadBinding.DefaultFileName = "activation.txt";
		loadBinding.TextReceiver = new LicensingPageBase.TextReceiver(SetLoadText);
		loadButton.Tag = loadBinding;
		loadButton.Click += new EventHandler(LicensingPageBase.ImportTextFile);
		requestTextBox.Text = "";
		// Both instruction boxes get a right margin equal to the vertical scroll bar width.
		step2Text.Margin = (step1Text.Margin =
		             new Padding(step1Text.Margin.Left, step1Text.Margin.Top, SystemInformation.VerticalScrollBarWidth,
		                         step1Text.Margin.Bottom));

		GetHeaderLabel().Text = parameters.Substitutions.Substitute(ClientResources.ACTIVATION_PAGE_MANUAL_ACTIVATION_TITLE);
		parameters.Substitutions.SubstituteToControl(ClientResources.ACTIVATION_PAGE_MANUAL_ACTIVATION_STAGE_1_INSTRUCTIONS, ref step1Text);
		parameters.Substitutions.SubstituteToControl(ClientResources.ACTIVATION_PAGE_MANUAL_ACTIVATION_STAGE_2_INSTRUCTIONS, ref step2Text);
		VisibleChanged +=
			new EventHandler(OnVisibleChanged);
		requestTextBox.KeyDown +=
			new KeyEventHandler(OnTextBoxKeyDown);
		responseTextBox.TextChanged +=
			new EventHandler(OnLoadTextChanged);
		responseTextBox.KeyDown +=
			new KeyEventHandler(OnTextBoxKeyDown);
		Visible = false;
	}

	internal string GetRequestText()
	{
		// The saved file holds the instructions, a blank line, then the request.
		return ClientResources.ACTIVATION_PAGE_MANUAL_ACTIVATION_IN_SAVED_FILE_INSTRUCTIONS + "\r\n\r\n" + requestTextBox.Text;
	}

	internal void SetLoadText(string text)
	{
		responseTextBox.Text = text;
	}

	/// <summary>
	/// With a callback, the callback decides first, and the reply is applied with 1 only if it
	/// returns true. Without a callback, the reply is applied with 0 and the licence's own state
	/// gives the result.
	/// </summary>
	internal bool TryActivate()
	{
		try
		{
			bool activated;

			if (parameters.GetCallback() != null)
			{
				activated = parameters.GetCallback().Invoke(activationResponse, parameters.Licence, false, parameters.Context);
				if (activated)
				{
					parameters.Licence.ActivateFromXML(activationResponse, 1);
				}
			}
			else
			{
				parameters.Licence.ActivateFromXML(activationResponse, 0);
				activated = parameters.Licence.IsActivated();
			}

			return activated;
		}
		catch (LicenseStateException)
		{
			// When a close handler exists, the page unhooks Closing before closing so the warning
			// dialog does not intercept it. It then rethrows, and OnCommandClicked swallows the
			// exception.
			LicensingWizardBase.ShowOkDialog(this, parameters);
			if (closePageHandler != null)
			{
				try
				{
					parameters.Owner.Closing -= new CancelEventHandler(OnOwnerClosing);
				}
				catch
				{
				}

				closePageHandler();
				throw;
			}

			return false;
		}
		catch (ActivationConnectionException ex)
		{
			// A connection error is reported through the wizard status message and counts as not
			// activated.
			parameters.StatusMessage = ex.Message;

			return false;
		}
	}

	/// <summary>
	/// Only the Next command of this page is handled. clickArgs.Data is replaced with the bool result
	/// before the original handler is called.
	/// </summary>
	internal static void OnCommandClicked(object sender, EventArgs args)
	{
		// The router passes its click args as the sender, not as the event args.
		if (sender is ButtonEventRouter.ButtonClickArgs)
		{
			var clickArgs = (ButtonEventRouter.ButtonClickArgs)sender;
			if ((string)clickArgs.Command == "ActivationPageManualActivation-Next" && clickArgs.Data is PageCommandContext)
			{
				var context = (PageCommandContext)clickArgs.Data;
				try
				{
					var activated = context.page.TryActivate();
					clickArgs.Data = activated;
					context.clickHandler(clickArgs, args);
				}
				catch (LicenseStateException)
				{
				}
			}
		}
	}

	protected void OnVisibleChanged(object sender, EventArgs args)
	{
		if (Visible)
		{
			// The request is rebuilt each time the page is shown, with trailing whitespace
			// removed.
			requestTextBox.Text = parameters.Licence.GetActivationRequest().TrimEnd();
			requestTextBox.ScrollBars = ScrollBars.Vertical;
			parameters.ButtonStateHandler.Invoke(ButtonEventRouter.ButtonId.Cancel, true, false);
			parameters.ButtonStateHandler.Invoke(ButtonEventRouter.ButtonId.Previous, true, true);
			// The owner is resized to 620 x 450 only when its size differs, which avoids an extra
			// layout pass.
			if (parameters.Owner.Size != new Size(620, 450))
			{
				parameters.Owner.Size = new Size(620, 450);
				parameters.Owner.ResumeLayout(true);
			}

			// Activate is enabled only once reply text is present.
			if (responseTextBox.Text != "")
			{
				parameters.ButtonStateHandler.Invoke(ButtonEventRouter.ButtonId.Activate, true, true);
				parameters.ButtonStateHandler.Invoke(ButtonEventRouter.ButtonId.Cancel, true, false);
			}
			else
			{
				parameters.ButtonStateHandler.Invoke(ButtonEventRouter.ButtonId.Activate, false, false);
				parameters.ButtonStateHandler.Invoke(ButtonEventRouter.ButtonId.Cancel, true, true);
			}

			// Added on each show and removed on each hide. Removing with a new delegate still
			// works because delegate equality compares the target and the method.
			parameters.Owner.Closing += new CancelEventHandler(OnOwnerClosing);
		}
		else
		{
			parameters.Owner.Closing -= new CancelEventHandler(OnOwnerClosing);
		}
	}

	/// <summary>
	/// Cancels the close first, then shows a modal warning with Cancel and Exit. Only a click whose
	/// command is WarnUser-Exit clears Cancel, through the lambda that captures args. Any other
	/// choice keeps the window open.
	/// </summary>
	private void OnOwnerClosing(object sender, CancelEventArgs args)
	{
		var clickArgs = new ButtonEventRouter.ButtonClickArgs();
		clickArgs.Source = this;

		args.Cancel = true;
		var pageParam = new LicensingWizardBase.ActivationPageEvents();
		pageParam.Args = new EventArgs();
		pageParam.Handler = (object source, EventArgs e) =>
		               {
		               	if (source is ButtonEventRouter.ButtonClickArgs)
		               	{
		               		if ((string)((ButtonEventRouter.ButtonClickArgs)source).Command == "WarnUser-Exit")
		               		{
		               			args.Cancel = false;
		               		}
		               	}
		               };
		pageParam.Prefix = "WarnUser-";
		pageParam.Payload = clickArgs;

		var info = LicenceFactory.ParseLicenceDetails(ClientResources.ACTIVATION_PAGE_MANUAL_ACTIVATION_WARN_USER, ClientResources.ACTIVATION_PAGE_MANUAL_ACTIVATION_PAGE_CLOSING_WARNING_TITLE);
		var exitButton = new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ExtraButtonIndex(1), true, true, LicensingWizardBase.ForwardButtonEvent, "Exit", pageParam, ClientResources.BUTTON_TEXT_EXIT_ACTIVATION);
		var cancelButton = new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ButtonId.Cancel, true, true, LicensingWizardBase.ForwardButtonEvent, "Cancel", pageParam);

		var dialog = new DialogForm(new ActivationContext(parameters, info, info.Icon), parameters, DialogForm.DialogContext.Message, new[] {cancelButton, exitButton},
		      LicensingWizardBase.ForwardButtonEvent, pageParam, info.Caption);
		dialog.GetParams().ButtonStateHandler.Invoke(cancelButton.ButtonType, true, true);
		dialog.ShowInTaskbar = false;
		dialog.StartPosition = FormStartPosition.CenterParent;
		// ShowDialog blocks, so args.Cancel holds its final value when this handler returns.
		dialog.ShowDialog(parameters.Owner);
	}

	private void OnLoadTextChanged(object sender, EventArgs args)
	{
		if (responseTextBox.Text != "")
		{
			parameters.ButtonStateHandler.Invoke(ButtonEventRouter.ButtonId.Cancel, true, false);
			// Parsing also fills activationResponse. Activate is enabled only if the text parses.
			parameters.ButtonStateHandler.Invoke(ButtonEventRouter.ButtonId.Activate, Licence.TryParseResponse(responseTextBox.Text, out activationResponse), true);
		}
		else
		{
			// Clearing the text disables Activate, but activationResponse keeps its last parsed
			// value.
			parameters.ButtonStateHandler.Invoke(ButtonEventRouter.ButtonId.Activate, false, false);
			parameters.ButtonStateHandler.Invoke(ButtonEventRouter.ButtonId.Cancel, true, false);
		}
	}

	private void OnTextBoxKeyDown(object sender, KeyEventArgs args)
	{
		// Ctrl+A selects all only while the page is visible.
		if (Visible)
		{
			if (sender is TextBox)
			{
				LicensingPageBase.HandleCtrlASelectAll(((TextBox)sender), args);
			}
		}
	}

	protected override void Dispose(bool disposing)
	{
		// Designer components are disposed only on an explicit Dispose call.
		if (disposing && components != null)
		{
			components.Dispose();
		}

		base.Dispose(disposing);
	}

	/// <summary>
	/// The layout has three columns: two equal halves with a 10-pixel gap between them. Request
	/// controls sit in column 0 and reply controls in column 2, and row 2, which holds both text
	/// boxes, takes all spare height.
	/// </summary>
	private void InitializeComponent()
	{
		layoutPanel = new TableLayoutPanel();
		step1Text = new RtfTextBox();
		requestTextBox = new TextBox();
		savePanel = new Panel();
		saveButton = new Button();
		loadPanel = new Panel();
		loadButton = new Button();
		responseTextBox = new TextBox();
		step2Text = new RtfTextBox();
		layoutPanel.SuspendLayout();
		savePanel.SuspendLayout();
		loadPanel.SuspendLayout();
		SuspendLayout();
		layoutPanel.ColumnCount = 3;
		layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 10f));
		layoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 50f));
		layoutPanel.Controls.Add(step1Text, 0, 1);
		layoutPanel.Controls.Add(requestTextBox, 0, 2);
		layoutPanel.Controls.Add(savePanel, 0, 3);
		layoutPanel.Controls.Add(loadPanel, 2, 3);
		layoutPanel.Controls.Add(responseTextBox, 2, 2);
		layoutPanel.Controls.Add(step2Text, 2, 1);
		layoutPanel.Dock = DockStyle.Fill;
		layoutPanel.Location = new Point(0, 60);
		layoutPanel.Name = ("m_tlp3");
		layoutPanel.RowCount = 5;
		layoutPanel.RowStyles.Add(new RowStyle());
		layoutPanel.RowStyles.Add(new RowStyle());
		layoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100f));
		layoutPanel.RowStyles.Add(new RowStyle());
		layoutPanel.RowStyles.Add(new RowStyle());
		layoutPanel.Size = new Size(606, 412);
		layoutPanel.TabIndex = 0;
		step1Text.BackColor = Color.White;
		step1Text.Dock = DockStyle.Fill;
		step1Text.Location = new Point(3, 3);
		step1Text.Margin = new Padding(3, 3, 37, 3);
		step1Text.Name = ("m_rtlManualActivationStep1");
		step1Text.SetRtf(
			("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang2057{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs17\\par\r\n}\r\n"));

		step1Text.Size = (new Size(258, 60));
		step1Text.TabIndex = 5;
		step1Text.TabStop = false;
		requestTextBox.BackColor = SystemColors.Window;
		requestTextBox.BorderStyle =
			BorderStyle.FixedSingle;
		requestTextBox.Cursor = Cursors.Arrow;
		requestTextBox.Dock = DockStyle.Fill;
		requestTextBox.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
		requestTextBox.Location = new Point(3, 69);
		requestTextBox.Margin = new Padding(3, 3, 15, 3);
		requestTextBox.Multiline = true;
		requestTextBox.Name = ("m_txtBoxManualActivationSaveText");
		requestTextBox.ReadOnly = true;
		requestTextBox.ScrollBars = ScrollBars.Vertical;
		requestTextBox.Size = new Size(280, 301);
		requestTextBox.TabIndex = 1;
		requestTextBox.KeyDown +=
			new KeyEventHandler(OnTextBoxKeyDown);
		savePanel.AutoSize = true;
		savePanel.Controls.Add(saveButton);
		savePanel.Dock = DockStyle.Fill;
		savePanel.Location = new Point(3, 376);
		savePanel.Name = ("m_pnl1");
		savePanel.Size = new Size(292, 33);
		savePanel.TabIndex = 31;
		saveButton.BackColor = SystemColors.Control;
		saveButton.FlatAppearance.BorderColor = SystemColors.Control;
		saveButton.Image = (ClientResources.SaveButtonImage);
		saveButton.ImageAlign = ContentAlignment.MiddleLeft;
		saveButton.Location = new Point(0, 3);
		saveButton.Name = ("m_btnSaveToFile");
		saveButton.Size = new Size(124, 27);
		saveButton.TabIndex = 3;
		saveButton.Text = ("DES: &Save to file");
		saveButton.TextImageRelation =
			TextImageRelation.ImageBeforeText;
		saveButton.UseVisualStyleBackColor = false;
		loadPanel.Controls.Add(loadButton);
		loadPanel.Location = new Point(311, 376);
		loadPanel.Name = ("m_pnl2");
		loadPanel.Size = new Size(200, 33);
		loadPanel.TabIndex = 33;
		loadButton.BackColor = SystemColors.Control;
		loadButton.Image = (ClientResources.LoadButtonImage);
		loadButton.ImageAlign = ContentAlignment.MiddleLeft;
		loadButton.Location = new Point(0, 3);
		loadButton.Name = ("m_btnLoadFromFile");
		loadButton.Size = new Size(130, 27);
		loadButton.TabIndex = 4;
		loadButton.Text = ("DES: &Load from file");
		loadButton.TextImageRelation =
			TextImageRelation.ImageBeforeText;
		loadButton.UseVisualStyleBackColor = false;
		responseTextBox.BackColor = SystemColors.Window;
		responseTextBox.BorderStyle =
			BorderStyle.FixedSingle;
		responseTextBox.Cursor = Cursors.Arrow;
		responseTextBox.Dock = DockStyle.Fill;
		responseTextBox.Font = new Font("Tahoma", 8.25f);
		responseTextBox.Location = new Point(311, 69);
		responseTextBox.Margin = new Padding(3, 3, 15, 3);
		responseTextBox.Multiline = true;
		responseTextBox.Name = ("m_txtBoxManualActivationLoadText");
		responseTextBox.ScrollBars = ScrollBars.Vertical;
		responseTextBox.Size = new Size(280, 301);
		responseTextBox.TabIndex = 2;
		responseTextBox.KeyDown +=
			new KeyEventHandler(OnTextBoxKeyDown);
		step2Text.BackColor = Color.White;
		step2Text.Dock = DockStyle.Fill;
		step2Text.Location = new Point(311, 3);
		step2Text.Margin = new Padding(3, 3, 37, 3);
		step2Text.Name = ("m_rtlManualActivationStep2");
		step2Text.SetRtf(
			("{\\rtf1\\ansi\\ansicpg1252\\deff0\\deflang2057{\\fonttbl{\\f0\\fnil\\fcharset0 Tahoma;}}\r\n\\viewkind4\\uc1\\pard\\f0\\fs17\\par\r\n}\r\n"));

		step2Text.Size = (new Size(258, 60));
		step2Text.TabIndex = 1;
		step2Text.TabStop = false;
		AutoScaleDimensions = (new SizeF(6f, 13f));
		AutoScaleMode = AutoScaleMode.Font;
		Controls.Add(layoutPanel);
		Name = ("ActivationPageManualActivation");
		Controls.SetChildIndex(layoutPanel, 0);
		layoutPanel.ResumeLayout(false);
		layoutPanel.PerformLayout();
		savePanel.ResumeLayout(false);
		loadPanel.ResumeLayout(false);
		ResumeLayout(false);
	}
}
