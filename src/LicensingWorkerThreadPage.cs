using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.Threading;

/// <summary>
/// Wizard page that shows a "please wait" screen and runs DoWork on a background thread, then
/// reports the result to the UI thread through DispatchCallback.
/// </summary>
class LicensingWorkerThreadPage : LicensingPageBase
{
	// See base class LicensingPageBase for fields and functions
	
	#region member variables

	private static readonly int kPacemakerMilliseconds = 1500;    // minimum time to show the "Please wait..." screen

	/// <summary>
	/// Set once the worker has been started for the current display, so showing the page again does
	/// not start a second thread; CompleteWork and HandleWorkerError clear it.
	/// </summary>
	private bool m_bWorkerThreadActive;    // true after displaying "Please wait..." screen

	/// <summary>
	/// Stays false until a routed button click arrives, and cancelHandler refuses to let the owner
	/// form close while it is false.
	/// </summary>
	private bool m_bCancel;    // true once a button was clicked, lets the owner form close

	private LicensingWorkerEventHandler m_LicensingWorkerEventHandler;   // pointer to the event handler

	private LicensingPageBase.ButtonStateHandler m_buttonStateHandlers;

	// the worker thread
	protected Thread workerThread;
	protected LicensingWizardBase.WizardParameters wizardParams;

	// Delegate required for asynchronous calls on the UI thread
	internal UpdateStatusDelegate statusCallback;

	#endregion //ndef member variables

	/// <summary>
	/// This method Add the handler sent by the parameter to the button state listeners
	/// </summary>
	/// <param name="handler"></param>
	protected void AddStatusListener(LicensingPageBase.ButtonStateHandler handler)
	{
		this.m_buttonStateHandlers += handler;
	}
	/// <summary>
	/// This method Remove the handler sent by the parameter from the button state listeners
	/// </summary>
	/// <param name="handler"></param>
	protected void RemoveStatusListener(LicensingPageBase.ButtonStateHandler handler)
	{
		this.m_buttonStateHandlers -= handler;
	}


	// LicensingWorkerThreadPage() - Class' Constructor

	public LicensingWorkerThreadPage()
		: base((LicensingWizardBase.WizardParameters)null)
	{
	}

	// LicensingWorkerThreadPage() - Class' Constructor

	internal LicensingWorkerThreadPage(LicensingWizardBase.WizardParameters wizfrmparampacket
		, LicensingWorkerEventHandler workerEventHandler, Image imgIcon)
		: base(wizfrmparampacket, imgIcon)
	{
		// Init the "please wait..." screen for rendering in designer mode

		InitializeComponent();

		// Store the event handler in member variables and hook up the method to
		// the VisibleChanged event
		m_LicensingWorkerEventHandler = workerEventHandler;
		this.VisibleChanged += new EventHandler(this.OnVisibleChanged);

		wizardParams = wizfrmparampacket;
		workerThread = null;

		// Subscribed first so the wizard hears button state changes before any listener added
		// later.
		m_buttonStateHandlers += this.wizardParams.SetButtons;
		
		// Built once here because the worker thread passes it to Invoke to get back onto the UI
		// thread.
		statusCallback = new UpdateStatusDelegate(this.DispatchCallback);

		m_spinnerControl.Animation = new SpinnerAnimation();
		m_spinnerControl.Animation.Reset();
		
	} // public LicensingWorkerThreadPage


	/// <summary>
	/// Override point for the page's real work; it runs on the worker thread, so it must not touch
	/// controls directly.
	/// </summary>
	internal virtual void DoWork()
	{
	}

