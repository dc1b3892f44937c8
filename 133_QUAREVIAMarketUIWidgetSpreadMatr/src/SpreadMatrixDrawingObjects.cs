/*
 * Keeps the GDI+ fonts, text format, a single brush and a single pen used to paint the spread
 * matrix, all derived from a SpreadMatrixStyle. Each brush or pen property returns the same shared
 * instance re-tuned to the requested colour and width. A caller must therefore finish with one
 * result before asking for another. Fonts and the text format are rebuilt whenever the style
 * raises Changed. Dispose unsubscribes from the style and releases the brush, pen, format and
 * fonts.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Nugget;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix
{
	internal class SpreadMatrixDrawingObjects : IDisposable
	{
		/// <summary>
		/// Dash and gap lengths for the focus frame, in multiples of the pen width.
		/// </summary>
		private readonly float[] _focusDashPattern = new float[] { 2, 1 };

		private readonly SpreadMatrixStyle _style;
		/// <summary>
		/// One brush and one pen are shared by all properties and mutated per request, rather than
		/// a new object being created per call.
		/// </summary>
		private SolidBrush _solidBrush = new SolidBrush(Color.Empty);
		private Pen _pen = new Pen(Color.Empty);
		private Font _tradingToolBarFont;
		private Font _strategyColumnLabelFont;
		private Font _headerFont;
		private StringFormat _intersectionElementTextFormat;

		public SpreadMatrixDrawingObjects(SpreadMatrixStyle style)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(style, "style");
			_style = style;
			initialize();
			_style.Changed += spreadMatrixStyle_Changed;
		}

		public Font TradingToolBarFont
		{
			[DebuggerStepThrough]
			get { return _tradingToolBarFont; }
		}

		public Font StrategyColumnLabelFont
		{
			[DebuggerStepThrough]
			get { return _strategyColumnLabelFont; }
		}

		public Font HeaderFont
		{
			[DebuggerStepThrough]
			get { return _headerFont; }
		}

		public StringFormat IntersectionElementTextFormat
		{
			[DebuggerStepThrough]
			get { return _intersectionElementTextFormat; }
		}

		public Brush BackgroundBrush
		{
			get { return getSolidBrush(_style.BackgroundColor); }
		}

		public Brush GridLineBrush
		{
			get { return getSolidBrush(_style.GridLineColor); }
		}

		public Brush StrategyColumnLabelBrush
		{
			get { return getSolidBrush(_style.StrategyColumnLabelTextColor); }
		}

		public Brush IntersectionElementTextBrush
		{
			get { return getSolidBrush(_style.IntersectionElementTextColor); }
		}

		public Pen HighlightingPen
		{
			get { return getPen(_style.HighlightingColor, _style.HighlightingFrameBorderWidth); }
		}

		public Pen HighlightingRootPen
		{
			get { return getPen(_style.HighlightingColor, _style.HighlightingRootFrameBorderWidth); }
		}

		public Pen SelectionWithFocusPen
		{
			get { return getPen(_style.SelectionColorWithFocus, _style.SelectionFrameBorderWidthWithFocus); }
		}

		public Pen SelectionDependentIndeciesPen
		{
			get { return getPen(_style.SelectionColorWithFocus, _style.SelectionFrameForDependentIndicesWidth); }
		}

		public Pen SelectionWithoutFocusPen
		{
			get { return getPen(_style.SelectionColorWithoutFocus, _style.SelectionFrameBorderWidthWithoutFocus); }
		}

		public Pen GetFocusPen(TradingEntityType tradingEntityType)
		{
			return getPen(_style.GetFocusColor(tradingEntityType), _style.FocusingFrameWidth, DashStyle.Custom, _focusDashPattern);
		}

		public Pen GridLinePen
		{
			get { return getPen(_style.GridLineColor, _style.GridBorderWidth); }
		}

		public Pen OutrightFramePen
		{
			get { return getPen(_style.OutrightFrameColor, _style.OutrightFrameBorderWidth); }
		}

		/// <summary>
		/// Settings are reassigned only when colour, width or dash style differ from the current
		/// ones, so repeated requests for the same pen leave it untouched. The dash pattern is
		/// applied only for a custom style with a pattern given.
		/// </summary>
		private Pen getPen(Color color, int penWidth, DashStyle dashStyle, float[] dashPattern)
		{
			if (_pen.Color != color
				|| _pen.Width != penWidth
				|| _pen.DashStyle != dashStyle)
			{
				_pen.Color = color;
				_pen.Width = penWidth;
				_pen.DashStyle = dashStyle;
				if (dashStyle == DashStyle.Custom
					&& dashPattern != null)
				{
					_pen.DashPattern = dashPattern;
				}
			}
			return _pen;
		}

		private Pen getPen(Color color, int penWidth)
		{
			return getPen(color, penWidth, DashStyle.Solid, null);
		}

		/// <summary>
		/// The colour is reassigned on every call, so the brush reflects the latest style colour.
		/// </summary>
		private Brush getSolidBrush(Color color)
		{
			_solidBrush.Color = color;
			return _solidBrush;
		}

		/// <summary>
		/// Fonts are released and then recreated from the updated style data.
		/// </summary>
		private void spreadMatrixStyle_Changed(object sender, EventArgs e)
		{
			disposeUpdateableObjects();
			initialize();
		}

		/// <summary>
		/// Intersection text is centred both ways, kept on one line, not clipped, and trimmed with
		/// an ellipsis when it does not fit.
		/// </summary>
		private void initialize()
		{
			_tradingToolBarFont = _style.TradingToolBarFontData.CreateFont();
			_strategyColumnLabelFont = _style.StrategyColumnLabelFontData.CreateFont();
			_headerFont = _style.HeaderFontData.CreateFont();
			_intersectionElementTextFormat = new StringFormat(StringFormat.GenericTypographic);
			_intersectionElementTextFormat.Alignment = StringAlignment.Center;
			_intersectionElementTextFormat.LineAlignment = StringAlignment.Center;
			_intersectionElementTextFormat.Trimming = StringTrimming.EllipsisCharacter;
			StringFormatFlags flags = StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			_intersectionElementTextFormat.FormatFlags = flags;
		}

		/// <summary>
		/// Fonts are released here because they are rebuilt on every style change.
		/// </summary>
		private void disposeUpdateableObjects()
		{
			SpreadNuggetPaint.DisposeObject(ref _tradingToolBarFont);
			SpreadNuggetPaint.DisposeObject(ref _strategyColumnLabelFont);
			SpreadNuggetPaint.DisposeObject(ref _headerFont);
		}

		/// <summary>
		/// The brush and pen outlive style changes; they are released only on Dispose.
		/// </summary>
		private void disposeNotUpdateableObjects()
		{
			SpreadNuggetPaint.DisposeObject(ref _solidBrush);
			SpreadNuggetPaint.DisposeObject(ref _pen);
			SpreadNuggetPaint.DisposeObject(ref _intersectionElementTextFormat);
		}

		public void Dispose()
		{
			// Unsubscribing first stops a late Changed from recreating fonts after disposal.
			_style.Changed -= spreadMatrixStyle_Changed;
			disposeNotUpdateableObjects();
			disposeUpdateableObjects();
		}
	}
}
