using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZalriLio.Licensing.Client;

// used to animate the spinner of the worker pages
class SpinnerAnimation : IDisposable
{
	/// <summary>
	/// Advances the 12 frames every 50 ms, so one full turn takes 600 ms.
	/// </summary>
	private ReliableTimer m_timAnimation;
	private bool m_blRedraw;
	private int m_iCurrentFrame;
	private Image[] m_imageFrames;
	private bool m_blDoAnimation;
	public EventHandler FrameChanged;
	private readonly Dictionary<Control, Region> m_cWindow_Region = new Dictionary<Control, Region>();

	public SpinnerAnimation()
	{
		m_blDoAnimation = true;
		FrameChanged = null;
		CreateAnimatorThread();
	}

	private void CreateAnimatorThread()
	{
		m_timAnimation = new ReliableTimer("TreeList Animator");
		m_timAnimation.SetDelay(50);
		m_timAnimation.AddTickHandler(WakeUp);
		// The 12 here must match the loop bounds, the wrap in WakeUp and the loop in Dispose.
		m_imageFrames = new Image[12];

		// load up the 12 frames of the animation and make their background colors transparent
		for (int i = 0; i < 12; i++)
		{
			Image source = null;
			switch (i)
			{
				case 0:
					source = ClientResources.Spinner0;
					break;
				case 1:
					source = ClientResources.Spinner1;
					break;
				case 2:
					source = ClientResources.Spinner2;
					break;
				case 3:
					source = ClientResources.Spinner3;
					break;
				case 4:
					source = ClientResources.Spinner4;
					break;
				case 5:
					source = ClientResources.Spinner5;
					break;
				case 6:
					source = ClientResources.Spinner6;
					break;
				case 7:
					source = ClientResources.Spinner7;
					break;
				case 8:
					source = ClientResources.Spinner8;
					break;
				case 9:
					source = ClientResources.Spinner9;
					break;
				case 10:
					source = ClientResources.Spinner10;
					break;
				case 11:
					source = ClientResources.Spinner11;
					break;
			}

			// MakeTransparent works on this new copy, so the resource image is left unmodified.
			Bitmap bitmap = new Bitmap(source);

			// make background color transparent
			Color transparent = bitmap.GetPixel(1, 1);
			bitmap.MakeTransparent(transparent);

			m_imageFrames[i] = bitmap;
		}
	}

	public void Dispose()
	{
		// The timer is disposed first. Its Dispose joins the worker, so no tick can read a frame
		// after the frames are disposed below.
		m_timAnimation.Dispose();
		if (m_imageFrames != null)
		{
			for (int iImage = 0; iImage < 12; iImage++)
			{
				if (m_imageFrames[iImage] != null)
				{
					m_imageFrames[iImage].Dispose();
					m_imageFrames[iImage] = null;
				}
			}
			m_imageFrames = null;
		}
	}

	private Region GetRegionForWindow(Control window)
	{
		Region rReturn;
		lock (m_cWindow_Region)
			if (!m_cWindow_Region.TryGetValue(window, out rReturn))
			{
				// A new region starts empty. DrawFrame unions each drawn rectangle into it.
				rReturn = new Region();
				rReturn.MakeEmpty();
				m_cWindow_Region.Add(window, rReturn);
			}
		return rReturn;
	}

	/// <summary>
	/// Draw the image on graphics at position and invalidate the window seen.
	/// </summary>
	/// <param name="window">The window to invalidate.</param>
	/// <param name="graphics"></param>
	/// <param name="rectangle"></param>
	public void DrawFrame(Control window, Graphics graphics, Rectangle rectangle)
	{
		graphics.DrawImage(CurrentFrame(), rectangle);

		Region region = GetRegionForWindow(window);
		region.Union(rectangle);
		// Tells the next tick to invalidate the regions gathered so far.
		m_blRedraw = true;
	}

	/// <summary>
	/// Go back to the first frame.
	/// </summary>
	public void Reset()
	{
		lock (this)
			m_iCurrentFrame = 0;
	}

	/// <summary>
	/// Toggle whether to allow animation or not
	/// </summary>
	public void ToggleEnabled()
	{
		m_blDoAnimation = !m_blDoAnimation;
	}

	/// <summary>
	/// Move the animator to the next step, as the timer has been triggered.
	/// </summary>
	private void WakeUp(Object obj, System.EventArgs ea)
	{
		// While disabled, the frame does not advance and gathered regions are not invalidated.
		if (!m_blDoAnimation)
			return;

		lock (this)
		{
			m_iCurrentFrame++;
			// wrap round after the 12 frames
			if (m_iCurrentFrame >= 12)
				m_iCurrentFrame = 0;
		}
		RaiseStep();

		if (m_blRedraw)
		{
			m_blRedraw = false;

			// take a copy of the regions and clear them, so no lock is held while invalidating
			Dictionary<Control, Region> invalidate;
			lock (m_cWindow_Region)
			{
				// The map is copied and cleared under the lock. Each region is then handed to a
				// UI-thread callback that disposes it after invalidating, so the map must not keep
				// it.
				invalidate = new Dictionary<Control, Region>(m_cWindow_Region);
				m_cWindow_Region.Clear();
			}

			foreach (KeyValuePair<Control, Region> region in invalidate)
			{
				Control window = region.Key;
				Region dirtyregion = region.Value;
				try
				{
					// do redraw for window
					if (window.IsHandleCreated)
						window.BeginInvoke((MethodInvoker)(() => { window.Invalidate(dirtyregion); dirtyregion.Dispose(); }));
				}
				catch (InvalidOperationException)
				{
					// This can be caught if the program has shut down window(s) that had animation
					// corresponding to this timer, but didn't remove themselves as client(s) first.
				}
			}
		}
	}

	/// <summary>
	/// Notify the listeners that the animation moved to the next step.
	/// </summary>
	private void RaiseStep()
	{
		// Runs on the timer thread. Listeners must marshal to the UI thread themselves.
		if (FrameChanged != null)
		{
			FrameChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Get the current animation bitmap frame for the current step.
	/// </summary>
	public Image CurrentFrame()
	{
		// Read under the same lock that WakeUp and Reset use to change the index.
		lock (this)
			return m_imageFrames[m_iCurrentFrame];
	}
}