	/// <summary>
	/// Runs on seperate thread
	/// </summary>
	private void OnDoWork()
	{
		// Start time used to keep the "please wait" screen up for at least kPacemakerMilliseconds.
		DateTime dt = System.DateTime.Now;

		try
		{
			// And now for the bit we actually came to this page for...
			DoWork();

			TimeSpan ts = System.DateTime.Now - dt;
			int msTime = (int)ts.TotalMilliseconds;
			// Pads a fast result out to the minimum display time; for example, work finishing in
			// 400 ms sleeps 1100 ms more.
			if (msTime < kPacemakerMilliseconds)
			{
				Thread.Sleep(kPacemakerMilliseconds - msTime);
			}

			// A two-element payload of an empty message and the licence is read by
			// DispatchCallback as success. The form may already be closed or disposed by then, so
			// an Invoke failure here is dropped.
			try
			{
				Invoke(statusCallback, new object[] { new object[] { "" ,
					wizardParams.Licence } });
			}
			catch (InvalidOperationException)
			{
			}
		}
		catch (ActivationConnectionException limEx)
		{
			TimeSpan ts = System.DateTime.Now - dt;
			int msTime = (int)ts.TotalMilliseconds;
			if (msTime < kPacemakerMilliseconds)
			{
				Thread.Sleep(kPacemakerMilliseconds - msTime);
			}

			// The form may already be closed or disposed by the time the failure is reported, so
			// an Invoke failure here is dropped.
			try
			{
				// A non-empty message in the two-element payload makes CompleteWork report
				// failure.
				Invoke(statusCallback, new object[] { new object[] { limEx.Message
					, wizardParams.Licence } });
			}
			catch
			{
			}
		}
		catch (ActivationBaseException licEx)
		{
			TimeSpan ts = System.DateTime.Now - dt;
			int msTime = (int)ts.TotalMilliseconds;
			if (msTime < kPacemakerMilliseconds)
			{
				Thread.Sleep(kPacemakerMilliseconds - msTime);
			}

			try
			{
				Invoke(statusCallback, new object[] { new object[] { licEx.Message
					, wizardParams.Licence } });
			}
			catch
			{
			}
		}
		catch (LicensingBaseException genericEx)
		{
			// A one-element payload holding the exception takes the error path in DispatchCallback
			// instead of CompleteWork, and no minimum display time is applied.
			try
			{
				Invoke(statusCallback, new object[] { new object[] { genericEx } });
			}
			catch (InvalidOperationException)
			{
			}
		}
	}

	/// <summary>
	/// Adds a handler to the list of subscribers of the worker event
	/// </summary>
	/// <param name="handler">Delegate to add to subscription list</param>
	internal void AddWorkerEventHandler(LicensingWorkerEventHandler handler)
	{
		m_LicensingWorkerEventHandler += handler;
	}

	/// <summary>
	/// Removes a handler from the list of subscribers of the worker event
	/// </summary>
	/// <param name="handler">Delegate to remove from subscription list</param>
	internal void RemoveWorkerEventHandler(LicensingWorkerEventHandler handler)
	{
		m_LicensingWorkerEventHandler -= handler;
	}

	/// <summary>
	/// This method causes the dispatch of the LicensingWorkerEventHandler event
	/// </summary>
	/// <param name="e">Event handler args</param>
	protected virtual void OnLicensingWorkerEventHandler(WorkerEventArgs e)
	{
		if (m_LicensingWorkerEventHandler != null)
		{
			m_LicensingWorkerEventHandler(this, e);
		}
	}

	// DispatchCallback - Called on the UI thread with the result of the worker thread
	internal void DispatchCallback(object[] a_paramsToSet)
	{
		// Dispatches on the payload shape: one element is an exception, two elements are a message
		// string and a licence. Any other shape is ignored.
		if ((a_paramsToSet != null) && (a_paramsToSet.Length >= 1))
		{
			if (a_paramsToSet.Length == 1)
			{
				
				// check if the exception is derived from the licensing base exception

				Type type = a_paramsToSet[0].GetType();
				// Walks the base types so that any subclass of LicensingBaseException is accepted,
				// not only the exact type.
				bool isDerivedFromBaseException = false;

				while (type != null)
				{
					if (type == typeof(LicensingBaseException))
					{
						isDerivedFromBaseException = true;
						break;
					}
					type = type.BaseType;
				}

				if( isDerivedFromBaseException)
				{
					this.HandleWorkerError(a_paramsToSet[0] as LicensingBaseException);
				}
			}
			else if ((a_paramsToSet.Length == 2)
				&& (a_paramsToSet[0].GetType() == typeof(string))
				&& (a_paramsToSet[1].GetType() == typeof(Licence))
				)
			{
				this.CompleteWork(a_paramsToSet[0] as string, a_paramsToSet[1] as Licence);
			}
		}
	}

