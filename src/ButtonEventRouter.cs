/*
 * Routes clicks from a PageTransitionState's button strip to commands, and sets up that strip from
 * an array of ButtonConfig entries. BindButtons must run first, because it stores the strip and
 * navigator that AttachClickHandlers, DetachClickHandlers, OnButtonClick and ApplyButtonAction all
 * dereference. OnButtonClick finds the clicked slot by comparing button text, turns the slot index
 * into a ButtonId and hands it to RaiseButtonCommand. ExecuteCommand takes the same path without a
 * click. The m_fHandlersDetached flag makes click handling stop while handlers are being swapped.
 */
using System;
using System.Text;
using System.Windows.Forms;

internal partial class ButtonEventRouter {
    private readonly ButtonConfig[] m_rgButtonConfigs;
    private PageTransitionState m_buttonControl;
    private LicensingWizardBase.PageNavigator m_pageNavigator;
    /// <summary>
    /// True while clicks must be ignored; it starts true so nothing is routed until
    /// AttachClickHandlers runs.
    /// </summary>
    private bool m_fHandlersDetached;

    /// <summary>
    /// Offsets from ButtonId.One, so 1 maps to ButtonId.One and 3 maps to the member two places
    /// past it.
    /// </summary>
    internal static ButtonId ExtraButtonIndex(int buttonIndexOneBased) {
        return ButtonId.One + (buttonIndexOneBased - 1);
    }

    /// <summary>
    /// Only stores the config array; the strip and navigator stay null until BindButtons, so
    /// attaching or detaching handlers before that call dereferences null.
    /// </summary>
    internal ButtonEventRouter(ButtonConfig[] buttonConfigs) {
        m_rgButtonConfigs = buttonConfigs;
        m_buttonControl = null;
        m_pageNavigator = null;
        m_fHandlersDetached = true;
    }

    /// <summary>
    /// The flag is set before unsubscribing, so a click that arrives during the loop is ignored;
    /// null slots, which PageTransitionState leaves as gaps, are skipped.
    /// </summary>
    internal void DetachClickHandlers() {
        m_fHandlersDetached = true;
        for (int i = m_buttonControl.GetButtonCount() - 1; i >= 0; i--) {
            if (m_buttonControl.GetButton(i) != null) {
                m_buttonControl.GetButton(i).Click -= new EventHandler(OnButtonClick);
            }
        }
    }

    internal void AttachClickHandlers() {
        m_fHandlersDetached = false;
        for (int i = m_buttonControl.GetButtonCount() - 1; i >= 0; i--) {
            if (m_buttonControl.GetButton(i) != null) {
                m_buttonControl.GetButton(i).Click += new EventHandler(OnButtonClick);
            }
        }
    }

    /// <summary>
    /// Falls back to Finish when Next is hidden, so the default action follows whichever of the two
    /// is shown.
    /// </summary>
    internal Button GetDefaultButton() {
        Button btn = FindButton(ButtonId.Next);
        if (!btn.Visible) {
            return FindButton(ButtonId.Finish);
        }
        return btn;
    }

    internal Button GetCancelButton() {
        return FindButton(ButtonId.Cancel);
    }

    private void OnButtonClick(object sender, EventArgs e) {
        if (m_fHandlersDetached) {
            return;
        }
        Button btn = sender as Button;
        if (btn == null) {
            return;
        }
        // The clicked button is identified by its text, scanning from the highest slot down, so if
        // two slots show the same text the higher index wins. The padding that BindButtons adds is
        // on both sides of the comparison, so it does not hinder the match.
        string strText = btn.Text;
        int index = m_buttonControl.GetButtonCount() - 1;
        for (; index >= 0; index--) {
            if (m_buttonControl.GetButton(index) != null && strText == m_buttonControl.GetButton(index).Text) {
                break;
            }
        }
        // Slot 2 yields (ButtonId)2 through ButtonIdFromIndex; slots from 9 up, where
        // GetOrCreateButton places extra buttons, are cast directly; no match (index -1) raises
        // nothing.
        if (index >= 0) {
            if (index >= 9) {
                RaiseButtonCommand(sender, e, (ButtonId)index, null);
                return;
            }
            RaiseButtonCommand(sender, e, ButtonIdFromIndex(index), null);
        }
    }

    /// <summary>
    /// Raises the command with a null sender and a fresh EventArgs, and, unlike a click, carries
    /// objData.
    /// </summary>
    internal void ExecuteCommand(ButtonId buttonId, object objData) {
        RaiseButtonCommand(null, new EventArgs(), buttonId, objData);
    }

    internal void ApplyButtonAction(ButtonId buttonId, string strAction) {
        // An empty action is retried as null, which matches no case, so empty, null and unknown
        // actions all leave the button unchanged.
        if (strAction == "") {
            ApplyButtonAction(buttonId, null);
            return;
        }
        Button btn = FindButton(buttonId);
        if (btn == null) {
            return;
        }
        switch (strAction) {
            case "EnableButton":
                btn.Enabled = true;
                break;
            case "DisableButton":
                btn.Enabled = false;
                break;
            case "DefaultButton":
                // Makes the button the strip's active control and gives it focus; NotDefaultButton
                // only clears the active control.
                m_buttonControl.ActiveControl = btn;
                btn.Select();
                btn.Focus();
                break;
            case "NotDefaultButton":
                m_buttonControl.ActiveControl = null;
                break;
            case "ShowButton":
                btn.Visible = true;
                break;
            case "HideButton":
                btn.Visible = false;
                break;
        }
    }

