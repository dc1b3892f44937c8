/*
 * A string-keyed factory. It builds widgets either blank or from XML, and also builds frames and
 * captions. It validates widget types, supplies a context menu, and raises events while frames and
 * widgets are being created.
 */
using System;
using System.Windows.Forms;

namespace QUAREVIA.Framework.UI.WindowManagement.NodeManagement
{
    public interface IWidgetFactory
    {
        string Key { get; }
        bool ValidateWidgetType(IWidget implementor);
        IWidget CreateWidget(string xml);
        IWidget CreateWidget();
        IFrame CreateFrame();
        ICaption CreateCaption();
        ContextMenuStrip ContextMenuStrip { get; }

        event EventHandler<FrameCreatingEventArgs> FrameCreating;
        event EventHandler<WidgetCreatingEventArgs> WidgetCreating;
    }
}
