using System;
using System.Runtime.CompilerServices;
using System.Threading;

/// <summary>
/// Implementation of a reliable timer: this relies on
/// one thread only sleeping (and so the timer is only relative)
/// whereas most implementations rely on  callbacks triggered from
/// an absolute system time --> this system is inherently unstable if the
/// system clock is changed.
/// </summary>
class ReliableTimer : IDisposable
{
	/// <summary>
	/// Guarded by lock(this). A positive value is a running countdown, 0 means idle, and a negative
	/// value ends the worker.
	/// </summary>
	private int m_cMillisecondsRemaining;
	private readonly Thread m_tWorkerThread;
	private readonly AutoResetEvent m_areWakeSignal = new AutoResetEvent(false);

	// the listeners to call when the timer is triggered
	private System.EventHandler Trigger;

	public ReliableTimer() : this("ReliableTimer Thread") {}

	public ReliableTimer(string threadName)
	{
		m_tWorkerThread = new Thread(Run);
		m_tWorkerThread.Name = threadName;
		m_tWorkerThread.IsBackground = true;
		m_tWorkerThread.Priority = ThreadPriority.Normal;
		m_tWorkerThread.Start();
	}

	public void Dispose()
	{
		// Int32.MinValue is negative, so the worker returns, and Join then waits for it. Do not
		// call this from a tick handler: handlers run on the worker thread, so Join would wait on
		// itself.
		SetDelay(Int32.MinValue);
		m_tWorkerThread.Join();
	}

	/// <summary>
	/// Worker thread sleeps while there are more 
	/// milliseconds to wait - each time it wakes up it must check
	/// that the number of milliseconds has not been changed.
	/// </summary>
	private void Run()
	{
		while (true)
		{
			// Idles until SetDelay signals.
			m_areWakeSignal.WaitOne();	// wait for the timer to be restarted...
			while (true)
			{
				int cMillisecondsRemaining = GetDelay();

				// a negative value ends the worker thread
				if (cMillisecondsRemaining < 0)
					return;
				// if 0, we've reached the end of the count down, go back to waiting for restart call
				if (cMillisecondsRemaining == 0)
					break;

				// sleep, woken early when the delay is changed, then check that the timer has not
				// been stopped meanwhile
				if (m_areWakeSignal.WaitOne(cMillisecondsRemaining))
					continue;

				// Reached only after a full wait with no signal. The delay is left unchanged, so
				// the trigger repeats every interval until the delay is set to 0 or less.
				if (GetDelay() > 0)
					TriggerTimer();
			}
		}
	}

	private void TriggerTimer()
	{
		// a copy, as another thread may remove the last listener meanwhile
		System.EventHandler trigger = Trigger;
		if (trigger != null)
		{
			try
			{
				// Handlers run on the worker thread. Any exception other than
				// ObjectDisposedException escapes the thread.
				trigger(this, EventArgs.Empty);
			}
			catch (ObjectDisposedException)
			{
			}
		}
	}

	/**
	 * Thread safe addition of a new listener.
	 */
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void AddTickHandler(System.EventHandler handler)
	{
		Trigger += handler;
	}

	/**
	 * Thread safe removal of a listener.
	 */
	[MethodImpl(MethodImplOptions.Synchronized)]
	public void RemoveTickHandler(System.EventHandler handler)
	{
		Trigger -= handler;
	}

	/**
	 * Thread safe method of getting how much longer to
	 * wait before triggering the timer's trigger method.
	 */
	public int GetDelay()
	{
		lock (this)
			return m_cMillisecondsRemaining;
	}

	/**
	 * Wake up the timer after the number of milliseconds
	 * given. If the number of milliseconds remaining is
	 * reset, all outstanding counts are cancelled.
	 */
	public void SetDelay(int cMillisecondsRemaining)
	{
		// -1 means the client wants to stop waiting: treat it as 0
		if (cMillisecondsRemaining == -1)
		{
			// -1 idles the timer. Any other negative value ends the worker thread.
			cMillisecondsRemaining = 0;  // stop without triggering (-1 is not "-ve" enough)
		}


		int cPreviousMillisecondsRemaining = GetDelay();
		// Setting the current value again does not signal, so a running countdown is not
		// restarted.
		if (cPreviousMillisecondsRemaining == cMillisecondsRemaining)
			return;
		lock (this)
			m_cMillisecondsRemaining = cMillisecondsRemaining;

		// if the timer has expired, because the count down to expiration
		// is 0 - resignal the clock; else wake it, so that it starts the new count down
		m_areWakeSignal.Set();
	}
}
