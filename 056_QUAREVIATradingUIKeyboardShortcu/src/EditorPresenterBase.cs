/*
 * Presents a keyboard-shortcut editor over a vertical-layout grid. It keeps shortcut records keyed
 * by command name, gives subclasses helpers to build grid rows from them, and keeps those records
 * in step with edits. Initialize must be called once with a view before anything that reads View;
 * it then runs InitializeCore, the hook a subclass overrides. Rows bound to a record are mapped by
 * command name, and editable ones report cell changes, which write the new keys back into the
 * records and notify the view. Validation results color and tooltip the shortcut cells, and
 * BuildHtmlSummary walks the grid rows to fill an embedded HTML template.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Theming;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;

namespace QUAREVIA.Trading.UI.KeyboardShortcuts
{
    #region Types.EditorPresenterBase

    public abstract class EditorPresenterBase :
        Component
    {
        #region Constants.EditorPresenterBase

        /// <summary>
        /// Background colors for group rows, for shortcut rows, and for shortcut cells that have a
        /// validation error.
        /// </summary>
        private static readonly Color GroupRowColor = Color.FromArgb(200, 200, 200);
        private static readonly Color ShortcutRowColor = Color.FromArgb(233, 233, 233);
        private static readonly Color ErrorIndicationColor = Color.FromArgb(237, 196, 196);

        /// <summary>
        /// Matches tokens such as "{Name}" or "{Name.Sub}": one word, optionally followed by
        /// dot-separated words, inside braces. FormatTooltip replaces each match with a display
        /// name.
        /// </summary>
        private static readonly Regex TooltipCommandNamesRegex = new Regex(@"\{\w+(\.\w+)*\}", RegexOptions.Compiled);

        /// <summary>
        /// Column indices in a property-grid row: the command description is in column 0 and the
        /// shortcut cell in column 1.
        /// </summary>
        private const int COMMAND_DESCRIPTION_COLUMN = 0;
        private const int SHORTCUT_COLUMN = 1;
        /// <summary>
        /// Marks shortcut cells the user has edited; ResetShortcuts restores the normal font.
        /// </summary>
        private const FontStyle CHANGED_CELL_FONT_STYLE = FontStyle.Italic;

        #endregion

        #region Types.EditorPresenterBase

        #region Types.EditorPresenterBase.HtmlWriterVisitor

        /// <summary>
        /// Turns grid rows into HTML elements and appends them, in visit order, under one content
        /// element of the template. Super-group rows become h2, other group rows h3, and plain rows
        /// become h4 sub-headings or div lines.
        /// </summary>
        private sealed class HtmlWriterVisitor :
            RowIterationVisitor
        {
            #region Constructors

            public HtmlWriterVisitor(XmlElement contentRoot)
            {
                // Elements are created through the owner document so they can be appended under
                // the root; a root without an owner document is rejected here.
                _contentRoot = QUAREVIAUtils.EnsureArgumentNotNull(contentRoot, nameof(contentRoot));
                _document = QUAREVIAUtils.EnsureArgumentNotNull(contentRoot.OwnerDocument, $"{nameof(contentRoot)}.{nameof(contentRoot.OwnerDocument)}");
            }

            #endregion
            #region Methods

            public override void VisitSuperGroupRow(SuperGroupRow row)
            {
                QUAREVIAUtils.VerifyArgumentNotNull(row, nameof(row));

                visitHeader(row, "h2");
            }

            public override void VisitGroupRowBase(GroupRowBase row)
            {
                QUAREVIAUtils.VerifyArgumentNotNull(row, nameof(row));

                visitHeader(row, "h3");
            }

            public override void VisitRow(Row row)
            {
                QUAREVIAUtils.VerifyArgumentNotNull(row, nameof(row));

                var cells = row.Cells;
                var cell = cells[0];

                // A row whose first cell is null cannot be rendered and aborts the whole summary.
                if (cell == null)
                {
                    throw new NotSupportedException("Unsupported grid layout.");
                }

                // A two-column row with a null second cell is treated as a sub-heading: only the
                // first cell's text is written, as h4.
                if (cells.Count == 2 && cells[1] == null)
                {
                    var headerArea = createElement("h4");
                    headerArea.AppendChild(createTextNode(Convert.ToString(cell.Value)));
                    _contentRoot.AppendChild(headerArea);
                    return;
                }

                var liElement = createElement("div");

                // One cell gives plain text in the div, two cells give a description span and a
                // keys span, and more cells give one span per cell.
                if (cells.Count == 1)
                {
                    liElement.AppendChild(createTextNode(Convert.ToString(cell.Value)));
                }
                else if (cells.Count == 2)
                {
                    liElement.AppendChild(createSpan(Convert.ToString(cell.Value)));
                    var keys = cells[1];
                    string keysText;

                    // Editable shortcut cells contribute their display text. Any other second cell
                    // contributes its value with an asterisk appended, so the value "Ctrl+B"
                    // renders as "Ctrl+B*".
                    if (keys is ShortcutEditCell)
                    {
                        keysText = ((ShortcutEditCell)keys).DisplayText;
                    }
                    else
                    {
                        keysText = $"{keys.Value}*";
                    }

                    liElement.AppendChild(createSpan(keysText));
                }
                else
                {
                    foreach (var subCell in cells)
                    {
                        liElement.AppendChild(createSpan(Convert.ToString(subCell.Value)));
                    }
                }

                _contentRoot.AppendChild(liElement);
            }

            private XmlElement createElement(string name)
            {
                // Reuses the root's namespace URI so new elements land in the template's namespace
                // rather than the empty one.
                return _document.CreateElement(name, _contentRoot.NamespaceURI);
            }

            private XmlElement createSpan(string text)
            {
                var span = createElement("span");
                var spanText = createTextNode(text);
                span.AppendChild(spanText);
                return span;
            }

            private XmlText createTextNode(string text)
            {
                return _document.CreateTextNode(text);
            }

            private void visitHeader(GroupRowBase row, string elementName)
            {
                var header = createElement(elementName);
                header.AppendChild(createTextNode(row.Caption));
                _contentRoot.AppendChild(header);
            }

            #endregion
            #region Fields

            private readonly XmlDocument _document;
            private readonly XmlElement _contentRoot;

            #endregion
        }

        #endregion

        #endregion
        #region Fields.EditorPresenterBase

        /// <summary>
        /// Shortcut records keyed by command name and kept in key order. Adding a command name that
        /// is already present throws.
        /// </summary>
        private readonly SortedList<string, ShortcutInfo> _shortcutInfos = new SortedList<string, ShortcutInfo>();
        /// <summary>
        /// Holds only rows registered through prepareRow, that is rows bound to a ShortcutInfo,
        /// whether editable or read-only.
        /// </summary>
        private readonly IDictionary<string, Row> _commandName2Row = new Dictionary<string, Row>();
        /// <summary>
        /// Explicit display names from SetCommandDisplayName, which GetCommandDisplayName checks
        /// before anything else.
        /// </summary>
        private readonly IDictionary<string, string> _commandName2DisplayName = new Dictionary<string, string>();

        private IEditorView _view;

        #endregion
        #region Constructors.EditorPresenterBase

        /// <summary>
        /// Copies the records. A duplicate command name makes SortedList.Add throw
        /// ArgumentException.
        /// </summary>
        protected EditorPresenterBase(IEnumerable<ShortcutInfo> shortcutInfos)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(shortcutInfos, nameof(shortcutInfos));

            foreach (var item in shortcutInfos)
            {
                _shortcutInfos.Add(item.CommandName_, item);
            }
        }

        #endregion
        #region Properties.EditorPresenterBase

        public IEditorView View => _view;

        #endregion
        #region Methods.EditorPresenterBase

        /// <summary>
        /// Can run only once: a second call throws even when it passes the same view. The view is
        /// stored before InitializeCore runs, so overrides can use View.
        /// </summary>
        public void Initialize(IEditorView view)
        {
            if (_view != null)
            {
                throw new InvalidOperationException("This instance has already been initialized.");
            }

            _view = QUAREVIAUtils.EnsureArgumentNotNull(view, nameof(view));
            InitializeCore();
        }

        public XmlDocument BuildHtmlSummary()
        {
            // The template resource name is built from the namespace of this base class and read
            // from the assembly that defines it, whatever the concrete subclass is.
            var editorPresenterType = typeof(EditorPresenterBase);
            var resourcePath = $"{editorPresenterType.Namespace}.Resources.SummaryTemplate.htm";

            using (var templateStream = editorPresenterType.Assembly.GetManifestResourceStream(resourcePath))
            {
                if (templateStream == null)
                {
                    throw new FileNotFoundException("Summary template not found.");
                }

                var nameTable = new NameTable();
                // With the resolver set to null, no DTD or external entity is fetched while the
                // template loads.
                var xmlTextReader = new XmlTextReader(templateStream, nameTable) { XmlResolver = null };
                var document = new XmlDocument();
                document.Load(xmlTextReader);
                var nsmgr = new XmlNamespaceManager(nameTable);
                var contentRoot = (XmlElement)document.SelectSingleNode("//*[@id='shortcuts']", nsmgr);

                if (contentRoot == null)
                {
                    throw new KeyNotFoundException("Unable to locate shortcuts element in HTML template.");
                }

                // Rows are written in forward order. This reads _view, so Initialize must have run
                // first.
                var visitor = new HtmlWriterVisitor(contentRoot);
                _view.Control.Rows.IterateForward(visitor);

                return document;
            }
        }

        public bool TryGetShortcutInfo(string commandName, out ShortcutInfo shortcutInfo)
        {
            return _shortcutInfos.TryGetValue(commandName, out shortcutInfo);
        }

        /// <summary>
        /// The scan is deferred until the result is enumerated. A null prefix throws only then, and
        /// only if at least one record exists.
        /// </summary>
        public IEnumerable<ShortcutInfo> FindShortcutInfos(string commandPrefix)
        {
            foreach (var kv in _shortcutInfos)
            {
                if (kv.Key.StartsWith(commandPrefix))
                {
                    yield return kv.Value;
                }
            }
        }

        /// <summary>
        /// Returns the list's live value collection, so later shortcut changes show through it.
        /// </summary>
        public IEnumerable<ShortcutInfo> GetShortcutsInfos()
        {
            return _shortcutInfos.Values;
        }

        /// <summary>
        /// Read-only records are skipped, and so are commands with no registered row.
        /// </summary>
        public void ResetShortcuts(IEnumerable<ShortcutInfo> shortcutInfos)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(shortcutInfos, nameof(shortcutInfos));

            foreach (var shortcutInfo in shortcutInfos)
            {
                if (shortcutInfo.ReadOnly)
                {
                    continue;
                }

                var cmd = shortcutInfo.CommandName_;

                if (_commandName2Row.TryGetValue(cmd, out var row))
                {
                    var keys = (Keys)shortcutInfo.Shortcut_;
                    // The handler is detached while the value is set, so the reset does not count
                    // as a user edit: the font is not set to italic and View.OnShortcutChanged is
                    // not called.
                    row.CellValueChanged -= handleCellValueChanged;
                    var cell = (ShortcutEditCell)row.GetSpannedCell(SHORTCUT_COLUMN);
                    cell.Value = keys;
                    
                    // An empty display text leaves the cell's current display text in place.
                    if (!string.IsNullOrEmpty(shortcutInfo.DisplayText))
                    {
                        cell.DisplayText = shortcutInfo.DisplayText;
                    }
                    cell.ResetFontStyle();
                    // The record is updated here because the detached handler will not do it.
                    updateShortcutInfo(cmd, keys);
                    row.CellValueChanged += handleCellValueChanged;
                }
            }
        }

        /// <summary>
        /// Commands with a validation entry get the error color and a formatted tooltip. Every
        /// other mapped row has its color and tooltip reset, so each call replaces the previous
        /// state. A duplicate command name in the input makes Add throw.
        /// </summary>
        public void UpdateValidationState(IEnumerable<ValidationInfo> validationInfos)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(validationInfos, nameof(validationInfos));

            IDictionary<string, ValidationInfo> name2Info = new Dictionary<string, ValidationInfo>();

            foreach (var v in validationInfos)
            {
                name2Info.Add(v.CommandName_, v);
            }

            foreach (var kv in _commandName2Row)
            {
                var row = kv.Value;
                var cell = row.GetSpannedCell(SHORTCUT_COLUMN);

                if (name2Info.TryGetValue(kv.Key, out var info))
                {
                    cell.BackColor = ErrorIndicationColor;
                    cell.Tooltip = FormatTooltip(info.ErrorText);

                    // The tooltip is shown at once only when this row's shortcut cell has focus
                    // and is displaying its hosted control.
                    if (View.Control.FocusedRow == row &&
                        View.Control.FocusedColumnIndex == SHORTCUT_COLUMN &&
                        ((ControlHostCell)cell).DisplayControl)
                    {
                        cell.ShowTooltip();
                    }
                }
                else
                {
                    cell.ResetBackColor();
                    cell.ResetTooltip();
                }
            }
        }

        /// <summary>
        /// Runs once from Initialize, after View is set. The base implementation does nothing.
        /// </summary>
        protected virtual void InitializeCore()
        {
        }

        /// <summary>
        /// Read-only records become text rows showing DisplayText, or the formatted keys when
        /// DisplayText is empty. Editable records get a ShortcutEditCell that reports changes. Both
        /// paths register the row, so adding the same command twice throws in prepareRow.
        /// </summary>
        protected void AddRow(RowCollection rows, string header, ShortcutInfo shortcutInfo)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(rows, nameof(rows));
            QUAREVIAUtils.VerifyArgumentNotNull(header, nameof(header));

            var keys = (Keys)shortcutInfo.Shortcut_;
            
            if (shortcutInfo.ReadOnly)
            {
                AddRow(rows, header, shortcutInfo, string.IsNullOrEmpty(shortcutInfo.DisplayText) ? KeysUtility.FormatShortcut(keys) : shortcutInfo.DisplayText);
                return;
            }

            var row = RowBuilder.CreatePropertyGridRow(header, new ShortcutEditCellFactory(), false);
            rows.Add(row);
            var cell = (ShortcutEditCell)row.GetSpannedCell(SHORTCUT_COLUMN);
            cell.Value = keys;

            if (!string.IsNullOrEmpty(shortcutInfo.DisplayText))
            {
                cell.DisplayText = shortcutInfo.DisplayText;
            }
            row.CellValueChanged += handleCellValueChanged;
            row.BackColor = ShortcutRowColor;
            prepareRow(row, shortcutInfo.CommandName_);
        }

        /// <summary>
        /// Builds a read-only row: disabled text color and no change handler. It is still
        /// registered, so validation and display-name lookup can find it.
        /// </summary>
        protected void AddRow(RowCollection rows, string header, ShortcutInfo shortcutInfo, string text)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(rows, nameof(rows));
            QUAREVIAUtils.VerifyArgumentNotNull(header, nameof(header));
            QUAREVIAUtils.VerifyArgumentNotNull(text, nameof(text));

            var row = RowBuilder.CreatePropertyGridRow(header, new TextCellFactory(ContentAlignment.MiddleLeft), false);
            rows.Add(row);
            var cell = (TextCell)row.GetSpannedCell(SHORTCUT_COLUMN);
            cell.Value = text;
            cell.CustomForeColor = DefaultColors.TEXT_GLOBAL_COLOR_DISABLED;
            row.BackColor = ShortcutRowColor;
            prepareRow(row, shortcutInfo.CommandName_);
        }

        /// <summary>
        /// The row is not registered in the row map. When a command name is given, the header
        /// becomes that command's display name; setting one twice throws.
        /// </summary>
        protected void AddRow(RowCollection rows, string header, string text, string commandName = null)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(rows, nameof(rows));
            QUAREVIAUtils.VerifyArgumentNotNull(header, nameof(header));
            QUAREVIAUtils.VerifyArgumentNotNull(text, nameof(text));

            var row = RowBuilder.CreatePropertyGridRow(header, new TextCellFactory(ContentAlignment.MiddleLeft), false);
            rows.Add(row);
            var cell = (TextCell)row.GetSpannedCell(SHORTCUT_COLUMN);
            cell.Value = text;
            cell.CustomForeColor = DefaultColors.TEXT_GLOBAL_COLOR_DISABLED;
            row.BackColor = ShortcutRowColor;

            if (!string.IsNullOrEmpty(commandName))
            {
                SetCommandDisplayName(commandName, header);
            }
        }

        /// <summary>
        /// Adds a row that holds only the header and has no shortcut cell.
        /// </summary>
        protected void AddRow(RowCollection rows, string header)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(rows, nameof(rows));
            QUAREVIAUtils.VerifyArgumentNotNull(header, nameof(header));

            var row = RowBuilder.CreateRow(header);
            rows.Add(row);
            row.BackColor = ShortcutRowColor;
        }

        /// <summary>
        /// Returns false and adds nothing when there is no record for the command.
        /// </summary>
        protected bool TryAddRow(RowCollection rows, string header, string commandName)
        {
            if (TryGetShortcutInfo(commandName, out var shortcutInfo))
            {
                AddRow(rows, header, shortcutInfo);
                return true;
            }
            return false;
        }

        protected GroupRowBase AddGroupRow(RowCollection rows, string header)
        {
            GroupRowBase groupRow = new GroupRowBase(header);
            rows.Add(groupRow);
            groupRow.BackColor = GroupRowColor;
            return groupRow;
        }

        protected void SetCommandDisplayName(string commandName, string displayName)
        {
            _commandName2DisplayName.Add(commandName, displayName);
        }

        /// <summary>
        /// Looks first for an explicit display name, then for the description cell of the command's
        /// row, then falls back to the command name. For example, "A.B" with neither entry returns
        /// "A.B".
        /// </summary>
        protected string GetCommandDisplayName(string commandName)
        {
            if (_commandName2DisplayName.TryGetValue(commandName, out var displayName))
            {
                return displayName;
            }

            if (_commandName2Row.TryGetValue(commandName, out var row))
            {
                displayName = (string)row.GetSpannedCell(COMMAND_DESCRIPTION_COLUMN).Value;
                return displayName;
            }

            return commandName;
        }

        /// <summary>
        /// Null or empty text is returned unchanged. Otherwise "Conflicts with {X}", where X's row
        /// description is "Buy", becomes "Conflicts with Buy".
        /// </summary>
        protected string FormatTooltip(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }
            return TooltipCommandNamesRegex.Replace(text, tooltipCommandNamesRegexMatchEvaluator);
        }

        /// <summary>
        /// The Tag carries the command name back to handleCellValueChanged. Dictionary.Add throws
        /// on a command that is already registered.
        /// </summary>
        private void prepareRow(Row row, string commandName)
        {
            _commandName2Row.Add(commandName, row);
            row.Tag = commandName;
        }

        private void handleCellValueChanged(object sender, CellValueChangedEventArgs e)
        {
            // Only changes in the shortcut column are handled; the sender is the row whose Tag
            // prepareRow set.
            if (e.ColumnIndex != SHORTCUT_COLUMN)
            {
                return;
            }

            var row = (Row)sender;
            var command = (string)row.Tag;
            var keys = (Keys)e.CellValue;
            updateShortcutInfo(command, keys);
            ((ShortcutEditCell)row.GetSpannedCell(SHORTCUT_COLUMN)).FontStyle = CHANGED_CELL_FONT_STYLE;
            View.OnShortcutChanged(command, keys);
        }

        /// <summary>
        /// The modified record is stored back under the same key. An unknown command is logged
        /// rather than thrown.
        /// </summary>
        private void updateShortcutInfo(string commandName, Keys keys)
        {
            if (_shortcutInfos.TryGetValue(commandName, out var item))
            {
                item.Shortcut_ = (uint)keys;
                _shortcutInfos[commandName] = item;
            }
            else
            {
                Log.Error($"{nameof(EditorPresenterBase)}::{nameof(updateShortcutInfo)}: Command {commandName} not found.");
            }
        }

        private string tooltipCommandNamesRegexMatchEvaluator(Match match)
        {
            var token = match.Value;
            token = token.Substring(1, token.Length - 2); // remove { and }
            return GetCommandDisplayName(token);
        }

        #endregion
    }

    #endregion
}
