/*
 * Keeps a flat list of column sources for a dialog and works out, from which of them are checked,
 * the columns offered for selection. The list holds a templates root with its saved templates and,
 * once the column provider's metadata is ready, category and subcategory items. Check, uncheck and
 * remove calls apply per-type check rules, recompute Enabled flags, rebuild _selectedSourceColumns
 * and raise SourceItemsChanged. Provider events (columns changed, metadata ready, enablement
 * changed) go through updateData, which first recomputes visibility and falls back to the
 * all-categories item when nothing else is selected. Checking a template clears every category
 * check, and checking a category or subcategory clears template checks, so the two kinds are never
 * selected together.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Dialogs;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.Service.ColumnManager.MetaData;
using QUAREVIA.Market.Service.ColumnManager.Properties;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.ColumnSource;
using QUAREVIA.Market.UI.ColumnManagerDialogContract.DialogItem;

namespace QUAREVIA.Market.Service.ColumnManager.DialogModel
{
    /// <summary>
    /// Subscribes to the column provider from construction and to any enablement provider set
    /// later; Dispose detaches both.
    /// </summary>
    internal sealed class ColumnSourceManager: IColumnSourceManager, IDisposable
    {
        /// <summary>
        /// Templates are added before initializeMetaDataProvider, so its first updateData already
        /// sets their flags. templates may be null; a null columnProvider is rejected.
        /// </summary>
        public ColumnSourceManager(IColumnProvider columnProvider,
            IEnumerable<ColumnsTemplate> templates)
        {
            _columnProvider = QUAREVIAUtils.EnsureArgumentNotNull(columnProvider, "columnProvider");

            addTemplateItems(templates);
            initializeMetaDataProvider();
        }

        public string Name
        {
            get { return _columnProvider.Name; }
        }

        /// <summary>
        /// This is the same list instance for the manager's whole life. updateAvailableColumnItems
        /// clears and refills it, so holders always see the latest columns.
        /// </summary>
        public IList<ColumnItem> SelectedSourceColumns
        {
            get { return _selectedSourceColumns; }
        }

        /// <summary>
        /// Raised once, when the category items have been built from the provider's metadata.
        /// </summary>
        public event EventHandler<EventArgs> AreSourcesReadyChanged;
        public event EventHandler<EventArgs> SourceItemsChanged;
        /// <summary>
        /// Raised by TryRemove. The args start with Cancel set to true, so a handler must clear
        /// Cancel to confirm the removal.
        /// </summary>
        public event EventHandler<ShowQuestionEventArgs> ShowQuestionRequested;

        /// <summary>
        /// Starts false and becomes true only in setSourcesReady; nothing sets it back.
        /// </summary>
        public bool AreSourcesReady { get; private set; }

        /// <summary>
        /// True when any item other than the all-categories item is visible, enabled and checked.
        /// With only the all-categories item checked this is false, so
        /// selectAllCategoriesSourceIfNothingSelected re-runs the all-categories selection, which
        /// resets checks and the enabled-state mode.
        /// </summary>
        public bool HasSelectedSource
        {
            get
            {
                // The mask holds only AllCategories, so roots, templates, categories and
                // subcategories all take part in the search below.
                ColumnSourceTypes nonCategorySourceTypes = ColumnSourceTypes.AllCategories;

                var selectedMetaDataCategory = CollectionsUtil.Find(
                    getSourceItemsOfAnotherType(nonCategorySourceTypes), isColumnSourceItemSelected);

                return selectedMetaDataCategory != null;
            }
        }

        /// <summary>
        /// Exposes the live, sorted list itself, not a copy.
        /// </summary>
        IEnumerable<IColumnSourceItem> IColumnSourceManager.SourceItems { get { return _sourceItems; } }

        DialogItemEditorFlags IColumnSourceManager.GetItemEditorFlags(IColumnSourceItem sourceItem)
        {
            return getEditorFlags(sourceItem);
        }

        public bool ContainsItem(IColumnSourceItem sourceItem)
        {
            return _sourceItems.Contains(sourceItem);
        }

        /// <summary>
        /// Single-select check: checking a category clears checks on the other categories.
        /// </summary>
        void IColumnSourceManager.SetCheckedState(IColumnSourceItem sourceItem, bool isChecked)
        {
            changeCheckedState(sourceItem, isChecked);
        }

        /// <summary>
        /// Multi-select check: only categories behave differently, keeping the other checked
        /// categories. Every other type acts as SetCheckedState(item, true).
        /// </summary>
        void IColumnSourceManager.AddToCheckedItems(IColumnSourceItem sourceItem)
        {
            changeCheckedState(sourceItem, true, true);
        }

        public bool TryRemove(IColumnSourceItem sourceItem)
        {
            // Throws through the verify helper for anything but a template item, since only
            // templates carry the Removable editor flag.
            verifyItemFlag(sourceItem, DialogItemEditorFlags.Removable);

            // With no subscriber the preset Cancel stays true, result is false and nothing is
            // removed.
            var message = string.Format(Resources.RequestToConfirmRemoveTemplateMessageFormat, sourceItem.Name);
            var eventArgs = new ShowQuestionEventArgs(Resources.RequestToConfirmRemoveTemplateDialogTitle,
                message) { Cancel = true };
            EventsHelper.InvokeEventHandler(ShowQuestionRequested, this, eventArgs);
            bool result = !eventArgs.Cancel;
            if (result)
            {
                // Runs before Remove because it needs the item's current index to find a
                // neighbour.
                setCheckedStateToNearestItem(sourceItem);
                _sourceItems.Remove(sourceItem);
                // Covers removal of a checked template whose neighbour is not a template, which
                // leaves nothing checked.
                selectAllCategoriesSourceIfNothingSelected();
                updateEnabledStateOfSourceItems();
                updateAvailableColumnItems();
                raiseSourceItemsChanged();
            }

            return result;
        }

        void IColumnSourceManager.Rename(IColumnSourceItem sourceItem, string name)
        {
            // Only template items carry the Editable flag.
            verifyItemFlag(sourceItem, DialogItemEditorFlags.Editable);

            string errorMessage;
            // ValidateItemName can change name through ref, and the changed value is the one used
            // below.
            QUAREVIAUtils.Verify(ValidateItemName(ref name, sourceItem, out errorMessage),
                "Invalid item name {0} for item {1} is provided: {2}.", name, sourceItem.Name, errorMessage);

            var templateItem = getItem<TemplateColumnSourceItem>(sourceItem);
            // A new template is built with the new name and the same columns; the old template
            // object is left untouched.
            var newTemplate = new ColumnsTemplate(name, templateItem.Template.Columns);

            int itemIndex = _sourceItems.IndexOf(templateItem);
            // The replacement keeps ItemId, Parent and State, so a checked template stays checked.
            // The object passed in is no longer in the list afterwards.
            _sourceItems[itemIndex] = new TemplateColumnSourceItem(templateItem.ItemId, templateItem.Parent,
                newTemplate)
            {
                State = templateItem.State
            };

            // Re-sorts in case the new name changes the item's place. Columns, checks and enabled
            // states don't change, so only SourceItemsChanged is raised.
            _sourceItems.Sort();
            raiseSourceItemsChanged();
        }

        /// <summary>
        /// A null sourceItem means the name is for a new template, as in SaveToTemplate. A non-null
        /// item must be an editable template.
        /// </summary>
        public bool ValidateItemName(ref string proposedName, IColumnSourceItem sourceItem, out string errorMessage)
        {
            if (sourceItem != null)
            {
                verifyItemFlag(sourceItem, DialogItemEditorFlags.Editable);
            }

            // Collects every template name, including the item's own current name, which is passed
            // separately below.
            var currentNames = new List<string>();
            CollectionsUtil.ForEach(GetTemplates(), delegate (ColumnsTemplate template)
            {
                currentNames.Add(template.Name);
            });

            // errorMessage is filled on every call, whatever the result; callers read it only when
            // validation fails.
            errorMessage = string.Format(Resources.WrongTemplateNameText, Environment.NewLine);
            string currentName = sourceItem != null ? sourceItem.Name : null;
            return NamingUtils.ValidateName(ref proposedName, currentName, currentNames);
        }

        /// <summary>
        /// Detaches both providers' handlers so their events no longer call into this instance,
        /// then drops the references.
        /// </summary>
        public void Dispose()
        {
            if (_columnProvider != null)
            {
                _columnProvider.ColumnsChanged -= onColumnProviderColumnsChanged;
                _columnProvider.IsMetaDataReadyChanged -= onMetaDataProviderIsMetaDataReadyChanged;
            }
            _columnProvider = null;

            if (_enablementProvider != null)
            {
                _enablementProvider.EnablementChanged -= onEnablementProviderEnablementChanged;
            }
            _enablementProvider = null;
        }

        /// <summary>
        /// Lazy iterator over the live list in sorted order. As with any List&lt;T&gt; enumeration,
        /// changing _sourceItems while it is being consumed throws.
        /// </summary>
        public IEnumerable<ColumnsTemplate> GetTemplates()
        {
            foreach (var sourceItem in _sourceItems)
            {
                TemplateColumnSourceItem templateItem = sourceItem as TemplateColumnSourceItem;
                if (templateItem != null)
                {
                    yield return templateItem.Template;
                }
            }
        }

        /// <summary>
        /// Checks only that the column sequence is not empty.
        /// </summary>
        public bool CanSaveToTemplate(IEnumerable<ColumnData> columns)
        {
            return !CollectionsUtil.IsEmpty(columns);
        }

        /// <summary>
        /// Adds a template holding the storage's current columns under the templates root and makes
        /// it the only checked source. The name and the columns are verified first.
        /// </summary>
        public void SaveToTemplate(string templateName, IColumnStorage columnStorage)
        {
            string errorMessage;
            QUAREVIAUtils.Verify(ValidateItemName(ref templateName, null, out errorMessage),
                "Template name {0} is not valid: {1}.", templateName, errorMessage);
            QUAREVIAUtils.Verify(CanSaveToTemplate(columnStorage.Columns), "Cannot save to template storage {0}.",
                columnStorage.Name);

            // The templates root is found by its resource name; it always exists, since
            // addTemplateItems creates it in the constructor.
            RootColumnSourceItem templatesRootItem = getItemByName<RootColumnSourceItem>(
                    Resources.TemplatesRootSourceItemName);
            var newTemplate = new ColumnsTemplate(templateName, columnStorage.Columns);
            var newItem = new TemplateColumnSourceItem(Guid.NewGuid(), templatesRootItem, newTemplate);
            // Visible and Enabled are set here because setCheckedState ignores items without
            // Enabled, and isColumnSourceItemSelected needs Visible, Enabled and Checked. Without
            // this the new template could not be checked before the next updateData.
            changeItemStateFlag(newItem, DialogItemStateFlags.Visible, true);
            changeItemStateFlag(newItem, DialogItemStateFlags.Enabled, true);

            // Checking through the interface method also verifies Selectable, clears all other
            // checks, rebuilds the columns and raises SourceItemsChanged.
            _sourceItems.Add(newItem);
            _sourceItems.Sort();
            ((IColumnSourceManager)this).SetCheckedState(newItem, true);
        }

        /// <summary>
        /// Asks NamingUtils for a name based on the resource default that avoids every existing
        /// template name.
        /// </summary>
        public string GenerateNewTemplateName()
        {
            var currentNames = new List<string>();
            CollectionsUtil.ForEach(GetTemplates(), delegate (ColumnsTemplate template)
            {
                currentNames.Add(template.Name);
            });
            return NamingUtils.GenerateNewName(Resources.NewTemplateName, currentNames);
        }

        /// <summary>
        /// Passing null removes the enablement provider; visibility and column states then ignore
        /// enablement.
        /// </summary>
        public void SetEnablementProvider(IColumnEnablementProvider enablementProvider)
        {
            // Returning on the same instance avoids subscribing the handler twice and a needless
            // refresh.
            if (_enablementProvider == enablementProvider)
            {
                return;
            }

            if (_enablementProvider != null)
            {
                _enablementProvider.EnablementChanged -= onEnablementProviderEnablementChanged;
            }

            _enablementProvider = enablementProvider;

            if (_enablementProvider != null)
            {
                _enablementProvider.EnablementChanged += onEnablementProviderEnablementChanged;
            }

            // Visibility and column states depend on the provider, so the whole updateData
            // pipeline runs.
            updateData();
            raiseSourceItemsChanged();
        }

        /// <summary>
        /// Returns to the default selection: every check cleared, the all-categories item checked,
        /// Normal mode.
        /// </summary>
        public void ResetData()
        {
            selectAllCategoriesSource();
            updateEnabledStateOfSourceItems();
            updateAvailableColumnItems();
            raiseSourceItemsChanged();
        }

        /// <summary>
        /// All source items in one list: root, template and category items together, re-sorted
        /// after each add and rename. Every entry is treated as a ColumnSourceItemBase when its
        /// flags are changed.
        /// </summary>
        private readonly List<IColumnSourceItem> _sourceItems = new List<IColumnSourceItem>();
        /// <summary>
        /// Output of updateAvailableColumnItems and backing store of SelectedSourceColumns.
        /// </summary>
        private readonly List<ColumnItem> _selectedSourceColumns = new List<ColumnItem>();

        /// <summary>
        /// Null after Dispose. Until then, each refresh reads its readiness flags, Columns and
        /// Categories.
        /// </summary>
        private IColumnProvider _columnProvider;
        /// <summary>
        /// Optional. When present, it hides categories that have no enabled column and disables
        /// column items it does not enable.
        /// </summary>
        private IColumnEnablementProvider _enablementProvider;
        /// <summary>
        /// Normal means every category item is enabled. Categories means enabledness is worked out
        /// from the checked categories and subcategories. Checking a category or subcategory
        /// switches to Categories; a template check or a full all-categories reset switches back to
        /// Normal.
        /// </summary>
        private EnabledStateMode _enabledStateMode;
        /// <summary>
        /// Priorities passed to the three root items' constructors.
        /// </summary>
        private const int CATEGORIES_ITEM_PRIORITY = 1;
        private const int SUBCATEGORIES_ITEM_PRIORITY = 2;
        private const int TEMPLATES_ITEM_PRIORITY = 3;

        /// <summary>
        /// One bit per item kind, so methods can take several kinds as a single mask.
        /// getSourceItemType always returns exactly one of these values.
        /// </summary>
        [Flags]
        private enum ColumnSourceTypes
        {
            Unknown = 0x0,
            Root = 0x1,
            AllCategories = 0x2,
            Category = 0x4,
            Subcategory = 0x8,
            Template = 0x10,
            CategoryTypes = Category | Subcategory | AllCategories
        }

        /// <summary>
        /// Selects the rule updateEnabledStateOfSourceItems uses for category items.
        /// </summary>
        private enum EnabledStateMode
        {
            Normal,
            Categories
        }

        /// <summary>
        /// Shared path for SetCheckedState and AddToCheckedItems. Items without Selectable (roots)
        /// are rejected before any state changes.
        /// </summary>
        private void changeCheckedState(IColumnSourceItem sourceItem, bool isChecked, bool isMultiSelect = false)
        {
            verifyItemFlag(sourceItem, DialogItemEditorFlags.Selectable);
            setCheckedState(sourceItem, isChecked, isMultiSelect);
            updateEnabledStateOfSourceItems();
            updateAvailableColumnItems();
            raiseSourceItemsChanged();
        }

        /// <summary>
        /// Roots and templates are always enabled. Category items are all disabled while loading,
        /// all enabled in Normal mode, and otherwise enabled only where they combine with the
        /// current checks.
        /// </summary>
        private void updateEnabledStateOfSourceItems()
        {
            // Every item outside the category kinds is enabled on every call.
            CollectionsUtil.ForEach(getSourceItemsOfAnotherType(ColumnSourceTypes.CategoryTypes),
                delegate (ColumnSourceItemBase item)
            {
                changeItemStateFlag(item, DialogItemStateFlags.Enabled, true);
            });

            if (isLoading())
            {
                // Disabled while loading, so they cannot be checked until metadata, columns and
                // enablement are ready.
                CollectionsUtil.ForEach(getSourceItems(ColumnSourceTypes.CategoryTypes), delegate (ColumnSourceItemBase item)
                {
                    changeItemStateFlag(item, DialogItemStateFlags.Enabled, false);
                });
                return;
            }

            if (_enabledStateMode == EnabledStateMode.Normal)
            {
                CollectionsUtil.ForEach(getSourceItems(ColumnSourceTypes.CategoryTypes), delegate (ColumnSourceItemBase item)
                {
                    changeItemStateFlag(item, DialogItemStateFlags.Enabled, true);
                });
                return;
            }

            // First, checked subcategories decide which categories and the all-categories item
            // stay enabled, and a disabled checked category is unchecked. Second, the categories
            // still checked after that decide which subcategories stay enabled. The order matters
            // because the second pass reads checks the first pass may have cleared.
            updateEnabledStateOfCategoryItems(
                getSourceItems(ColumnSourceTypes.Subcategory,
                    item => EnumUtil.Contains(item.State, DialogItemStateFlags.Checked)),
                getSourceItems(ColumnSourceTypes.Category | ColumnSourceTypes.AllCategories));
            updateEnabledStateOfCategoryItems(
                getSourceItems(ColumnSourceTypes.Category | ColumnSourceTypes.AllCategories,
                    item => EnumUtil.Contains(item.State, DialogItemStateFlags.Checked)),
                getSourceItems(ColumnSourceTypes.Subcategory));
        }

        /// <summary>
        /// Turns on Enabled for each dependent item that at least one provider column matches, with
        /// column.IsMatch given the checked categories and that item's own category. Turns it off
        /// otherwise.
        /// </summary>
        private void updateEnabledStateOfCategoryItems(IEnumerable<ColumnSourceItemBase> checkedItems,
            IEnumerable<ColumnSourceItemBase> dependentItems)
        {
            var checkedCategories = new List<ColumnCategory>();
            CollectionsUtil.ForEach(checkedItems, delegate (ColumnSourceItemBase item)
            {
                // Every category kind, including subcategories and the all-categories item, is a
                // CategoryColumnSourceItem, so this cast holds for whatever the mask in the caller
                // returns.
                checkedCategories.Add(((CategoryColumnSourceItem)item).Category);
            });

            foreach (CategoryColumnSourceItem dependentItem in dependentItems)
            {
                var categoryToVerify = dependentItem.Category;
                bool isEnable =
                    CollectionsUtil.Find(_columnProvider.Columns.Values, delegate (Column column)
                    {
                        return column.IsMatch(checkedCategories, CollectionsUtil.AsEnumerable(categoryToVerify));
                    }) != null;
                changeItemStateFlag(dependentItem, DialogItemStateFlags.Enabled, isEnable);

                // A single-select item that has just been disabled loses its check here;
                // subcategories keep theirs.
                autoDeselectDisabledItem(dependentItem);
            }
        }

        private static void autoDeselectDisabledItem(ColumnSourceItemBase item)
        {
            // Only a checked item that became disabled is unchecked, and not when its editor flags
            // mark a multi-select check box, as subcategories do; those keep their check while disabled.
            if (item == null ||
                EnumUtil.ContainsAll(item.State, DialogItemStateFlags.Enabled) ||
                !EnumUtil.ContainsAll(item.State, DialogItemStateFlags.Checked) ||
                EnumUtil.ContainsAll(getEditorFlags(item),
                    DialogItemEditorFlags.Selectable | DialogItemEditorFlags.MultiSelectable))
            {
                return;
            }

            changeItemStateFlag(item, DialogItemStateFlags.Checked, false);
        }

        /// <summary>
        /// Maps an item to exactly one ColumnSourceTypes bit. Null or an unrecognised item gives
        /// Unknown.
        /// </summary>
        private static ColumnSourceTypes getSourceItemType(IColumnSourceItem sourceItem)
        {
            if (sourceItem == null)
            {
                return ColumnSourceTypes.Unknown;
            }

            if (sourceItem is RootColumnSourceItem)
            {
                return ColumnSourceTypes.Root;
            }

            if (sourceItem is TemplateColumnSourceItem)
            {
                return ColumnSourceTypes.Template;
            }

            var categoryItem = sourceItem as CategoryColumnSourceItem;
            if (categoryItem == null)
            {
                return ColumnSourceTypes.Unknown;
            }

            // Only the two named category types get their own kind; any other category type counts
            // as an ordinary Category.
            switch (categoryItem.Category.CategoryType)
            {
                case ColumnCategoryType.DataLabelSubCategory:
                    return ColumnSourceTypes.Subcategory;
                case ColumnCategoryType.AllCategories:
                    return ColumnSourceTypes.AllCategories;
                default:
                    return ColumnSourceTypes.Category;
            }
        }

        private void onEnablementProviderEnablementChanged(object sender, EventArgs e)
        {
            updateData();
            raiseSourceItemsChanged();
        }

        /// <summary>
        /// Order matters. Visibility comes first because hiding an item also unchecks it. The
        /// fallback selection needs up-to-date Visible flags, enabled states depend on the checks,
        /// and the column list depends on all three.
        /// </summary>
        private void updateData()
        {
            updateSourcesVisibility();
            selectAllCategoriesSourceIfNothingSelected();
            updateEnabledStateOfSourceItems();
            updateAvailableColumnItems();
        }

        /// <summary>
        /// Returns the first item of type T with an exactly equal name. If none matches, the Verify
        /// call reports it and null is returned only if Verify returns.
        /// </summary>
        private T getItemByName<T>(string itemName) where T: class, IColumnSourceItem
        {
            foreach (IColumnSourceItem item in _sourceItems)
            {
                T castedItem = item as T;
                if (castedItem != null && castedItem.Name == itemName)
                {
                    return castedItem;
                }
            }

            QUAREVIAUtils.Verify(false, "Item {0} is not found.", itemName);
            return null;
        }

        /// <summary>
        /// Confirms that the item is in the list and is of type T before returning it cast.
        /// </summary>
        private T getItem<T>(IColumnSourceItem sourceItem) where T: class, IColumnSourceItem
        {
            QUAREVIAUtils.VerifyArgument(_sourceItems.Contains(sourceItem), "Cannot find item {0}.", sourceItem.Name);
            T item = sourceItem as T;
            QUAREVIAUtils.VerifyArgument(item != null, string.Format("Item {0} is not of expected type {1}.", sourceItem.Name,
                typeof(T)));
            return item;
        }

        /// <summary>
        /// Editor flags depend only on the item kind. Templates are the only removable and editable
        /// items; categories are single-select, subcategories multi-select, and roots get None.
        /// </summary>
        private static DialogItemEditorFlags getEditorFlags(IColumnSourceItem sourceItem)
        {
            ColumnSourceTypes sourceType = getSourceItemType(sourceItem);
            switch (sourceType)
            {
                case ColumnSourceTypes.Template:
                    return DialogItemEditorFlags.Removable | DialogItemEditorFlags.Editable | DialogItemEditorFlags.Selectable
                        | DialogItemEditorFlags.SingleSelectable;
                case ColumnSourceTypes.Subcategory:
                    // The multi-select check box lets a subcategory stay checked while disabled; see
                    // autoDeselectDisabledItem.
                    return DialogItemEditorFlags.Selectable | DialogItemEditorFlags.MultiSelectable;
                case ColumnSourceTypes.AllCategories:
                case ColumnSourceTypes.Category:
                    return DialogItemEditorFlags.Selectable | DialogItemEditorFlags.SingleSelectable;
                default:
                    return DialogItemEditorFlags.None;
            }
        }

        /// <summary>
        /// Guard used by every public operation that needs a specific editor capability.
        /// </summary>
        private static void verifyItemFlag(IColumnSourceItem sourceItem, DialogItemEditorFlags flagToVerify)
        {
            QUAREVIAUtils.Verify(EnumUtil.Contains(getEditorFlags(sourceItem), flagToVerify),
                "Item {0} is not {1}.", sourceItem.Name, flagToVerify);
        }

        private void raiseSourceItemsChanged()
        {
            EventsHelper.InvokeEventHandler(SourceItemsChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Builds the templates root and one item per given template; category sources come later
        /// from the provider.
        /// </summary>
        private void addTemplateItems(IEnumerable<ColumnsTemplate> templates)
        {
            // category sources are added when delivered from metadata provider
            var templatesRootSource = new RootColumnSourceItem(Guid.NewGuid(),
                Resources.TemplatesRootSourceItemName, TEMPLATES_ITEM_PRIORITY);
            _sourceItems.Add(templatesRootSource);

            if (templates != null)
            {
                foreach (var template in templates)
                {
                    var item = new TemplateColumnSourceItem(Guid.NewGuid(), templatesRootSource, template);
                    _sourceItems.Add(item);
                }
            }
            // Templates arrive in caller order, so the list is sorted before first use.
            _sourceItems.Sort();
        }

        /// <summary>
        /// Runs the first updateData while metadata may still be missing, so template items get
        /// their flags straight away. ColumnsChanged stays subscribed until Dispose.
        /// </summary>
        private void initializeMetaDataProvider()
        {
            updateData();
            _columnProvider.ColumnsChanged += onColumnProviderColumnsChanged;

            // When metadata is not ready, category loading waits for a one-time notification.
            if (!_columnProvider.IsMetaDataReady)
            {
                _columnProvider.IsMetaDataReadyChanged += onMetaDataProviderIsMetaDataReadyChanged;
                return;
            }
            getDataFromMetaDataProvider();
        }

        private void onColumnProviderColumnsChanged(object sender, EventArgs e)
        {
            updateData();
            raiseSourceItemsChanged();
        }

        private void onMetaDataProviderIsMetaDataReadyChanged(object sender, EventArgs e)
        {
            // Detaches first so a later readiness change cannot add the category items a second
            // time.
            _columnProvider.IsMetaDataReadyChanged -= onMetaDataProviderIsMetaDataReadyChanged;
            getDataFromMetaDataProvider();
            raiseSourceItemsChanged();
        }

        /// <summary>
        /// Adds a categories root and a subcategories root, then one item per provider category
        /// under the matching root. Then it sorts, refreshes and marks the sources ready.
        /// </summary>
        private void getDataFromMetaDataProvider()
        {
            var categories = _columnProvider.Categories;

            var categoriesRootSource = new RootColumnSourceItem(Guid.NewGuid(), Resources.CategoriesRootSourceItemName,
                CATEGORIES_ITEM_PRIORITY);
            var subcategoriesRootSource = new RootColumnSourceItem(Guid.NewGuid(),
                Resources.SubcategoriesRootSourceItemName, SUBCATEGORIES_ITEM_PRIORITY);
            _sourceItems.Add(categoriesRootSource);
            _sourceItems.Add(subcategoriesRootSource);

            foreach (var metaDataCategory in categories)
            {
                // Only DataLabelSubCategory categories go under the subcategories root; the
                // all-categories category counts as a parent.
                var categoryParentItem = isParentCategory(metaDataCategory) ? categoriesRootSource
                    : subcategoriesRootSource;
                var categoryItem = new CategoryColumnSourceItem(Guid.NewGuid(), categoryParentItem,
                    metaDataCategory);
                _sourceItems.Add(categoryItem);
            }
            _sourceItems.Sort();
            updateData();
            setSourcesReady();
        }

        private void selectAllCategoriesSourceIfNothingSelected()
        {
            if (!HasSelectedSource)
            {
                selectAllCategoriesSource();
            }
        }

        /// <summary>
        /// Sets the property before raising the event, so handlers read true.
        /// </summary>
        private void setSourcesReady()
        {
            AreSourcesReady = true;
            EventsHelper.InvokeEventHandler(AreSourcesReadyChanged, this, EventArgs.Empty);
        }

        /// <summary>
        /// Dispatches to the per-type check rule; roots and Unknown items are ignored. Disabled
        /// items are skipped unless isEnabledStateVerified is false, which updateSourcesVisibility
        /// uses to uncheck hidden items whatever their enabled state.
        /// </summary>
        private void setCheckedState(IColumnSourceItem sourceItem, bool isChecked, bool isMultiSelect,
            bool isEnabledStateVerified = true)
        {
            if (isEnabledStateVerified && !EnumUtil.Contains(sourceItem.State, DialogItemStateFlags.Enabled))
            {
                return;
            }

            switch (getSourceItemType(sourceItem))
            {
                case ColumnSourceTypes.AllCategories:
                    setAllCategoriesCheckedState(isChecked);
                    break;
                case ColumnSourceTypes.Category:
                    setCategoryCheckedState((CategoryColumnSourceItem)sourceItem, isChecked, isMultiSelect);
                    break;
                case ColumnSourceTypes.Subcategory:
                    setSubcategoryCheckedState((CategoryColumnSourceItem)sourceItem, isChecked);
                    break;
                case ColumnSourceTypes.Template:
                    setTemplateCheckedState((TemplateColumnSourceItem)sourceItem, isChecked);
                    break;
            }

        }

        /// <summary>
        /// With true, all checks are cleared and the mode becomes Normal. With false, checked
        /// subcategories are kept and the mode is left unchanged. Either way, every all-categories
        /// item is then checked.
        /// </summary>
        private void selectAllCategoriesSource(bool toActivateNormalEnabledStateMode = true)
        {
            if (toActivateNormalEnabledStateMode)
            {
                CollectionsUtil.ForEach(_sourceItems, delegate (IColumnSourceItem item)
                {
                    changeItemStateFlag((ColumnSourceItemBase)item, DialogItemStateFlags.Checked, false);
                });
            }
            else
            {
                // Used when the last checked category is unchecked, so the chosen subcategories
                // survive under the all-categories item.
                CollectionsUtil.ForEach(getSourceItemsOfAnotherType(ColumnSourceTypes.Subcategory),
                    delegate (ColumnSourceItemBase item)
                {
                    changeItemStateFlag(item, DialogItemStateFlags.Checked, false);
                });
            }

            CollectionsUtil.ForEach(getSourceItems(ColumnSourceTypes.AllCategories), delegate (ColumnSourceItemBase item)
            {
                changeItemStateFlag(item, DialogItemStateFlags.Checked, true);
            });

            if (toActivateNormalEnabledStateMode)
            {
                _enabledStateMode = EnabledStateMode.Normal;
            }
        }

        /// <summary>
        /// Unchecking the all-categories item directly is ignored; it stays checked until another
        /// source replaces it.
        /// </summary>
        private void setAllCategoriesCheckedState(bool isChecked)
        {
            if (isChecked)
            {
                selectAllCategoriesSource();
            }
        }

        /// <summary>
        /// Checking clears templates, roots and the all-categories item, and also the other
        /// categories unless isMultiSelect is set. For example, with A checked,
        /// AddToCheckedItems(B) leaves A and B checked, while SetCheckedState(B, true) leaves only
        /// B.
        /// </summary>
        private void setCategoryCheckedState(CategoryColumnSourceItem sourceItem, bool isChecked, bool isMultiSelect)
        {
            if (isChecked)
            {
                var sourceItemTypes = ColumnSourceTypes.Subcategory;
                if (isMultiSelect)
                {
                    sourceItemTypes |= ColumnSourceTypes.Category;
                }

                CollectionsUtil.ForEach(getSourceItemsOfAnotherType(sourceItemTypes), delegate (ColumnSourceItemBase item)
                {
                    changeItemStateFlag(item, DialogItemStateFlags.Checked, false);
                });

                changeItemStateFlag(sourceItem, DialogItemStateFlags.Checked, true);
                // From here, enabled states are worked out from the category and subcategory
                // checks.
                if (_enabledStateMode == EnabledStateMode.Normal)
                {
                    _enabledStateMode = EnabledStateMode.Categories;
                }
                return;
            }

            // Unchecking falls back to the all-categories item, keeping subcategories, when no
            // other ordinary category remains selected.
            changeItemStateFlag(sourceItem, DialogItemStateFlags.Checked, false);
            var selectedMetaDataCategory = CollectionsUtil.Find(getSourceItems(ColumnSourceTypes.Category),
                isColumnSourceItemSelected);
            if (selectedMetaDataCategory == null)
            {
                selectAllCategoriesSource(false);
            }
        }

        /// <summary>
        /// Counts as selected only when Visible, Enabled and Checked are all set, so hidden or
        /// disabled checked items are ignored.
        /// </summary>
        private static bool isColumnSourceItemSelected(IColumnSourceItem sourceItem)
        {
            return EnumUtil.ContainsAll(sourceItem.State,
                DialogItemStateFlags.Visible | DialogItemStateFlags.Enabled | DialogItemStateFlags.Checked);
        }

        /// <summary>
        /// Checking clears only non-category items such as templates, so checked categories and
        /// other subcategories stay. Unchecking just clears this item, with no fallback.
        /// </summary>
        private void setSubcategoryCheckedState(CategoryColumnSourceItem sourceItem, bool isChecked)
        {
            if (isChecked)
            {
                CollectionsUtil.ForEach(
                    getSourceItemsOfAnotherType(ColumnSourceTypes.CategoryTypes), delegate (ColumnSourceItemBase item)
                {
                    changeItemStateFlag(item, DialogItemStateFlags.Checked, false);
                });

                // Coming from Normal mode, for example after a template, the all-categories item
                // is checked alongside the subcategory.
                if (_enabledStateMode == EnabledStateMode.Normal)
                {
                    CollectionsUtil.ForEach(
                        getSourceItems(ColumnSourceTypes.AllCategories),
                        delegate (ColumnSourceItemBase item)
                    {
                        changeItemStateFlag(item, DialogItemStateFlags.Checked, true);
                    });
                    _enabledStateMode = EnabledStateMode.Categories;
                }
            }

            changeItemStateFlag(sourceItem, DialogItemStateFlags.Checked, isChecked);
        }

        /// <summary>
        /// Checking makes this template the only checked item in the whole list and returns to
        /// Normal mode. Unchecking resets to the all-categories selection.
        /// </summary>
        private void setTemplateCheckedState(TemplateColumnSourceItem sourceItem, bool isChecked)
        {
            if (isChecked)
            {
                _sourceItems.ForEach(delegate (IColumnSourceItem item)
                {
                    changeItemStateFlag((ColumnSourceItemBase)item, DialogItemStateFlags.Checked, false);
                });

                changeItemStateFlag(sourceItem, DialogItemStateFlags.Checked, true);
                _enabledStateMode = EnabledStateMode.Normal;
                return;
            }

            selectAllCategoriesSource();
        }

        /// <summary>
        /// Lazy filter over the live list by kind mask and an optional predicate. Callers change
        /// only item State while iterating, never the list itself.
        /// </summary>
        private IEnumerable<ColumnSourceItemBase> getSourceItems(ColumnSourceTypes sourceItemTypes,
            Predicate<ColumnSourceItemBase> predicate = null)
        {
            foreach (ColumnSourceItemBase sourceItem in _sourceItems)
            {
                if (EnumUtil.Contains(sourceItemTypes, getSourceItemType(sourceItem))
                    && (predicate == null || predicate(sourceItem)))
                {
                    yield return sourceItem;
                }
            }
        }

        /// <summary>
        /// Lazy iterator yielding items whose kind is not in the mask.
        /// </summary>
        private IEnumerable<ColumnSourceItemBase> getSourceItemsOfAnotherType(ColumnSourceTypes sourceItemTypes)
        {
            foreach (ColumnSourceItemBase sourceItem in _sourceItems)
            {
                if (!EnumUtil.Contains(sourceItemTypes, getSourceItemType(sourceItem)))
                {
                    yield return sourceItem;
                }
            }
        }

        /// <summary>
        /// When a checked item is about to be removed, moves the check to the next item, or to the
        /// previous one if it is last. For example, removing the checked T2 from [..., T2, T3]
        /// checks T3. The check moves only if that neighbour is a template and is enabled.
        /// </summary>
        private void setCheckedStateToNearestItem(IColumnSourceItem sourceItem)
        {
            if (!EnumUtil.Contains(sourceItem.State, DialogItemStateFlags.Checked))
            {
                return;
            }

            int itemIndex = _sourceItems.IndexOf(sourceItem);
            int count = _sourceItems.Count;
            int neighborIndex = -1;
            if (count == 1)
            {
                neighborIndex = -1;
            }
            else if (itemIndex == count - 1)
            {
                neighborIndex = itemIndex - 1;
            }
            else
            {
                neighborIndex = itemIndex + 1;
            }

            if (neighborIndex != -1)
            {
                var item = _sourceItems[neighborIndex];
                if (EnumUtil.Contains(getEditorFlags(item), DialogItemEditorFlags.Removable))
                {
                    setCheckedState(item, true, false);
                }
            }
        }

        /// <summary>
        /// Recomputes Visible for every item, then unchecks any item that ended up hidden while
        /// checked, using that item kind's own uncheck rule.
        /// </summary>
        private void updateSourcesVisibility()
        {
            foreach (ColumnSourceItemBase item in _sourceItems)
            {
                switch (getSourceItemType(item))
                {
                    case ColumnSourceTypes.Root:
                        updateRootVisibility((RootColumnSourceItem)item);
                        break;
                    case ColumnSourceTypes.Template:
                        updateTemplateVisibility((TemplateColumnSourceItem)item);
                        break;
                    case ColumnSourceTypes.AllCategories:
                    case ColumnSourceTypes.Category:
                    case ColumnSourceTypes.Subcategory:
                        updateCategoryVisibility((CategoryColumnSourceItem)item);
                        break;
                    default:
                        changeItemStateFlag(item, DialogItemStateFlags.Visible, false);
                        break;
                }

                // For a hidden checked template this resets to the all-categories selection; for a
                // hidden category it may fall back to the all-categories item.
                if (!EnumUtil.Contains(item.State, DialogItemStateFlags.Visible) &&
                    EnumUtil.Contains(item.State, DialogItemStateFlags.Checked))
                {
                    setCheckedState(item, false, false, false);
                }
            }
        }

        /// <summary>
        /// The templates root is visible once metadata is ready; the category and subcategory roots
        /// are always hidden.
        /// </summary>
        private void updateRootVisibility(RootColumnSourceItem item)
        {
            if (item.Name == Resources.TemplatesRootSourceItemName)
            {
                changeItemStateFlag(item, DialogItemStateFlags.Visible, _columnProvider.IsMetaDataReady);
                return;
            }

            changeItemStateFlag(item, DialogItemStateFlags.Visible, false);
        }

        private void updateTemplateVisibility(TemplateColumnSourceItem item)
        {
            changeItemStateFlag(item, DialogItemStateFlags.Visible, _columnProvider.IsMetaDataReady);
        }

        /// <summary>
        /// Hidden while loading. Visible when there is no enablement provider. Otherwise visible
        /// only if some provider column matches the category and is enabled by the provider.
        /// </summary>
        private void updateCategoryVisibility(CategoryColumnSourceItem item)
        {
            if (isLoading())
            {
                changeItemStateFlag(item, DialogItemStateFlags.Visible, false);
                return;
            }

            if (_enablementProvider == null)
            {
                changeItemStateFlag(item, DialogItemStateFlags.Visible, true);
                return;
            }

            Column matchableColumn = CollectionsUtil.Find(_columnProvider.Columns.Values,
                delegate (Column column)
                {
                    return column.IsMatchAny(CollectionsUtil.AsEnumerable(item.Category)) &&
                        _enablementProvider.IsEnabled(column.TypeId);
                });
            changeItemStateFlag(item, DialogItemStateFlags.Visible, matchableColumn != null);
        }

        /// <summary>
        /// Sets or clears one bit of the item's State, leaving the other flags as they are.
        /// </summary>
        private static void changeItemStateFlag(DialogItemBase item, DialogItemStateFlags flag, bool toSet)
        {
            if (toSet)
            {
                item.State |= flag;
                return;
            }
            item.State &= ~flag;
        }

        /// <summary>
        /// Loading lasts until metadata and columns are ready and, when an enablement provider is
        /// set, its enablement too.
        /// </summary>
        private bool isLoading()
        {
            return (_enablementProvider != null && !_enablementProvider.IsEnablementReady)
                || !_columnProvider.IsMetaDataReady || !_columnProvider.AreColumnsReady;
        }

        /// <summary>
        /// Rebuilds the column list from the selected sources. The list stays empty while loading.
        /// </summary>
        private void updateAvailableColumnItems()
        {
            _selectedSourceColumns.Clear();
            if (isLoading())
            {
                return;
            }

            // Selected sources are split into templates, parent categories (including the
            // all-categories item) and subcategories; roots are skipped.
            var enabledSources = _sourceItems.FindAll(isColumnSourceItemSelected);
            var templates = new List<ColumnsTemplate>();
            var parentCategories = new List<ColumnCategory>();
            var subcategories = new List<ColumnCategory>();
            foreach (var source in enabledSources)
            {
                TemplateColumnSourceItem templateItem = source as TemplateColumnSourceItem;
                if (templateItem != null)
                {
                    templates.Add(templateItem.Template);
                    continue;
                }

                CategoryColumnSourceItem categoryItem = source as CategoryColumnSourceItem;
                if (categoryItem == null)
                {
                    continue;
                }
                var category = categoryItem.Category;
                if (isParentCategory(category))
                {
                    parentCategories.Add(category);
                }
                else
                {
                    subcategories.Add(category);
                }
            }

            // Guards the rule that the check methods keep: templates and categories are never
            // selected at the same time.
            QUAREVIAUtils.Verify(templates.Count == 0 || parentCategories.Count + subcategories.Count == 0,
                "Cannot have templates and categories to be checked simultaneously.");

            IDictionary<ColumnTypeId, Column> metaDataColumns = _columnProvider.Columns;
            // Template columns keep the order in which the templates list them, so the sort below
            // applies only to category results.
            if (templates.Count != 0)
            {
                updateTemplatesRelatedColumns(templates, metaDataColumns);
                return;
            }
            updateCategoriesRelatedColumns(parentCategories, subcategories, metaDataColumns);
            _selectedSourceColumns.Sort();
        }

        /// <summary>
        /// Adds a column item for each provider column that IsMatch accepts for the checked parent
        /// categories and subcategories. Columns the enablement provider rejects get State None and
        /// so are hidden as well as disabled.
        /// </summary>
        private void updateCategoriesRelatedColumns(IEnumerable<ColumnCategory> checkedCategories,
            IEnumerable<ColumnCategory> checkedSubcategories, IDictionary<ColumnTypeId, Column> metaDataColumns)
        {
            foreach (Column metaDataColumn in metaDataColumns.Values)
            {
                if (metaDataColumn.IsMatch(checkedCategories, checkedSubcategories))
                {
                    var columnItem = new ColumnItem(metaDataColumn, null, null);
                    if (_enablementProvider == null || _enablementProvider.IsEnabled(metaDataColumn.TypeId))
                    {
                        columnItem.State = DialogItemStateFlags.Visible | DialogItemStateFlags.Enabled;
                    }
                    else
                    {
                        columnItem.State = DialogItemStateFlags.None;
                    }
                    _selectedSourceColumns.Add(columnItem);
                }
            }
        }

        /// <summary>
        /// Builds column items from each checked template in order, carrying over the template's
        /// visual parameters and custom name. Columns missing from the provider's metadata are
        /// logged and skipped.
        /// </summary>
        private void updateTemplatesRelatedColumns(IEnumerable<ColumnsTemplate> checkedTemplates,
            IDictionary<ColumnTypeId, Column> metaDataColumns)
        {
            foreach (ColumnsTemplate template in checkedTemplates)
            {
                foreach (var templateColumn in template.Columns)
                {
                    Column metaDataColumn;
                    if (metaDataColumns.TryGetValue(templateColumn.TypeId, out metaDataColumn))
                    {
                        var columnItem = new ColumnItem(metaDataColumn, templateColumn.VisualParameters,
                            templateColumn.CustomName);
                        // Unlike category results, template columns are always visible; only
                        // Enabled depends on the enablement provider.
                        columnItem.State = DialogItemStateFlags.Visible;
                        if (_enablementProvider == null || _enablementProvider.IsEnabled(metaDataColumn.TypeId))
                        {
                            columnItem.State |= DialogItemStateFlags.Enabled;
                        }
                        _selectedSourceColumns.Add(columnItem);
                        continue;
                    }

                    Log.Error("[ColumnSourceManager.updateTemplatesRelatedColumns] Template column whit type id {0} is not found in meta data column.",
                        templateColumn.TypeId);
                }
            }
        }

        /// <summary>
        /// Every category type other than DataLabelSubCategory counts as a parent, the
        /// all-categories type included.
        /// </summary>
        private static bool isParentCategory(ColumnCategory category)
        {
            return category.CategoryType != ColumnCategoryType.DataLabelSubCategory;
        }
    }
}
