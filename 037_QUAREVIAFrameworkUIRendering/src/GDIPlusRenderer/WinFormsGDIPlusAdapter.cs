using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace QUAREVIA.Framework.UI.Rendering.GDIPlusRenderer
{
	/// <summary>
	/// Paints onto a WinFormsControl through the Graphics cached by the control, and allows one
	/// render at a time per adapter.
	/// </summary>
	class WinFormsGDIPlusAdapter : IGDIPlusRenderTarget
	{
		#region Members

		Graphics _graphics;
		WinFormsControl _control;

		#endregion

		#region Constructors

		public WinFormsGDIPlusAdapter(WinFormsControl control)
		{
			_control = control;
		}

		#endregion

		#region IGDIPlusRenderTarget Members

		public Graphics BeginRender()
		{
			if (_control.IsDisposed)
				throw new InvalidOperationException("Control is disposed already - cannot render"); 

			if (_graphics != null)
				throw new InvalidOperationException("The rendering was already started");

			// The Graphics belongs to the control; this adapter holds it but never disposes it.
			_graphics = _control.CachedGraphics;
			if (_graphics == null)
				throw new InvalidOperationException("WinFormsControl is not ready for painting");

			return _graphics;
		}

		/// <summary>
		/// Checks that BeginRender succeeded and clears _graphics, so a later BeginRender on
		/// the same adapter can start a new render.
		/// </summary>
		public void EndRender()
		{
			if (_graphics == null)
				throw new InvalidOperationException("The rendering was not started yet");

			_graphics = null;
		}

		#endregion
	}
}
