using System;
using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.News.System.SplashScreen.UI.ControlsContract;
using QUAREVIA.News.Utility;

namespace QUAREVIA.News.System.SplashScreen.UI.Controls.HeadlineRendering
{
    /// <summary>
    /// A class for measuring a set of <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/> inside bound rectangle.
    /// </summary>
    internal sealed class VisualHeadlineMeasurer
    {
        /// <summary>
        /// The interval between <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/> in device independent units.
        /// </summary>
        private const float INTER_VISUALHEADLINE_INTERVAL = 4.0f;

        /// <summary>
        /// The height of one line for font chosen by <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents.HeadlinePane"/> to display a headline.
        /// </summary>
        private readonly float _headlineLineHeight;

        /// <summary>
        /// The height of one line for font chosen by <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.VisualComponents.HeadlinePane"/> to display a headline's time.
        /// </summary>
        private readonly float _timeLineHeight;

        /// <summary>
        /// Creates a new <see cref="System.SplashScreen.UI.Controls.Renderer.VisualHeadlineMeasurer"/>.
        /// </summary>
        public VisualHeadlineMeasurer()
        {
            // Line heights are worked out once here. Measure and GetMaxNumOfHeadlines both rely on
            // these cached values, not on fresh font metrics.
            _headlineLineHeight = measureLine(Preferences.HEADLINE_FONT);
            _timeLineHeight = measureLine(Preferences.TIME_FONT);
        }

        /// <summary>
        /// Measures rectangles for all headlines inside clientArea.
        /// </summary>
        /// <param name="clientArea">The bound rectangle.</param>
        /// <param name="headlines">The headlines.</param>
        /// <returns>The measured headlines.</returns>
        public IList<MeasuredHeadline> Measure(RectangleF clientArea, IEnumerable<IVisualHeadline> headlines)
        {
            // Each headline takes one time line and, directly below it, one headline line.
            // Headlines are stacked from the top of the area with a gap between them.
            Guard.ArgumentNotNull(headlines, nameof(headlines));

            IList<MeasuredHeadline> measuredHeadlines = new List<MeasuredHeadline>();

            var leftTopCoordinate = clientArea.Top;
            foreach (var headline in headlines)
            {
                MeasuredHeadline visualHeadline = new MeasuredHeadline(headline);

                measureVisualHeadline(new PointF(clientArea.X, leftTopCoordinate), clientArea.Width, visualHeadline);

                // The first headline whose bottom falls past the area ends the loop, so it and
                // every later one are dropped. An empty input, or an area too short for even one
                // headline, gives an empty list.
                if (visualHeadline.HeadlineRectangle.Bottom > clientArea.Bottom)
                {
                    break;
                }

                measuredHeadlines.Add(visualHeadline);
                // The next headline starts one interval below this one. For example, with line
                // heights of 14 and 18 and a top of 0, the second headline starts at 14 + 18 + 4 =
                // 36.
                leftTopCoordinate = visualHeadline.HeadlineRectangle.Bottom + INTER_VISUALHEADLINE_INTERVAL;
            }

            return measuredHeadlines;
        }

        /// <summary>
        /// Gets a maximum number of <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/> which could fit into specified height.
        /// </summary>
        /// <param name="height">The height in device independent units.</param>
        /// <returns>The maximum number of <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/> could be fitted into the height.</returns>
        public UInt16 GetMaxNumOfHeadlines(float height)
        {
            // Each headline's slot counts one trailing interval, even the last one, which Measure
            // does not need. So this can give one fewer than Measure would actually fit.
            var visualHeadlineHeight = _timeLineHeight + _headlineLineHeight + INTER_VISUALHEADLINE_INTERVAL;

            // The cast truncates the result. For example, a height of 100 with a slot of 36 gives
            // 2.
            return (UInt16)(height / visualHeadlineHeight);
        }

        /// <summary>
        /// Measures a line height to display using provided font.
        /// </summary>
        /// <param name="font">The font to measure a line height..</param>
        /// <returns>The height of a line in device independent units.</returns>
        private float measureLine(Font font)
        {
            var fontFamily = new FontFamily(font.Name);
            // This scales the family's line spacing from design units to the font size. It gives
            // the distance between baselines in the font's own unit, which is pixels for the fonts
            // in Preferences.
            return fontFamily.GetLineSpacing(font.Style) * font.Size / fontFamily.GetEmHeight(font.Style);
        }

        /// <summary>
        /// Measures rectangles for <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/> to display headline and time.
        /// </summary>
        /// <param name="location">The location of <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/>.</param>
        /// <param name="width">The width of <see cref="QUAREVIA.News.System.SplashScreen.UI.ControlsContract.IVisualHeadline"/>.</param>
        /// <param name="visualHeadline">The output <see cref="QUAREVIA.News.System.SplashScreen.UI.Controls.Renderer.MeasuredHeadline"/>.</param>
        private void measureVisualHeadline(PointF location, float width, MeasuredHeadline visualHeadline)
        {
            Guard.ArgumentNotNull(visualHeadline, nameof(visualHeadline));

            // The headline rectangle starts at the bottom of the time rectangle, so the time is
            // drawn above the headline.
            visualHeadline.TimeRectangle = new RectangleF(location.X, location.Y, width, _timeLineHeight);
            visualHeadline.HeadlineRectangle = new RectangleF(location.X, visualHeadline.TimeRectangle.Bottom, width, _headlineLineHeight);
        }
    }
}
