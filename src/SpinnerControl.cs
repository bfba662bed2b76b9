using System;
using System.ComponentModel;
using System.Windows.Forms;

/// <summary>
/// Paints the current frame of its SpinnerAnimation; the animation invalidates the control when
/// it moves on to the next frame.
/// </summary>
class SpinnerControl : Control, ISupportInitialize
{
	private SpinnerAnimation m_animation;
	private bool m_fInitializing;

	internal SpinnerControl(IContainer container)
	{
		container.Add(this);
		SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
	}

	internal SpinnerAnimation Animation
	{
		get { return m_animation; }
		set
		{
			m_animation = value;
			Invalidate();
		}
	}

	public void BeginInit()
	{
		m_fInitializing = true;
	}

	public void EndInit()
	{
		m_fInitializing = false;
		Invalidate();
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		base.OnPaint(e);
		if (!m_fInitializing && m_animation != null)
		{
			m_animation.DrawFrame(this, e.Graphics, ClientRectangle);
		}
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing && m_animation != null)
		{
			m_animation.Dispose();
			m_animation = null;
		}
		base.Dispose(disposing);
	}
}
