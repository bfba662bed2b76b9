/*
 * Provides the base form for licensing wizards. It lays out the icon strip, page area and button
 * bar, and it uses a named system mutex to stop two wizards running at once. Derived classes
 * override PageHandlerConfigure and StrGetTitle and then call ConfigurePages. PageHandler then
 * shows pages in the content panel and sends button-state changes to the current page's
 * ButtonEventRouter, while PageNavigator checks page indices. WizardParameters is the shared state
 * handed to pages and dialogs: licence, text substitutions, status message, icons, owner,
 * callbacks and the mutex. Static helpers show modal dialogs whose button commands
 * ForwardButtonEvent prefixes before passing them to a handler.
 */
using ZalriLio.Licensing.Client;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

internal partial class LicensingWizardBase : Form
{
    /// <summary>
    /// Null until ConfigurePages runs, so members that use it check for null first.
    /// </summary>
    protected PageHandler PageController;
    /// <summary>
    /// Shared state handed to every page and dialog. The constructor wires its button handler,
    /// owner and substitutions.
    /// </summary>
    protected WizardParameters Parameters;
    /// <summary>
    /// Set only by OnInstanceDialogButton when a retry of the instance mutex succeeds; it ends the wait
    /// loop in the constructor.
    /// </summary>
    private bool fRetrySucceeded;
    /// <summary>
    /// Set when the user chooses close in the multiple-instances dialog. It makes the constructor
    /// stop waiting and mark the form Abort.
    /// </summary>
    private bool fCloseRequested;
    private IContainer components;
    private Panel pnlLeft;
    private Panel pnlBottom;
    private Panel m_pnlActivationPages;
    private PictureBox pbIcon;
    private PictureBox m_pbZalriLioLogo;
    private Panel m_pnlButtons;
    /// <summary>
    /// A no-op handler created on first use and reused by every ShowOkDialog call.
    /// </summary>
    private static WizardEventHandler okHandler;

    /// <summary>
    /// Called by PageHandler each time a page is shown, passing that page's icon for the left
    /// picture box. A null argument leaves the current image.
    /// </summary>
    protected void OnChangeIcon(object sender, IconChangedEventArgs e)
    {
        if (e != null)
        {
            this.pbIcon.Image = e.GetNewIcon();
        }
    }

    public LicensingWizardBase()
    {
        this.fRetrySucceeded = false;
        this.fCloseRequested = false;
    }

    /// <summary>
    /// Always performs the instance-mutex check by passing true.
    /// </summary>
    protected LicensingWizardBase(WizardParameters wizfrmparampacket, Icon icon) : this(wizfrmparampacket, true, icon)
    {
        this.fRetrySucceeded = false;
        this.fCloseRequested = false;
    }

    /// <summary>
    /// Handles commands from the multiple-instances dialog, which arrive with the "mxc-" prefix
    /// that ForwardButtonEvent adds. A Retry that fails to get the mutex leaves both flags false,
    /// so the constructor loop pauses and shows the dialog again.
    /// </summary>
    private void OnInstanceDialogButton(object sender, EventArgs e)
    {
        if (sender is ButtonEventRouter.ButtonClickArgs)
        {
            ButtonEventRouter.ButtonClickArgs clickArgs = (ButtonEventRouter.ButtonClickArgs)sender;
            if ((string)clickArgs.Command == "mxc-Retry")
            {
                if (this.Parameters.TryAcquireMutex())
                {
                    this.fRetrySucceeded = true;
                    return;
                }
            }
            else if ((string)clickArgs.Command == "mxc-LicDlgClose")
            {
                this.fCloseRequested = true;
            }
        }
    }

    /// <summary>
    /// Order matters here. Controls and icon come first, then parameters are wired, and only then
    /// is the mutex tried. If another wizard holds it, a modal "mxc-" dialog is shown in a loop,
    /// with a 500 ms pause after each failed retry, until Retry succeeds or close is chosen. Close
    /// sets DialogResult to Abort and returns at once, which leaves the icons and the Closed
    /// handler unset.
    /// </summary>
    protected LicensingWizardBase(WizardParameters wizfrmparampacket, bool fDoMutexCheck, Icon icon)
    {
        this.InitializeComponent();
        this.LoadIcon(icon);
        this.Parameters = wizfrmparampacket;
        // Pages and dialogs enable, disable and set default buttons through this delegate, which
        // goes to SetButtonState.
        this.Parameters.ButtonStateHandler = this.SetButtonState;
        this.Parameters.Owner = this;
        Dictionary<string, object> dictionary = new Dictionary<string, object>();
        // Supplies the "{PRODUCT_NAME}" placeholder that the title and page text can contain.
        dictionary.Add("{PRODUCT_NAME}", this.Parameters.ProductName);
        this.Parameters.Substitutions = new TextSubstitutor(dictionary);
        if (fDoMutexCheck && !wizfrmparampacket.TryAcquireMutex())
        {
            this.Parameters.StatusMessage = ClientResources.MULTIPLE_INSTANCES_ERROR;
            ButtonEventRouter.ButtonClickArgs clickArgs = default(ButtonEventRouter.ButtonClickArgs);
            clickArgs.Source = this;
            do
            {
                this.RunWizardStep(clickArgs, "mxc-", new EventArgs(), ButtonEventRouter.ButtonId.Retry, "Retry", new WizardEventHandler(this.OnInstanceDialogButton));
                if (this.fCloseRequested)
                {
                    base.DialogResult = DialogResult.Abort;
                    return;
                }
                if (!this.fRetrySucceeded)
                {
                    Thread.Sleep(500);
                }
            }
            while (!this.fRetrySucceeded);
        }
        // Ignore marks a normal start. ShowWizard and derived classes check only for Abort.
        base.DialogResult = DialogResult.Ignore;
        // Takes the image that LoadIcon put in the picture box. It stays null if no icon could be
        // loaded.
        this.Parameters.CurrentIcon = this.pbIcon.Image;
        this.Parameters.DefaultIcon = ClientResources.Exclam;
        // Releases the mutex however the form is closed.
        base.Closed += new EventHandler(this.WizardForm_Closed);
    }

