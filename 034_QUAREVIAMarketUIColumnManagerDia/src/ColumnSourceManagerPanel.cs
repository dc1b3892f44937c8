/*
 * Shows the items of an IColumnSourceManager in a one-column tree list and lets the user check
 * sources, and rename or delete editable items, by mouse, keyboard and a context menu. The
 * manager's items are wrapped as TreeListItem rows in _treeListItems and bound to the tree through
 * the Id/ParentId fields. Whenever the manager raises SourceItemsChanged the rows are rebuilt,
 * with scroll state and focus restored afterwards. Each cell's editor, colors and check glyph come
 * from the manager's editor flags and the item's state flags, and every check, rename or removal
 * goes back through the manager. An editor opens only after a click or the Rename menu item has
 * armed _toAllowEditing.
 */
#region Using
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Table.TreeList;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipItems;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.ViewInfo;
using QUAREVIA.Framework.UI.Controls.MessageBox;
using System.Collections;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Market.UI.ColumnManagerDialog.Properties;
using QUAREVIA.Market.UI.ColumnManagerDialogContract;
using QUAREVIA.Framework.UI.Controls.Utility;
using DialogResult = QUAREVIA.Framework.UI.Controls.MessageBox.DialogResult;
using MessageBoxIcon = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBoxIcon;
using ToolTipController = QUAREVIA.Framework.UI.Controls.ToolTip.ToolTipController;
#endregion



namespace QUAREVIA.Market.UI.ColumnManagerDialog
{

    /// <summary>
    /// Panel for managing of column sources
    /// </summary>
    internal class ColumnSourceManagerPanel : UserControl
    {
        #region Const

        /// <summary>
        /// Width returned by GetFitWidth when there is nothing to measure or measuring throws; the
        /// fallback for an empty tree does not get the border and scroll bar widths added.
        /// </summary>
        private const int DEFAULT_NAME_COLUMN_WIDTH = 188;

        // It is a workaround to show node's divider under the last visible child node, visually.
        private const int ITEM_DIVIDER_HEIGHT = 1;
        /// <summary>
        /// Padding around the divider inside the preview area. Its vertical total of 3 is added to
        /// ITEM_DIVIDER_HEIGHT in getEmptyPreviewHeight, so a divider preview is requested 4 pixels
        /// tall.
        /// </summary>
        private static readonly Padding _itemDividerPadding = new Padding(2,2,2,1);
        /// <summary>
        /// Fill color of the divider line painted in onTreeListCustomDrawNodePreview.
        /// </summary>
        private static readonly Color _dividerColor = Color.FromArgb(192,192,192);

        /// <summary>
        /// Item name compared in the tooltip handler; an item with exactly this name gets
        /// Resources.LightweightCategoryToolTip when the pointer is over its text.
        /// </summary>
        private const string LIGHTWEIGHT_CATEGORY_NAME = "Lightweight";

        /// <summary>
        /// Background applied to normal, focused, even and odd rows, so rows look the same whatever
        /// their position or focus.
        /// </summary>
        private static readonly Color DEFAULT_BACK_COLOR = Color.FromArgb(233,233,233);

        /// <summary>
        /// Buttons for the delete confirmation: the "Delete" button returns OK, and only OK lets
        /// the manager go on.
        /// </summary>
        private static readonly MessageBoxCustomButton[] RequestToDeleteTemplateMessageBoxButtons = new[]{
			new MessageBoxCustomButton(DialogResult.OK, "Delete"),
			new MessageBoxCustomButton(DialogResult.Cancel, "Cancel")
		};

        
        #endregion


        #region Instance Fields

        /// <summary>
        /// Set only through SetColumnSourceManager; null until then and after disposal, and many
        /// handlers check it before use.
        /// </summary>
        private IColumnSourceManager _columnSourceManager;

        /// <summary>
        /// Bound to the tree as its data source once in the constructor; it is refilled in place,
        /// so RefreshDataSource must follow each change.
        /// </summary>
        private readonly List<TreeListItem> _treeListItems = new List<TreeListItem>();
        /// <summary>
        /// Check editors keyed by item name; items with the same name share one repository item.
        /// </summary>
        private readonly IDictionary<string, RepositoryItemCheckEdit> _checkEditsCache = new Dictionary<string, RepositoryItemCheckEdit>();

        private SimpleToolTip _treeListToolTip;
        private ToolTipController _treeListToolTipController;
        private ToolTipItemsCollection _toolTipItems;

        /// <summary>
        /// Backing field for HasSelectedColumnSource; write it through the property so the change
        /// event fires.
        /// </summary>
        private bool _hasSelectedColumnSource;
        /// <summary>
        /// Set by a click on the text of a focused checked item or by the Rename menu item, and
        /// cleared once the name editor is shown. onTreeListShowingEditor refuses any editor while
        /// it is false.
        /// </summary>
        private bool _toAllowEditing;

        #endregion


        #region Constructor

        /// <summary>
        /// Public constructor of <see cref="ColumnSourceManagerPanel"/> class
        /// </summary>
        public ColumnSourceManagerPanel()
        {
            // The designer code creates _treeList, so it must run before the data source and
            // tooltip set up below.
            InitializeComponent();
            // Binding the list instance here means fillTreeList only has to clear and refill it.
            _treeList.DataSource = _treeListItems;
            _treeList.ResetColumnAndNodeSelection();

            initializeTreeListToolTipController();

            applyAppearance();
        }
        #endregion


        #region Events

        /// <summary>
        /// Raised only when HasSelectedColumnSource actually changes value.
        /// </summary>
        public event EventHandler<EventArgs> HasSelectedColumnSourceChanged;

        #endregion


        #region Properties

        public AppearanceStyle ButtonStyle
        {
            // Forwards to the tree list's scroll bar style, so only the scroll bar buttons take
            // this appearance.
            get { return _treeList.ScrollBarStyle.Appearance; }
            set { _treeList.ScrollBarStyle.Appearance = value; }
        }

