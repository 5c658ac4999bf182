using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;

namespace CanonPRLib
{
	/// <summary>
	/// Control holding a picture. A background thread repaints it each time _event is signalled,
	/// until _shutdownEvent is set.
	/// </summary>
	public class PhotoControl : System.Windows.Forms.UserControl
	{
		/// <summary> 
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.Container components = null;

        private Image _bitmap;

        private Thread _thread;
        private AutoResetEvent _event;
        private ManualResetEvent _shutdownEvent;

        public Image Picture
        {
            get
            {
                return _bitmap;
            }
            set
            {
                // Rejecting null keeps an object available for lock(_bitmap) in OnPaint.
                if (value == null)
                {
                    throw new ArgumentNullException();
                }

                _bitmap = value;
                Invalidate();
            }
        }

        public PhotoControl()
		{
            bool succeeded = false;
			// The flag is set only after every step has succeeded. If any step throws, the control
			// is disposed before the exception propagates.
			try
            {
				InitializeComponent();
                // The blank default picture matches the control's designed size of 640 by 480.
                _bitmap = new Bitmap(640, 480, System.Drawing.Imaging.PixelFormat.Format24bppRgb);
                DoubleBuffered = true;
                _event = new AutoResetEvent(false);
                _shutdownEvent = new ManualResetEvent(false);
                succeeded = true;
			}
			finally
            {
				if (!succeeded)
                {
					base.Dispose(true);
				}
			}
		}

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(Boolean disposing)
		{
            if (disposing)
            {
                try
                {
                    if (components != null)
                        components.Dispose();
                }
                finally
                {
                    // The handle is destroyed here, which ends the repaint thread, so the events
                    // it waits on can be closed after it.
                    base.Dispose(true);
                    _event.Close();
                    _shutdownEvent.Close();
                }
            }
            else
            {
                base.Dispose(false);
            }
		}

        private void ThreadProc()
        {
            while (true)
            {
                WaitHandle[] wait = new WaitHandle[2];
                wait[0] = _shutdownEvent;
                wait[1] = _event;
                // WaitAny returns the lowest signalled index, so shutdown at index 0 wins when
                // both events are set.
                if (WaitHandle.WaitAny(wait) == 0)
                {
                    break; // else data changed
                }
                // Without a window handle there is nothing to repaint.
                if (IsHandleCreated)
                {
                    Invalidate();
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            lock (_bitmap) // lock since threaded
            {
                e.Graphics.DrawImage(_bitmap, ClientRectangle);
            }
        }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated (e);
            // The thread starts only outside the designer. OnHandleDestroyed uses the same check,
            // so it joins only a thread that exists.
            if (!DesignMode)
            {
                // A handle destroyed before left the shutdown event set; the new thread must wait.
                _shutdownEvent.Reset ();
                _thread = new Thread (new ThreadStart(ThreadProc));
                // A background thread cannot keep the process alive.
                _thread.IsBackground = true;
                _thread.Start ();
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            if (!DesignMode)
            {
                // The event must be set before Join. Otherwise Join waits forever on a thread
                // blocked in WaitAny.
                _shutdownEvent.Set ();
                _thread.Join ();
            }
            base.OnHandleDestroyed (e);
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		protected void InitializeComponent()
		{
            this.SuspendLayout();
			this.Name = "PhotoControl";
			this.Size = new System.Drawing.Size(640, 480);
            this.ResumeLayout(false);

		}
		#endregion

	}
}
