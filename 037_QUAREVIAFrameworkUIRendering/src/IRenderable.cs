/*
 * Anything that draws itself onto an IRender at a priority, reading properties from a provider.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
    public interface IRenderable
    {
        void Render(IRender render, IRenderPropertiesProvider propertiesProvider, RenderingPriority priority);
    }
}
