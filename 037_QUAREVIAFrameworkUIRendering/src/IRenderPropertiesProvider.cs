/*
 * Gives rendering code a measure instrument and a keyed lookup of render properties.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
    public interface IRenderPropertiesProvider
    {
        IRenderMeasureInstrument RenderMeasureInstrument { get; }
        object this [object key]
        {
            get;
        }
    }
}