	internal void ShowOkDialog()
	{
		LicensingWizardBase.ShowOkDialog(this, wizardParams);
	}

	// HandleWorkerError - Called when the worker thread failed with an exception
	internal void HandleWorkerError(LicensingBaseException exception)
	{
		// Cleared as in CompleteWork, so a later display of the page can start a new worker.
		m_bWorkerThreadActive = false;

		// A LicenseStateException also shows the OK dialog before the listeners are told the work
		// was cancelled.
		if (exception is LicenseStateException)
		{
			this.ShowOkDialog();
		}

		if (m_LicensingWorkerEventHandler != null)
		{
			WorkerEventArgs workerArgs = new WorkerEventArgs();

			workerArgs.Cancelled = true;

			m_LicensingWorkerEventHandler(this, workerArgs);
		}
	}

	internal void CompleteWork(string strResult, Licence licence)
	{
		WorkerEventArgs workerArgs = new WorkerEventArgs();

		// Success means exactly an empty result string; a null string counts as failure.
		workerArgs.Succeeded = ("" == strResult);
		workerArgs.Message = strResult;

		// Cleared before the listeners are notified, so a later display of the page can start a
		// new worker.
		m_bWorkerThreadActive = false;
		workerThread = null;

		if (!workerArgs.Succeeded)
		{
			SetFailureMessages();
			m_spinnerControl.Animation.Reset();
		}

		// Announce the thread has completed
		OnLicensingWorkerEventHandler(workerArgs);
	}

	internal virtual void SetFailureMessages()
	{
	}

	/// <summary>
	/// Create the work thread
	/// </summary>
	internal void StartWorker()
	{
		// The thread is created without setting IsBackground, so it stays a foreground thread.
		workerThread = new Thread(new ThreadStart(OnDoWork));
		workerThread.Start();
	}

	/// <summary>
	/// This method is used to cancel the activate/deactivate thread
	/// </summary>
	internal void AbortWorker()
	{
		// Abort is the way to cancel a thread
		if (workerThread != null)
		{
			workerThread.Abort();
		}
	}

	internal virtual void HandleButtons(ButtonHandlerInfo handlerInfo, object source, EventArgs e, String strCmd)
	{
	}


	/// <summary>
	/// Routes a button click to the page that owns the button
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	internal void OnButtonClicked(object sender, EventArgs e)
	{
		// Any routed button click allows the owner form to close from now on.
		if (sender is ButtonEventRouter.ButtonClickArgs)
		{
			m_bCancel = true;
			ButtonEventRouter.ButtonClickArgs clickArgs = (ButtonEventRouter.ButtonClickArgs)sender;

			if ((clickArgs.Data is ButtonHandlerInfo) )
			{
				ButtonHandlerInfo handlerInfo = (ButtonHandlerInfo)clickArgs.Data;
				// Forwards the click to the page that registered the button, which may differ from
				// this page.
				handlerInfo.ownerPage.HandleButtons(handlerInfo,sender,e ,(string)clickArgs.Command);
			}																											   
		}
    }

	internal virtual void DoVisibleWork()
	{
	}

	internal Label GetConnectLabel()
	{
		return this.m_lblConnect_private;
	}

	internal Label GetPleaseWaitLabel()
	{
		return this.m_lblPleaseWait_private;
	}
	/// <summary>
	/// Starts the work when the page becomes visible
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	protected void OnVisibleChanged(object sender, EventArgs e)
	{
		if (this.Visible)
		{
			//hook cancel method
			wizardParams.Owner.Closing += new CancelEventHandler(this.cancelHandler);

			// Re-establish the cancel button as sensible
			m_buttonStateHandlers(ButtonEventRouter.ButtonId.Cancel, true, true);

			// Do work only once per display
			if (m_bWorkerThreadActive == false)
			{
				m_spinnerControl.Animation.Reset();
				DoVisibleWork();

				// Invoke needs a window handle, so when none exists yet the start is deferred to
				// the HandleCreated handler.
				if (Handle == IntPtr.Zero)
				{
					HandleCreated += new EventHandler(StartWorkerOnHandleCreated);
				}
				else
				{
					try
					{ 
						// Invoke moves StartWorker onto the UI thread; licensing exceptions are
						// rethrown and all other exceptions are dropped.
						Invoke(new VisibleWorkDelegate(this.StartWorker));
					}
					catch(LicensingBaseException)
					{
						throw;
					}
					catch
					{
					}
					// Sort out basic dialog display logic
					m_bWorkerThreadActive = true;
				}
			}
		}
		else
		{
			wizardParams.Owner.Closing -= new CancelEventHandler(this.cancelHandler);
		}

	} // protected void OnVisibleChanged( object sender, EventArgs e )


