using System;
using System.Collections.Generic;

using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Registrator;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace QUAREVIA.Framework.UI.Controls.Autosuggest
{
    /// <summary>
    /// The settings of an <see cref="AutosuggestTextEdit"/>, in a control or in grid cells: where
    /// the suggestions come from, the commands listed under them and the case of typed letters.
    /// </summary>
    [UserRepositoryItem("RegisterAutosuggestTextEdit")]
    public class RepositoryItemAutosuggestTextEdit : RepositoryItemButtonEdit
    {
        /// <summary>The name of the editor kind.</summary>
        public const string AutosuggestTextEditName = "AutosuggestTextEdit";

        private readonly List<AutosuggestCommandItem> _commandItems = new List<AutosuggestCommandItem>();

        static RepositoryItemAutosuggestTextEdit()
        {
            RegisterAutosuggestTextEdit();
        }

        /// <summary>
        /// Occurs when the suggestion list of an editor of these settings has closed.
        /// </summary>
        public event ClosedEventHandler Closed;

        /// <summary>
        /// Registers the editor kind, so that grids create an <see cref="AutosuggestTextEdit"/> for
        /// these settings.
        /// </summary>
        public static void RegisterAutosuggestTextEdit()
        {
            if (!EditorRegistrationInfo.Default.Editors.Contains(AutosuggestTextEditName))
            {
                EditorRegistrationInfo.Default.Editors.Add(new EditorClassInfo(AutosuggestTextEditName, typeof(AutosuggestTextEdit),
                    typeof(RepositoryItemAutosuggestTextEdit), typeof(ButtonEditViewInfo), new ButtonEditPainter(), true, null));
            }
        }

        /// <inheritdoc/>
        public override string EditorTypeName
        {
            get { return AutosuggestTextEditName; }
        }

        /// <summary>Gets or sets where the suggestions come from (none when null).</summary>
        public IAutosuggestManager AutosuggestManager { get; set; }

        /// <summary>Gets the commands listed under the suggestions.</summary>
        public List<AutosuggestCommandItem> CommandItems
        {
            get { return _commandItems; }
        }

        /// <summary>
        /// Gets or sets whether typed letters take the opposite case (upper case without Shift,
        /// lower case with it).
        /// </summary>
        [Obsolete("Typed letters follow CharacterCasing; this inverts them for editors that allow lower case.")]
        public bool InvertCharacterCasing { get; set; }

        /// <summary>
        /// Copies the suggestion source, the commands, the casing and the <see cref="Closed"/>
        /// handlers of other settings of this kind (a grid's in-place editor gets its settings so).
        /// </summary>
        protected override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var source = item as RepositoryItemAutosuggestTextEdit;
            if (source == null)
            {
                return;
            }
            AutosuggestManager = source.AutosuggestManager;
            _commandItems.Clear();
            _commandItems.AddRange(source._commandItems);
#pragma warning disable 618
            InvertCharacterCasing = source.InvertCharacterCasing;
#pragma warning restore 618
            Closed = source.Closed;
        }

        /// <summary>
        /// Raises <see cref="Closed"/>.
        /// </summary>
        internal void RaiseClosed(object sender, ClosedEventArgs e)
        {
            ClosedEventHandler handler = Closed;
            if (handler != null)
            {
                handler(sender, e);
            }
        }
    }
}
