/*
 * Shows a non-interactive SpreadMatrixControl, fed by mock services and a sample model, for
 * preview images. The inner control is not added as a child; this control draws it into a
 * BufferedGraphics and copies that buffer to the target on each paint. The _invalidated flag
 * decides whether the buffer is redrawn: invalidation, resizing, preference changes and
 * trading-mode or view-type switches set it, and OnPaint clears it after redrawing. Resizing drops
 * the buffer and scaling rebuilds it, so its size and scale follow this control.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
	public class SpreadMatrixPreview : Control
	{
		public static readonly Size PreviewBitmapSizeInTable = new Size(394, 197);
		public static readonly Size PreviewBitmapSizeInPyramid = new Size(394, 197);

		public SpreadMatrixPreview(SpreadMatrixViewType type)
		{
			_spreadMatrixControl = new SpreadMatrixControl(
				type,
				null,
				null,
				new MockOrderGraphics(),
                null,
                new MockOrdPosTrkUtility(),
                new MockTradingStateProvider());
			_spreadMatrixControl.IsViewScrollable = false;
			_spreadMatrixControl.IsTradingToolBarEnabled = false;
			_spreadMatrixControl.Enabled = false;

			customisePreferences();

			// Attached after customisePreferences, so only later preference changes trigger
			// UpdateImage.
			PreferencesTable.Changed += preferencesTable_Changed;

			_spreadMatrixControl.InitializePreview(type, MockSpreadResolver.CreateSampleModel(type));
			_spreadMatrixControl.Size = ClientSize;
		}

		private void preferencesTable_Changed(object sender, EventArgs e)
		{
		    UpdateImage();
		}

		public SpreadMatrixPreview()
			: this(SpreadMatrixViewType.Table)
		{
		}

		public PreferencesTable PreferencesTable
		{
			get { return ((ISpreadMatrix)_spreadMatrixControl).PreferencesTable; }
		}

		public Size PreferredSize
		{
			get { return _spreadMatrixControl.Size; }
		}

		public bool IsTradingOn
		{
			get { return ((ISpreadMatrix)_spreadMatrixControl).IsTradingModeOn; }
			set
			{
			    // Acting only on a real change keeps a repeated assignment from calling
			    // SwitchTradingMode and redrawing.
			    if (value != ((ISpreadMatrix)_spreadMatrixControl).IsTradingModeOn)
			    {
			        ((ISpreadMatrix)_spreadMatrixControl).SwitchTradingMode();
			        UpdateImage();
			    }
			}
		}

		public SpreadMatrixViewType ViewType
		{
			get { return _spreadMatrixControl.ViewType; }
			set
			{
				if (_spreadMatrixControl.ViewType != value)
				{
					_spreadMatrixControl.InitializePreview(value, MockSpreadResolver.CreateSampleModel(value));
					UpdateImage();
				}
			}
		}

		public Bitmap GetBitmap()
		{
			// Both view types use 394 x 197; if that changes the size, OnSizeChanged drops the
			// buffer, so OnPaint below allocates a new one against the bitmap's graphics.
			ClientSize = _spreadMatrixControl.ViewType == SpreadMatrixViewType.Table ? PreviewBitmapSizeInTable : PreviewBitmapSizeInPyramid;
			var bitmap = new Bitmap(ClientSize.Width, ClientSize.Height);
			using (Graphics graphics = Graphics.FromImage(bitmap))
			{
				OnPaint(new PaintEventArgs(graphics, new Rectangle(Point.Empty, ClientSize)));
			}
			return bitmap;
		}

		public void UpdateImage()
		{
		    _invalidated = true;
		    Invalidate();
		}

		protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
		{
			_scalingFactor = factor;
			base.ScaleControl(factor, specified);

			// Rebuilds the buffer so its ScaleTransform picks up the new factor.
			createBufferedGraphics(CreateGraphics());
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			if (_bufferedGraphics == null)
			{
				createBufferedGraphics(e.Graphics);
			}
			// Redrawing the matrix is the costly step, so it runs only when flagged; otherwise the
			// previous buffer is shown unchanged.
			if (_invalidated)
			{
				drawToBuffer();
				_invalidated = false;
			}
			_bufferedGraphics.Render(e.Graphics);

			// The border is drawn over the buffer on every paint. DrawRectangle covers one pixel
			// more than its size, so for a 394 x 197 client the 393 x 196 rectangle ends on the
			// last visible column and row.
			using (var borderPen = new Pen(((ISpreadMatrix)_spreadMatrixControl).Style.GridLineColor))
			{
				e.Graphics.DrawRectangle(
					borderPen,
					0,
					0,
					ClientSize.Width - 1,
					ClientSize.Height - 1);
			}
		}

		private void createBufferedGraphics(Graphics g)
		{
			if (_bufferedGraphics != null)
			{
				_bufferedGraphics.Dispose();
				_bufferedGraphics = null;
			}
			var context = BufferedGraphicsManager.Current;
			// The context keeps buffers up to MaximumBuffer and allocates larger ones temporarily;
			// the limit is the inner control size plus one, e.g. 395 x 198 for 394 x 197.
			context.MaximumBuffer = new Size(_spreadMatrixControl.Width + 1, _spreadMatrixControl.Height + 1);
			var clientRect = new Rectangle(0, 0, Width, Height);
			_bufferedGraphics = context.Allocate(g, clientRect);
			// All drawing through the buffer is scaled by the factor stored in ScaleControl, 1 x 1
			// until scaling happens.
			_bufferedGraphics.Graphics.ScaleTransform(_scalingFactor.Width, _scalingFactor.Height);
		}

		private void drawToBuffer()
		{
			var e = new PaintEventArgs(_bufferedGraphics.Graphics, new Rectangle(0, 0, _spreadMatrixControl.Width, _spreadMatrixControl.Height));
			_spreadMatrixControl.Draw(e);
		}

		protected override void OnInvalidated(InvalidateEventArgs e)
		{
			base.OnInvalidated(e);
			// Any invalidation, including one the system raises, makes the next paint redraw the
			// matrix, not only calls through UpdateImage.
			_invalidated = true;
		}

		protected override void OnSizeChanged(EventArgs e)
		{
			// Keeps the inner control at the client size; the disposed buffer is recreated at the
			// new size on the next paint.
			_spreadMatrixControl.Size = ClientSize;
			if (_bufferedGraphics != null)
			{
				_bufferedGraphics.Dispose();
				_bufferedGraphics = null;
			}
			_invalidated = true;
			base.OnSizeChanged(e);
		}

        /// <summary>
        ///     Tunes required preferences of <see cref="_spreadMatrixControl"/>'s
        ///     <see cref="PreferencesTable"/>.
        /// </summary>
		private void customisePreferences()
		{
			if (_spreadMatrixControl == null)
			{
				ErrorHandlingUtils.HandleError(this, "Unable to customise preview!");
				return;
			}

			SpreadMatrixControl spreadMatrixControl = _spreadMatrixControl;
			((ISpreadMatrix)spreadMatrixControl).PreferencesTable.SetPreference(PreferencesKey.PyramidBasisLength, 4);
			((ISpreadMatrix)spreadMatrixControl).PreferencesTable.SetPreference(PreferencesKey.Strategies, (new[]
				{
					SpreadStrategy.Outrights,
					SpreadStrategy.Calendars,
					SpreadStrategy.Butterflies,
					SpreadStrategy.Condors,
				}));
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				_spreadMatrixControl.Dispose();
			}
			base.Dispose(disposing);
		}

		private readonly SpreadMatrixControl _spreadMatrixControl;
		private SizeF _scalingFactor = new SizeF(1f, 1f);
		private bool _invalidated = true;
		private BufferedGraphics _bufferedGraphics;
	}
}