    /// <summary>
    /// Slots 0 to 8 cast straight to ButtonId; any other index yields ButtonId.None.
    /// </summary>
    private static ButtonId ButtonIdFromIndex(int index) {
        if (index >= 0 && index <= 8) {
            return (ButtonId)index;
        }
        return ButtonId.None;
    }

    /// <summary>
    /// Returns count spaces; zero or a negative count gives an empty string.
    /// </summary>
    internal static string CreatePadding(int count) {
        StringBuilder sb = new StringBuilder();
        for (; count > 0; count--) {
            sb.Append(' ');
        }
        return sb.ToString();
    }

    internal Control BindButtons(LicensingWizardBase.PageNavigator pageNavigator, PageTransitionState buttonControl) {
        if (m_buttonControl == null || m_buttonControl != buttonControl) {
            m_buttonControl = buttonControl;
        }
        if (m_pageNavigator == null || m_pageNavigator != pageNavigator) {
            m_pageNavigator = pageNavigator;
        }
        // Restores the strip's original size and hides every slot, so only buttons named in the
        // config array end up visible.
        m_buttonControl.ResetSize();
        for (int i = m_buttonControl.GetButtonCount() - 1; i >= 0; i--) {
            if (m_buttonControl.GetButton(i) != null) {
                m_buttonControl.GetButton(i).Visible = false;
            }
        }
        m_buttonControl.SuspendLayout();
        int iTabIndex = 0;
        foreach (ButtonConfig config in m_rgButtonConfigs) {
            Button btn = FindButton(config.ButtonType);
            if (btn != null) {
                btn.Visible = config.Visible;
                btn.Enabled = config.Enabled;
                // Null or empty config text leaves the label to SetDefaultButtonText.
                if (config.Text == null || config.Text == "") {
                    SetDefaultButtonText(config.ButtonType);
                } else {
                    FindButton(config.ButtonType).Text = config.Text;
                }
                // Centres short labels within 16 characters: "Next" (4) gets (16-4)/2 = 6 spaces
                // on each side, and "Close" (5) gets 5 on each side, 15 in all because the
                // division truncates; labels of 16 or more characters are left as they are.
                if (btn.Text.Length < 16) {
                    int iPadding = (16 - btn.Text.Length) / 2;
                    string strPadding = CreatePadding(iPadding);
                    btn.Text = strPadding + btn.Text + strPadding;
                }
                // Tab order follows the config array, and configs whose button is not found take
                // no tab index.
                btn.TabIndex = iTabIndex++;
            }
        }
        // Layout stays suspended while all the buttons change, then runs once.
        m_buttonControl.ResumeLayout(false);
        m_buttonControl.PerformLayout();
        return m_buttonControl;
    }

    /// <summary>
    /// Describes one button and cannot change after construction, apart from a tag that can be set
    /// later; the shorter constructors default visibility to true and data and text to null.
    /// </summary>
    internal class ButtonConfig {
        private readonly ButtonId m_buttonType;
        private readonly System.EventHandler<System.EventArgs> m_clickHandler;
        private readonly object m_data;
        private readonly object m_command;
        private object m_objTag;
        private readonly bool m_fEnabled;
        private readonly bool m_fVisible;
        private readonly string m_strText;

        internal ButtonConfig(ButtonId buttonId, bool fEnabled, System.EventHandler<EventArgs> clickHandler, object command)
            : this(buttonId, fEnabled, clickHandler, command, null) {
        }

        internal ButtonConfig(ButtonId buttonId, bool fEnabled, System.EventHandler<EventArgs> clickHandler, object command, object data) : this(buttonId, fEnabled, true, clickHandler, command, data) {
        }

        internal ButtonConfig(ButtonId buttonId, bool fEnabled, bool fVisible, System.EventHandler<EventArgs> clickHandler, object command, object data)
            : this(buttonId, fEnabled, fVisible, clickHandler, command, data, null) {
        }

        internal ButtonConfig(ButtonId buttonId, bool fEnabled, bool fVisible, System.EventHandler<EventArgs> clickHandler, object command, object data, string strText) {
            m_buttonType = buttonId;
            m_clickHandler = clickHandler;
            m_command = command;
            m_data = data;
            m_objTag = null;
            m_fEnabled = fEnabled;
            m_fVisible = fVisible;
            m_strText = strText;
        }
        internal ButtonId ButtonType {
            get { return m_buttonType; }
        }

        internal object Command {
            get { return m_command; }
        }

        internal object Data {
            get { return m_data; }
        }

        internal System.EventHandler<EventArgs> ClickHandler {
            get {
                return m_clickHandler;
            }
        }
        internal bool Enabled {
            get { return m_fEnabled; }
        }
        internal bool Visible {
            get { return m_fVisible; }
        }
        internal object GetTag() {
            return m_objTag;
        }

        internal void SetTag(object value) {
            this.m_objTag = value;
        }

        internal string Text {
            get { return m_strText; }
        }
    }

    /// <summary>
    /// Bundles a command, its data, its source and the owning navigator; the three-argument
    /// constructor leaves Data null.
    /// </summary>
    internal struct ButtonClickArgs {
        internal object Command;
        internal object Data;
        internal object Source;
        internal LicensingWizardBase.PageNavigator Owner;

        internal ButtonClickArgs(object command, object source, LicensingWizardBase.PageNavigator owner)
            : this(command, null, source, owner) {
        }

        internal ButtonClickArgs(object command, object data, object source, LicensingWizardBase.PageNavigator owner) {
            this.Command = command;
            this.Data = data;
            this.Source = source;
            this.Owner = owner;
        }
    }
}
