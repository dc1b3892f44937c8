using System;

namespace QUAREVIA.Framework.UI.Nugget
{
    /// <summary>
    /// Hosts nuggets and keeps one shared style per nugget type.
    /// </summary>
    public interface INuggetContainer
    {
        /// <summary>
        /// Refreshes container view and all the content around given nugget
        /// </summary>
        void Invalidate(INugget nugget);

        bool IsDisposed { get; }

        void ForEach(Action<INugget> nugget);

        /// <summary>
        /// Container style should manage shared visual properties of multiple nuggets
        /// </summary>
        void RegisterNuggetStyle(INuggetStyle style);

        /// <summary>
        /// Returns null when no style is registered for the type; NuggetBase then registers its
        /// default.
        /// </summary>
        INuggetStyle GetNuggetStyle(Type type);
    }
}