    private void WizardForm_Closed(object sender, EventArgs e)
    {
        this.Parameters.ReleaseInstanceMutex();
    }

    internal WizardParameters GetParams()
    {
        return this.Parameters;
    }

    /// <summary>
    /// Expects sender to be a boxed ActivationPageEvents whose Payload is a boxed ButtonClickArgs.
    /// It puts Prefix in front of the command and calls Handler with the result. Example: Prefix
    /// "mxc-" and command "Retry" give "mxc-Retry", the string OnInstanceDialogButton checks.
    /// </summary>
    internal static void ForwardButtonEvent(object sender, EventArgs e)
    {
        if (sender != null)
        {
            ActivationPageEvents pageEvents = (ActivationPageEvents)sender;
            ButtonEventRouter.ButtonClickArgs clickArgs = (ButtonEventRouter.ButtonClickArgs)pageEvents.Payload;
            clickArgs.Command = pageEvents.Prefix + clickArgs.Command;
            // Both types are structs, so unboxing gives copies. The changed click args are written
            // back into the local bundle before the handler runs, and the caller's boxed values
            // stay as they were.
            pageEvents.Payload = clickArgs;
            pageEvents.Handler(pageEvents.Payload, pageEvents.Args);
        }
    }

    /// <summary>
    /// When no icon is given, asks the shell for the running executable's icon and uses it both as
    /// the form icon and as the picture. If the call returns 0, both are left unset. A supplied
    /// icon sets only the picture, not the form's own icon.
    /// </summary>
    private void LoadIcon(Icon icon)
    {
        if (icon == null)
        {
            ShellFileInfo fileInfo = default(ShellFileInfo);
            // The call needs the marshalled size of the struct, not its managed size.
            uint cbFileInfo = (uint)Marshal.SizeOf(fileInfo);
            if (ShellInterop.SHGetFileInfo(Application.ExecutablePath, 0u, ref fileInfo, cbFileInfo, 256u) != 0)
            {
                Icon icon2 = Icon.FromHandle(fileInfo.IconHandle);
                base.Icon = icon2;
                this.pbIcon.Image = icon2.ToBitmap();
                return;
            }
        }
        else
        {
            this.pbIcon.Image = icon.ToBitmap();
        }
    }

    /// <summary>
    /// Same as RunWizardStepFull with text updating turned off.
    /// </summary>
    protected void RunWizardStep(object payload, string strMsgPrefix, EventArgs e, ButtonEventRouter.ButtonId buttons, string strDefButtonId, WizardEventHandler eh)
    {
        this.RunWizardStepFull(payload, strMsgPrefix, e, buttons, strDefButtonId, eh, false);
    }

    /// <summary>
    /// Passes the wizard's shared parameters to the static ShowStepDialog together with the
    /// caller's prefix, buttons, default button and handler.
    /// </summary>
    protected void RunWizardStepFull(object payload, string strMsgPrefix, EventArgs e, ButtonEventRouter.ButtonId buttons, string strDefButtonId, WizardEventHandler eh, bool fUpdateText)
    {
        ShowStepDialog(this.Parameters, 0, payload, strMsgPrefix, e, buttons, strDefButtonId, eh, fUpdateText);
    }

    /// <summary>
    /// Wraps the licence in a WizardParameters that uses the default Finish and
    /// ListRegisteredProducts callbacks. Like the two constructors below, it reaches the
    /// mutex-checking constructor.
    /// </summary>
    protected LicensingWizardBase(Licence licence, string strProductName, bool fActivation, Icon icon) : this(new WizardParameters(licence, strProductName, fActivation), icon)
    {
    }

    protected LicensingWizardBase(ParseLicenceResponse parseResponse, object objContext, Licence licence, string strProductName, bool fActivation, Icon icon) : this(new WizardParameters(licence, strProductName, fActivation, parseResponse, objContext), icon)
    {
    }

    protected LicensingWizardBase(LicenceUpdateCallback updateCallback, RegisteredProductsCallback productsCallback, object objContext, Licence licence, string strProductName, bool fActivation, Icon icon) : this(new WizardParameters(licence, strProductName, fActivation, updateCallback, productsCallback, objContext), icon)
    {
    }

