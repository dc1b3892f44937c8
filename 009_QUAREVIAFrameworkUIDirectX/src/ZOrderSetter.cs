/*
 * Disposable scope that applies a Z-order offset to a renderer and restores the previous offset on
 * Dispose; nested using blocks therefore unwind in reverse order.
 */
using System;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.DirectX
{
    internal sealed class ZOrderSetter : IDisposable
    {
        private readonly Simple2DRenderer _renderer;
        private readonly ZOrderOffset _previousOffset;

        internal ZOrderSetter(Simple2DRenderer renderer, ZOrderOffset offset)
        {
            _renderer = QUAREVIAUtils.EnsureArgumentNotNull(renderer, "renderer");
            _previousOffset = _renderer.SetZOrderOffset(offset);
        }

        public void Dispose()
        {
            _renderer.SetZOrderOffset(_previousOffset);
        }
    }
}
