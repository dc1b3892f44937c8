using System;

namespace QUAREVIA.Framework.UI.Rendering
{
    /// <summary>
    /// Gathers per-frame rendering metrics; each frame starts with BeginFrameRendering and ends
    /// with EndFrameRendering.
    /// </summary>
    public interface IRenderMeasureInstrument
    {
        string Name { get; }

        /// <summary>
        /// Call this method at the beginning of frame rendering
        /// </summary>
        void BeginFrameRendering();

        /// <summary>
        /// Call this method at the end of frame rendering
        /// </summary>
        void EndFrameRendering();

        /// <summary>
        /// Call this method when frame rendering logic uses render property
        /// Additionally, if for property provider returned true, then no changes are allowed 
        /// for this property until end of frame rendering
        /// </summary>
        /// <param name="renderProperties">Properties, which were used by frame rendering logic</param>
        /// <returns>
        /// true, if property change is allowed now (until end of this frame rendering).
        /// false, if property is locked and cannot be changed
        /// </returns>
        bool LockRenderProperties(RenderProperties renderProperties);

        /// <summary>
        /// Call this method when frame rendering logic uses render property (for not changeable properties)
        /// </summary>
        /// <param name="renderProperties">Properies, which were used by frame rendering logic</param>
        void NotifyRenderPropertiesGet(RenderProperties renderProperties);

        /// <summary>
        /// Call this method each time when the state of frame rendering is changed
        /// </summary>
        void NotifyRenderStateChanged();

        /// <summary>
        /// Call this method when frame wants to draw primitives
        /// </summary>
        /// <param name="primitiveType">Type of primitive</param>
        /// <param name="primitiveCount">Number of primitives</param>
        void NotifyPrimitiveDraw(RenderPrimitiveType primitiveType, int primitiveCount);

        /// <summary>
        /// Raised when collected metrics are reported.
        /// </summary>
        event RenderMetricsReportedEventHandler RenderMetricsReported;
    }
}