    /// <summary>
    /// Shows the wizard modally, unless the constructor aborted while waiting for the instance
    /// mutex.
    /// </summary>
    public void ShowWizard()
    {
        if (base.DialogResult == DialogResult.Abort)
        {
            return;
        }
        base.ShowDialog();
    }

    /// <summary>
    /// Must run after construction and before ShowWizard. It builds the page table, gives it the
    /// three panels (which also creates the navigator at page 0), shows the first page, and hooks
    /// visibility so the title is set when the form appears.
    /// </summary>
    protected void ConfigurePages()
    {
        this.PageController = this.PageHandlerConfigure();
        this.PageController.Initialize(this, this.m_pnlActivationPages, this.m_pnlButtons);
        this.PageController.ShowFirstPage();
        base.VisibleChanged += new EventHandler(this.WizardForm_VisibleChanged);
    }

    /// <summary>
    /// Returns the current page's help address, or an empty string before pages exist.
    /// </summary>
    protected string GetHelpUrl()
    {
        if (this.PageController != null)
        {
            return this.PageController.GetCurrentPage().StrGetHelpURL();
        }
        return "";
    }

    protected virtual PageHandler PageHandlerConfigure()
    {
        return null;
    }

    protected virtual string StrGetTitle()
    {
        return "";
    }

    /// <summary>
    /// When the form becomes visible, the title is built from StrGetTitle with placeholders such as
    /// {PRODUCT_NAME} filled in. The form icon is cleared if the form is not in the taskbar.
    /// </summary>
    private void WizardForm_VisibleChanged(object sender, EventArgs e)
    {
        if (base.Visible)
        {
            if (!base.ShowInTaskbar)
            {
                base.Icon = null;
            }
            this.Text = this.Parameters.Substitutions.Substitute(this.StrGetTitle());
        }
    }

