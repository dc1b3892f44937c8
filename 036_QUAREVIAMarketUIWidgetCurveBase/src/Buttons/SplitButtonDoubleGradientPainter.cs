/*
 * Draws a split button in the double-gradient style. The background goes straight to a wrapped
 * ToggleButtonDoubleGradientPainter. All other drawing is inherited from SplitButtonFlatPainter,
 * but the arrow call hands the wrapped painter to it.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Rendering;
using Color = QUAREVIA.Framework.UI.Rendering.Color;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Buttons
{
	internal class SplitButtonDoubleGradientPainter : SplitButtonFlatPainter
	{
		private readonly ToggleButtonDoubleGradientPainter _painter;

		public SplitButtonDoubleGradientPainter(SplitButton owner, ToggleButtonDoubleGradientPainter painter)
			: base(owner)
		{
			// Null is rejected here, so later calls use _painter without a check.
			QUAREVIAUtils.VerifyArgumentNotNull(painter, "painter");
			_painter = painter;
		}

		public override void DrawButtonBackground(
			IRender layer,
			IRenderPropertiesProvider propertiesProvider,
			Rectangle extents,
			ElementState elementState,
			Color baseColor,
			string label)
		{
			_painter.DrawButtonBackground(layer, propertiesProvider, extents, elementState, baseColor, label);
		}

		protected override void DrawArrow(
			ToggleButtonFlatPainter backPainter,
			IRender layer,
			IRenderPropertiesProvider propertiesProvider,
			Rectangle extents,
			ElementState elementState,
			string label)
		{
			// The caller's backPainter is replaced by the wrapped double-gradient painter.
			base.DrawArrow(_painter, layer, propertiesProvider, extents, elementState, label);
		}
	}
}
