using System;

namespace QUAREVIA.Framework.UI.Charting.Layout
{
    /// <summary>
    /// Represents the abstract base class for layout engines.
    /// </summary>
    public abstract class LayoutEngine
    {
        /// <summary>
        /// Layout the chart by arranging either the chart elements contained within a chart area when an Area property is specified or the plotting area in the case of no chart area being specified.
        /// </summary>
        /// <remarks>This method is called implicitly by the Invalidate method. Invalidations are queued up and only executed once before the next screen refresh.</remarks>
        public abstract void DoLayout();

        /// <summary>
        /// Occurs when layout is completed.
        /// </summary>
        public event EventHandler<EventArgs> LayoutComplete;

        /// <summary>
        /// Raises the <see cref="LayoutComplete"/> event.
        /// </summary>
        protected virtual void OnLayoutComplete()
        {
            // Subscribers run synchronously on the thread calling DoLayout.
            if (LayoutComplete != null)
                LayoutComplete(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// Represents a layout engine that causes all <see cref="ICanvas"/> elements to be rendered at their current locations.
    /// </summary>
    public sealed class NullLayout : LayoutEngine
    {
        /// <seealso cref="LayoutEngine.DoLayout"/>.
        public override void DoLayout()
        {
            // Nothing is arranged; completion is raised at once so listeners still get notified.
            OnLayoutComplete();
        }

        /// <summary>
        /// Gets the default <see cref="NullLayout"/> object.
        /// </summary>
        public static readonly LayoutEngine Default = new NullLayout();
    }

}