    private void WizardForm_SystemColorsChanged(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Acts on the current page's buttons. An available button is enabled and then made or unmade
    /// the default. An unavailable one is only disabled, and its default state is not touched.
    /// </summary>
    protected void SetButtonState(ButtonEventRouter.ButtonId buttonId, bool fButtonAvailable, bool fProvideDefault)
    {
        if (this.PageController != null)
        {
            if (fButtonAvailable)
            {
                this.PageController.EnableButton(buttonId);
                if (fProvideDefault)
                {
                    this.PageController.DefaultButton(buttonId);
                    return;
                }
                this.PageController.NotDefaultButton(buttonId);
                return;
            }
            else
            {
                this.PageController.DisableButton(buttonId);
            }
        }
    }

    /// <summary>
    /// Shows a modal dialog owned by the wizard. It is centred on the screen when it appears in the
    /// taskbar and on the owner otherwise. Returns true only for DialogResult.OK. The using block
    /// disposes the dialog after it closes.
    /// </summary>
    protected static bool ShowActivationDialog(WizardParameters wizfrmparampacket, DialogForm.DialogContext context, LicensingPageBase controlHandler, ButtonEventRouter.ButtonConfig[] buttonsCollection, EventHandler<EventArgs> dlgButtonEvtHandler, ActivationPageEvents dlgParamPkt, string strFormText, bool fShowInTaskbar)
    {
        using (DialogForm dialog = new DialogForm(controlHandler, wizfrmparampacket, context, buttonsCollection, dlgButtonEvtHandler, dlgParamPkt, strFormText)
        {
            ShowInTaskbar = fShowInTaskbar,
            StartPosition = (fShowInTaskbar ? FormStartPosition.CenterScreen : FormStartPosition.CenterParent)
        })
        {
            return dialog.ShowDialog(wizfrmparampacket.Owner) == DialogResult.OK;
        }
    }

    protected int GetButtonsHeight()
    {
        return this.m_pnlButtons.Height;
    }

    /// <summary>
    /// Shows the registry-corrupted message with a single OK button. A click goes through
    /// ForwardButtonEvent, which prefixes the command with "OK-" and passes it to the no-op
    /// handler. The message details come from resource strings through ParseLicenceDetails.
    /// </summary>
    internal static void ShowOkDialog(object payload, WizardParameters wizfrmparampacket)
    {
        ButtonEventRouter.ButtonClickArgs clickArgs = default(ButtonEventRouter.ButtonClickArgs);
        clickArgs.Source = payload;
        ActivationPageEvents dlgParamPkt = default(ActivationPageEvents);
        dlgParamPkt.Args = new EventArgs();
        if (okHandler == null)
        {
            okHandler = new WizardEventHandler(IgnoreButtonEvent);
        }
        dlgParamPkt.Handler = okHandler;
        dlgParamPkt.Prefix = "OK-";
        dlgParamPkt.Payload = clickArgs;
        ProductInfo messageInfo = LicenceFactory.ParseLicenceDetails(ClientResources.LICENSING_REGISTRY_CORRUPTED_DETAIL, ClientResources.LICENSING_REGISTRY_CORRUPTED_TITLE);
        // An empty title hides the header of this message.
        messageInfo.Title = "";
        ButtonEventRouter.ButtonConfig button = new ButtonEventRouter.ButtonConfig(ButtonEventRouter.ExtraButtonIndex(1), true, true, new EventHandler<EventArgs>(ForwardButtonEvent), "OK", dlgParamPkt, ClientResources.BUTTON_TEXT_OK);
        ActivationContext controlHandler = new ActivationContext(wizfrmparampacket, messageInfo, messageInfo.Icon);
        DialogForm dialog = new DialogForm(controlHandler, wizfrmparampacket, DialogForm.DialogContext.Message, new ButtonEventRouter.ButtonConfig[]
        {
            button
        }, new EventHandler<EventArgs>(ForwardButtonEvent), dlgParamPkt, messageInfo.Caption);
        // Enables OK and makes it the default through the dialog's own parameters before the
        // dialog is shown.
        dialog.GetParams().ButtonStateHandler(button.ButtonType, true, true);
        dialog.ShowInTaskbar = false;
        dialog.StartPosition = FormStartPosition.CenterParent;
        dialog.ShowDialog(wizfrmparampacket.Owner);
        // There is no using block here, so the dialog is disposed explicitly after ShowDialog
        // returns.
        dialog.Dispose();
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
        ComponentResourceManager resources = new ComponentResourceManager(typeof(LicensingWizardBase));
        this.pnlLeft = new System.Windows.Forms.Panel();
        this.pbIcon = new System.Windows.Forms.PictureBox();
        this.pnlBottom = new System.Windows.Forms.Panel();
        this.m_pbZalriLioLogo = new System.Windows.Forms.PictureBox();
        this.m_pnlButtons = new System.Windows.Forms.Panel();
        this.m_pnlActivationPages = new System.Windows.Forms.Panel();
        this.pnlLeft.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).BeginInit();
        this.pnlBottom.SuspendLayout();
        ((System.ComponentModel.ISupportInitialize)(this.m_pbZalriLioLogo)).BeginInit();
        this.SuspendLayout();
        // 
        // pnlLeft
        // 
        this.pnlLeft.BackColor = System.Drawing.SystemColors.Window;
        this.pnlLeft.Controls.Add(this.pbIcon);
        this.pnlLeft.Dock = System.Windows.Forms.DockStyle.Left;
        this.pnlLeft.Location = new System.Drawing.Point(0, 0);
        this.pnlLeft.Name = "m_pnlLeft";
        this.pnlLeft.Size = new System.Drawing.Size(93, 329);
        this.pnlLeft.TabIndex = 1;
        // 
        // pbIcon
        // 
        this.pbIcon.Location = new System.Drawing.Point(26, 24);
        this.pbIcon.Name = "m_pbIcon";
        this.pbIcon.Size = new System.Drawing.Size(40, 32);
        this.pbIcon.TabIndex = 0;
        this.pbIcon.TabStop = false;
        // 
        // pnlBottom
        // 
        this.pnlBottom.BackColor = System.Drawing.SystemColors.Control;
        this.pnlBottom.Controls.Add(this.m_pbZalriLioLogo);
        this.pnlBottom.Controls.Add(this.m_pnlButtons);
        this.pnlBottom.Cursor = System.Windows.Forms.Cursors.Arrow;
        this.pnlBottom.Dock = System.Windows.Forms.DockStyle.Bottom;
        this.pnlBottom.Location = new System.Drawing.Point(0, 329);
        this.pnlBottom.Name = "m_pnlBottom";
        this.pnlBottom.Size = new System.Drawing.Size(544, 46);
        this.pnlBottom.TabIndex = 2;
        // 
        // m_pbZalriLioLogo
        // 
        this.m_pbZalriLioLogo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
        this.m_pbZalriLioLogo.Image = ((System.Drawing.Image)(resources.GetObject("m_pbZalriLioLogo.Image")));
        this.m_pbZalriLioLogo.Location = new System.Drawing.Point(12, 10);
        this.m_pbZalriLioLogo.Name = "m_pbZalriLioLogo";
        this.m_pbZalriLioLogo.Size = new System.Drawing.Size(67, 18);
        this.m_pbZalriLioLogo.TabIndex = 1;
        this.m_pbZalriLioLogo.TabStop = false;
        // 
        // m_pnlButtons
        // 
        this.m_pnlButtons.Dock = System.Windows.Forms.DockStyle.Right;
        this.m_pnlButtons.Location = new System.Drawing.Point(94, 0);
        this.m_pnlButtons.Name = "m_pnlButtons";
        this.m_pnlButtons.Size = new System.Drawing.Size(450, 46);
        this.m_pnlButtons.TabIndex = 0;
        // 
        // m_pnlActivationPages
        // 
        this.m_pnlActivationPages.BackColor = System.Drawing.SystemColors.Window;
        this.m_pnlActivationPages.Dock = System.Windows.Forms.DockStyle.Fill;
        this.m_pnlActivationPages.Location = new System.Drawing.Point(93, 0);
        this.m_pnlActivationPages.Name = "m_pnlActivationPages";
        this.m_pnlActivationPages.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
        this.m_pnlActivationPages.Size = new System.Drawing.Size(451, 329);
        this.m_pnlActivationPages.TabIndex = 3;
        // 
        // LicensingWizardBase
        // 
        this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
        this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        this.BackColor = System.Drawing.Color.White;
        this.ClientSize = new System.Drawing.Size(544, 375);
        this.Controls.Add(this.m_pnlActivationPages);
        this.Controls.Add(this.pnlLeft);
        this.Controls.Add(this.pnlBottom);
        this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
        this.MaximizeBox = false;
        this.MinimizeBox = false;
        this.Name = "LicensingWizardForm";
        this.ShowInTaskbar = false;
        this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
        this.Text = "DESIGN: {0}";
        this.SystemColorsChanged += new System.EventHandler(this.WizardForm_SystemColorsChanged);
        this.pnlLeft.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.pbIcon)).EndInit();
        this.pnlBottom.ResumeLayout(false);
        ((System.ComponentModel.ISupportInitialize)(this.m_pbZalriLioLogo)).EndInit();
        this.ResumeLayout(false);
    }

    /// <summary>
    /// Swallows button events for dialogs that need no reaction beyond the dialog's own handling.
    /// </summary>
    private static void IgnoreButtonEvent(object source, EventArgs e)
    {
    }

    /// <summary>
    /// Bundle passed as sender to ForwardButtonEvent. Payload holds the ButtonClickArgs, Prefix is
    /// put in front of its command, and Handler receives the result together with Args.
    /// </summary>
    internal struct ActivationPageEvents
    {
        internal object Payload;
        internal EventArgs Args;
        internal string Prefix;
        internal WizardEventHandler Handler;
    }

    internal delegate void WizardEventHandler(object source, EventArgs e);

    /// <summary>
    /// Platform call used by LoadIcon to fetch the executable's icon.
    /// </summary>
    private class ShellInterop
    {
        [DllImport("shell32.dll", EntryPoint="SHGetFileInfo")]
        public static extern int SHGetFileInfo(string pszPath, uint dwFileAttributes, ref ShellFileInfo psfi, uint cbFileInfo, uint uFlags);
    }

    /// <summary>
    /// Field order and the fixed-length string sizes set how this struct is marshalled to and from
    /// the shell call.
    /// </summary>
    public struct ShellFileInfo
    {
        public IntPtr IconHandle;
        public IntPtr IconIndex;
        public uint Attributes;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=260)]
        public string DisplayName;
        [MarshalAs(UnmanagedType.ByValTStr, SizeConst=80)]
        public string TypeName;
    }

    internal partial class PageNavigationException : Exception
    {
        internal PageNavigationException(PageNavigationKind kind)
        {
            this.kind = kind;
        }

        internal PageNavigationKind GetErrorKind()
        {
            return this.kind;
        }
    }

    /// <summary>
    /// Keeps the current page index. GoToPage accepts only 0 up to one less than the page count,
    /// then tells the host to hide the old page and show the new one. Example: with four pages,
    /// GoToPage(4) throws PastLastPage and the current page stays the same.
    /// </summary>
    internal class PageNavigator
    {
        private int currentPage;
        private readonly int maxPage;
        private readonly IPageHost host;

        internal PageNavigator(IPageHost host, int iCurPage, int iMaxPage)
        {
            this.currentPage = iCurPage;
            this.maxPage = iMaxPage;
            this.host = host;
        }

        internal int GetCurrentPage()
        {
            return this.currentPage;
        }

        internal void GoToPage(int i)
        {
            if (i < 0)
            {
                throw new PageNavigationException(PageNavigationException.PageNavigationKind.BeforeFirstPage);
            }
            if (i >= this.maxPage)
            {
                throw new PageNavigationException(PageNavigationException.PageNavigationKind.PastLastPage);
            }
            // Going to the page already shown still hides it and then shows it again.
            this.host.DisableOldPage(this.currentPage);
            this.currentPage = i;
            this.host.ShowNewPage(this.currentPage);
        }
    }

    internal interface IPageHost
    {
        void DisableOldPage(int iOldPage);
        void ShowNewPage(int iNewPage);
    }

    internal class IconChangedEventArgs : EventArgs
    {
        private readonly Image newIcon;

        internal IconChangedEventArgs(Image imgNewIcon)
        {
            this.newIcon = imgNewIcon;
        }

        internal Image GetNewIcon()
        {
            return this.newIcon;
        }
    }

    /// <summary>
    /// One wizard page with its button router and the handler that gets the page's icon when the
    /// page is shown.
    /// </summary>
    internal struct PageRegistration
    {
        internal LicensingPageBase Page;
        internal ButtonEventRouter Buttons;
        internal EventHandler<IconChangedEventArgs> IconChanged;

        internal PageRegistration(EventHandler<IconChangedEventArgs> iconChanged, LicensingPageBase page, ButtonEventRouter buttons)
        {
            this.IconChanged = iconChanged;
            this.Page = page;
            this.Buttons = buttons;
        }
    }

    /// <summary>
    /// Holds one registration per page. All button operations go to the router of the page the
    /// navigator marks as current.
    /// </summary>
    internal class PageHandler : IPageHost
    {
        private PageTransitionState transitionState;
        private readonly PageRegistration[] pages;
        private PageNavigator navigator;
        private Control containerForm;
        private Control contentPanel;
        private Control controlPanel;

        internal PageHandler(PageRegistration[] rgActivationPages)
        {
            this.containerForm = null;
            this.contentPanel = null;
            this.controlPanel = null;
            this.pages = rgActivationPages;
        }

        /// <summary>
        /// Must be called before any other member, because the navigator and transition state are
        /// created here. The navigator starts at page 0 with the page count as its limit.
        /// </summary>
        internal void Initialize(Control ctlContainerForm, Control ctlContentPanel, Control ctlControlPanel)
        {
            this.containerForm = ctlContainerForm;
            this.contentPanel = ctlContentPanel;
            this.controlPanel = ctlControlPanel;
            this.transitionState = new PageTransitionState();
            this.navigator = new PageNavigator(this, 0, this.pages.Length);
        }

        /// <summary>
        /// Runs a button's command on the current page with a value, as if it had been clicked.
        /// OnWorkerFinished uses this to deliver the success flag as click data.
        /// </summary>
        internal void ApplyButtonValue(ButtonEventRouter.ButtonId buttonId, object value)
        {
            this.pages[this.navigator.GetCurrentPage()].Buttons.ExecuteCommand(buttonId, value);
        }

        internal void EnableButton(ButtonEventRouter.ButtonId buttonId)
        {
            this.pages[this.navigator.GetCurrentPage()].Buttons.ApplyButtonAction(buttonId, "EnableButton");
        }

        internal void DisableButton(ButtonEventRouter.ButtonId buttonId)
        {
            this.pages[this.navigator.GetCurrentPage()].Buttons.ApplyButtonAction(buttonId, "DisableButton");
        }

        internal void DefaultButton(ButtonEventRouter.ButtonId buttonId)
        {
            this.pages[this.navigator.GetCurrentPage()].Buttons.ApplyButtonAction(buttonId, "DefaultButton");
        }

        internal void NotDefaultButton(ButtonEventRouter.ButtonId buttonId)
        {
            this.pages[this.navigator.GetCurrentPage()].Buttons.ApplyButtonAction(buttonId, "NotDefaultButton");
        }

        internal void ShowButton(ButtonEventRouter.ButtonId buttonId)
        {
            this.pages[this.navigator.GetCurrentPage()].Buttons.ApplyButtonAction(buttonId, "ShowButton");
        }

        internal void HideButton(ButtonEventRouter.ButtonId buttonId)
        {
            this.pages[this.navigator.GetCurrentPage()].Buttons.ApplyButtonAction(buttonId, "HideButton");
        }

        /// <summary>
        /// Calls ShowNewPage directly and skips DisableOldPage, since the navigator already points
        /// at page 0.
        /// </summary>
        internal void ShowFirstPage()
        {
            this.ShowNewPage(0);
        }

        /// <summary>
        /// -1 means there is no old page. Detaching the click handlers stops a hidden page's
        /// buttons from firing.
        /// </summary>
        public void DisableOldPage(int iOldPage)
        {
            if (iOldPage != -1)
            {
                this.pages[iOldPage].Buttons.DetachClickHandlers();
                this.pages[iOldPage].Page.Visible = false;
            }
        }

        internal LicensingPageBase GetCurrentPage()
        {
            return this.pages[this.navigator.GetCurrentPage()].Page;
        }

        /// <summary>
        /// Binds the page's buttons to the navigator and attaches their click handlers. It sets the
        /// form's Cancel and Accept buttons so Esc and Enter match the page, and sends the page
        /// icon. Then it swaps both panels' contents while layout is suspended. Exceptions from any
        /// of these steps are caught here and not rethrown.
        /// </summary>
        public void ShowNewPage(int iNewPage)
        {
            try
            {
                PageRegistration activationPage = this.pages[iNewPage];
                Control ctlControlPanel = activationPage.Buttons.BindButtons(this.navigator, this.transitionState);
                activationPage.Buttons.AttachClickHandlers();
                Control control = activationPage.Page;
                if (this.containerForm is Form)
                {
                    ((Form)this.containerForm).CancelButton = activationPage.Buttons.GetCancelButton();
                    ((Form)this.containerForm).AcceptButton = activationPage.Buttons.GetDefaultButton();
                }
                if (activationPage.IconChanged != null)
                {
                    activationPage.IconChanged.Invoke(this, new IconChangedEventArgs(activationPage.Page.GetPageIcon()));
                }
                this.containerForm.SuspendLayout();
                ctlControlPanel.Visible = true;
                this.controlPanel.Controls.Clear();
                this.controlPanel.Controls.Add(ctlControlPanel);
                // Centres the button strip vertically. Example: a 46-pixel panel and a 30-pixel
                // strip give a top padding of (46 - 30) / 2 = 8.
                ctlControlPanel.Padding = new System.Windows.Forms.Padding(this.controlPanel.Padding.Left, (this.controlPanel.Height - ctlControlPanel.Height) / 2, this.controlPanel.Padding.Right + 3, this.controlPanel.Padding.Bottom);
                ctlControlPanel.Size = this.controlPanel.Size;
                control.Visible = true;
                control.Size = this.contentPanel.Size;
                this.contentPanel.Controls.Clear();
                this.contentPanel.Controls.Add(control);
                this.containerForm.ResumeLayout(false);
                this.containerForm.PerformLayout();
            }
            catch (Exception)
            {
            }
        }
    }

    internal partial class WizardParameters
    {
        internal delegate void CustomEventHandler(object objCustomParam, object source, EventArgs e);

        /// <summary>
        /// The licence being activated. ReloadLicence may replace it with a reloaded instance.
        /// </summary>
        internal Licence Licence;
        internal TextSubstitutor Substitutions;
        internal Form Owner;
        internal string StatusMessage;
        internal string ProductName;
        /// <summary>
        /// Used as a lock and read by ApplyPendingKeys when it holds a dictionary of product keys
        /// to feature lists.
        /// </summary>
        internal object PendingData;
        /// <summary>
        /// Non-null only while this instance owns the named mutex.
        /// </summary>
        internal Mutex InstanceMutex;
        internal Image DefaultIcon;
        internal Image CurrentIcon;
        internal bool ActivateNow;
        internal object Context;
        internal LicenceUpdateCallback UpdateCallback;
        internal RegisteredProductsCallback ProductsCallback;
        private ParseLicenceResponse m_parseResponse;

        internal ParseLicenceResponse GetCallback()
        {
            return this.m_parseResponse;
        }

        /// <summary>
        /// Called when a licence response is to be processed. A WizardParameters context only
        /// reloads the licence. If a parse callback is set, online mode calls it with an empty
        /// response and throws ACTIVATION_PROBLEM if it returns false. Offline mode passes the
        /// pending response to it, and if it is accepted, parses that text as XML. A malformed
        /// response throws INVALID_RESPONSE, and an acknowledgement read from the document root is
        /// applied to this.Licence. With no callback, nothing happens.
        /// </summary>
        internal void Process(Licence licence, object context)
        {
            if (context is WizardParameters)
            {
                this.ReloadLicence();
                return;
            }
            if (this.m_parseResponse != null)
            {
                if (licence.OnlineMode())
                {
                    if (!this.m_parseResponse("", licence, true, context))
                    {
                        throw new ActivationConnectionException(ClientResources.ACTIVATION_PROBLEM);
                    }
                    licence.SetResponse(null, true);
                    return;
                }
                else
                {
                    string text = licence.GetPendingResponse();
                    if (this.m_parseResponse(text, licence, false, context))
                    {
                        XmlDocument xmlDocument = new XmlDocument();
                        try
                        {
                            xmlDocument.PreserveWhitespace = true;
                            xmlDocument.InnerXml = text;
                        }
                        catch
                        {
                            throw new ActivationConnectionException(ClientResources.INVALID_RESPONSE);
                        }
                        Licence.LicenceData current_license_info = new Licence.LicenceData();
                        if (Licence.ReadAcknowledgement(xmlDocument.SelectSingleNode("/"), ref current_license_info))
                        {
                            this.Licence.ApplyLicenceData(current_license_info);
                        }
                    }
                    // The licence is marked processed whether or not the callback accepted the
                    // response.
                    licence.MarkProcessed(true);
                }
            }
        }

        /// <summary>
        /// Update callback: applies pending feature keys when the context is a WizardParameters.
        /// </summary>
        internal static void Finish(Licence licence, object context)
        {
            if (context is WizardParameters)
            {
                ((WizardParameters)context).ApplyPendingKeys();
            }
        }

        /// <summary>
        /// Returns every licence when criteria is null or no licence is set, and otherwise only
        /// licences matching the licence's serial number. Any other kind of context yields null.
        /// </summary>
        internal static void ListRegisteredProducts(string criteria, out IDictionary<string, IList<Licence.LicenceFeature>> products, object context)
        {
            if (context is WizardParameters)
            {
                WizardParameters parameters = (WizardParameters)context;
                if (criteria == null || parameters.Licence == null)
                {
                    products = LicenseHelper.LoadLicenses(true);
                    return;
                }
                products = LicenseHelper.LoadLicenses(parameters.Licence.GetSerialNumber(), true);
                return;
            }
            else
            {
                products = null;
            }
        }

        /// <summary>
        /// Context points to the parameters themselves, so Finish and ListRegisteredProducts see a
        /// WizardParameters invoker.
        /// </summary>
        internal WizardParameters(Licence licence, string strProductName, bool fActivation) : this(licence, strProductName, fActivation, new LicenceUpdateCallback(WizardParameters.Finish), new RegisteredProductsCallback(WizardParameters.ListRegisteredProducts), null)
        {
            // Overwrites the null context passed to the chained constructor.
            this.Context = this;
        }

        internal WizardParameters(Licence licence, string strProductName, bool fActivation, ParseLicenceResponse parseResponse, object objContext) : this(licence, strProductName, fActivation, new LicenceUpdateCallback(WizardParameters.Finish), new RegisteredProductsCallback(WizardParameters.ListRegisteredProducts), objContext)
        {
            // Must be set after the chained constructor, which clears m_parseResponse to null.
            this.m_parseResponse = parseResponse;
        }

        /// <summary>
        /// ButtonStateHandler, Owner and Substitutions start null and are filled in by the wizard
        /// form's constructor.
        /// </summary>
        internal WizardParameters(Licence licence, string strProductName, bool fActivation, LicenceUpdateCallback updateCallback, RegisteredProductsCallback productsCallback, object objContext)
        {
            this.Licence = licence;
            this.ButtonStateHandler = null;
            this.Owner = null;
            this.StatusMessage = "";
            this.Substitutions = null;
            this.ProductName = strProductName;
            this.PendingData = null;
            this.InstanceMutex = null;
            this.DefaultIcon = null;
            this.CurrentIcon = null;
            this.ActivateNow = fActivation;
            this.Context = objContext;
            this.UpdateCallback = updateCallback;
            this.ProductsCallback = productsCallback;
            this.m_parseResponse = null;
        }

        /// <summary>
        /// Copies every field except InstanceMutex, so a copy never owns or releases the wizard's
        /// mutex.
        /// </summary>
        internal WizardParameters(WizardParameters wizfrmparampacket)
        {
            this.Licence = wizfrmparampacket.Licence;
            this.Substitutions = wizfrmparampacket.Substitutions;
            this.Owner = wizfrmparampacket.Owner;
            this.StatusMessage = wizfrmparampacket.StatusMessage;
            this.ProductName = wizfrmparampacket.ProductName;
            this.ButtonStateHandler = wizfrmparampacket.ButtonStateHandler;
            this.PendingData = wizfrmparampacket.PendingData;
            this.DefaultIcon = wizfrmparampacket.DefaultIcon;
            this.CurrentIcon = wizfrmparampacket.CurrentIcon;
            this.ActivateNow = wizfrmparampacket.ActivateNow;
            this.Context = wizfrmparampacket.Context;
            this.UpdateCallback = wizfrmparampacket.UpdateCallback;
            this.ProductsCallback = wizfrmparampacket.ProductsCallback;
            this.m_parseResponse = wizfrmparampacket.m_parseResponse;
            this.InstanceMutex = null;
        }

        /// <summary>
        /// Locks the current licence object and replaces the field with the result of Reload. The
        /// old instance is kept in a local so Monitor.Exit matches Monitor.Enter even though the
        /// field changes.
        /// </summary>
        private void ReloadLicence()
        {
            Licence licence;
            Monitor.Enter(licence = this.Licence);
            try
            {
                this.Licence = this.Licence.Reload();
            }
            finally
            {
                Monitor.Exit(licence);
            }
        }

        /// <summary>
        /// Releases, closes and clears the mutex. A second call finds null and does nothing.
        /// </summary>
        internal void ReleaseInstanceMutex()
        {
            if (this.InstanceMutex != null)
            {
                this.InstanceMutex.ReleaseMutex();
                this.InstanceMutex.Close();
                this.InstanceMutex = null;
            }
        }

        /// <summary>
        /// Creates the named mutex and asks for initial ownership. The flag is true only when this
        /// call created it and so owns it. Otherwise the handle is closed at once and the field is
        /// cleared. The name comes from fixed text, so every wizard, in any process, uses the same
        /// mutex.
        /// </summary>
        internal bool TryAcquireMutex()
        {
            bool flag;
            this.InstanceMutex = new Mutex(true, Convert.ToBase64String(new ASCIIEncoding().GetBytes("RG_MUTEX_ACT_DEACT")), out flag);
            if (!flag)
            {
                this.InstanceMutex.Close();
                this.InstanceMutex = null;
            }
            return flag;
        }

        /// <summary>
        /// Works only when PendingData is a product-to-features dictionary. It looks at the first
        /// key, stops if that key's list is missing or empty, and otherwise enables the listed
        /// feature names for that key. The loop then ends after the first key. Example: {"A": [f1,
        /// f2], "B": [g1]} gives SetFeatures("A", true, ["f1", "f2"]) only.
        /// </summary>
        private void ApplyPendingKeys()
        {
            if (this.PendingData != null)
            {
                object obj;
                Monitor.Enter(obj = this.PendingData);
                try
                {
                    if (this.PendingData is IDictionary<string, IList<Licence.LicenceFeature>>)
                    {
                        IDictionary<string, IList<Licence.LicenceFeature>> dictionary = (IDictionary<string, IList<Licence.LicenceFeature>>)this.PendingData;
                        foreach (string current in dictionary.Keys)
                        {
                            IList<Licence.LicenceFeature> list;
                            if (!dictionary.TryGetValue(current, out list) || list.Count < 1)
                            {
                                break;
                            }
                            List<string> list2 = new List<string>(list.Count);
                            foreach (Licence.LicenceFeature current2 in list)
                            {
                                list2.Add(current2.GetName());
                            }
                            this.Licence.SetFeatures(current, true, list2);
                            break;
                        }
                    }
                }
                finally
                {
                    Monitor.Exit(obj);
                }
            }
        }
    }
}