        public bool HasSelectedColumnSource
        {
            get { return _hasSelectedColumnSource; }
            private set
            {
                // Equal values return early so subscribers are not notified without a change.
                if (_hasSelectedColumnSource == value) { return; }
                _hasSelectedColumnSource = value;
                EventsHelper.InvokeEventHandler(HasSelectedColumnSourceChanged, this, EventArgs.Empty);
            }
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Applies the Visible flags to the nodes, then focuses the first checked editable item.
        /// Passing null means every editable item is a candidate.
        /// </summary>
        public void Initialize()
        {
            updateStateOfNodes();
            setFocusToEditableItem(null);
        }

        public void SetColumnSourceManager(IColumnSourceManager columnSourceManager)
        {
            // Setting the same manager again does nothing, so the tree is not rebuilt and handlers
            // are not added twice.
            if (_columnSourceManager == columnSourceManager) { return; }

            // Detaches the previous manager's handlers before the field is replaced; otherwise the
            // old manager would keep rebuilding this panel.
            releaseColumnSourceManager();
            _columnSourceManager = columnSourceManager;

            // Rows are filled and expanded before subscribing, so the first build comes from this
            // call and not from a manager event.
            fillTreeList();
            _treeList.ExpandAll();
            subscribeToSourceManager();
        }

        public int GetFitWidth()
        {
            if (_columnSourceManager == null || _treeListItems.Count == 0)
            {
                return DEFAULT_NAME_COLUMN_WIDTH;
            }

            // Measures the name column's best width over all nodes. A measuring graphics context
            // is added first and released in finally so it is freed even if the walk throws.
            var operation = new SourceManagerPanelOperationColumnBestWidth(_treeList, _nameColumn, _columnSourceManager);
            _treeList.ViewInfo.GInfo.AddGraphics(null);
            int bestWidth;
            try
            {
                _treeList.NodesIterator.DoOperation(operation);
                bestWidth = operation.BestWidth;
            }
            catch (Exception)
            {
                // Any failure while measuring falls back to the default width; the border and
                // scroll bar are still added below.
                bestWidth = DEFAULT_NAME_COLUMN_WIDTH;
            }
            finally
            {
                _treeList.ViewInfo.GInfo.ReleaseGraphics();
            }
            // The total leaves room for the border and a vertical scroll bar. For example, a best
            // width of 150 with a 2-pixel border and a 17-pixel scroll bar gives 169.
            bestWidth += _treeList.ViewInfo.BorderSize.Width;
            bestWidth += SystemInformation.VerticalScrollBarWidth;
            return bestWidth;
        }

        #endregion


        #region Protected Methods

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);

            // The context menu is a separate control, so the new font is copied to it explicitly.
            _editableItemMenu.Font = Font;

            // Batching the update means the tree relayouts once for all appearance objects rather
            // than once per object.
            _treeList.Appearance.BeginUpdate();
            foreach (AppearanceObject appearance in _treeList.Appearance)
            {
                appearance.Font = Font;
            }
            _treeList.Appearance.EndUpdate();
        }
        #endregion


        #region Static Methods
        private static void onTreeListCustomDrawNodePreview(object sender, CustomDrawNodePreviewEventArgs e)
        {
            // Paints the divider requested by getEmptyPreviewHeight. The preview bounds are
            // reduced by _itemDividerPadding and the rest is filled, and Handled stops default
            // preview drawing.
            var bounds = MathUtilities.Contract(e.Bounds, _itemDividerPadding);
            e.Cache.FillRectangle(_dividerColor , bounds);
            e.Handled = true;
        }
        #endregion

        #region Instance Methods
        private void onTreeListEmptyPreviewHeightRequested(object sender, TreeListTableEmptyPreviewEventArgs e)
        {
            // The tree list asks how tall an empty preview should be per node; a non-zero height
            // is what makes room for the divider.
            e.Height = getEmptyPreviewHeight(e.Node);
        }
        /// <summary>
        /// Returns 0 or the divider height (1 + 3 = 4). A divider is drawn only when the next
        /// visible row belongs to another group. Roots map to null through getRootItem, so two
        /// consecutive top-level rows also compare equal and get no divider.
        /// </summary>
        private int getEmptyPreviewHeight(TreeListNode node)
        {
            // The last visible row gets no divider.
            var nextNode = node.NextVisibleNode;
            if (nextNode == null)
            {
                return 0;
            }

            var currentItem = (TreeListItem)_treeList.GetDataRecordByNode(node);

            var itemRoot = getRootItem(currentItem.SourceItem);

            var nextTreeItem = (TreeListItem)_treeList.GetDataRecordByNode(nextNode);
            var nextRootItem = getRootItem(nextTreeItem.SourceItem);

            
            // True when both rows share the same top-level ancestor, or when both are top-level
            // items and so both map to null.
            bool isNextSiblingRoot = itemRoot == nextRootItem;
            // True when the next row is a descendant of the current top-level row, i.e. a root
            // followed by its own child. Example: the last child of root A followed by root B
            // gives A versus null, so the divider is shown.
            bool isCurrentItemNextRoot = currentItem.SourceItem == nextRootItem;


            if (isCurrentItemNextRoot || isNextSiblingRoot)
            {
                return 0;
            }

            return ITEM_DIVIDER_HEIGHT + _itemDividerPadding.Vertical;
        }
        /// <summary>
        /// Returns the top-level ancestor of an item, but null for a null item or an item that is
        /// already top-level. getEmptyPreviewHeight relies on this null for roots.
        /// </summary>
        private static IColumnSourceItem getRootItem(IColumnSourceItem item)
        {
            if (item == null || item.Parent == null)
            {
                return null;
            }

            while (item.Parent != null)
            {
                item = item.Parent;
            }

            return item;
        }
        /// <summary>
        /// BeginUpdate and Appearance.BeginUpdate wrap the whole change, and EndUpdate runs at the
        /// end, so the tree repaints once.
        /// </summary>
        private void applyAppearance()
        {
            _treeList.BeginUpdate();
            _treeList.Appearance.BeginUpdate();
            _treeList.Appearance.Row.BackColor = DEFAULT_BACK_COLOR;
            _treeList.Appearance.FocusedCell.BackColor = DEFAULT_BACK_COLOR;
            _treeList.Appearance.EvenRow.BackColor = DEFAULT_BACK_COLOR;
            _treeList.Appearance.OddRow.BackColor = DEFAULT_BACK_COLOR;
            _treeList.BorderStyle = BorderStyles.NoBorder;

            // Selected and focused rows share the global selection colors. HideSelectionRow is
            // what onTreeListNodeCellStyle uses for checked single-select items while the tree
            // lacks focus.
            _treeList.Appearance.SelectedRow.BackColor = DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND;
            _treeList.Appearance.SelectedRow.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR_SELECTED;

            _treeList.Appearance.FocusedRow.BackColor = DefaultColors.SELECTION_GLOBAL_COLOR_TEXTBACKGROUND;
            _treeList.Appearance.FocusedRow.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR_SELECTED;

            _treeList.Appearance.HideSelectionRow.BackColor = DefaultColors.BACKGROUND_FLAT_COLOR;
            _treeList.Appearance.HideSelectionRow.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR;


            // Editors open on mouse-up, which lets onTreeListMouseDown decide first whether to arm
            // _toAllowEditing.
            _treeList.OptionsBehavior.ShowEditorOnMouseUp = true;
            _treeList.OptionsBehavior.SmartMouseHover = false;


            // Only one row is selected at a time; multi-checking is tracked in item state through
            // the manager, not by tree selection.
            _treeList.OptionsSelection.MultiSelect = false;
            _treeList.OptionsSelection.UseIndicatorForSelection = false;
            _treeList.OptionsSelection.EnableAppearanceFocusedCell = false;
            _treeList.OptionsSelection.EnableAppearanceFocusedRow = false;

            _treeList.OptionsView.EnableAppearanceEvenRow = false;
            _treeList.OptionsView.EnableAppearanceOddRow = false;

            // Root nodes get no expand buttons; the tree is expanded fully in
            // SetColumnSourceManager.
            _treeList.OptionsView.ShowRoot = false;
            _treeList.OptionsView.ExpandButtonCentered = false;
            // Previews must be on for the empty-preview height and CustomDrawNodePreview handlers,
            // which draw the group dividers, to take effect.
            _treeList.OptionsView.ShowPreview = true;

            _treeList.TableStyle.SelectionFrameColor = Color.Transparent;
            _treeList.TableStyle.ToSelectOnHeaderClick = false;
            _treeList.TableStyle.ToDrawSelectionAroundFocusedCell = false;


            _treeList.Appearance.EndUpdate();
            _treeList.EndUpdate();
        }

