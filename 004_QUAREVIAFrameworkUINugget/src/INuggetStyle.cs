/*
 * Style shared per nugget type, raising Changed when its properties change.
 */
using System;

namespace QUAREVIA.Framework.UI.Nugget
{
    public interface INuggetStyle
    {
        Type NuggetType { get; }

        event EventHandler<NuggetStyleChangedEventArgs> Changed;
    }
}
