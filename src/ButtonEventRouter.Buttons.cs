/*
 * Resolves ButtonId values to the buttons of m_buttonControl, gives them default captions from
 * ClientResources, and calls the click handler registered in m_rgButtonConfigs for an id.
 * FindButton is the one mapping from id to control that the other two members here go through.
 */
using System;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;

internal partial class ButtonEventRouter {
    /// <summary>
    /// 0 to 8 are the nine designer buttons of PageTransitionState, laid out right to left from
    /// m_btn8 with m_btn9 leftmost; extra buttons start at One.
    /// </summary>
    internal enum ButtonId {
        Retry = 0,
        Deactivate = 1,
        Finish = 2,
        Next = 3,
        Previous = 4,
        Activate = 5,
        Cancel = 6,
        Close = 7,
        ActivateManually = 8,
        One = 10,
        None = ushort.MaxValue
    }

    /// <summary>
    /// Ids 0 to 8 index the designer buttons directly; ids from One up count extra buttons from 1,
    /// so One (10) gives extra button 1 and value 12 gives 3. Value 9 and None match neither range
    /// and give null.
    /// </summary>
    internal Button FindButton(ButtonId buttonId) {
        if (buttonId >= ButtonId.Retry && buttonId <= ButtonId.ActivateManually) {
            return m_buttonControl.GetButton((int)buttonId);
        }
        // None is ushort.MaxValue, so it would pass the lower bound without the second test.
        if (buttonId >= ButtonId.One && buttonId != ButtonId.None) {
            return m_buttonControl.GetOrCreateButton(buttonId - ButtonId.One + 1);
        }
        return null;
    }

    private void SetDefaultButtonText(ButtonId buttonId) {
        Button btn = FindButton(buttonId);
        switch (buttonId) {
            case ButtonId.Retry: btn.Text = ClientResources.BUTTON_TEXT_RETRY; break;
            case ButtonId.Deactivate: btn.Text = ClientResources.BUTTON_TEXT_DEACTIVATE; break;
            case ButtonId.Finish: btn.Text = ClientResources.BUTTON_TEXT_FINISH; break;
            case ButtonId.Next: btn.Text = ClientResources.BUTTON_TEXT_NEXT; break;
            case ButtonId.Previous: btn.Text = ClientResources.BUTTON_TEXT_PREVIOUS; break;
            case ButtonId.Activate: btn.Text = ClientResources.BUTTON_TEXT_ACTIVATE; break;
            case ButtonId.Cancel: btn.Text = ClientResources.BUTTON_TEXT_CANCEL; break;
            case ButtonId.Close: btn.Text = ClientResources.BUTTON_TEXT_CLOSE; break;
            case ButtonId.ActivateManually: btn.Text = ClientResources.BUTTON_TEXT_ACTIVATE_MANUALLY; break;
            // Every extra button, from One up, falls here and reads OK.
            default: btn.Text = ClientResources.BUTTON_TEXT_OK; break;
        }
    }

    /// <summary>
    /// Calls the click handler of the button's config with its command; objData, when given,
    /// replaces the config's own data.
    /// </summary>
    private void RaiseButtonCommand(object sender, EventArgs e, ButtonId buttonId, object objData) {
        // Only the first config with this id and a handler is called; later configs with the same
        // id are skipped, and with no match nothing happens.
        foreach (ButtonConfig config in m_rgButtonConfigs) {
            if (config.ButtonType == buttonId && config.ClickHandler != null) {
                config.ClickHandler(new ButtonClickArgs(config.Command, objData ?? config.Data, sender, m_pageNavigator), e);
                return;
            }
        }
    }
}