        private void releaseColumnSourceManager()
        {
            // Nothing to detach when no manager is set; Dispose calls this unconditionally.
            if (_columnSourceManager == null) { return; }

            unsubscribeFromSourceManager();
            _columnSourceManager = null;
        }
        private void onColumnSourceManagerSourceItemsChanged(object sender, EventArgs eventArgs)
        {
            // Every change in the manager's items rebuilds all rows rather than patching single
            // nodes.
            fillTreeList();
        }
        private void onColumnSourceManagerShowQuestionRequested(object sender, ShowQuestionEventArgs e)
        {
            // Asks the user the manager's question with Delete and Cancel buttons; OK is the
            // default and Cancel the cancel button.
            var dlg = QUAREVIA.Framework.UI.Controls.MessageBox.MessageBox.Show(this,
                                                                    e.QuestionText,
                                                                    e.Title,
                                                                    RequestToDeleteTemplateMessageBoxButtons,
                                                                    MessageBoxIcon.Question, DialogResult.OK, DialogResult.Cancel, false);

            // Any result other than OK, including closing the box, cancels the manager's pending
            // action.
            e.Cancel = dlg != DialogResult.OK;
        }
        #endregion


        #region TreeList individual tooltip controller methods

        private void initializeTreeListToolTipController()
        {
            // Skipped at design time, so the controller and tooltip fields stay null there;
            // releaseTreeListToolTipController returns early on null.
            if (DesignMode) { return; }

            _treeListToolTip = new SimpleToolTip();
            // IsToolTipTextUpdated is false and Duration is int.MaxValue, so a tooltip stays until
            // the controller hides it.
            _treeListToolTipController = new ToolTipController(_treeList, _treeListToolTip)
            {
                IsToolTipTextUpdated = false,
                Delay = 1000,
                Duration = int.MaxValue
            };

            // One reusable text item whose width is capped at 285 and whose height cap follows the
            // panel's MaximumSize; its text is reset on each request.
            _toolTipItems = new ToolTipItemsCollection() { new TextToolTipItem() { MaximumSize = new Size(285,this.MaximumSize.Height)} };

            _treeListToolTipController.ContentRequested += onTreeListToolTipControllerContentRequested;
            _treeListToolTipController.Start();
        }
        private void releaseTreeListToolTipController()
        {
            // Also returns early when initializeTreeListToolTipController never ran.
            if (_treeListToolTipController == null) { return; }

            _treeListToolTipController.ContentRequested -= onTreeListToolTipControllerContentRequested;
            _treeListToolTipController.Stop();

            // The handler is removed and the controller stopped before disposal so no request
            // reaches a disposed tooltip.
            DisposeUtility.Dispose(ref _treeListToolTipController);
            DisposeUtility.Dispose(ref _treeListToolTip);

            _toolTipItems.DisposeItems();
        }
        private void onTreeListToolTipControllerContentRequested(object sender, ContentRequestedEventArgs e)
        {
            // Tooltips are given only for cells; headers, empty space and previews cancel the
            // request.
            var hitInfo = _treeList.CalcHitInfo(e.CursorPosition);

            if (hitInfo.HitInfoType != HitInfoType.Cell)
            {
                e.Cancel = true;
                return;
            }

            var item = ((TreeListItem)_treeList.GetDataRecordByNode(hitInfo.Node)).SourceItem;
            var editViewInfo = _treeList.ViewInfo.GetRowInfoByPoint(e.CursorPosition).Cells[hitInfo.Column.VisibleIndex].EditorViewInfo;
            string toolTipText = string.Empty;

            // Chooses text by where the pointer is in the cell's editor: the cross button gets the
            // delete text, the text area of the item named LIGHTWEIGHT_CATEGORY_NAME gets its
            // category tip, and otherwise the editor is asked whether it has tooltip text.
            var hitTest = getHitPointEditorHitTest(e.CursorPosition, hitInfo);

            if (hitTest == EditHitTest.Button)
            {
                toolTipText = string.Format(Resources.DeleteMenuItemFormat, item.Name);
            }
            else if (hitTest == EditHitTest.MaskBox && item.Name == LIGHTWEIGHT_CATEGORY_NAME)
            {
                toolTipText = Resources.LightweightCategoryToolTip;
            }
            else
            {
                // Enabling the editor's own tooltip lets GetToolTipInfo report text; the full item
                // name is shown only when the editor reports some.
                editViewInfo.AllowTextToolTip = true;
                var toolTipInfo = editViewInfo.GetToolTipInfo(e.CursorPosition);
                if (toolTipInfo != null && !string.IsNullOrEmpty(toolTipInfo.Text))
                {
                    toolTipText = item.Name;
                }
            }

            // No text means no tooltip, so the request is cancelled.
            if (string.IsNullOrEmpty(toolTipText))
            {
                e.Cancel = true;
                return;
            }

            var textItem = (TextToolTipItem)_toolTipItems[0];
            setText(textItem, toolTipText);

            // Content is replaced only when it differs, so the same tooltip is not reset on every
            // request.
            if (!e.Content.AreContentsEqual(_toolTipItems))
            {
                e.Content.SetRange(_toolTipItems.ToArray());
            }

            e.Cancel = false;
        }

        /// <summary>
        /// Resets every display property along with the text, so the single shared item always uses
        /// the panel's current font.
        /// </summary>
        private void setText(TextToolTipItem item, string text)
        {
            item.AutoSize = true;
            item.TextAlign = ContentAlignment.MiddleLeft;
            item.Text = text;
            item.TextColorSchema = TextToolTipItem.ColorSchema.Default;
            item.Font = Font;
        }
        #endregion


        #region Instance Methods

