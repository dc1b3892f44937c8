/*
 * Draws the thin strip that opens and closes the slider and handles its mouse interaction. Only
 * the centred handle, 41 px wide and 4 px tall, counts as a hit for clicks and the grab cursor. A
 * click toggles the disclosure service. UpdateLayers paints the face, a highlight line, the handle
 * and an arrow whose direction follows the service's action.
 */
using System;
using System.Drawing;

using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Market.UI.Widget.CurveBase.Com;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Services;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Slider
{
	public class SliderDisclosureElement : ClickableChartElement
	{
		public const int DISCLOSURE_HEIGHT = 4;
		public const int DISCLOSURE_HANDLE_WIDTH = 41;
		private const string DISCLOSURE_LAYER = "Disclosure";

		public SliderDisclosureElement() : 
			base(ZOrderLevel.SUPPORTING_1)
		{
		}

		protected override bool IsLevelValid(ZOrderLevel level)
		{
			return level == ZOrderLevel.SUPPORTING_1;
		}

		protected override bool ExtentsContains(Point point)
		{
			// Worked example: Left 0 and Width 141 place the hit rectangle from x 50 to 91, along
			// the top 4 rows.
			Rectangle rectangle = new Rectangle(Extents.Left + (Extents.Width - DISCLOSURE_HANDLE_WIDTH) / 2, Extents.Top, DISCLOSURE_HANDLE_WIDTH, DISCLOSURE_HEIGHT);
			return rectangle.Contains(point);
		}

		protected override void OnMouseMove(object sender, UserInputEventArgs e)
		{
			base.OnMouseMove(sender, e);
			if (IsLevelValid(e.Level))
			{
				UserInputEventArgs<System.Windows.Forms.MouseEventArgs> mouseEventArgs = (UserInputEventArgs<System.Windows.Forms.MouseEventArgs>)e;
				// The cursor changes only while the pointer is inside the full extents: grab over
				// the handle, arrow elsewhere on the strip.
				if (Extents.Contains(mouseEventArgs.OriginalArgs.Location))
				{
					ICursorProvider cursorProvider = GetService<ICursorProvider>();
					if (cursorProvider != null)
					{
						if (ExtentsContains(mouseEventArgs.OriginalArgs.Location))
						{
							cursorProvider.SetCursor(this, CursorType.Grab);
						}
						else
						{
							cursorProvider.SetCursor(this, CursorType.Arrow);
						}
					}
					// The event is marked handled anywhere inside the extents, even when no cursor
					// provider is available.
					e.HandledBy = this;
				}
			}
		}

		/// <summary>
		/// Closes the slider that the disclosure service reports as opened and opens a closed one;
		/// any other action value leaves the strip as it is.
		/// </summary>
		public override void OnClick()
		{
			IDisclosureService service = GetService<IDisclosureService>();
			switch (service.Action)
			{
				case DisclosureAction.Closed:
					service.Open();
					break;

				case DisclosureAction.Opened:
					service.Close();
					break;

				default:
					return;
			}
		}

		public override Size GetPrefferedSize(Size proposedSize)
		{
			// Only the height is fixed; the width follows the proposed size.
			return new Size(proposedSize.Width, DISCLOSURE_HEIGHT);
		}

		protected override bool UpdateLayers()
		{
			bool result = false;

			IDisclosureService disclosureService = GetService<IDisclosureService>();
			ILayer layer = DefaultCanvas.GetOrCreateLayer(ID, DISCLOSURE_LAYER, ZOrderLevel.SUPPORTING_1);

			// A layer that already holds content is left as it is and the method returns false; it
			// returns true only when it painted.
			if (layer.IsEmpty && Visible)
			{
				layer.FillColor(PropertiesUtils.GetProperty<Color>(this.DefaultRenderProperties, RenderProperty.DisclosureFaceColor));
				// Height - 1 leaves the bottom row of the extents unpainted.
				layer.FillRectangle(Extents.X, Extents.Y, Extents.Width, Extents.Height - 1);

				layer.LineColor(PropertiesUtils.GetProperty<Color>(this.DefaultRenderProperties, RenderProperty.DisclosureHighlightColor));
				layer.DrawHorizontalLine(Extents.X, Extents.X + Extents.Width, Extents.Y);

				Color arrowColor = PropertiesUtils.GetProperty<Color>(this.DefaultRenderProperties, RenderProperty.DisclosureArrowColor);
				Color handleColor = PropertiesUtils.GetProperty<Color>(this.DefaultRenderProperties, RenderProperty.DisclosureHighlightColor);
				// In the selected state the handle takes the arrow colour and the arrow takes the
				// highlight colour.
				if (this.ElementState == ElementState.Select)
				{
					// Swap colors
					Color tempColor = arrowColor;
					arrowColor = handleColor;
					handleColor = tempColor;
				}

				// Despite its name this is a horizontal offset; it matches the hit-area centring
				// in ExtentsContains. The handle is filled 40 px wide and inset one pixel at the
				// top and bottom.
				int yOffset = (Extents.Width - DISCLOSURE_HANDLE_WIDTH) / 2;
				layer.FillColor(handleColor);
				layer.FillRectangle(Extents.Left + yOffset, Extents.Top + 1, 40, Extents.Height - 2);

				int arrowSize = 7;
				double arrowCenterX = Extents.Left + Extents.Width / 2;
				// Integer division applies: with Left 0 and Width 141 the centre is 70, arrowSize
				// / 2 is 3, so the arrow spans x 67 to 73.
				double arrowLeftX = arrowCenterX - arrowSize / 2;
				PointD[] arrowPoints = new PointD[3];
				// A closed slider points the arrow down (tip at the bottom) and an opened one
				// points it up (tip at the top).
				switch (disclosureService.Action)
				{
					case DisclosureAction.Close:
						{
							arrowPoints[0] = new PointD(arrowCenterX, Extents.Top + DISCLOSURE_HEIGHT);
							arrowPoints[1] = new PointD(arrowLeftX, Extents.Top + 1);
							arrowPoints[2] = new PointD(arrowLeftX + arrowSize - 1, Extents.Top + 1);
							break;
						}
					case DisclosureAction.Open:
						{
							arrowPoints[0] = new PointD(arrowLeftX - 1, Extents.Top + DISCLOSURE_HEIGHT);
							arrowPoints[1] = new PointD(arrowCenterX, Extents.Top);
							arrowPoints[2] = new PointD(arrowLeftX + arrowSize - 1, Extents.Top + DISCLOSURE_HEIGHT);
							break;
						}
				}
				layer.FillColor(arrowColor);

				layer.DrawPolygon(arrowPoints, false, true);

				result = true;
			}

			return result;
		}
	}
}
