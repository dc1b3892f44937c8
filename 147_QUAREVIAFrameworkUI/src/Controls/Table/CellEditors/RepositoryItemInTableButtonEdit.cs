using System;
using System.Collections.Generic;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using QUAREVIA.Framework.UI.Controls.Table.Grid.RowIndicator;

namespace QUAREVIA.Framework.UI.Controls.Table.CellEditors
{
    /// <summary>
    /// The settings of a button editor shown in table cells. Before each of its buttons is drawn in
    /// a cell, <see cref="CustomDrawButton"/> lets the table's owner replace the button face by a
    /// fill and an icon; <see cref="RequestRightClickSupported"/> decides which buttons a right
    /// click presses. The editors made from the settings are kept in <see cref="TextEditors"/>.
    /// </summary>
    public class RepositoryItemInTableButtonEdit : RepositoryItemButtonEdit
    {
        private readonly List<TextEdit> _textEditors = new List<TextEdit>();

        /// <summary>Raised before a button is drawn in a cell.</summary>
        public event EventHandler<CustomDrawButtonEventArgs> CustomDrawButton;

        /// <summary>Asks whether a right click on a button presses it.</summary>
        public event EventHandler<ButtonRightClickSupportEventArgs> RequestRightClickSupported;

        /// <summary>The in-table options of the buttons.</summary>
        public InTableButtonProperties InTableButtonProperties { get; } = new InTableButtonProperties();

        /// <summary>Whether the editor's text area leaves the cell's background showing instead of filling its own.</summary>
        public bool UseParentBackground { get; set; }

        /// <summary>The height of the editors made from the settings; 0 leaves it to the table.</summary>
        public int Height { get; set; }

        /// <summary>Whether a text too long for the editor loses its start (shown with a leading ellipsis) instead of its end.</summary>
        public bool UseAdvancedTruncationFromRightToLeft { get; set; }

        /// <summary>The editor controls made from these settings.</summary>
        public IEnumerable<TextEdit> TextEditors
        {
            get { return _textEditors.ToArray(); }
        }

        /// <inheritdoc/>
        public override BaseEditPainter CreatePainter()
        {
            return new InTableButtonEditPainter();
        }

        /// <inheritdoc/>
        public override BaseEdit CreateEditor()
        {
            var editor = new InTableButtonEdit();
            editor.Properties.Assign(this);
            if (Height > 0)
            {
                editor.Height = Height;
            }
            _textEditors.Add(editor);
            editor.Disposed += (sender, e) => _textEditors.Remove(editor);
            return editor;
        }

        /// <summary>Whether a right click presses <paramref name="button"/>, as the <see cref="RequestRightClickSupported"/> handlers answer.</summary>
        public bool IsRightClickSupported(EditorButton button)
        {
            var handler = RequestRightClickSupported;
            if (handler == null || button == null)
            {
                return false;
            }
            var args = new ButtonRightClickSupportEventArgs(button);
            handler(this, args);
            return args.IsRightClickSupported;
        }

        /// <inheritdoc/>
        protected override void Assign(RepositoryItem item)
        {
            base.Assign(item);
            var source = item as RepositoryItemInTableButtonEdit;
            if (source == null)
            {
                return;
            }
            InTableButtonProperties.Assign(source.InTableButtonProperties);
            UseParentBackground = source.UseParentBackground;
            Height = source.Height;
            UseAdvancedTruncationFromRightToLeft = source.UseAdvancedTruncationFromRightToLeft;
            CustomDrawButton = source.CustomDrawButton;
            RequestRightClickSupported = source.RequestRightClickSupported;
        }

        /// <summary>Raises <see cref="CustomDrawButton"/>.</summary>
        internal void RaiseCustomDrawButton(CustomDrawButtonEventArgs e)
        {
            CustomDrawButton?.Invoke(this, e);
        }
    }
}
