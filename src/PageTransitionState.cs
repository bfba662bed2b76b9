/*
 * Hosts the designer's nine buttons and keeps them in a list, at indexes 0 to 8 for m_btn1 to
 * m_btn9, which ButtonEventRouter reads through GetButton and GetButtonCount. Extra buttons
 * requested by GetOrCreateButton live at the one-based number plus 9, with null slots filling any
 * gap, and are styled after m_btn1.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

internal partial class PageTransitionState : UserControl {
    private readonly List<Button> m_rgButtons;
    private readonly Size m_szOrigSize;
    internal PageTransitionState() {
        InitializeComponent();

        m_rgButtons = new List<Button>(10);
        m_rgButtons.Add(m_btn1);
        m_rgButtons.Add(m_btn2);
        m_rgButtons.Add(m_btn3);
        m_rgButtons.Add(m_btn4);
        m_rgButtons.Add(m_btn5);
        m_rgButtons.Add(m_btn6);
        m_rgButtons.Add(m_btn7);
        m_rgButtons.Add(m_btn8);
        m_rgButtons.Add(m_btn9);

        // Taken after InitializeComponent, so ResetSize returns the control to its designed size.
        m_szOrigSize = Size;

    }

    /// <summary>
    /// Returns null both for an out-of-range index and for a gap slot.
    /// </summary>
    internal Button GetButton(int index) {
        if (index >= 0 && index < m_rgButtons.Count) {
            return m_rgButtons[index];
        }
        return null;
    }

    internal int GetButtonCount() { return m_rgButtons.Count; }

    internal void ResetSize() {
        Size = m_szOrigSize;
    }

    /// <summary>
    /// For number 1 the slot is 10: a list of 9 grows with nulls at 9 and 10, slot 9 stays null,
    /// and a new button fills slot 10; later calls return that same button.
    /// </summary>
    internal Button GetOrCreateButton(int iButtonIndexOneBased) {
        int iOffsetButtonIndex = iButtonIndexOneBased + 9;
        if (m_rgButtons.Count <= iOffsetButtonIndex) {
            InflateButtonList(iOffsetButtonIndex);
        }

        if (m_rgButtons[iOffsetButtonIndex] == null) {
            AddNewButton(iOffsetButtonIndex);
        }

        return m_rgButtons[iOffsetButtonIndex];
    }

    private void InflateButtonList(int index) {
        for (int i = m_rgButtons.Count; i <= index; ++i) {
            m_rgButtons.Add(null);
        }
    }

    private void AddNewButton(int index) {
        m_rgButtons[index] = new Button();
        m_rgButtons[index].Anchor = m_btn1.Anchor;
        m_rgButtons[index].AutoSize = m_btn1.AutoSize;
        m_rgButtons[index].AutoSizeMode = m_btn1.AutoSizeMode;
        m_rgButtons[index].BackColor = m_btn1.BackColor;
        m_rgButtons[index].FlatStyle = m_btn1.FlatStyle;
        m_rgButtons[index].Location = new Point(0, 0);
        // Name, text and tab index all use the list index, so slot 10 gives "m_btn10" and "DES:
        // 10".
        m_rgButtons[index].Name = "m_btn" + index;
        m_rgButtons[index].Size = m_btn1.Size;
        m_rgButtons[index].TabIndex = index;
        m_rgButtons[index].Text = "DES: " + index;
        m_rgButtons[index].UseVisualStyleBackColor = m_btn1.UseVisualStyleBackColor;

        m_flowLayoutPanel2.Controls.Add(m_rgButtons[index]);
    }
}
