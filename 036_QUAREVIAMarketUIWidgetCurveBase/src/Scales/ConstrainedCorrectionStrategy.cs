/*
 * Keeps a zoomed-in scale within fixed limits by correcting it after each change, and leaves every
 * other zooming type untouched. The slope is held between 1 and the slope at which the span from
 * minimum to maximum barrel covers one notch width. The scale is then panned so that the maximum
 * barrel does not map past notchWidth * count and the minimum barrel does not map below 0. Every
 * correction is followed by RecalculateTransformation, so the next check reads the updated slope
 * and intercept.
 */
using System;
using QUAREVIA.Framework.UI.Charting.Scales.Strategy;
using QUAREVIA.Framework.UI.Charting.Scales;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Scales
{
	/// <summary>
	/// Correct scale according to the specified constraints.
	/// </summary>
	/// <remarks>
	/// This strategy applies only when the scale is zoomed in, see
	/// <see cref="QUAREVIA.Framework.UI.Charting.Scales.Strategy.Zooming.In"/>.
	/// </remarks>
	public sealed class ConstrainedCorrectionStrategy : ICorrectionStrategy
	{
		private double _minimumSlope;
		private double _maximumSlope;
		private double _notchWidth;
		private int _count;
		private double _minimumBarrel;
		private double _maximumBarrel;

		internal double MinimumSlope
		{
			get
			{
				return _minimumSlope;
			}
		}

		internal double MaximumSlope
		{
			get
			{
				return _maximumSlope;
			}
		}

		internal double NotchWidth
		{
			get
			{
				return _notchWidth;
			}
		}

		internal int Count
		{
			get
			{
				return _count;
			}
		}

		internal double MinimumBarrel
		{
			get
			{
				return _minimumBarrel;
			}
		}

		internal double MaximumBarrel
		{
			get
			{
				return _maximumBarrel;
			}
		}

		public ConstrainedCorrectionStrategy(double notchWidth, int count, double minimumBarrel, double maximumBarrel)
		{
			_notchWidth = notchWidth;
			_count = count;
			_minimumBarrel = minimumBarrel;
			_maximumBarrel = maximumBarrel;
			_minimumSlope = 1;
			// Worked example: barrels 0..100 with notchWidth 10 give a maximum slope of 10.
			_maximumSlope = (_maximumBarrel - _minimumBarrel) / _notchWidth;
		}

		public void ApplyScaleChanges(QUAREVIA.Framework.UI.Charting.Scales.ScaleState scaleState)
		{
			if (scaleState.ZoomingStrategy.Type == Zooming.In)
			{
				if (scaleState.Transformation.Slope < _minimumSlope)
				{
					// Resetting magnification to 1 and recalculating means the ratio target/slope
					// on the next call is measured from the unmagnified slope.
					scaleState.ZoomingStrategy.MagnifyAbsolute(1, scaleState.ZoomingState);
					scaleState.RecalculateTransformation();
					scaleState.ZoomingStrategy.MagnifyAbsolute(_minimumSlope / scaleState.Transformation.Slope, scaleState.ZoomingState);
					scaleState.RecalculateTransformation();
				}
				else if (scaleState.Transformation.Slope > _maximumSlope)
				{
					scaleState.ZoomingStrategy.MagnifyAbsolute(1, scaleState.ZoomingState);
					scaleState.RecalculateTransformation();
					scaleState.ZoomingStrategy.MagnifyAbsolute(_maximumSlope / scaleState.Transformation.Slope, scaleState.ZoomingState);
					scaleState.RecalculateTransformation();
				}

				// Inverts the transformation (value minus intercept, divided by slope) to find
				// where the maximum barrel falls.
				double lastBarrel = (_maximumBarrel - scaleState.Transformation.Intercept) / scaleState.Transformation.Slope;
				if (lastBarrel > _notchWidth * _count)
				{
					// Example: notchWidth 10 and count 5 give a limit of 50; lastBarrel 60 gives a
					// shift of -10.
					scaleState.PanningStrategy.ShiftBarrels(_notchWidth * _count - lastBarrel, scaleState.PanningState);
					scaleState.RecalculateTransformation();
				}

				// This check runs after the right-edge one, so when both edges are out of range
				// the minimum side decides the final position.
				double firstBarrel = (_minimumBarrel - scaleState.Transformation.Intercept) / scaleState.Transformation.Slope;
				if (firstBarrel < 0)
				{
					scaleState.PanningStrategy.ShiftBarrels(-firstBarrel, scaleState.PanningState);
					scaleState.RecalculateTransformation();
				}
			}
		}
	}
}
