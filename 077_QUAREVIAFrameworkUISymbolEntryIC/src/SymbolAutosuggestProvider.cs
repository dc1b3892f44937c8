/*
 * Reads the MRU and symbol file paths from instance configuration, creates the suggestion manager
 * on Start, and supplies three command entries for the autosuggest list. Paths default to files in
 * the application base directory, and any path macros in them are expanded at Start.
 * GetAutosuggestManager fails until Start has run. The command callbacks open the formula dialog
 * or a symbol search view through the automation objects factory, and mark the event handled only
 * when that call returns without a COM error.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using AutomationLib;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Interop.DotNetFrameworkContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Framework.UI.Controls.Autosuggest;
using QUAREVIA.Framework.UI.SymbolEntryIC.Properties;

namespace QUAREVIA.Framework.UI.SymbolEntryIC.SymbolAutosuggest
{
    public sealed class SymbolAutosuggestProvider : ISymbolAutosuggestProvider, IRunnableComponent
    {
        #region Public stuff

        public SymbolAutosuggestProvider(IInstanceConfiguration instanceConfiguration, IAoObjectsFactory aoFactory)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(instanceConfiguration, "instanceConfiguration");
            _aoFactory = QUAREVIAUtils.EnsureArgumentNotNull(aoFactory, "aoFactory");

            // Each path is taken from an optional configuration argument; when the argument is
            // absent, a fixed file name in the base directory is used.
            if (!instanceConfiguration.GetOptionalArgument("mru-file", out _mruFilePath))
            {
                _mruFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MruSymbols.txt");
            }
            if (!instanceConfiguration.GetOptionalArgument("symbol-file", out _symbolFilePath))
            {
                _symbolFilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SugSymbols.csv");
            }
        }

        public IAutosuggestManager GetAutosuggestManager()
        {
            QUAREVIAUtils.VerifyNotNull(_autosuggestManager, "SymbolAutosuggestProvider has not been started.");
            return _autosuggestManager;
        }

        /// <summary>
        /// Iterator: each enumeration builds new item instances, in the order symbol search, add
        /// multiple months, formula. The add-multiple-months item is disabled and has no callback.
        /// </summary>
        public IEnumerable<AutosuggestCommandItem> CreateCommandItems()
        {
            // Starts with the empty-term caption; initializeCommandItem replaces it with text
            // based on what the user has typed.
            yield return new AutosuggestCommandItem(SymbolAutosuggestCommand.SymbolSearch, SymbolAutosuggestResources.SymbolSearchEmptyTerm)
            {
                CommandCallback = openSymbolSearch,
                InitializeCallback = initializeCommandItem,
            };
            yield return new AutosuggestCommandItem(SymbolAutosuggestCommand.AddMultipleMonths, SymbolAutosuggestResources.AddMultipleMonths)
            {
                Enabled = false,
            };
            yield return new AutosuggestCommandItem(SymbolAutosuggestCommand.Formula, SymbolAutosuggestResources.Formula)
            {
                CommandCallback = openFormulaWindow,
            };
        }

        #endregion

        #region IRunnableComponent implementation

        public void Start()
        {
            // The manager loads both files synchronously here, so Start blocks until loading ends.
            // Calling Start again builds a new manager and loads the files again.
            _autosuggestManager = new SymbolAutosuggestManager(replacePathMacros(_mruFilePath), replacePathMacros(_symbolFilePath));
        }

        public void Stop()
        {

        }

        #endregion

        #region Private helpers

        /// <summary>
        /// Replaces each macro token, ignoring case. Regex.Escape is needed because the token's
        /// "$(" and ")" are regex syntax. The replacement goes through a MatchEvaluator so that "$"
        /// characters in a directory path are inserted literally rather than read as substitutions.
        /// </summary>
        private static string replacePathMacros(string path)
        {
            string result = path;
            foreach (var pathMacro in _pathMacros)
            {
                result = Regex.Replace(result, Regex.Escape(pathMacro.Key), m => pathMacro.Value, RegexOptions.IgnoreCase);
            }
            return result;
        }

        private void openFormulaWindow(AutosuggestCommandItemEventArgs e)
        {
            try
            {
                _aoFactory.CreateQuareviaFormulaDialog().Show(string.Empty);
                // Set only after Show returns. A COMException leaves the event unhandled; any
                // other exception propagates.
                e.Handled = true;
            }
            catch (COMException ex)
            {
                Log.Error(ex, "Cannot launch formula dialog.");
            }
        }

        private void openSymbolSearch(AutosuggestCommandItemEventArgs e)
        {
            try
            {
                ICQGApplication quareviaApp = _aoFactory.GetQuareviaApplication();
                if (quareviaApp == null)
                {
                    Log.Error("Cannot launch symbol search due to IAoObjectsFactory.GetQuareviaApplication returns null.");
                    return;
                }
                
                // The untrimmed edit text follows the prefix. Example: edit text "ES" gives
                // "SearchToken=ES".
                string request = SymbolSearchPrefix + e.EditText;
                quareviaApp.ActivateOrAddNewView(DocType.dtSymbolSearchView, request);
                e.Handled = true;
            }
            catch (COMException ex)
            {
                Log.Error(ex, "Cannot launch symbol search.");
            }
        }

        private void initializeCommandItem(AutosuggestCommandItemEventArgs e)
        {
            // Only the symbol search item is updated; other items pass through unchanged.
            if (Equals(e.CommandItem.Value, SymbolAutosuggestCommand.SymbolSearch))
            {
                // update display text
                string text = (e.EditText ?? string.Empty).Trim();
                string displayText;
                if (text.Length == 0)
                {
                    displayText = SymbolAutosuggestResources.SymbolSearchEmptyTerm;
                }
                else
                {
                    displayText = string.Format(CultureInfo.CurrentCulture, SymbolAutosuggestResources.SymbolSearchNonEmptyTermFormat, text);
                }
                e.CommandItem.SetDisplayText(displayText);
            }
        }

        #endregion

        const string SymbolSearchPrefix = "SearchToken=";

        /// <summary>
        /// File path for most recent symbols that were entered historically.
        /// </summary>
        private readonly string _mruFilePath;
        /// <summary>
        /// File path for symbols loaded from file or from DB.
        /// </summary>
        private readonly string _symbolFilePath;
        private IAutosuggestManager _autosuggestManager;
        private readonly IAoObjectsFactory _aoFactory;

        /// <summary>
        /// Read once, when the type is initialized, so directory values that change later are not
        /// picked up.
        /// </summary>
        private static readonly Dictionary<string, string> _pathMacros = new Dictionary<string, string>
            {
                {"$(ZallabexPublicDir)", DomainEnvironment.PublicDirectory},
                {"$(ZallabexPrivateDir)", DomainEnvironment.PrivateDirectory},
            };
    }
}
