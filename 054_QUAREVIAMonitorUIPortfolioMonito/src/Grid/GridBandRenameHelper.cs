/*
 * Lets the user rename a band header of the banded grid in place. A left double-click on a band
 * header, or StartEditing for the selected band, places a borderless text editor over the header.
 * The editor's key, focus-loss and mouse handlers end the edit. The editor holds mouse capture,
 * kept by a native-window subclass of its mask box, so a click anywhere reaches the editor and can
 * close it. A committed edit raises NewNameCommitted with the new text and the band, and a
 * non-null _bandNameEditor marks the one open edit.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.UI.Controls.Table;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Table.Grid.ThemedView;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.View;
using DevExpress.Utils;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraGrid;
using DevExpress.XtraGrid.Views.BandedGrid;
using DevExpress.XtraGrid.Views.BandedGrid.ViewInfo;
using DevExpress.XtraGrid.Views.Grid;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid
{
    internal sealed class GridBandRenameHelper : IDisposable
    {
        private readonly GridControl _gridControl;
        private TextEdit _bandNameEditor;
        private string _initialName;
        private GridBand _bandToRename;

        private EditSubclass _nativeWindowEdit;

        public event DataEventHandler<RenameBandEventArgs> NewNameCommitted;

        public GridBandRenameHelper(GridControl gridControl)
        {
            _gridControl = gridControl.EnsureArgumentNotNull("gridControl");

            _gridControl.DoubleClick += onGridControlDoubleClick;
        }

        /// <summary>
        /// True from the end of startEditing until endEditing runs, because _bandNameEditor is set
        /// last during setup and cleared before the commit event fires.
        /// </summary>
        public bool IsBandBeingRenamed
        {
            get
            {
                return _bandNameEditor != null;
            }
        }

        public void Dispose()
        {
            _gridControl.DoubleClick -= onGridControlDoubleClick;
        }

        public void StartEditing()
        {
            startEditing(_gridControl.MainView.SelectedBand);
        }

        private void onGridControlDoubleClick(object sender, EventArgs e)
        {
            var me = (MouseEventArgs)(DXMouseEventArgs)e;

            var location = me.Location;
            var hitInfo = _gridControl.MainView.CalcHitInfo(location);

            var activatedBand = hitInfo.Band;

            // Only left-button double-clicks on a band header start an edit; clicks on cells,
            // columns or empty space are ignored.
            if (me.Button == MouseButtons.Left && hitInfo.HitTest == BandedGridHitTest.Band)
            {
                startEditing(activatedBand);
            }
        }

        private void startEditing(GridBand band)
        {
            if (_bandNameEditor != null)
            {
                return;
            }
            // No editor exists at this point, so endEditing returns at once and nothing happens
            // for a missing band or one whose first visible column is a row-header or symbol
            // column.
            if (band == null ||
                _gridControl.IsRowHeadersOrSymbolColumn(ThemedBandedGridView.GetFirstChildVisibleColumn(band)))
            {
                endEditing(false, false);
                return;
            }
            _bandToRename = band;
            var bandRect = ((BandedGridViewInfo)_gridControl.MainView.GetViewInfo()).BandsInfo.FindBand(band).Bounds;

            var editor = new InTableTextEdit();
            editor.Properties.AutoHeight = false;
            editor.BorderStyle = BorderStyles.NoBorder;
            editor.Properties.MaxLength = 255;

            // Shrinks the rectangle to sit inside the header borders: a band at (10, 0) sized
            // 100x20 gives an editor at (10, 1) sized 99x18.
            bandRect.Width -= 1;
            bandRect.Height -= 2;
            bandRect.Y += 1;
            editor.SetBounds(bandRect.X, bandRect.Y, bandRect.Width, bandRect.Height);

            var column = _gridControl.GetDataSourceColumn(band);
            // Indicator columns show their indicator caption when the band is top level and
            // grouping is Children, or nested and grouping is Ancestors; every other band starts
            // from the column caption.
            if (column.Match(ColumnTypeFilter.IndicatorColumnFilter) &&
                ((band.BandLevel == 0 && _gridControl.GroupStyle == ColumnGroupStyle.Children) ||
                (band.BandLevel != 0 && _gridControl.GroupStyle == ColumnGroupStyle.Ancestors)))
            {
                var indicatorColumn = (IPortfolioMonitorIndicatorColumn)column;
                _initialName = indicatorColumn.GetIndicatorCaption(false);
            }
            else
            {
                _initialName = column.GetCaption(false);
            }
            editor.EditValue = _initialName;

            editor.KeyUp += onBandNameEditorKeyDown;
            editor.LostFocus += onBandNameEditorLostFocus;
            editor.MouseDown += onBandNameEditorMouseDown;

            _gridControl.Controls.Add(editor);
            editor.SelectAll();

            editor.Focus();
            // Capturing the mouse sends clicks outside the editor to it, so the mouse-down handler
            // can end the edit.
            editor.MaskBox.Capture = true;

            _nativeWindowEdit = new EditSubclass(editor);
            // Started editing code is too complex to track all the paths and ensure proper checks,
            // so just try to subclass directly - it could not fail in such scenario
            // (if band instance is somehow invalid - no problem - we're not touching the unmanaged code,
            // just belated subclassing is not needed
            _nativeWindowEdit.AssignHandle(editor.MaskBox.Handle);

            // Set last, so any call that reaches endEditing during setup finds no editor and
            // returns.
            _bandNameEditor = editor;
        }

        private void onBandNameEditorKeyDown(object sender, KeyEventArgs e)
        {
            // Return commits even an unchanged name, Tab commits only a changed name, and Escape
            // discards the text.
            switch (e.KeyData)
            {
                case Keys.Tab:
                case Keys.Return:
                case Keys.Escape:
                    e.Handled = true;
                    endEditing(e.KeyData == Keys.Return || e.KeyCode == Keys.Tab, e.KeyData == Keys.Return);
                    break;
            }
        }

        private void onBandNameEditorMouseDown(object sender, MouseEventArgs e)
        {
            var screenCoord = _bandNameEditor.PointToScreen(e.Location);
            var clientCoord = _gridControl.PointToClient(screenCoord);
            // The point is mapped from editor to screen to grid client so it can be compared with
            // the editor's Bounds, which are in grid-client coordinates; a click outside commits a
            // changed name.
            if (!_bandNameEditor.Bounds.Contains(clientCoord))
            {
                endEditing(true, false);
            }
        }

        private void onBandNameEditorLostFocus(object sender, EventArgs e)
        {
            endEditing(true, false);
        }

        private void endEditing(bool toCommitNewName, bool isCommitedByEnter)
        {
            if (_bandNameEditor == null)
            {
                return;
            }
            // The subclass is detached first so it stops retaking capture while the editor is torn
            // down.
            _nativeWindowEdit.ReleaseHandle();

            _bandNameEditor.KeyUp -= onBandNameEditorKeyDown;
            _bandNameEditor.LostFocus -= onBandNameEditorLostFocus;
            _bandNameEditor.MouseDown += onBandNameEditorMouseDown;
            _bandNameEditor.Capture = false;
            var newName = _bandNameEditor.Text;
            _gridControl.Controls.Remove(_bandNameEditor);
            _bandNameEditor.Dispose();

            _gridControl.Focus();

            // Cleared before the event fires, so handlers see IsBandBeingRenamed as false and can
            // start a new edit.
            _bandNameEditor = null;
            // The | binds before &&: Tab with an unchanged name gives true && (false | false) =
            // false, Enter with an unchanged name gives true && (false | true) = true, and Escape
            // gives false whatever the text.
            toCommitNewName = toCommitNewName && !Equals(_initialName, newName) | isCommitedByEnter;

            if (toCommitNewName)
            {
                NewNameCommitted.SafeInvoke(this, new DataEventArgs<RenameBandEventArgs>(new RenameBandEventArgs(newName, _bandToRename)));
            }
        }

        /// <summary>
        /// Watches the mask box's window messages while an edit is open; startEditing attaches it
        /// and endEditing releases it.
        /// </summary>
        private class EditSubclass : NativeWindow
        {
            private const int WM_CAPTURECHANGED = 0x0215;

            private readonly TextEdit _edit;

            public EditSubclass(TextEdit edit)
            {
                _edit = edit;
            }

            protected override void WndProc(ref Message msg)
            {
                // Take the mouse capture back so that clicks outside the inline editor still reach it
                if (msg.Msg == WM_CAPTURECHANGED && !_edit.MaskBox.Capture)
                {
                    _edit.MaskBox.Capture = true;
                }

                base.WndProc(ref msg);
            }
        }
    }
}