        /// <summary>
        /// Rebuilds all rows from the manager. Editable item ids are taken before the rows are
        /// cleared, so the finally block can tell which editable items are new and focus one of
        /// them.
        /// </summary>
        private void fillTreeList()
        {
            _treeList.BeginUpdate();
            // Reloads are locked and the view state saved before clearing, so the tree does not
            // rebuild per change and the scroll position can be restored afterwards.
            _treeList.LockReloadNodes();
            var treeListViewState = new TreeListViewState(_treeList, true);
            treeListViewState.SaveState();
            var oldItems = getEditableItemsKeyIds();
            try
            {
                _treeListItems.Clear();
                // With no manager or unready sources the rows stay empty; the finally block still
                // refreshes, so the tree shows nothing.
                if (_columnSourceManager == null || !_columnSourceManager.AreSourcesReady) { return; }

                CollectionsUtil.ForEach(_columnSourceManager.SourceItems,
                    item => _treeListItems.Add(new TreeListItem(item)));
            }
            finally
            {
                // Order matters: node visibility and the selected flag need the refreshed nodes,
                // RestoreState runs after EndUpdate, and focus is set last so restoring state does
                // not override it.
                _treeList.RefreshDataSource();
                updateStateOfNodes();
                updateHasSelectedColumnSourceValue();
                _treeList.UnlockReloadNodes();
                _treeList.EndUpdate();
                treeListViewState.RestoreState();
                setFocusToEditableItem(oldItems);
            }
        }
        /// <summary>
        /// Focuses the first checked editable item whose id is not in oldItems, scanning in tree
        /// order. With null every editable item is a candidate; if none is checked, focus is left
        /// unchanged.
        /// </summary>
        private void setFocusToEditableItem(List<Guid> oldItems)
        {
            var newItems = getEditableItemsKeyIds();
            foreach (var variant in newItems)
            {
                if (oldItems != null && oldItems.Contains(variant)) { continue; }
                if (setFocusIfChecked(variant)) { return; }
            }
        }

        /// <summary>
        /// Returns true only when the item with this id is checked and has been focused. Focus is
        /// set with the current top index kept, and MakeNodeVisible then scrolls just enough to
        /// show it.
        /// </summary>
        private bool setFocusIfChecked(Guid keyId)
        {
            var node = _treeList.FindNodeByKeyID(keyId);
            if (EnumUtil.Contains(((TreeListItem)_treeList.GetDataRecordByNode(node)).SourceItem.State, DialogItemStateFlags.Checked))
            {
                setFocusedNode(keyId, _treeList.TopVisibleNodeIndex); //restore focus
                _treeList.MakeNodeVisible(node); //scroll until row is visible
                return true;
            }
            return false;
        }

        private void updateHasSelectedColumnSourceValue()
        {
            // False whenever no manager is set; the property raises HasSelectedColumnSourceChanged
            // only if this changes the value.
            HasSelectedColumnSource = _columnSourceManager != null && _columnSourceManager.HasSelectedSource;
        }
        /// <summary>
        /// Hides each node whose item lacks the Visible state flag; nodes without a data record are
        /// left as they are.
        /// </summary>
        private void updateStateOfNodes()
        {
            _treeList.NodesIterator.DoOperation(
            node => {
                var item = (TreeListItem)_treeList.GetDataRecordByNode(node);

                if (item != null)
                {
                    var isActiveNode = EnumUtil.Contains(item.SourceItem.State, DialogItemStateFlags.Visible);
                    node.Visible = isActiveNode;
                }
            });
        }

        /// <summary>
        /// Returns an empty list when no manager is set or the sources are not ready. Otherwise it
        /// lists the ItemId of every item the manager contains whose editor flags include Editable,
        /// in tree order.
        /// </summary>
        private List<Guid> getEditableItemsKeyIds()
        {
            var editableItemsKeyIds = new List<Guid>();
            if (_columnSourceManager == null || !_columnSourceManager.AreSourcesReady) return editableItemsKeyIds;
            _treeList.NodesIterator.DoOperation(
                node =>
                {
                    var item = (TreeListItem)_treeList.GetDataRecordByNode(node);
                    if (_columnSourceManager.ContainsItem(item.SourceItem)
                        && EnumUtil.Contains(_columnSourceManager.GetItemEditorFlags(item.SourceItem), DialogItemEditorFlags.Editable))
                    {
                        editableItemsKeyIds.Add(item.SourceItem.ItemId);
                    }
                });
            return editableItemsKeyIds;
        }

        private void subscribeToSourceManager()
        {
            if (_columnSourceManager == null)
            {
                return;
            }
            // Both handlers are paired with unsubscribeFromSourceManager, which
            // releaseColumnSourceManager calls before the manager is replaced.
            _columnSourceManager.SourceItemsChanged += onColumnSourceManagerSourceItemsChanged;
            _columnSourceManager.ShowQuestionRequested += onColumnSourceManagerShowQuestionRequested;
        }

        private void unsubscribeFromSourceManager()
        {
            if (_columnSourceManager == null)
            {
                return;
            }
            _columnSourceManager.SourceItemsChanged -= onColumnSourceManagerSourceItemsChanged;
            _columnSourceManager.ShowQuestionRequested -= onColumnSourceManagerShowQuestionRequested;
        }

        /// <summary>
        /// Picks the display editor per row from the editor flags. Selectable plus MultiSelectable
        /// rows get a radio-style check edit captioned with the item name, Removable plus Editable
        /// rows get the cross-button editor, and other rows keep the column default.
        /// </summary>
        private void onTreeListCustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (_columnSourceManager == null) return;

            var item = (TreeListItem)_treeList.GetDataRecordByNode(e.Node);
            var itemEditorFlags = _columnSourceManager.GetItemEditorFlags(item.SourceItem);

            if (EnumUtil.ContainsAll(itemEditorFlags, DialogItemEditorFlags.Selectable | DialogItemEditorFlags.MultiSelectable))
            {
                e.RepositoryItem = getOrCreateCheckEdit(item.SourceItem.Name);
                return;
            }