	private void cancelHandler(object source, CancelEventArgs e)
	{
		// Vetoes the close until a button has been clicked.
		e.Cancel = (!m_bCancel);

	}
	/// <summary>
	/// Starts the work once the window handle exists
	/// </summary>
	/// <param name="sender"></param>
	/// <param name="e"></param>
	internal void StartWorkerOnHandleCreated(object sender, EventArgs e)
	{
		// Guarded on visibility and on the active flag, so a handle created while the page is
		// hidden, or after work has started, does not start another thread.
		if (m_bWorkerThreadActive == false && this.Visible)
		{
			try
			{
				Invoke(new VisibleWorkDelegate(this.StartWorker));
			}
			catch(LicensingBaseException)
			{
				throw;
			}
			catch
			{
			}
			// Sort out basic dialog display logic
			m_bWorkerThreadActive = true;
		}
	}

	/// <summary>
	/// Free up member resources.
	/// </summary>
	/// <param name="disposing">Indicates whether to dispose member resources.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			if (components != null)
			{
				components.Dispose();
			}
			
		}
		base.Dispose(disposing);
	}

	#region Windows Form Designer generated code

	/// <summary>
	/// Required method for Designer support - do not modify
	/// the contents of this method with the code editor.
	/// </summary>
	private void InitializeComponent()
	{
		this.components = new System.ComponentModel.Container();
		this.m_tlp3 = new System.Windows.Forms.TableLayoutPanel();
		this.m_lblPleaseWait_private = new System.Windows.Forms.Label();
		this.m_pnlSpinnyThing = new System.Windows.Forms.Panel();
		this.panel1 = new System.Windows.Forms.Panel();
		this.m_spinnerControl = new SpinnerControl(this.components);
		this.m_lblConnect_private = new System.Windows.Forms.Label();
		this.m_tlp3.SuspendLayout();
		this.m_pnlSpinnyThing.SuspendLayout();
		((System.ComponentModel.ISupportInitialize)(this.m_spinnerControl)).BeginInit();
		this.SuspendLayout();
		// 
		// m_tlp3
		// 
		this.m_tlp3.ColumnCount = 1;
		this.m_tlp3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.m_tlp3.Controls.Add(this.m_lblPleaseWait_private, 0, 2);
		this.m_tlp3.Controls.Add(this.m_pnlSpinnyThing, 0, 1);
		this.m_tlp3.Location = new System.Drawing.Point(0, 68);
		this.m_tlp3.Name = "m_tlp3";
		this.m_tlp3.RowCount = 3;
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
		this.m_tlp3.RowStyles.Add(new System.Windows.Forms.RowStyle());
		this.m_tlp3.Size = new System.Drawing.Size(426, 249);
		this.m_tlp3.TabIndex = 3;
		// 
		// m_lblPleaseWait
		// 
		this.m_lblPleaseWait_private.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
		this.m_lblPleaseWait_private.Location = new System.Drawing.Point(3, 207);
		this.m_lblPleaseWait_private.Name = "m_lblPleaseWait";
		this.m_lblPleaseWait_private.Size = new System.Drawing.Size(420, 42);
		this.m_lblPleaseWait_private.TabIndex = 26;
		this.m_lblPleaseWait_private.Text = "DESIGN: Please wait while your software is {actioned}.  This may take a couple of" +
			" minutes...";
		// 
		// m_pnlSpinnyThing
		// 
		this.m_pnlSpinnyThing.Controls.Add(this.panel1);
		this.m_pnlSpinnyThing.Controls.Add(this.m_spinnerControl);
		this.m_pnlSpinnyThing.Controls.Add(this.m_lblConnect_private);
		this.m_pnlSpinnyThing.Dock = System.Windows.Forms.DockStyle.Fill;
		this.m_pnlSpinnyThing.Location = new System.Drawing.Point(3, 3);
		this.m_pnlSpinnyThing.Name = "m_pnlSpinnyThing";
		this.m_pnlSpinnyThing.Size = new System.Drawing.Size(420, 201);
		this.m_pnlSpinnyThing.TabIndex = 27;
		// 
		// panel1
		// 
		this.panel1.Dock = System.Windows.Forms.DockStyle.Right;
		this.panel1.Location = new System.Drawing.Point(335, 0);
		this.panel1.Name = "panel1";
		this.panel1.Size = new System.Drawing.Size(85, 201);
		this.panel1.TabIndex = 2;
		// 
		// m_spinnerControl
		// 
		this.m_spinnerControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this.m_spinnerControl.Location = new System.Drawing.Point(157, 64);
		this.m_spinnerControl.Name = "m_spinnerControl";
		this.m_spinnerControl.Size = new System.Drawing.Size(35, 35);
		this.m_spinnerControl.TabIndex = 1;
		this.m_spinnerControl.TabStop = false;
		// 
		// m_lblConnect
		// 
		this.m_lblConnect_private.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
					| System.Windows.Forms.AnchorStyles.Right)));
		this.m_lblConnect_private.Location = new System.Drawing.Point(3, 111);
		this.m_lblConnect_private.Name = "m_lblConnect";
		this.m_lblConnect_private.Size = new System.Drawing.Size(335, 23);
		this.m_lblConnect_private.TabIndex = 0;
		this.m_lblConnect_private.Text = "DESIGN: Connecting to Server ...";
		this.m_lblConnect_private.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
		// 
		// LicensingWorkerThreadPage
		// 
		this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
		this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		this.Controls.Add(this.m_tlp3);
		this.Name = "LicensingWorkerThreadPage";
		this.Controls.SetChildIndex(this.m_tlp3, 0);
		this.m_tlp3.ResumeLayout(false);
		this.m_pnlSpinnyThing.ResumeLayout(false);
		((System.ComponentModel.ISupportInitialize)(this.m_spinnerControl)).EndInit();
		this.ResumeLayout(false);

	}

	#endregion

	#region Fields

	/// <summary>
	/// Required designer variable.
	/// </summary>
	private System.ComponentModel.IContainer components;


	private TableLayoutPanel m_tlp3;
	private Label m_lblPleaseWait_private;
	private Panel m_pnlSpinnyThing;
	private SpinnerControl m_spinnerControl;
	private Label m_lblConnect_private;
	private Panel panel1;
	#endregion

	/// <summary>
	/// Used by the WorkerPages for their eventhandler (LicensingWorkerEventHandler)
	/// </summary>
	internal class WorkerEventArgs
	{

		/// <summary>
		/// Both flags start false; CompleteWork sets Succeeded, and HandleWorkerError sets
		/// Cancelled.
		/// </summary>
		private bool _bSucceeded;
		private bool _bCancelled;
		private string _message;

		// Class constructor
		internal WorkerEventArgs()
		{
			_bCancelled = false;
			_bSucceeded = false;
		}

		#region property methods

		internal bool Succeeded
		{
			get { return _bSucceeded; }
			set { _bSucceeded = value; }
		}


		internal bool Cancelled
		{
			get { return _bCancelled; }
			set { _bCancelled = value; }
		}


		internal string Message
		{
			get { return _message; }
			set { _message = value; }
		}
		#endregion

	}

	/// <summary>
	/// Attached as a button's context object so that OnButtonClicked can reach the owning page and
	/// its original click handler.
	/// </summary>
	internal class ButtonHandlerInfo
	{
		internal EventHandler<EventArgs> clickHandler;
		internal LicensingWorkerThreadPage ownerPage;
		internal ButtonHandlerInfo(EventHandler<EventArgs> clickHandler, LicensingWorkerThreadPage ownerPage)
		{
			this.clickHandler = clickHandler;
			this.ownerPage = ownerPage;
		}
	}

	internal delegate void LicensingWorkerEventHandler(object sender, WorkerEventArgs e); // Event handler delegate type

	internal delegate void UpdateStatusDelegate(object[] rgobj);

	internal delegate void VisibleWorkDelegate();
}
