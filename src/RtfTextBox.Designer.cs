using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

partial class RtfTextBox
{
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.RichTextBox m_lblText;

    protected override void Dispose(bool disposing)
    {
        if (disposing && components != null)
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
        this.m_lblText = new RichTextBox();
        this.SuspendLayout();
        this.m_lblText.BackColor = Color.White;
        this.m_lblText.BorderStyle = BorderStyle.None;
        this.m_lblText.CausesValidation = false;
        this.m_lblText.Cursor = Cursors.Arrow;
        this.m_lblText.DetectUrls = false;
        this.m_lblText.Dock = DockStyle.Fill;
        this.m_lblText.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, 0);
        this.m_lblText.Location = new Point(0, 0);
        this.m_lblText.Name = "m_lblText";
        this.m_lblText.ReadOnly = true;
        this.m_lblText.ScrollBars = RichTextBoxScrollBars.None;
        this.m_lblText.Size = new Size(223, 32);
        this.m_lblText.TabIndex = 0;
        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.m_lblText);
        this.Name = "RichTextLabel";
        this.Size = new Size(223, 32);
        this.ResumeLayout(false);
    }
}
