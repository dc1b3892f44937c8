/*
 * Contract for a displayable item: its owning container, view, shared style, symbol and visibility
 * flag.
 */
using System;

namespace QUAREVIA.Framework.UI.Nugget
{
    public interface INugget
    {
        INuggetContainer Container { get; }
        INuggetView View { get; }
        INuggetStyle Style { get; }
        String Symbol { get; }
        bool Visible { get; set; }
    }
}
