using System;
using System.Collections.Generic;
using QUAREVIA.Framework.UI.Rendering.GDIPlusRenderer;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// The render manager of an application: one GDI+ renderer for each target type, canvases of
	/// layers on a renderer, and recorded batches of drawing calls. GDI+ is the only renderer this
	/// manager has, for the screen as for the printer.
	/// </summary>
	public class RenderManagerImpl : IRenderManager
	{
		private readonly Func<string, IRenderMeasureInstrument> _measureInstrumentFactory;
		private readonly Dictionary<RenderTargetType, IRenderer> _renderers;
		private readonly object _syncRoot = new object();

		/// <summary>
		/// Initializes a new instance of the <see cref="RenderManagerImpl"/> class.
		/// </summary>
		/// <param name="measureInstrumentFactory">Creates the measure instrument of a name; null
		/// when rendering is not measured.</param>
		public RenderManagerImpl(Func<string, IRenderMeasureInstrument> measureInstrumentFactory)
		{
			_measureInstrumentFactory = measureInstrumentFactory;
			_renderers = new Dictionary<RenderTargetType, IRenderer>();
		}

		public bool IsRendererTypeAvailable(RendererType rendererType)
		{
			return rendererType == RendererType.GDIPLUS;
		}

		public RendererType GetRendererType(RenderTargetType renderTargetType)
		{
			return GetRenderer(renderTargetType).RendererType;
		}

		/// <summary>
		/// The renderer of a target type; every call for the same type gives the same renderer, so
		/// callers on several threads lock its SyncRoot around a frame.
		/// </summary>
		public IRenderer GetRenderer(RenderTargetType renderTargetType)
		{
			lock (_syncRoot)
			{
				IRenderer renderer;
				if (!_renderers.TryGetValue(renderTargetType, out renderer))
				{
					renderer = new GDIPlusRendererImpl();
					_renderers.Add(renderTargetType, renderer);
				}
				return renderer;
			}
		}

		/// <summary>
		/// A new canvas whose layers are made by <paramref name="renderer"/> where it has layers of
		/// its own, and otherwise record their drawing calls.
		/// </summary>
		public ICanvas CreateCanvas(IRenderer renderer)
		{
			return new Canvas(renderer);
		}

		/// <summary>
		/// A new, empty recording of drawing calls.
		/// </summary>
		public IBatchGraphics CreateBatchGraphics()
		{
			return new GenericLayer(string.Empty, ZOrderLevel.Background);
		}

		/// <summary>
		/// The measure instrument of <paramref name="name"/>; null when rendering is not measured.
		/// </summary>
		public IRenderMeasureInstrument CreateRenderMeasureInstrument(string name)
		{
			return _measureInstrumentFactory != null ? _measureInstrumentFactory(name) : null;
		}
	}
}
