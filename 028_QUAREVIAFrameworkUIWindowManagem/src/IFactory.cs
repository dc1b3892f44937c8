/*
 * A registry of widget factories: it lists them, adds one, and looks one up by string key.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface IFactory
    {
        IWidgetFactory[] WidgetFactories { get; }
        void AddFactory(IWidgetFactory widgetFactory);
        IWidgetFactory GetFactory(string key);
    }
}
