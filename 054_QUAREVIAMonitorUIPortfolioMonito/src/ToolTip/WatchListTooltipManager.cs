/*
 * Supplies tooltip content for rows of a watch list grid. On each content request it hit-tests the
 * cursor, takes the FilterWatchListItem under it and fills one reusable item collection with a
 * title, an instrument count, the filter conditions and up to ten instruments. That collection is
 * rebuilt only when the hovered filter id changes or IsDirty is set, and its item objects are
 * reused when the needed count matches. Initialize supplies the style, whose bold font is read
 * directly when the count line is built. Dispose stops the controller, unhooks the handler and
 * releases the controller, the tooltip and the items.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Monitor.Service.Resources;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.PortfolioMonitor.WatchList;
using DevExpress.XtraGrid.Views.BandedGrid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.ToolTip
{
    /// <summary>
    /// Manages tooltip for the watch list view.
    /// </summary>
    internal sealed class WatchListTooltipManager: IDisposable
    {
       #region Constants

       /// <summary>
       /// The two header items are the title at index 0 and the count line at index 1.
       /// </summary>
       private const int MANDATORY_HEADER_ITEMS_COUNT = 2;
       private const int MAXIMUM_NUMBER_OF_INSTRUMENTS_IN_TOOLTIP = 10;
       /// <summary>
       /// Each condition or instrument row is a separator item followed by a text item.
       /// </summary>
       private const int ITEMS_PER_ROW = 2;

       #endregion

       #region Fields

       private ToolTipController _toolTipController;
       private SimpleToolTip _toolTip;
       private readonly ToolTipItemsCollection _currentToolTipItems = new ToolTipItemsCollection();
       private readonly ThemedBandedGridViewBase _watchListView;
       private MonitorToolTipStyle _tooltipStyle;
       /// <summary>
       /// Filter id of the last row whose content was built; it is compared with the next hovered
       /// row to skip a rebuild.
       /// </summary>
       private Guid _currentItemGuid;

       #endregion

       #region Constructor

       public WatchListTooltipManager(ThemedBandedGridViewBase watchListView, System.Windows.Forms.Control control)
       {
          _watchListView = QUAREVIAUtils.EnsureArgumentNotNull(watchListView, "watchListView");
          QUAREVIAUtils.VerifyArgumentNotNull(control, "control");

          _toolTip = PortfolioMonitorToolTipManager.CreateToolTip();
          _toolTipController = PortfolioMonitorToolTipManager.CreateToolTipController(control, _toolTip);
          _toolTipController.ContentRequested += onToolTipControllerContentRequested;
          _toolTipController.Start();
          // Starting dirty makes the first hover build content even if the row's filter id equals
          // the default Guid.
          IsDirty = true;
       }

       #endregion

       #region Properties

       /// <summary>
       /// Set by callers to force a rebuild on the next request even for the same filter;
       /// refreshToolTipItems clears it once it has filled the items.
       /// </summary>
       public bool IsDirty { get; set; }

       #endregion

       #region Public methods
       
       public void Initialize(MonitorToolTipStyle toolTipStyle)
       {
          _tooltipStyle = QUAREVIAUtils.EnsureArgumentNotNull(toolTipStyle, "tooltipStyle");
       }

       public void Dispose()
       {
          if (_toolTipController != null)
          {
             _toolTipController.Stop();
             _toolTipController.ContentRequested -= onToolTipControllerContentRequested;
             DisposeUtility.Dispose(ref _toolTipController);
          }
          DisposeUtility.Dispose(ref _toolTip);
          _currentToolTipItems.DisposeItems();
       }

       #endregion


       #region Private methods

       private void onToolTipControllerContentRequested(object sender, ContentRequestedEventArgs e)
       {
          var info = _watchListView.CalcHitInfo(e.CursorPosition);
          // Only row cells yield an item; hovering headers or empty space gives null and the
          // content is cleared.
          var item = info.InRowCell ? (FilterWatchListItem)_watchListView.GetRow(info.RowHandle) : null;
          if (item == null)
          {
             e.Content.Clear();
             return;
          }

          // Evaluated before _currentItemGuid is overwritten, so the comparison uses the
          // previously hovered filter.
          bool rebuildNeeded = item.FilterData.FilterId != _currentItemGuid || IsDirty;
          _currentItemGuid = item.FilterData.FilterId;

          if (rebuildNeeded)
          {
             refreshToolTipItems(item);
          }

          // Content is replaced only when it differs, so hovering the same row does not reset it.
          if(!e.Content.AreContentsEqual(_currentToolTipItems))
          {
             e.Content.SetRange(_currentToolTipItems.ToArray());
          }
       }

       private void refreshToolTipItems(FilterWatchListItem item)
       {
          // Example: 15 instruments gives isFullList false, 10 shown and 11 rows, the extra row
          // holding the overflow sign; 7 instruments gives 7 rows and no sign.
          bool isFullList = item.Instruments.Count <= MAXIMUM_NUMBER_OF_INSTRUMENTS_IN_TOOLTIP;
          int instrumentsToShow = isFullList ? 
              item.Instruments.Count : MAXIMUM_NUMBER_OF_INSTRUMENTS_IN_TOOLTIP;
          int neededRows = isFullList ? instrumentsToShow : instrumentsToShow + 1;

          // The fixed indices used below depend on this layout: header at 0 and 1, then two items
          // per condition, then two per instrument row.
          initializeToolTipItems(neededRows, item.FilterData.Conditions.Count);
          int itemsCount = 0;

          var titleItem = (TextToolTipItem)_currentToolTipItems[itemsCount];
          titleItem.MaximumSize = new System.Drawing.Size(285, titleItem.MaximumSize.Height);
          setText(titleItem, item.FilterData.Caption);

          var countItem = (TextToolTipItem) _currentToolTipItems[++itemsCount];
          // The count shows all instruments of the filter, not just the ones listed.
          setText(countItem, string.Format(Resource.ActiveConditionsCountToolTipTemplate, item.Instruments.Count),
                  _tooltipStyle.BoldTextFont);

          for (int i = 0; i < item.FilterData.Conditions.Count; i++)
          {
             var separatorItem = (SeparatorToolTipItem)_currentToolTipItems[++itemsCount];
             // Only the first separator in the conditions and instruments sections draws a line.
             separatorItem.ShowLine = i == 0;

             var textItem = (TextToolTipItem) _currentToolTipItems[++itemsCount];
             textItem.MaximumSize = new System.Drawing.Size(285, textItem.MaximumSize.Height);
             setText(textItem, item.FilterData.Conditions[i]);
          }

          for (int i = 0; i < instrumentsToShow; i++)
          {
             var separatorItem = (SeparatorToolTipItem)_currentToolTipItems[++itemsCount];
             separatorItem.ShowLine = i == 0;

             var textItem = (TextToolTipItem) _currentToolTipItems[++itemsCount];
             setText(textItem, item.Instruments[i]);
          }

          if (!isFullList)
          {
             var separatorItem = (SeparatorToolTipItem)_currentToolTipItems[++itemsCount];
             separatorItem.ShowLine = false;

             var textItem = (TextToolTipItem)_currentToolTipItems[++itemsCount];
             setText(textItem, global::QUAREVIA.Monitor.Service.Resources.PortfolioMonitor.MaxConditionCountReachedSign);
          }

          IsDirty = false;
       }

       /// <summary>
       /// Example: 3 conditions and 11 rows need 2 + 6 + 22 = 30 items; if the collection already
       /// holds 30, the existing items are kept and only their text is updated.
       /// </summary>
       private void initializeToolTipItems(int instrumentsCount, int conditionsCount)
       {
          int neededConditionItems = conditionsCount * ITEMS_PER_ROW;
          int neededInstrumentsItems = instrumentsCount * ITEMS_PER_ROW;
    
          if (_currentToolTipItems.Count == MANDATORY_HEADER_ITEMS_COUNT + neededConditionItems + neededInstrumentsItems)
             return;

          // The current items are released before a new set is built.
          _currentToolTipItems.DisposeItems();

          _currentToolTipItems.Add(new TextToolTipItem());
          _currentToolTipItems.Add(new TextToolTipItem());

          for (int i = 0; i < conditionsCount; i++)
          {
             _currentToolTipItems.Add(new SeparatorToolTipItem(i == 0));
             _currentToolTipItems.Add(new TextToolTipItem());
          }

          for (int i = 0; i < instrumentsCount; i++)
          {
             _currentToolTipItems.Add(new SeparatorToolTipItem(i == 0));
             _currentToolTipItems.Add(new TextToolTipItem());
          }
       }

       private void setText(TextToolTipItem item, string text, System.Drawing.Font font)
       {
          // Without a style, the item keeps its own text color.
          System.Drawing.Color textColor = _tooltipStyle == null ? item.TextColor : _tooltipStyle.TextColor;
          PortfolioMonitorToolTipBuilder.SetText(item, text, font, textColor);
       }

       private void setText(TextToolTipItem item, string text)
       {
          // The two-argument overload uses the style's normal font, or the item's current font
          // when no style is set.
          System.Drawing.Font font = _tooltipStyle == null ? item.Font : _tooltipStyle.NormalTextFont;
          setText(item, text, font);
       }
       #endregion
    }
}
