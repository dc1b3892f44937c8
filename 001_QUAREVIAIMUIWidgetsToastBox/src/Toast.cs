/*
 * Implements the toast popup: a frame hosting a ToastBoxControl, tagged with a window property so
 * any process's LocationMonitor recognises it. FormAnimator calls the open hooks, which register
 * the toast with LocationManager and, for limited-life toasts, with LifetimeGovernor. Close
 * requests are cancelled and turned into a queued fade-out until that fade finishes. Closing
 * unregisters the toast so later toasts slide into its slot.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

namespace QUAREVIA.IM.UI.Widgets.ToastBox
{
	public sealed class Toast : AnimatedForm, IMovingWindow, IControllableLifetime
	{
		/// <summary>
		/// Compares the window's __WindowType property with the value the constructor stores.
		/// </summary>
		public static bool WindowIsToastDialog(IntPtr hWnd)
		{
			return (WndProp.GetProp(hWnd, _propertyName) == _propertyValue);
		}
		private static readonly string _propertyName = "__WindowType";
		private static readonly int _propertyValue = "AbstractToastDialog".GetHashCode();
		private WndProp _props;
		private const int _defaultDuration = 5;
		private bool _hasLimitedLife;
		public Toast(string caption, string body, Image picture, IToastDialogParameters parameters,
			Icon icon,
			bool hasLimitedLife,
			EventHandler onMouseClick)
		{
			if (caption == null)
			{
				throw new ArgumentException("caption");
			}

			if (parameters == null)
			{
				throw new ArgumentException("parameters");
			}

			this._control = new ToastBoxControl();
			this._control.Location = new Point(0, 0);
			this._control.Dock = DockStyle.Fill;
			this._control.Body = body;
			this.SetPicture(picture);
			this._control.MouseDown += this.onMouseDown;
			this.PanelView.Controls.Add(this._control);
			StartPosition = FormStartPosition.Manual;
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			Caption.IconShadowVisibility = false;
			Caption.Icon = icon;
			Text = caption;
			this._onMouseClick = onMouseClick;
			// Every toast starts with a 5-second lifetime; SetDuration changes it only for
			// limited-life toasts.
			_duration = TimeSpan.FromSeconds(_defaultDuration);
			_hasLimitedLife = hasLimitedLife;
			// Reading Handle creates the native window if needed, so the tag exists before the
			// toast is shown.
			_props = new WndProp(Handle);
			_props.AddProperty(_propertyName, _propertyValue);
			_parameters = parameters;
		}

		public void SetClickHandler(EventHandler newHandler)
		{
			if (newHandler == null)
			{
				throw new ArgumentNullException("newHandler");
			}
			this._onMouseClick = newHandler;
		}

		public void SetBody(string body)
		{
			if (body == null)
			{
				throw new ArgumentException("body can't be null.");
			}

			this._control.Body = body;
		}

		public void SetSubject(string subject)
		{
			if (subject == null)
			{
				throw new ArgumentException("subject can't be null.");
			}

			this.Text = subject;
		}

		public void SetPicture(Image picture)
		{
			if (picture != null)
			{
				this._control.pictureBox1.Image = picture;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this._control != null)
				{
					this._control.MouseDown -= this.onMouseDown;
					this._control.Dispose();
					this._control = null;
				}
				if (_props != null)
				{
					_props.Dispose();
					_props = null;
				}
			}
			base.Dispose (disposing);
		}

		public IToastDialogParameters Params
		{
			get
			{
				return _parameters;
			}
		}

		public void SetDuration(TimeSpan ts)
		{
			if (_hasLimitedLife)
			{
				_duration = ts;
			}
		}
		/// <summary>
		/// IsAlive measures from here, so calling this restarts the countdown.
		/// </summary>
		public void RefreshLifetime()
		{
			_startTime = DateTime.Now;
		}

		public void SetMouseHandlerFrom(Toast t)
		{
			_onMouseClick = t._onMouseClick;
		}

		public ToastBoxControl Control
		{
			get
			{
				return _control;
			}
		}

		#region private fields and methods
		private ToastBoxControl _control;

		private TimeSpan _duration;
		private IMovingWindow _previous;
		private IMovingWindow _next;
		private DateTime _startTime;
		private bool _inAnimation;
		private IToastDialogParameters _parameters;
		private EventHandler _onMouseClick;
		private bool _closeAnimationFinished;

		/// <summary>
		/// Fires the click handler with the toast as sender, then starts closing; the control
		/// forwards clicks on its labels and picture here.
		/// </summary>
		private void onMouseDown(object sender, MouseEventArgs e)
		{
			if (_onMouseClick != null)
			{
				_onMouseClick(this, e);
			}
			this.Close();
		}

		protected override void UpdateCaptionPosition()
		{
			base.UpdateCaptionPosition ();
			if (Caption != null)
			{
				Caption.ForeColor = Color.FromArgb(51, 51, 51);
			}
		}

		protected override void WndProc(ref Message m)
		{
			const int WM_SYSCOMMAND = 0x112;
			const int SC_CLOSE = 0xF060;

			if (m.Msg == WM_SYSCOMMAND)
			{
				if (m.WParam.ToInt32() == SC_CLOSE)
				{
					return; // prevent system close on alt+F4
				}
			}

			const int WM_NCLBUTTONDOWN = 0xA1;
			const int HTCAPTION = 0x2;
			if (m.Msg == WM_NCLBUTTONDOWN)
			{
				if (m.WParam.ToInt32() == HTCAPTION)
				{
					return; // prevent window moving on non-client left button click
				}
			}

			// Blocking drags keeps the window's rectangle aligned with the cells fillMatrix
			// computes.
			const int WM_MOVING = 0x216;
			if (m.Msg == WM_MOVING)
			{
				return; // prevent window moving
			}

			base.WndProc (ref m);
		}

		#region Methods, called by the FormAnimator
		/// <summary>
		/// Register sets the coordinates before _inAnimation is raised, so the window moves to its
		/// cell at once; moves made during the slide are only recorded.
		/// </summary>
		public void BeforeOpenAnimation(object sender, EventArgs e)
		{
			this._parameters.BeforeOpen();
			LocationManager.Instance.Register(this);
			this._inAnimation = true;
		}

		/// <summary>
		/// Applies any position recorded during the slide, starts the lifetime clock, and hands
		/// limited-life toasts to LifetimeGovernor.
		/// </summary>
		public void AfterOpenAnimation(object sender, EventArgs e)
		{
			this._inAnimation = false;
			this.Location = _coordinates;
			RefreshLifetime();
			if (_hasLimitedLife)
			{
				LifetimeGovernor.Instance.AddItem(this);
			}
		}

		public void BeforeCloseAnimation(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Lets the next Close pass through OnClosing.
		/// </summary>
		public void AfterCloseAnimation(object sender, EventArgs e)
		{
			this._closeAnimationFinished = true;
		}

		#endregion
		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed (e);
			LocationManager.Instance.Unregister(this);
			this._parameters.AfterClosed();
		}

		/// <summary>
		/// Until the fade has finished, every close is cancelled and a fade-out is queued. A toast
		/// still within its lifetime counts as a user action and fades first; an expired one waits
		/// its turn.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			base.OnClosing (e);

			if (!this._closeAnimationFinished)
			{
				e.Cancel = true;
				FormAnimator.Instance.CloseForm(this, this.IsAlive);
			}
		}
		#endregion

		#region IMovingWindow Members

		public IMovingWindow Previous
		{
			get
			{
				return this._previous;
			}
			set
			{
				this._previous = value;
			}
		}

		public IMovingWindow Next
		{
			get
			{
				return this._next;
			}
			set
			{
				this._next = value;
			}
		}

		/// <summary>
		/// Moves the successor into this toast's current slot before taking p: with A at p1 and B
		/// at p2, A.MoveTo(p0) moves B to p1, then A to p0.
		/// </summary>
		public void MoveTo(Point p)
		{
			if (this.Next != null)
			{
				this.Next.MoveTo(this.Coordinates);
			}
			this.Coordinates = p;
		}

		public Point Coordinates
		{
			get
			{
				return this._coordinates;
			}
			// During the open slide the position is only stored; AfterOpenAnimation applies it.
			set
			{
				this._coordinates = value;
				if (!this._inAnimation)
				{
					this.Location = value;
				}
			}
		}

		Size IMovingWindow.Size
		{
			get
			{
				return base.Size;
			}
			set
			{
				base.Size = value;
			}
		}

		#endregion

		#region IControllableLifetime Members

		/// <summary>
		/// With a 5-second duration, this is false 6 seconds after RefreshLifetime.
		/// </summary>
		public bool IsAlive
		{
			get
			{
				return this._hasLimitedLife && !this.IsDisposed && (DateTime.Now - this._startTime < this._duration);
			}
		}

		/// <summary>
		/// Expiry is decided by the parameters object, not by IsAlive.
		/// </summary>
		public bool CheckTime()
		{
			return this._parameters.CheckTime();
		}

		public void Shutdown()
		{
			this.Close();
		}

		#endregion

		private Point _coordinates;
    }
}
