/*
 * A GDI+ renderer whose layers are metafile recordings and whose only accepted render target is a
 * MetafileLayer. CreateSpecificLayer hands out such layers, and CreateRenderTargetAdapter wraps a
 * layer's metafile in an adapter. It rejects a null target or a target of any other type.
 */
using System;
using System.Drawing;

namespace QUAREVIA.Framework.UI.Rendering.GDIPlusRenderer
{
    public class MetafileRendererImpl : GDIPlusRendererImpl
    {
        public override ILayer CreateSpecificLayer(string layerID, ZOrderLevel level, Size size)
        {
            return new MetafileLayer(layerID, level, size);
        }

        internal override IGDIPlusRenderTarget CreateRenderTargetAdapter(object renderTarget)
        {
            if (renderTarget == null)
            {
                throw new ArgumentNullException("renderTarget"); 
            }

            if (renderTarget is MetafileLayer)
            {
                // The adapter takes the Metafile at this moment, so it must already exist;
                // MetafileLayer creates it before calling BeginRender.
                return new MetafileGDIPlusAdapter(((MetafileLayer)renderTarget).Metafile);
            }

            throw new InvalidOperationException("Trying to render for unknown type of render target"); 
        }
    }
}
