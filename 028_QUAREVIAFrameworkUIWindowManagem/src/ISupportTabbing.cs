/*
 * A tab host: the caller adds, removes and activates a tab per widget, and three matching request
 * events report those same actions.
 */
namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface ISupportTabbing
    {
        void AddTab(IWidget widget, string text);
        void RemoveTab(IWidget widget);
        void ActivateTab(IWidget widget);

        event AddingTabRequestEventHandler AddingTabRequest;
        event RemovingTabRequestEventHandler RemovingTabRequest;
        event ActivatingTabRequestEventHandler ActivatingTabRequest;
    }
}
