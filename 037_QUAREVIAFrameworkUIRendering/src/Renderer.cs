using System.Drawing;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Base of the renderers. Between <see cref="BeginRender"/> and <see cref="EndRender"/> it
	/// holds the measure instrument of the frame, and the renderer reports to it each change of
	/// its drawing state and each primitive it draws.
	/// </summary>
	public abstract class Renderer : IRenderer
	{
		private readonly object _syncRoot = new object();
		private IRenderMeasureInstrument _measureInstrument;

		/// <summary>
		/// Lock it around a BeginRender and EndRender pair when more than one thread may render.
		/// </summary>
		public object SyncRoot
		{
			get { return _syncRoot; }
		}

		public abstract IRender RenderInterface { get; }

		public abstract RendererType RendererType { get; }

		public abstract string LayerType { get; set; }

		public abstract bool IsTargetTypeSupported(RenderTargetType targetType);

		public abstract ILayer CreateSpecificLayer(string layerID, ZOrderLevel level, Size extents);

		/// <summary>
		/// Starts a frame: the measure instrument (null when the frame is not measured) hears of
		/// the frame's state changes and primitives until <see cref="EndRender"/>.
		/// </summary>
		/// <param name="renderTarget">The target to draw into.</param>
		/// <param name="measureInstrument">Measure instrument of the frame, or null.</param>
		public virtual void BeginRender(object renderTarget, IRenderMeasureInstrument measureInstrument)
		{
			_measureInstrument = measureInstrument;
			if (_measureInstrument != null)
				_measureInstrument.BeginFrameRendering();
		}

		/// <summary>
		/// Ends the frame started by <see cref="BeginRender"/>.
		/// </summary>
		public virtual void EndRender()
		{
			if (_measureInstrument != null)
			{
				_measureInstrument.EndFrameRendering();
				_measureInstrument = null;
			}
		}

		/// <summary>
		/// Tells the frame's measure instrument that the drawing state changed.
		/// </summary>
		protected void OnRenderStateChanged()
		{
			if (_measureInstrument != null)
				_measureInstrument.NotifyRenderStateChanged();
		}

		/// <summary>
		/// Tells the frame's measure instrument that primitives were drawn.
		/// </summary>
		/// <param name="primitiveType">Type of the primitives.</param>
		/// <param name="primitiveCount">Number of the primitives.</param>
		protected void OnPrimitiveDrawn(RenderPrimitiveType primitiveType, int primitiveCount)
		{
			if (_measureInstrument != null)
				_measureInstrument.NotifyPrimitiveDraw(primitiveType, primitiveCount);
		}
	}
}