            if (EnumUtil.ContainsAll(itemEditorFlags, DialogItemEditorFlags.Removable | DialogItemEditorFlags.Editable))
            {
                e.RepositoryItem = _repositoryItemButtonEdit;
            }
        }

        /// <summary>
        /// When editing starts, Removable plus Editable rows swap the cross-button editor for a
        /// plain text edit limited to 255 characters, which is used for renaming.
        /// </summary>
        private void onTreeListCustomNodeCellEditForEditing(object sender, GetCustomNodeCellEditEventArgs e)
        {
            if (_columnSourceManager == null) return;
                    
            var item = (TreeListItem)_treeList.GetDataRecordByNode(e.Node);
            if(EnumUtil.ContainsAll(_columnSourceManager.GetItemEditorFlags(item.SourceItem), DialogItemEditorFlags.Removable | DialogItemEditorFlags.Editable))
            {
                e.RepositoryItem = _repositoryItemTextEdit;
            }
        }

        /// <summary>
        /// Creates at most one check editor per caption. A repeated name returns the cached editor,
        /// so items with identical names share its settings.
        /// </summary>
        private RepositoryItemCheckEdit getOrCreateCheckEdit(string caption)
        {
            RepositoryItemCheckEdit result;
            if (!_checkEditsCache.TryGetValue(caption, out result))
            {
                // get item in container due to bug with disposing repository item if it have been created in TreeList directly
                result = (RepositoryItemCheckEdit)_treeList.RepositoryItems.Add("CheckEdit");

                result.BeginUpdate();

                result.AutoHeight = true;
                result.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
                result.Name = "_repositoryItemCheckEdit" + caption;
                result.Caption = caption;
                result.GlyphAlignment = HorzAlignment.Near;
                result.NullStyle = StyleIndeterminate.Unchecked;
                result.CheckStyle = CheckStyles.Radio;

                result.PictureChecked = Resources.Checked;
                result.PictureUnchecked = Resources.Unchecked;
                result.NullStyle = StyleIndeterminate.Unchecked;

                // Cached before EndUpdate so later calls for the same caption find this editor.
                _checkEditsCache.Add(caption, result);
                result.EndUpdate();
            }
            return result;
        }

        private void clearCheckEditsCache()
        {
            // Only forgets the dictionary entries; the editors were added to
            // _treeList.RepositoryItems.
            _checkEditsCache.Clear();
        }

        private void onTreeListShowingEditor(object sender, CancelEventArgs e)
        {
            // An editor opens only for an editable focused row and only while _toAllowEditing is
            // armed; a plain click or key press on a row cannot start a rename.
            var allowEditing = isItemEditable(_treeList.FocusedNode) && _toAllowEditing;
            e.Cancel = !allowEditing;
        }

        private void onTreeListShownEditor(object sender, EventArgs e)
        {
            // Only the name column's editor is unlocked and disarms the flag; for any other column
            // the flag stays armed.
            if (_treeList.FocusedColumn != _nameColumn)
                return;

            var textEdit = _treeList.ActiveEditor as TextEdit;
            if (textEdit != null)
            {
                textEdit.Properties.ReadOnly = false;
            }
            // Disarming here means each rename needs a new arming click or menu choice.
            _toAllowEditing = false;
        }

        private void onTreeListNodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
        {
            if (_columnSourceManager == null) { return; }

            var item = (TreeListItem)_treeList.GetDataRecordByNode(e.Node);
            var state = item.SourceItem.State;
            var itemEditorFlags = _columnSourceManager.GetItemEditorFlags(item.SourceItem);
            // A checked single-select item is painted with the selection colors, using the
            // hidden-selection colors while the tree does not have focus.
            if (EnumUtil.ContainsAll(itemEditorFlags, DialogItemEditorFlags.Selectable | DialogItemEditorFlags.SingleSelectable) &&
                EnumUtil.Contains(state, DialogItemStateFlags.Checked))
            {
                e.Appearance.BackColor = _treeList.HasFocus ? _treeList.Appearance.SelectedRow.BackColor : _treeList.Appearance.HideSelectionRow.BackColor;
                e.Appearance.ForeColor = _treeList.HasFocus ? _treeList.Appearance.SelectedRow.ForeColor : _treeList.Appearance.HideSelectionRow.ForeColor;
            }
        }

        private void onTreeListCustomDrawNodeCell(object sender, CustomDrawNodeCellEventArgs e)
        {
            // Only the name column is customized; disabled items get the disabled text color even
            // without a check editor.
            if (e.Column != _nameColumn) { return; }

            var state = ((TreeListItem)_treeList.GetDataRecordByNode(e.Node)).SourceItem.State;
            var isEnabled = EnumUtil.Contains(state, DialogItemStateFlags.Enabled);

            if (!isEnabled)
            {
                e.Appearance.ForeColor = DefaultColors.TEXT_GLOBAL_COLOR_DISABLED;
            }

            var checkEditViewInfo = e.EditViewInfo as CheckEditViewInfo;
            if (checkEditViewInfo == null) { return; }

            e.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            var checkInfo = checkEditViewInfo.CheckInfo;
            // The glyph follows the item's Enabled and Checked state flags, not the cell's bound
            // value, so it matches the manager's state on every repaint.
            checkInfo.State = isEnabled
                                  ? checkInfo.State
                                  : DevExpress.Utils.Drawing.ObjectState.Disabled;
            checkInfo.CheckState = EnumUtil.Contains(state, DialogItemStateFlags.Checked) ? CheckState.Checked : CheckState.Unchecked;
        }

        private void onTreeListKeyDown(object sender, KeyEventArgs e)
        {
            // Enter or Space, with or without Ctrl, toggles the focused item when its flags
            // include Selectable. Holding Ctrl makes isMultiSelectMode true, so Ctrl+Space adds to
            // or removes from the checked items.
            if (isSelectionKeyData(e.KeyData))
            {
                var item = (TreeListItem)_treeList.GetDataRecordByNode(_treeList.FocusedNode);
                if (!EnumUtil.Contains(_columnSourceManager.GetItemEditorFlags(item.SourceItem), DialogItemEditorFlags.Selectable))
                    return;

                e.Handled = true;
                changeCheckedState(_treeList.FocusedNode);
            }
        }

        private static void onRepositoryItemButtonEditCustomDrawButton(object sender, QUAREVIA.Framework.UI.Controls.Table.CellEditors.CustomDrawButtonEventArgs e)
        {
            // Replaces the standard button frame with a filled background and the small cross
            // icon.
            e.ToFillBackground = true;
            e.ToDrawButton = false;
            e.Icon = Resources.SmallCrossButton;
        }
        private void onRepositoryItemButtonEditKeyDown(object sender, KeyEventArgs e)
        {
            if (isSelectionKeyData(e.KeyData))
            {
                var buttonEdit = (ButtonEdit)sender;
                // While the editor shows its text box, Enter and Space are left to the text;
                // otherwise they toggle the focused item as in the tree's key handler.
                if (buttonEdit.Properties.TextEditStyle == TextEditStyles.Standard)
                {
                    return;
                }

                e.Handled = true;
                changeCheckedState(_treeList.FocusedNode);
            }
        }
        private static bool isSelectionKeyData(Keys keyData)
        {
            // Exactly these four combinations count; any other modifier, such as Shift, does not.
            return keyData == Keys.Return || keyData == Keys.Space
                || keyData == (Keys.Control | Keys.Return) || keyData == (Keys.Control | Keys.Space);
        }

        private void onTreeListMouseDown(object sender, MouseEventArgs e)
        {
            // Middle and extra buttons are ignored, and so are clicks outside cells.
            if (e.Button != MouseButtons.Left && e.Button != MouseButtons.Right)
            {
                return;
            }

            var treeListHitInfo = _treeList.CalcHitInfo(e.Location);
            if (treeListHitInfo.HitInfoType != HitInfoType.Cell)
            {
                return;
            }

            // A pending rename whose name the manager rejects blocks the click, so the editor
            // stays open.
            if (!tryClosingEditor())
            {
                return;
            }

            var hitNode = treeListHitInfo.Node;
            var item = (TreeListItem)_treeList.GetDataRecordByNode(hitNode);
            var itemEditorFlags = _columnSourceManager.GetItemEditorFlags(item.SourceItem);
            // Items with no editor flags do not react to clicks.
            if (itemEditorFlags == DialogItemEditorFlags.None) { return; }

            bool isTemplate = EnumUtil.Contains(itemEditorFlags, DialogItemEditorFlags.Editable);
            bool isLeftClicked = e.Button == MouseButtons.Left;

            // Non-template rows react only to the left button; template rows ignore double clicks
            // so a second click cannot re-toggle or start editing.
            if (!isTemplate && !isLeftClicked) { return; }
            if (isTemplate && e.Clicks > 1) { return; }

            // Captured before toggling, so the branches below see the state from before this
            // click.
            bool isItemChecked = EnumUtil.Contains(((TreeListItem)_treeList.GetDataRecordByNode(hitNode)).SourceItem.State, DialogItemStateFlags.Checked);
            // Toggles unless this is an already checked template. Example: left-clicking an
            // unchecked template checks it in single mode; clicking it again leaves it checked,
            // and the checks below decide whether to arm a rename.
            if (!isItemChecked || !isTemplate)
            {
                var lastTopVisibleNodeIndex = _treeList.TopVisibleNodeIndex;
                var keyID = hitNode.GetValue(_treeList.KeyFieldName);
                changeCheckedState(hitNode);
                setFocusedNode(keyID, lastTopVisibleNodeIndex);
            }

            var hitTest = getHitPointEditorHitTest(e.Location, treeListHitInfo);

            if (isLeftClicked && hitTest == EditHitTest.Button)
            {
                // Deletion is deferred with BeginInvoke so it runs after mouse handling finishes,
                // not while the tree is still processing the click.
                BeginInvoke(new Action<TreeListNode>(tryDeletingTemplate), hitNode);
            }
            else if (isItemChecked && _treeList.FocusedNode == hitNode && hitTest == EditHitTest.MaskBox)
            {
                // A left or right click on the text of the checked, focused item arms the flag;
                // since editors open on mouse-up, this click can start the rename.
                _toAllowEditing = true;
            }
            else if (isTemplate &&
                     isItemChecked &&
                     isLeftClicked == false &&
                     _treeList.FocusedNode != hitNode)
            {
                // Right-clicking a checked template that is not focused focuses it, so
                // onTreeListMouseUp's focused-node check passes and the menu can open.
                var topIndex = _treeList.TopVisibleNodeIndex;
                var keyID = hitNode.GetValue(_treeList.KeyFieldName);
                setFocusedNode(keyID, topIndex);
            }
        }

        private void onTreeListMouseUp(object sender, MouseEventArgs e)
        {
            // The menu opens only for a plain right button release while the tree is not in
            // another state such as editing.
            if (e.Button != MouseButtons.Right || Control.ModifierKeys != Keys.None ||
                (_treeList.State != TreeListState.Regular && _treeList.State != TreeListState.Focused))
            {
                return;
            }

            var treeListHitInfo = _treeList.CalcHitInfo(e.Location);
            if (treeListHitInfo.HitInfoType != HitInfoType.Cell || treeListHitInfo.Node != _treeList.FocusedNode) { return; }

            var item = ((TreeListItem)_treeList.GetDataRecordByNode(treeListHitInfo.Node)).SourceItem;
            if (!EnumUtil.Contains(_columnSourceManager.GetItemEditorFlags(item), DialogItemEditorFlags.Editable)) { return; } // not a template

            // Both menu texts are formatted with the item name each time the menu opens.
            _deleteItemMenuItem.Text = string.Format(Resources.DeleteMenuItemFormat, item.Name);
            _renameItemMenuItem.Text = string.Format(Resources.RenameMenuItemFormat, item.Name);

            // Focus is moved to the tree first so the menu's commands act on its focused node.
            _treeList.Focus();
            _editableItemMenu.Show(Control.MousePosition);
        }

        private void onEditableItemMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
        {
            if (e.ClickedItem == _deleteItemMenuItem)
            {
                tryDeletingTemplate(_treeList.FocusedNode);
            }
            else if (e.ClickedItem == _renameItemMenuItem)
            {
                // ShowEditor is reached from the menu without the mouse-down flag, so the editing
                // flag is armed here before the editor is requested.
                _toAllowEditing = true;
                _treeList.ShowEditor();
            }
        }
        /// <summary>
        /// Returns false, leaving the editor open, when the manager rejects the typed name;
        /// otherwise the value is posted and the editor closed. It returns true at once when no
        /// editor is open.
        /// </summary>
        private bool tryClosingEditor()
        {
            if (_treeList.ActiveEditor != null)
            {
                // column field name = "Name" and editing column format is string
                var editingValueCandidate = _treeList.EditingValue;
                var valueCandidate = editingValueCandidate as string;
                var treeListItem = (TreeListItem)_treeList.GetDataRecordByNode(_treeList.FocusedNode);
                string newName = null;

                if (!_columnSourceManager.ValidateItemName(ref valueCandidate, treeListItem.SourceItem, out newName))
                {
                    return false;
                }

                _treeList.PostEditor();
                _treeList.CloseEditor();
            }
            return true;
        }

        private EditHitTest getHitPointEditorHitTest(Point location, TreeListHitInfo treeListHitInfo)
        {
            // Precondition: the location must be on a row, which callers ensure by checking for a
            // cell hit first. Non-text editors, such as the check edit, give None.
            var textEditViewInfo = _treeList.ViewInfo.GetRowInfoByPoint(location).Cells[treeListHitInfo.Column.VisibleIndex]
                .EditorViewInfo as TextEditViewInfo;
            if (textEditViewInfo == null) { return EditHitTest.None; }

            return textEditViewInfo.CalcHitInfo(location).HitTest;
        }

        /// <summary>
        /// Focuses the node with this key, then puts back the given top row index so focusing does
        /// not scroll the list.
        /// </summary>
        private void setFocusedNode(object keyId, int topIndex)
        {
            var currentNode = _treeList.FindNodeByKeyID(keyId);
            _treeList.SetFocusedNode(currentNode);
            _treeList.TopVisibleNodeIndex = topIndex;
        }

        private void onTreeListValidatingEditor(object sender, BaseContainerValidateEditorEventArgs e)
        {
            // Only editable rows are validated. The manager may rewrite the name through ref, and
            // that value is put back into the editor; newName becomes the error text shown when
            // the name is invalid.
            var treeListItem = (TreeListItem)_treeList.GetDataRecordByNode(_treeList.FocusedNode);
            if (!isItemEditable(treeListItem)) { return; }

            // column field name = "Name" and editing column format is string
            var valueCandidate = e.Value as string;
            string newName = null;
            e.Valid = _columnSourceManager.ValidateItemName(ref valueCandidate, treeListItem.SourceItem, out newName);
            e.Value = valueCandidate;
            e.ErrorText = newName;
        }

        private void onTreeListInvalidValueException(object sender, InvalidValueExceptionEventArgs e)
        {
            if (!isItemEditable(_treeList.FocusedNode)) { return; }

            // For editable rows a rejected name shows an error to the user.
            e.ExceptionMode = ExceptionMode.DisplayError;
        }

        /// <summary>
        /// Commits a finished rename. The key and top row are saved before the editor closes and
        /// the manager renames, so focus and scroll can be restored by key if the manager rebuilds
        /// the rows.
        /// </summary>
        private void onTreeListCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            var treeListItem = (TreeListItem)_treeList.GetDataRecordByNode(e.Node);
            if (!isItemEditable(treeListItem)) { return; }

            var valueCandidate = e.Value.ToString();
            var currentTopIndexNode = _treeList.TopVisibleNodeIndex;
            Guid keyId = treeListItem.Id;
            _treeList.CloseEditor();

            _columnSourceManager.Rename(treeListItem.SourceItem, valueCandidate);

            setFocusedNode(keyId, currentTopIndexNode);
        }

        /// <summary>
        /// Both overloads ask the manager for the Editable flag; they need a non-null manager and
        /// row.
        /// </summary>
        private bool isItemEditable(TreeListNode node)
        {
            var treeListItem = (TreeListItem)_treeList.GetDataRecordByNode(node);
            return isItemEditable(treeListItem);
        }

        private bool isItemEditable(TreeListItem item)
        {
            return EnumUtil.Contains(_columnSourceManager.GetItemEditorFlags(item.SourceItem), DialogItemEditorFlags.Editable);
        }

        /// <summary>
        /// Focuses the node, then notes the neighbor to move to: the next visible node, or the
        /// previous one for the last row. That neighbor is focused only if the manager confirms
        /// removal; a refused removal leaves focus on this node, and with no neighbor nothing is
        /// refocused.
        /// </summary>
        private void tryDeletingTemplate(TreeListNode node)
        {
            var item = (TreeListItem)_treeList.GetDataRecordByNode(node);
            int currentTopIndexNode = _treeList.TopVisibleNodeIndex;
            object rollToKeyValue;
            var keyValue = node.GetValue(_treeList.KeyFieldName);
            setFocusedNode(keyValue, currentTopIndexNode);
            var createdNode = node.NextVisibleNode ?? node.PrevVisibleNode;
            rollToKeyValue = createdNode == null ? null : createdNode.GetValue(_treeList.KeyFieldName);

            if (_columnSourceManager.TryRemove(item.SourceItem))
            {
                if (rollToKeyValue != null)
                    setFocusedNode(rollToKeyValue, currentTopIndexNode);
                _treeList.CorrectScrollBarsVisibility();
            }
        }

        /// <summary>
        /// In multi-select mode a click toggles: checked items are unchecked and unchecked ones
        /// added to the checked set. In single mode the item is always set checked, so clicking a
        /// checked item leaves it checked.
        /// </summary>
        private void changeCheckedState(TreeListNode node)
        {
            var item = (TreeListItem)_treeList.GetDataRecordByNode(node);
            var isChecked = EnumUtil.Contains(item.SourceItem.State, DialogItemStateFlags.Checked);
            if (isMultiSelectMode(item))
            {
                if (isChecked)
                {
                    _columnSourceManager.SetCheckedState(item.SourceItem, false);
                }
                else
                {
                    _columnSourceManager.AddToCheckedItems(item.SourceItem);
                }
            }
            else
            {
                _columnSourceManager.SetCheckedState(item.SourceItem, true);
            }
        }

        /// <summary>
        /// Multi-select applies while Ctrl is held or when the item's flags include both Selectable
        /// and MultiSelectable; a null item is never multi-select.
        /// </summary>
        private bool isMultiSelectMode(TreeListItem item)
        {
            if (item == null) { return false; }

            if (EnumUtil.Contains(Control.ModifierKeys, Keys.Control))
            {
                return true;
            }

            return EnumUtil.ContainsAll(_columnSourceManager.GetItemEditorFlags(item.SourceItem), DialogItemEditorFlags.Selectable | DialogItemEditorFlags.MultiSelectable);
        }

        #endregion

        #region Disposing
        /// <summary>
        /// Disconnects from the manager and releases the check editor cache and tooltip resources
        /// before the designer components are disposed.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                releaseColumnSourceManager();
                clearCheckEditsCache();
                releaseTreeListToolTipController();

                if (components != null)
                {
                    components.Dispose();
                }
            }

            base.Dispose(disposing);
        }
        #endregion

        #region Component Designer generated code

        private System.ComponentModel.IContainer components;
        private TreeListTable _treeList;
        private TreeListColumn _nameColumn;
        private RepositoryItemInTableButtonEdit _repositoryItemButtonEdit;
        private RepositoryItemInTableTextEdit _repositoryItemTextEdit;
        private QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip _editableItemMenu;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _deleteItemMenuItem;
        private QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem _renameItemMenuItem;

        /// <summary>
        /// Builds the tree with one "Name" column bound by Id/ParentId, where rows whose ParentId
        /// is Guid.Empty are roots, attaches the handlers defined above, and sets up the
        /// cross-button editor, the rename text editor and the Delete/Rename menu.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            _treeList = new TreeListTable();
            _nameColumn = new TreeListColumn();
            _repositoryItemButtonEdit = new RepositoryItemInTableButtonEdit();
            _repositoryItemTextEdit = new RepositoryItemInTableTextEdit();
            _editableItemMenu = new QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip(components);
            _deleteItemMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            _renameItemMenuItem = new QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem();
            ((ISupportInitialize)_treeList).BeginInit();
            ((ISupportInitialize)_repositoryItemButtonEdit).BeginInit();
            ((ISupportInitialize)_repositoryItemTextEdit).BeginInit();
            SuspendLayout();
            // 
            // _treeList
            // 
            _treeList.Columns.AddRange(new TreeListColumn[] { _nameColumn });
            _treeList.Dock = DockStyle.Fill;
            _treeList.Location = new Point(0, 0);
            _treeList.Name = "_treeList";
            _treeList.OptionsPrint.UsePrintStyles = true;
            _treeList.OptionsView.ShowColumns = false;
            _treeList.OptionsView.AutoWidth = true;
            _treeList.BestFitVisibleOnly = false;
            _treeList.OptionsView.ShowHorzLines = false;
            _treeList.OptionsView.ShowIndicator = false;
            _treeList.OptionsView.ShowVertLines = false;
            _treeList.OptionsBehavior.CloseEditorOnLostFocus = false;
            _treeList.OptionsBehavior.ShowToolTips = false;
            _treeList.RepositoryItems.AddRange(new RepositoryItem[] { _repositoryItemButtonEdit, _repositoryItemTextEdit });
            _treeList.Size = new Size(284, 262);
            _treeList.TabIndex = 0;
            _treeList.ShowButtonMode = ShowButtonModeEnum.Default;
            _treeList.ParentFieldName = "ParentId";
            _treeList.KeyFieldName = "Id";
            _treeList.RootValue = Guid.Empty;
            _treeList.NodeCellStyle += new GetCustomNodeCellStyleEventHandler(onTreeListNodeCellStyle);
            _treeList.CustomNodeCellEdit += new GetCustomNodeCellEditEventHandler(onTreeListCustomNodeCellEdit);
            _treeList.CustomNodeCellEditForEditing += new GetCustomNodeCellEditEventHandler(onTreeListCustomNodeCellEditForEditing);
            _treeList.ShowingEditor += new CancelEventHandler(onTreeListShowingEditor);
            _treeList.CustomDrawNodeCell += new CustomDrawNodeCellEventHandler(onTreeListCustomDrawNodeCell);
            _treeList.ShownEditor += new EventHandler(onTreeListShownEditor);
            _treeList.KeyDown += new KeyEventHandler(onTreeListKeyDown);
            _treeList.MouseDown += new MouseEventHandler(onTreeListMouseDown);
            _treeList.ValidatingEditor += new BaseContainerValidateEditorEventHandler(onTreeListValidatingEditor);
            _treeList.InvalidValueException += new InvalidValueExceptionEventHandler(onTreeListInvalidValueException);
            _treeList.CellValueChanged += new CellValueChangedEventHandler(onTreeListCellValueChanged);
            _treeList.MouseUp += new MouseEventHandler(onTreeListMouseUp);
            _treeList.EmptyPreviewHeightRequested += onTreeListEmptyPreviewHeightRequested;
            _treeList.CustomDrawNodePreview += new CustomDrawNodePreviewEventHandler(onTreeListCustomDrawNodePreview);
            // 
            // _nameColumn
            // 
            _nameColumn.Caption = "Name";
            _nameColumn.FieldName = "Name";
            _nameColumn.Name = "_nameColumn";
            _nameColumn.Visible = true;
            _nameColumn.VisibleIndex = 0;
            _nameColumn.AppearanceCell.TextOptions.Trimming = Trimming.EllipsisCharacter;
            // 
            // _repositoryItemButtonEdit
            // 
            _repositoryItemButtonEdit.AutoHeight = false;
            _repositoryItemButtonEdit.Buttons.AddRange(new EditorButton[] { new EditorButton(ButtonPredefines.Glyph) });
            _repositoryItemButtonEdit.Buttons[0].Width = 5;
            _repositoryItemButtonEdit.Name = "_repositoryItemButtonEdit";
            _repositoryItemButtonEdit.ButtonsStyle = BorderStyles.UltraFlat;
            _repositoryItemButtonEdit.BorderStyle = BorderStyles.NoBorder;
            _repositoryItemButtonEdit.UseParentBackground = true;
            _repositoryItemButtonEdit.Appearance.BackColor = Color.Transparent;
            _repositoryItemButtonEdit.AppearanceFocused.BackColor = Color.Transparent;
            _repositoryItemButtonEdit.Appearance.Options.UseTextOptions = true;
            _repositoryItemButtonEdit.Appearance.TextOptions.HAlignment = HorzAlignment.Near;
            _repositoryItemButtonEdit.Appearance.TextOptions.Trimming = Trimming.EllipsisCharacter;
            _repositoryItemButtonEdit.Appearance.TextOptions.VAlignment = VertAlignment.Center;
            _repositoryItemButtonEdit.InTableButtonProperties.UseBackAppearance = true;
            _repositoryItemButtonEdit.TextEditStyle = TextEditStyles.HideTextEditor;
            _repositoryItemButtonEdit.CustomDrawButton += onRepositoryItemButtonEditCustomDrawButton;
            _repositoryItemButtonEdit.KeyDown += new KeyEventHandler(onRepositoryItemButtonEditKeyDown);
            // 
            // _repositoryItemTextEdit
            // 
            _repositoryItemTextEdit.AutoHeight = false;
            _repositoryItemTextEdit.Name = "_repositoryItemTextEdit";
            _repositoryItemTextEdit.MaxLength = 255;
            // 
            // _editableItemMenu
            // 
            _editableItemMenu.DropShadowEnabled = false;
            _editableItemMenu.Font = new Font("Tahoma", 11F, FontStyle.Regular, GraphicsUnit.Pixel);
            _editableItemMenu.Items.AddRange(new ToolStripItem[] { _deleteItemMenuItem, _renameItemMenuItem });
            _editableItemMenu.Name = "_editableItemMenu";
            _editableItemMenu.Size = new Size(102, 94);
            _editableItemMenu.ItemClicked += new ToolStripItemClickedEventHandler(onEditableItemMenuItemClicked);
            // 
            // _deleteItemMenuItem
            // 
            _deleteItemMenuItem.Name = "_deleteItemMenuItem";
            _deleteItemMenuItem.Padding = new Padding(3, 1, 2, 1);
            _deleteItemMenuItem.Size = new Size(100, 18);
            _deleteItemMenuItem.Text = "Delete";
            _deleteItemMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            _deleteItemMenuItem.TextMargin = new Padding(0, 1, 0, 2);
            // 
            // _renameItemMenuItem
            // 
            _renameItemMenuItem.Name = "_renameItemMenuItem";
            _renameItemMenuItem.Padding = new Padding(3, 1, 2, 1);
            _renameItemMenuItem.Size = new Size(100, 18);
            _renameItemMenuItem.Text = "Rename";
            _renameItemMenuItem.TextAlign = ContentAlignment.MiddleLeft;
            _renameItemMenuItem.TextMargin = new Padding(0, 1, 0, 2);
            // 
            // ColumnSourceManagerPanel
            // 
            AutoScaleMode = AutoScaleMode.None;
            Controls.Add(_treeList);
            Name = "ColumnSourceManagerPanel";
            Size = new Size(250, 382);
            ((ISupportInitialize)_treeList).EndInit();
            ((ISupportInitialize)_repositoryItemTextEdit).EndInit();
            ((ISupportInitialize)_repositoryItemButtonEdit).EndInit();
            ResumeLayout(false);
        }

        #endregion
    }

}
