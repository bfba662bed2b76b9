/*
 * Wraps a read-only RichTextBox, exposing its plain and RTF text, styling ranges of characters,
 * and starting a process for each link that is clicked.
 */
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

internal partial class RtfTextBox : UserControl {
    public RtfTextBox() {
        InitializeComponent();
        m_lblText.HideSelection = true;
        m_lblText.AutoWordSelection = false;
        // Overrides the designer's false setting so that LinkClicked fires for detected links.
        m_lblText.DetectUrls = true;
        m_lblText.LinkClicked += new LinkClickedEventHandler(OnLinkClicked);

        m_lblText.BackColor = SystemColors.Window;
        m_lblText.ForeColor = SystemColors.WindowText;
    }
    public override string Text {
        get {
            return m_lblText.Text;
        }
        set {
            m_lblText.Text = value;
        }
    }
    public string GetRtf() {
        return m_lblText.Rtf;
    }

    public void SetRtf(string strRtf) {
        m_lblText.Rtf = strRtf;
    }

    public RichTextBox GetTextBox() {
        return m_lblText;
    }
    public void ApplyFontStyle(int iStart, int iLength, FontStyle style) {
        // Leaves the range selected; the new font keeps the control's font family and size and
        // applies only the given style.
        m_lblText.Select(iStart, iLength);
        m_lblText.SelectionFont = new Font(m_lblText.Font.FontFamily, m_lblText.Font.SizeInPoints, style);
    }

    private static void OnLinkClicked(object sender, LinkClickedEventArgs e) {
        // Only the text before the first ")" is started, so "abc)def" runs "abc".
        if (e.LinkText.Contains(")")) {
            Process.Start(e.LinkText.Substring(0, e.LinkText.IndexOf(')')));
        } else {
            Process.Start(e.LinkText);
        }
    }
}
