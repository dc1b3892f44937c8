/*
 * Shows the symbol-search category hierarchy as a checkable tree, filtered by the exchanges the
 * data source enables and by its view mode. Populate builds the tree from a data source. Later
 * search responses gray out categories with no hits, and UngrayCategories resets them. The Display
 * All box only decides whether grayed nodes are shown. Each change of checked nodes first
 * refreshes the Clear Filter link's enabled state and then raises CheckedCategoriesChanged, so
 * listeners can re-query GetCheckedCategoriesForSearch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.SliderTree;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.Protocol.Enums;
using QUAREVIA.Market.Domain.Metadata.SymbolSearch;

namespace QUAREVIA.SymbolSearch.Client
{
    public partial class SymbolBrowserControl : UserControl
    {
        /// <summary>
        /// Raised after every check-state change in the tree, once the Clear Filter link has been
        /// updated; it carries no data, so handlers ask GetCheckedCategoriesForSearch for the new
        /// set.
        /// </summary>
        public event EventHandler CheckedCategoriesChanged;

        public SymbolBrowserControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Rebuilds the tree from scratch: the old nodes are cleared first, so repeated calls don't
        /// duplicate them, and a null category collection leaves the tree empty.
        /// </summary>
        public void Populate(SymbolSearchDataSource dataSource)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(dataSource, "dataSource");

            categoriesTree.BeginUpdate();

            try
            {
                categoriesTree.Clear();
                ICollection<CategoryMetadata> categories = dataSource.GetCategories();

                if (categories != null)
                {
                    // Only categories without a parent start the tree; deeper levels are reached
                    // through ChildCategories. The capacity of 4 is just an initial size.
                    List<CategoryMetadata> topLevelCategories = new List<CategoryMetadata>(4);
                    foreach (CategoryMetadata category in categories)
                    {
                        if (!category.ParentCategoryId.HasValue)
                        {
                            topLevelCategories.Add(category);
                        }
                    }
                    addCategoriesToTree(null, topLevelCategories, 
                        getEnabledExchanges(dataSource.GetPrimaryServiceEnabledExchanges(), 
                        dataSource.GetDelayedQuotesEnabledExchanges(), dataSource.GetEndOfDayDataEnabledExchanges()), 
                        dataSource.GetSymbolSearchViewMode());
                }
            }
            catch (Exception e)
            {
                // Fatal exceptions propagate; others are logged and swallowed, leaving whatever
                // nodes were added before the failure, and EndUpdate still runs in finally.
                QUAREVIAUtils.RethrowIfFatal(e);
                Log.Error(e, "Failed to populate categories tree.");
            }
            finally
            {
                categoriesTree.EndUpdate();
            }

            // Runs after EndUpdate so expansion applies to the finished tree; with no roots
            // nothing is expanded.
            if (categoriesTree.RootNodes.Count > 0)
            {
                categoriesTree.RootNodes[0].Expand();
            }

            updateClearFilterLinkState();
        }

        public ICollection<int> GetCheckedCategoriesForSearch()
        {
            return categoriesTree.GetCheckedCategoriesForSearch();
        }

        public bool HasCheckedCategories
        {
            get { return categoriesTree.HasCheckedCategories; }
        }

        public void UpdateCategoriesWithSymbolSearchResponse(SymbolSearchResponse symbolSearchResponse)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbolSearchResponse, "symbolSearchResponse");

            grayOutCategories(symbolSearchResponse);
        }

        public void UngrayCategories()
        {
            // Clears the flag on nodes at every depth, then Refresh repaints the tree with the new
            // flags.
            applyActionToTreeNodesAndTheirChildren(categoriesTree.RootNodes, delegate(SliderTreeNode treeNode)
            {
                treeNode.IsGrayedOut = false;
            });
            categoriesTree.Refresh();
        }

        internal SliderTreeView CategoriesTree 
        {
            get { return categoriesTree; }
        }

        internal LinkLabel ClearFilterLabel
        {
            get { return clearFilterLabel; }
        }

        /// <summary>
        /// Adds categories depth-first under parentNode, where null means root level. An exchange
        /// category that fails canDisplayExchange is skipped before the recursion, so its whole
        /// subtree is dropped too. Children are ordered by Name at each level, while the top-level
        /// order is kept as passed in.
        /// </summary>
        private void addCategoriesToTree(SliderTreeNode parentNode, IEnumerable<CategoryMetadata> categories, 
            int[] enabledExchanges, SymbolSearchViewMode mode)
        {
            foreach (CategoryMetadata category in categories)
            {
                ExchangeCategoryMetadata exchange = category as ExchangeCategoryMetadata;
                if (exchange != null && !canDisplayExchange(exchange, enabledExchanges, mode))
                {
                    continue;
                }
                SliderTreeNode node = new SliderTreeNode(category.CategoryId, category.Name, !category.IsSearchable);
                if (parentNode == null)
                {
                    categoriesTree.AddRootNode(node);
                }
                else
                {
                    parentNode.AddChildNode(node);
                }
                addCategoriesToTree(node, category.ChildCategories.OrderBy(item => item.Name), enabledExchanges, mode);
            }
        }

        /// <summary>
        /// The link stays enabled only while some category is checked; its state is recomputed
        /// here, on load, after Populate and after each node check change.
        /// </summary>
        internal void ClearFilter()
        {
            categoriesTree.ClearCheckBoxes();
            updateClearFilterLinkState();
        }

        private void clearFilterLabelLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            ClearFilter();
        }

        private void updateClearFilterLinkState()
        {
            clearFilterLabel.Enabled = HasCheckedCategories;
        }

        private void categoriesTreeNodeCheckStateChanged(object sender, NodeCheckEventArgs e)
        {
            updateClearFilterLinkState();
            onCheckedCategoriesChanged();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            updateClearFilterLinkState();
        }

        /// <summary>
        /// Visits nodes post-order: a node's children are processed before the node itself.
        /// grayOutCategories relies on this, because a parent's HasNonGrayedOutChildNodes must read
        /// children that are already updated.
        /// </summary>
        private static void applyActionToTreeNodesAndTheirChildren(IEnumerable<SliderTreeNode> treeNodes, MethodInvoker1<SliderTreeNode> action)
        {
            foreach (SliderTreeNode treeNode in treeNodes)
            {
                if (treeNode.ChildNodes.Count > 0)
                {
                    applyActionToTreeNodesAndTheirChildren(treeNode.ChildNodes, action);
                }
                action(treeNode);
            }
        }

        private void grayOutCategories(SymbolSearchResponse symbolSearchResponse)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(symbolSearchResponse, "symbolSearchResponse");

            applyActionToTreeNodesAndTheirChildren(categoriesTree.RootNodes, delegate(SliderTreeNode treeNode)
            {
                // A node is grayed only if the response lists no hits for its own ID and none of
                // its children stayed ungrayed. Example: parent 10 is absent from Categories and
                // child 11 is present, so 11 stays ungrayed and therefore 10 does too.
                treeNode.IsGrayedOut = !symbolSearchResponse.Categories.Contains((int) treeNode.ID) &&
                    !treeNode.HasNonGrayedOutChildNodes;
            });
            categoriesTree.Refresh();
        }

        private void onCheckedCategoriesChanged()
        {
            EventsHelper.InvokeEventHandler(CheckedCategoriesChanged, this, EventArgs.Empty);
        }

        private void displayAllCheckBoxCheckedChanged(object sender, EventArgs e)
        {
            // Changes only whether grayed nodes are shown; the IsGrayedOut flags themselves are
            // left as they are.
            categoriesTree.ShowGrayedOutNodes = ((CheckBox) sender).Checked;
        }

        internal QUAREVIA.Framework.UI.Controls.CheckBox.CheckBox DisplayAllCheckBox
        {
            get { return displayAllCheckBox; }
        }

        /// <summary>
        /// Concatenates the three lists without removing duplicates, which is harmless because the
        /// result is only used for membership tests with Array.IndexOf. Example: {1,2}, {2} and {}
        /// give {1,2,2}.
        /// </summary>
        private static int[] getEnabledExchanges(int[] primaryServiceEnabledExchanges, 
            int[] delayedQuotesEnabledExchanges, int[] endOfDayDataEnabledExchanges)
        {
            List<int> enabledExchanges = new List<int>();
            enabledExchanges.AddRange(primaryServiceEnabledExchanges);
            enabledExchanges.AddRange(delayedQuotesEnabledExchanges);
            enabledExchanges.AddRange(endOfDayDataEnabledExchanges);
            return enabledExchanges.ToArray();
        }

        /// <summary>
        /// A Display exchange is shown in every mode but EnabledOnly, where it must be enabled.
        /// Greyed and Override exchanges must be enabled in any mode. Hidden exchanges are never
        /// shown.
        /// </summary>
        private static bool canDisplayExchange(ExchangeCategoryMetadata exchange, 
            int[] enabledExchanges, SymbolSearchViewMode mode)
        {
            switch (exchange.ExchangeDisplayType)
            {
                // In Enabled Only mode display only enabled exchanges
                case ExchangeDisplayType.Display:
                    return mode != SymbolSearchViewMode.EnabledOnly || Array.IndexOf(enabledExchanges, exchange.ExchangeId) >= 0;

                // Display only enabled exchanges
                case ExchangeDisplayType.Greyed: 
                case ExchangeDisplayType.Override:
                    return Array.IndexOf(enabledExchanges, exchange.ExchangeId) >= 0;

                // Do not display hidden exchanges
                case ExchangeDisplayType.Hidden:
                    return false;

                default:
                    QUAREVIAUtils.Verify(false, "Unknown exchange display type: {0}.", exchange.ExchangeDisplayType);
                    return false;
            }
        }
    }
}
