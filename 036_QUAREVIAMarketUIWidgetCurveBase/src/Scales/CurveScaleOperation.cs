/*
 * Adds cursor feedback to a scale drag operation. Every mouse move asks a DelayedMouseCursorChange
 * bound to the chart element for the grab cursor before the base class processes the input. When
 * capture changes, the base handling runs first and then the default cursor is restored.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core;
using QUAREVIA.Framework.UI.Charting;
using QUAREVIA.Framework.UI.Charting.Interactivity;
using QUAREVIA.Framework.UI.Charting.Scales;
using QUAREVIA.Framework.UI.Charting.Scales.Strategy;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.UI.Rendering;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Scales
{
	public abstract class CurveScaleOperation<TScalingService> : ScaleOperation<TScalingService>
		where TScalingService : class, IScalingService
	{
		/// <summary>
		/// Created once per operation from the chart element passed to the constructor.
		/// </summary>
		private readonly DelayedMouseCursorChange _cursorChange;

		public CurveScaleOperation(ChartElement chartElement, Scale scale, Point initialMouseLocation)
			: base(chartElement, scale, initialMouseLocation)
		{
			_cursorChange = new DelayedMouseCursorChange(chartElement);
		}

		protected override bool ProcessUserEvent(UserInputEventArgs e)
		{
			if (e.InputType == UserInputType.MouseMove)
			{
				_cursorChange.SetGrabCursor();
			}
			return base.ProcessUserEvent(e);
		}

		public override void OnCaptureChanged(EventArgs e)
		{
			base.OnCaptureChanged(e);
			_cursorChange.SetDefaultCursor();
		}
	}
}
