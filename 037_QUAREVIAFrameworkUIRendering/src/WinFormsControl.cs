using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Security;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Provides basic support for rendering using <see cref="IRenderer"/> object within Windows.Form.Control.
	/// This type is inherited from <see cref="Control"/>.
	/// </summary>
	[DesignerAttribute("System.Windows.Forms.Design.ControlDesigner"),DesignerAttribute("System.Windows.Forms.Design.UserControlDocumentDesigner", typeof(IRootDesigner)), DesignerCategory("UserControl")]
	[SuppressUnmanagedCodeSecurity]
	public abstract class WinFormsControl : Control, IRenderTarget
	{
		#region Members
		private IRenderableDocument _renderDocument;
		private Graphics _cachedGraphics;
		private Rectangle? _pendingSizeChange = null;
		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public WinFormsControl() : base()
		{
		// Opaque and AllPaintingInWmPaint mean the background is never erased, so each paint must
		// cover the whole client area itself. OptimizedDoubleBuffer paints off screen first and
		// then shows the finished frame, so partly drawn frames are not seen.
		SetStyle(ControlStyles.ContainerControl | ControlStyles.UserPaint |
				 ControlStyles.Opaque | ControlStyles.Selectable |
				 ControlStyles.AllPaintingInWmPaint |
		         ControlStyles.OptimizedDoubleBuffer, true);
		}
		#endregion
		#region Public methods
		/// <summary>
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		/// <param name="disposing">true or false indicating whether or not to dispose of managed resources</param>
		protected override void Dispose(bool disposing)
		{
			// Detaching from the document's Invalidated event stops the document from keeping a
			// disposed control alive or asking it to repaint.
			if (disposing)
			{
				if (_renderDocument != null)
				{
					_renderDocument.Invalidated -= this.OnDocumentInvalidated;
					_renderDocument = null;
				}
			}
			base.Dispose(disposing);
		}
		#endregion
		#region Public properties

		/// <summary>
		/// Provides direct access to the render target.
		/// Each time <see cref="OnPaint"/> message is triggered cached graphics is set to <see cref="PaintEventArgs.Graphics"/>.
		/// Cached graphics is cleared (null) at the end of the paint.
		/// </summary>
		public virtual Graphics CachedGraphics
		{
			get { return _cachedGraphics; }
		}

		/// <summary>
		/// Provides access to GDI+ <see cref="IRenderer"/> member to render content.
		/// </summary>
		protected abstract IRenderer Renderer { get; }

		/// <summary>
		/// Provides access to the render measurement instrument
		/// </summary>
		protected virtual IRenderMeasureInstrument MeasureInstrument
		{
			get
			{
				IRenderMeasureInstrument result = null;
				if (_renderDocument != null)
					result = _renderDocument.MeasureInstrument;
				return result;
			}
		}

		/// <summary>
		/// Render content.
		/// </summary>
		[Browsable(false)]
		public IRenderableDocument RenderDocument
		{
			get
			{
				return _renderDocument;
			}
			set
			{
				// Assigning the same document again does nothing. Otherwise the old document is
				// unsubscribed first, so it can no longer trigger repaints or keep this control
				// reachable through its event.
				if (_renderDocument != value)
				{
					if (_renderDocument != null)
					{
						_renderDocument.Invalidated -= this.OnDocumentInvalidated;
						_renderDocument = null;
						_pendingSizeChange = null;
					}

					_renderDocument = value;
					if (_renderDocument != null)
					{
						_renderDocument.Invalidated += this.OnDocumentInvalidated;
						// Without a window handle the size is not pushed here. OnHandleCreated
						// pushes it later.
						if (IsHandleCreated)
       						_renderDocument.SetDocumentRenderSize(RenderSize);
					}
				}

			}
		}
		#endregion //Public properties
		#region Protected methods
		/// <summary>
		/// Renders the control.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.PaintEventArgs"/> that contains the event data. </param>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

         // A resize is only recorded in OnSizeChanged and is passed to the document here, before
         // drawing, so the document gets the size once per paint. The field is cleared afterwards
         // so the same size is not applied twice.
         if( _pendingSizeChange != null )
         {
            _renderDocument.SetDocumentRenderSize( _pendingSizeChange.Value );
            _pendingSizeChange = null;
         }

			// CachedGraphics is non-null only during this paint. Outside OnPaint it returns null.
			_cachedGraphics = e.Graphics;

         // A zero-sized client area, as when the window is minimized, is not drawn. With no
         // document set, the frame stays unpainted because the control is opaque.
         if (_renderDocument != null && Width > 0 && Height > 0)
            OnContentRender();

			_cachedGraphics = null;
		}

		/// <summary>
		/// Renders the Control content.
		/// </summary>
		protected virtual void OnContentRender()
		{
			// The frame measurement starts before the lock, so the measured time includes any wait
			// for another thread holding SyncRoot.
			IRenderer renderer = Renderer;
			IRenderMeasureInstrument measureInstrument = MeasureInstrument;
			if (measureInstrument != null)
				measureInstrument.BeginFrameRendering();

			lock (renderer.SyncRoot)
			{
				// EndRender sits in finally so the renderer's target is released even when the
				// document throws while drawing.
				try
				{
					renderer.BeginRender(this, measureInstrument);
					if (renderer != null)
						OnDocumentRender(renderer.RenderInterface, null, RenderingPriority.Lowest);
				}
				finally
				{
					renderer.EndRender();
				}
			}

			if (measureInstrument != null)
				measureInstrument.EndFrameRendering();

		}

		/// <summary>
		/// Called to render the document.
		/// </summary>
		/// <param name="render">Rendering interface</param>
		/// <param name="properties">Rendering properties</param>
		/// <param name="priority">Rendering priorities</param>
		protected virtual void OnDocumentRender(IRender render, IRenderPropertiesProvider properties,
			RenderingPriority priority)
		{
			RenderDocument.Render(render, properties, priority);
		}

		#region User input handling

		/// <summary>
		/// Provides access to the user input event via .NET event mechanism.
		/// </summary>
		public event EventHandler<UserInputEventArgs> UserEvent
		{
			add
			{
				_userEvent += value;
			}
			remove
			{
				_userEvent -= value;
			}
		}
		private event EventHandler<UserInputEventArgs> _userEvent;

		/// <summary>
		/// When overridden by a derived class, raises the <see cref="UserEvent"/> event.
		/// </summary>
		/// <param name="args">A <see cref="QUAREVIA.Framework.UI.Rendering.UserInputEventArgs"/> that contains the event data.</param>
		protected virtual void OnUserEvent(UserInputEventArgs args)
		{
			if (_userEvent != null)
				_userEvent(this, args);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data. </param>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// The base handler runs first, so ordinary Control event subscribers see the input
			// before UserEvent listeners do.
			base.OnMouseDown(e);
			UserInputEventArgs<MouseEventArgs> args = new UserInputEventArgs<MouseEventArgs>(
				UserInputType.MouseDown, e, Control.ModifierKeys);
			OnUserEvent(args);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseUp"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data. </param>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			UserInputEventArgs<MouseEventArgs> args = new UserInputEventArgs<MouseEventArgs>(
				UserInputType.MouseUp, e, Control.ModifierKeys);
			OnUserEvent(args);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseMove"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data. </param>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			UserInputEventArgs<MouseEventArgs> args = new UserInputEventArgs<MouseEventArgs>(
				UserInputType.MouseMove, e, Control.ModifierKeys);

			OnUserEvent(args);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseLeave"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.EventArgs"/> that contains the event data. </param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			UserInputEventArgs<EventArgs> args = new UserInputEventArgs<EventArgs>(
				UserInputType.MouseLeave, e, Control.ModifierKeys);

			OnUserEvent(args);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data. </param>
		/// <remarks>
		/// To handle odd instances when a [mouse down], [mouse up] and [mouse click]
		/// isn't generated by the keyboard navigation, when a control doesn't have focus and its label
		/// is selected by the keyboard operation, on which user expects a click event, 
		/// this method is overridden and its generation of user click events is restricted to <c>MouseEventArgs</c>
		/// clicks only.
		/// </remarks>
		protected override void OnMouseClick( MouseEventArgs e)
		{
			base.OnMouseClick(e);
			UserInputEventArgs<MouseEventArgs> args = new UserInputEventArgs<MouseEventArgs>(
				UserInputType.MouseClick, e, Control.ModifierKeys);
			OnUserEvent(args);
		}

		/// <summary>
		/// Raises the <see cref="Control.MouseDoubleClick"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data. </param>
		/// <remarks>
		/// To handle odd instances when a [mouse down], [mouse up] and [mouse click]
		/// isn't generated by the keyboard navigation, when a control doesn't have focus and its label
		/// is selected by the keyboard operation, on which user expects a click event, 
		/// this method is overridden and its generation of user click events is restricted to <c>MouseEventArgs</c>
		/// clicks only.
		/// </remarks>
		protected override void OnMouseDoubleClick( MouseEventArgs e)
		{
			base.OnMouseDoubleClick(e);
			UserInputEventArgs<MouseEventArgs> args = new UserInputEventArgs<MouseEventArgs>(
				UserInputType.MouseDoubleClick, e, Control.ModifierKeys);
			OnUserEvent(args);
		}


		/// <summary>
		/// Raises the <see cref="Control.MouseWheel"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.MouseEventArgs"/> that contains the event data. </param>
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			UserInputEventArgs<MouseEventArgs> args = new UserInputEventArgs<MouseEventArgs>(
				UserInputType.MouseWheel, e, Control.ModifierKeys);
			OnUserEvent(args);
		}

		/// <summary>
		/// Raises the <see cref="Control.KeyDown"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.KeyEventArgs"/> that contains the event data. </param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			UserInputEventArgs<KeyEventArgs> args = new UserInputEventArgs<KeyEventArgs>(
				UserInputType.KeyDown, e, Control.ModifierKeys);
			OnUserEvent(args);
		}

		/// <summary>
		/// Raises the <see cref="Control.KeyPress"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.KeyPressEventArgs"/> that contains the event data. </param>
		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			UserInputEventArgs<KeyPressEventArgs> args = new UserInputEventArgs<KeyPressEventArgs>(
				UserInputType.KeyPress, e, Control.ModifierKeys);
			OnUserEvent(args);
		}
		/// <summary>
		/// Raises the <see cref="Control.KeyUp"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.Windows.Forms.KeyEventArgs"/> that contains the event data. </param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			UserInputEventArgs<KeyEventArgs> args = new UserInputEventArgs<KeyEventArgs>(
				UserInputType.KeyUp, e, Control.ModifierKeys);
			OnUserEvent(args);
		}
		#endregion

		/// <summary>
		/// Causes control to set document extents.
		/// </summary>
		/// <param name="e"><see cref="EventArgs"/> object that contains information about the event</param>
		protected override void OnHandleCreated(EventArgs e)
		{
			// This is where a document that was assigned before the handle existed first receives
			// its render size.
			base.OnHandleCreated(e);
			if (_renderDocument != null)
				_renderDocument.SetDocumentRenderSize(RenderSize);
		}

		/// <summary>
		/// When overridden in a derived class, lets the parent control respond to the <see cref="Control.SizeChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		protected override void OnSizeChanged(EventArgs e)
		{
			// A size is only queued once the handle exists. Before that, OnHandleCreated supplies
			// the size.
			if (_renderDocument != null && IsHandleCreated)
				_pendingSizeChange = RenderSize;
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Called by DocumentInvalidated callback from Document type when it performs
		/// invalidation. This will cause control to repaint.
		/// </summary>
		/// <param name="sender">Not used</param>
		/// <param name="e">Not used</param>
		protected virtual void OnDocumentInvalidated(Object sender, DocumentInvalidatedEventArgs e)
		{
			// Invalidate only queues a paint, so several invalidations before the next paint
			// collapse into a single redraw.
			Invalidate();
		}
		#endregion //Protected methods
		#region Protected properties

		/// <summary>
		/// Provides access to the size of the render target.
		/// </summary>
		protected Rectangle RenderSize
		{
			// This is the client area, so it always starts at 0,0 and excludes any borders.
			get { return ClientRectangle; }
		}
		#endregion //Protected properties
	}
}
