using System.Windows.Forms;
using System.Drawing;

class ProductListView : ListView {
	private Color m_clrFillColor;

	/// <summary>
	/// Create a new ListView with ellipse highlighting
	/// </summary>
	internal ProductListView() {
		this.InitializeComponent();
	}

	private void InitializeComponent() {
		this.Alignment = ListViewAlignment.Default;
		this.BorderStyle = BorderStyle.None;
		this.CausesValidation = false;
		this.Dock = DockStyle.Fill;
		this.HeaderStyle = ColumnHeaderStyle.None;
		this.Location = new Point(3, 48);
		this.MultiSelect = false;
		this.Name = "m_lvActionProducts";
		this.Size = new Size(420, 172);
		this.TabIndex = 34;
		this.TabStop = false;
		this.UseCompatibleStateImageBehavior = false;
		this.View = View.List;

		// take sole control of drawing the control
		this.Scrollable = true;
		this.OwnerDraw = true;

		// initial fill color
		this.m_clrFillColor = Color.White;
	}

	/// <summary>
	/// The Fill color for the ellipse highlight.
	/// </summary>
	internal Color GetDotColor() {
		return m_clrFillColor;
	}

	/// <summary>
	/// Set the Fill color for the ellipse highlight.
	/// </summary>
	internal void SetDotColor(Color value) {
		m_clrFillColor = value;
	}

	/// <summary>
	/// Draw an ellipse beside each item, then its text
	/// </summary>
	/// <param name="e">Event Args</param>
	protected override void OnDrawItem(DrawListViewItemEventArgs e) {
		// The dot is a circle half the row height, inset by a quarter height. A 16 pixel row gives
		// an 8x8 circle at (X+4, Y+4).
		using (Brush fill = new SolidBrush(m_clrFillColor)) {
			e.Graphics.FillEllipse(fill,
				new RectangleF(
				new PointF(e.Bounds.X + 0.25f * e.Bounds.Height, e.Bounds.Y + 0.25f * e.Bounds.Height),
				new SizeF(0.5f * e.Bounds.Height, 0.5f * e.Bounds.Height)
				)
			);
		}
		// Draw the text.
		e.DrawText();
	}

	/// <summary>
	/// Swallow the erase background message
	/// </summary>
	/// <param name="m">Message Received</param>
	protected override void WndProc(ref Message m) {
		const int WM_ERASEBKGND = 0x0007;

		// do not erase the background
		if (m.Msg == WM_ERASEBKGND) {
			// The erase message is dropped, so the control never erases its background; only the
			// owner drawn items paint.
			return;
		}
		base.WndProc(ref m);
	}
}
