using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

partial class PageTransitionState {
    /// <summary> 
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    private System.Windows.Forms.FlowLayoutPanel m_flowLayoutPanel2;
    private System.Windows.Forms.Button m_btn1;
    private System.Windows.Forms.Button m_btn2;
    private System.Windows.Forms.Button m_btn3;
    private System.Windows.Forms.Button m_btn4;
    private System.Windows.Forms.Button m_btn5;
    private System.Windows.Forms.Button m_btn6;
    private System.Windows.Forms.Button m_btn7;
    private System.Windows.Forms.Button m_btn8;
    private System.Windows.Forms.Button m_btn9;

    protected override void Dispose(bool disposing) {
        if (disposing && components != null) {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    private void InitializeComponent() {
        this.m_flowLayoutPanel2 = new FlowLayoutPanel();
        this.m_btn8 = new Button();
        this.m_btn7 = new Button();
        this.m_btn6 = new Button();
        this.m_btn5 = new Button();
        this.m_btn4 = new Button();
        this.m_btn3 = new Button();
        this.m_btn2 = new Button();
        this.m_btn1 = new Button();
        this.m_btn9 = new Button();
        this.m_flowLayoutPanel2.SuspendLayout();
        this.SuspendLayout();

        this.m_flowLayoutPanel2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.m_flowLayoutPanel2.Controls.Add(this.m_btn8);
        this.m_flowLayoutPanel2.Controls.Add(this.m_btn7);
        this.m_flowLayoutPanel2.Controls.Add(this.m_btn6);
        this.m_flowLayoutPanel2.Controls.Add(this.m_btn5);
        this.m_flowLayoutPanel2.Controls.Add(this.m_btn4);
        this.m_flowLayoutPanel2.Controls.Add(this.m_btn3);
        this.m_flowLayoutPanel2.Controls.Add(this.m_btn2);
        this.m_flowLayoutPanel2.Controls.Add(this.m_btn1);
        this.m_flowLayoutPanel2.Controls.Add(this.m_btn9);
        this.m_flowLayoutPanel2.Dock = DockStyle.Fill;
        this.m_flowLayoutPanel2.FlowDirection = FlowDirection.RightToLeft;
        this.m_flowLayoutPanel2.Location = new Point(0, 0);
        this.m_flowLayoutPanel2.Name = "m_flowLayoutPanel2";
        this.m_flowLayoutPanel2.Size = new Size(555, 31);
        this.m_flowLayoutPanel2.TabIndex = 5;
        this.m_flowLayoutPanel2.WrapContents = false;

        this.m_btn8.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_btn8.AutoSize = true;
        this.m_btn8.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.m_btn8.BackColor = SystemColors.Control;
        this.m_btn8.FlatStyle = FlatStyle.System;
        this.m_btn8.Location = new Point(497, 3);
        this.m_btn8.Name = "m_btn8";
        this.m_btn8.Size = new Size(55, 22);
        this.m_btn8.TabIndex = 4;
        this.m_btn8.Text = "DES: 8";
        this.m_btn8.UseVisualStyleBackColor = false;

        this.m_btn7.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_btn7.AutoSize = true;
        this.m_btn7.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.m_btn7.BackColor = SystemColors.Control;
        this.m_btn7.FlatStyle = FlatStyle.System;
        this.m_btn7.Location = new Point(436, 3);
        this.m_btn7.Name = "m_btn7";
        this.m_btn7.Size = new Size(55, 22);
        this.m_btn7.TabIndex = 5;
        this.m_btn7.Text = "DES: 7";
        this.m_btn7.UseVisualStyleBackColor = false;
        this.m_btn7.Visible = false;

        this.m_btn6.AllowDrop = true;
        this.m_btn6.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_btn6.AutoSize = true;
        this.m_btn6.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.m_btn6.BackColor = SystemColors.Control;
        this.m_btn6.FlatStyle = FlatStyle.System;
        this.m_btn6.Location = new Point(375, 3);
        this.m_btn6.Name = "m_btn6";
        this.m_btn6.Size = new Size(55, 22);
        this.m_btn6.TabIndex = 6;
        this.m_btn6.Text = "DES: 6";
        this.m_btn6.UseVisualStyleBackColor = false;
        this.m_btn6.Visible = false;

        this.m_btn5.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_btn5.AutoSize = true;
        this.m_btn5.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.m_btn5.BackColor = SystemColors.Control;
        this.m_btn5.FlatStyle = FlatStyle.System;
        this.m_btn5.Location = new Point(314, 3);
        this.m_btn5.Name = "m_btn5";
        this.m_btn5.Size = new Size(55, 22);
        this.m_btn5.TabIndex = 7;
        this.m_btn5.Text = "DES: 5";
        this.m_btn5.UseVisualStyleBackColor = false;

        this.m_btn4.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_btn4.AutoSize = true;
        this.m_btn4.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.m_btn4.BackColor = SystemColors.Control;
        this.m_btn4.FlatStyle = FlatStyle.System;
        this.m_btn4.Location = new Point(253, 3);
        this.m_btn4.Name = "m_btn4";
        this.m_btn4.Size = new Size(55, 22);
        this.m_btn4.TabIndex = 3;
        this.m_btn4.Text = "DES: 4";
        this.m_btn4.UseVisualStyleBackColor = false;

        this.m_btn3.AllowDrop = true;
        this.m_btn3.Anchor = AnchorStyles.Right;
        this.m_btn3.AutoSize = true;
        this.m_btn3.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.m_btn3.BackColor = SystemColors.Control;
        this.m_btn3.FlatStyle = FlatStyle.System;
        this.m_btn3.Location = new Point(192, 3);
        this.m_btn3.Name = "m_btn3";
        this.m_btn3.Size = new Size(55, 22);
        this.m_btn3.TabIndex = 2;
        this.m_btn3.Text = "DES: 3";
        this.m_btn3.UseVisualStyleBackColor = false;
        this.m_btn3.Visible = false;

        this.m_btn2.Anchor = AnchorStyles.Right;
        this.m_btn2.AutoSize = true;
        this.m_btn2.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.m_btn2.BackColor = SystemColors.Control;
        this.m_btn2.FlatStyle = FlatStyle.System;
        this.m_btn2.Location = new Point(131, 3);
        this.m_btn2.Name = "m_btn2";
        this.m_btn2.Size = new Size(55, 22);
        this.m_btn2.TabIndex = 1;
        this.m_btn2.Text = "DES: 2";
        this.m_btn2.UseVisualStyleBackColor = false;
        this.m_btn2.Visible = false;

        this.m_btn1.Anchor = AnchorStyles.Right;
        this.m_btn1.AutoSize = true;
        this.m_btn1.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.m_btn1.BackColor = SystemColors.Control;
        this.m_btn1.FlatStyle = FlatStyle.System;
        this.m_btn1.Location = new Point(70, 3);
        this.m_btn1.Name = "m_btn1";
        this.m_btn1.Size = new Size(55, 22);
        this.m_btn1.TabIndex = 0;
        this.m_btn1.Text = "DES: 1";
        this.m_btn1.UseVisualStyleBackColor = false;

        this.m_btn9.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
        this.m_btn9.AutoSize = true;
        this.m_btn9.AutoSizeMode = AutoSizeMode.GrowAndShrink;
        this.m_btn9.BackColor = SystemColors.Control;
        this.m_btn9.FlatStyle = FlatStyle.System;
        this.m_btn9.Location = new Point(9, 3);
        this.m_btn9.Name = "m_btn9";
        this.m_btn9.Size = new Size(55, 22);
        this.m_btn9.TabIndex = 8;
        this.m_btn9.Text = "DES: 9";
        this.m_btn9.UseVisualStyleBackColor = false;
        this.m_btn9.Visible = false;

        this.AutoScaleDimensions = new SizeF(6F, 13F);
        this.AutoScaleMode = AutoScaleMode.Font;
        this.Controls.Add(this.m_flowLayoutPanel2);
        this.Name = "LicensingButtonControl";
        this.Size = new Size(555, 31);
        this.m_flowLayoutPanel2.ResumeLayout(false);
        this.m_flowLayoutPanel2.PerformLayout();
        this.ResumeLayout(false);
    }
}
