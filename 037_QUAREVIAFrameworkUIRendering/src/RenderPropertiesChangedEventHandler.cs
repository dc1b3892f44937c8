/*
 * Delegate for events raised when render properties change.
 */
namespace QUAREVIA.Framework.UI.Rendering
{
    public delegate void RenderPropertiesChangedEventHandler(object sender, RenderPropertiesChangedEventArgs args); 
}
