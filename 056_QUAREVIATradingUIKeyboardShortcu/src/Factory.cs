/*
 * Maps a layout type to the presenter subclass that builds its shortcut editor, passing the
 * shortcut records through unchanged. DOMTrader and HybridOrderTicket share one presenter type,
 * and any layout not listed throws NotSupportedException.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Trading.UI.KeyboardShortcuts.Presenters;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    internal static class Factory
    {
        public static EditorPresenterBase CreateEditorPresenter(LayoutType layoutType, IEnumerable<ShortcutInfo> shortcutInfos)
        {
            switch (layoutType)
            {
                // These two layouts use the same presenter type, so they show the same rows.
                case LayoutType.DOMTrader:
                case LayoutType.HybridOrderTicket:
                    return new DomTraderEditorPresenter(shortcutInfos);
                case LayoutType.OrderTicket:
                    return new OrderTicketEditorPresenter(shortcutInfos);
                case LayoutType.OrderDesk:
                    return new OrderDeskEditorPresenter(shortcutInfos);
                case LayoutType.SplitDOMTrader:
                    return new SplitDomTraderEditorPresenter(shortcutInfos);
                case LayoutType.AggrTrader:
                    return new AggrTraderEditorPresenter(shortcutInfos);
                default:
                    throw new NotSupportedException($"Layout type {layoutType} is not supported.");
            }
        }
    }
}
