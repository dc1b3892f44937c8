/*
 * Draws the contents of in-place cell editors — custom display text and editor buttons — using the
 * painter's DrawText, DrawImage and FillRectangle, so a subclass decides how they reach the
 * screen. DrawCellEdit shifts the editor view info into control coordinates, draws, and shifts it
 * back. Spin buttons are drawn as up and down halves from the button-image cache. Regular buttons
 * pass through the PrepareCustomButton hook, which chooses between drawing an image, filling the
 * background and adding an icon. Buttons produce output only for in-table editors whose button
 * images are configured.
 */
using System;
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Button;
using QUAREVIA.Framework.UI.Controls.Drawing;
using QUAREVIA.Framework.UI.Controls.Table.CellEditors;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Monitor.UI.PortfolioMonitor.Grid.CustomPaint;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraGrid.Views.Grid.ViewInfo;

namespace QUAREVIA.Monitor.UI.PortfolioMonitor.Grid {

    internal abstract class GridPainterEditorBase : GridPainterBase {
        protected GridPainterEditorBase(GridView gridView) : base(gridView) {
        }

        /// <summary>
        /// If you need customize buttons you should override this function.
        /// In that function you could change properties in e.
        /// </summary>
        protected virtual void PrepareCustomButton(CustomDrawButtonEventArgs e, InTableButtonProperties properties,
                                                   EditorButtonObjectInfoArgs editorButtonObjectInfoArgs) { }

        /// <summary>
        /// Converts the DevExpress state to a ButtonState, asks the image cache for a bitmap sized
        /// to the button bounds (with colors, caption, font, inner image and optional foreground
        /// callback) and draws it at the button's top-left corner.
        /// </summary>
        protected void DrawButtonImage(EditorButtonObjectInfoArgs info, AppearanceObject paintAppearance,
                                       InTableButtonProperties inTableButtonProperties, bool isButtonPressed,
                                       Image buttonInnerImage, bool isToggle, Action<PaintArgs> drawForeground = null) {
            ButtonState buttonState = TablePaint.ConvertState(info.State);
            Image drawImage = inTableButtonProperties.ButtonImages.GetButtonImage(null, info.Bounds.Size, buttonState,
                paintAppearance.GetBackColor(), paintAppearance.GetForeColor(), isButtonPressed, isToggle, drawForeground,
                info.Button.Caption, paintAppearance.GetFont(), buttonInnerImage);
            DrawImage(drawImage, info.Bounds.X, info.Bounds.Y);
        }

        protected override void DrawCellEdit(GridCellInfo cellInfo, DrawCustomRowCellArgs customDrawArgs, BaseEditViewInfo editViewInfo)
        {
            // Captured before the try so the finally undoes exactly the same shift; for example, a
            // value rect at (120,40) is shifted by +120,+40 and then by -120,-40.
            Point cellValueLocation = cellInfo.CellValueRect.Location;
            try
            {
                // editViewInfo has relative to CellValueRect coordinates but
                // it is necessary to draw using not cell relative but control/form realtive coordinates.
                // "Offset" call is required to adjust coordinates. 
                if (!cellValueLocation.IsEmpty)
                    editViewInfo.Offset(cellValueLocation.X, cellValueLocation.Y);
                drawEditRowCell(customDrawArgs, editViewInfo);
            }
            finally
            {
                if (!cellValueLocation.IsEmpty)
                    editViewInfo.Offset(-cellValueLocation.X, -cellValueLocation.Y);
            }
        }

        //DevExpress equivalent: GridPainter.DrawEditCell
        private void drawEditRowCell(DrawCustomRowCellArgs customDrawArgs, BaseEditViewInfo editViewInfo)
        {
            // Text is drawn here only when custom display text is used and non-empty.
            if (customDrawArgs.UseCustomDisplayText)
            {
                editViewInfo.SetDisplayText(customDrawArgs.CustomDisplayText);
                if (!string.IsNullOrEmpty(editViewInfo.DisplayText))
                    DrawText(editViewInfo.DisplayText, customDrawArgs.Appearance, editViewInfo.GetTextBounds());
            }

            ButtonEditViewInfo buttonEditViewInfo = editViewInfo as ButtonEditViewInfo;
            if (buttonEditViewInfo != null)
            {
                // Right buttons are drawn before left ones.
                drawButtons(buttonEditViewInfo, buttonEditViewInfo.RightButtons);
                drawButtons(buttonEditViewInfo, buttonEditViewInfo.LeftButtons);
            }
        }

        //DevExpress equivalent: GridPainter.DrawButtons
        private void drawButtons(ButtonEditViewInfo buttonEditViewInfo, EditorButtonObjectCollection buttonObjectCollection)
        {
            foreach (EditorButtonObjectInfoArgs editorButtonObjectInfoArgs in buttonObjectCollection)
            {
                SpinButtonObjectInfoArgs spinButtonObjectInfoArgs = editorButtonObjectInfoArgs as SpinButtonObjectInfoArgs;

                // Spin buttons are split into up and down halves; every other button goes through
                // the custom-button path.
                if (spinButtonObjectInfoArgs != null)
                    drawSpinButtons(spinButtonObjectInfoArgs);
                else
                    drawRegularButton(editorButtonObjectInfoArgs, buttonEditViewInfo);
            }
        }

        //DevExpress equivalent: GridPainter.DrawButton
        private void drawRegularButton(EditorButtonObjectInfoArgs editorButtonObjectInfoArgs,
            ButtonEditViewInfo buttonEditViewInfo)
        {
            // If the view info, the in-table item type, its properties or its button images are
            // missing, nothing is drawn and the hook is not called.
            RepositoryItemInTableButtonEdit repositoryItemInTableButtonEdit = buttonEditViewInfo == null ? null : buttonEditViewInfo.Item as RepositoryItemInTableButtonEdit;
            InTableButtonProperties inTableButtonProperties = repositoryItemInTableButtonEdit == null ? null : repositoryItemInTableButtonEdit.InTableButtonProperties;
            if (editorButtonObjectInfoArgs == null || inTableButtonProperties == null || inTableButtonProperties.ButtonImages == null)
                return;

            CustomDrawButtonEventArgs customDrawButtonEventArgs = new CustomDrawButtonEventArgs(buttonEditViewInfo.EditValue, editorButtonObjectInfoArgs);
            // The hook may change the event args to choose what is drawn below.
            PrepareCustomButton(customDrawButtonEventArgs, inTableButtonProperties, editorButtonObjectInfoArgs);
            // ToDrawButton takes precedence over ToFillBackground; the icon below is drawn in
            // every case, including when neither flag is set.
            if (customDrawButtonEventArgs.ToDrawButton)
            {
                AppearanceObject paintAppearance = inTableButtonProperties.UseBackAppearance ?
                    editorButtonObjectInfoArgs.BackAppearance : editorButtonObjectInfoArgs.Appearance;
                // Regular buttons are always drawn unpressed and not toggled.
                DrawButtonImage(editorButtonObjectInfoArgs, paintAppearance, inTableButtonProperties, false, editorButtonObjectInfoArgs.Button.Image, false);
            }
            else if (customDrawButtonEventArgs.ToFillBackground)
            {
                AppearanceObject paintAppearance = inTableButtonProperties.UseBackAppearance ?
                    editorButtonObjectInfoArgs.BackAppearance : editorButtonObjectInfoArgs.Appearance;
                FillRectangle(paintAppearance.GetBackColor(), editorButtonObjectInfoArgs.Bounds);
            }

            if (customDrawButtonEventArgs.Icon != null)
                drawCustomButtonIcon(editorButtonObjectInfoArgs, customDrawButtonEventArgs);
        }

        //DevExpress equivalent: GridPainter.DrawButton (corresponding code)
        private void drawCustomButtonIcon(EditorButtonObjectInfoArgs editorButtonObjectInfoArgs, 
            CustomDrawButtonEventArgs customDrawButtonEventArgs)
        {
            // Centers the icon. Example: bounds (10,5,20,16) and a 16x16 icon leave 4 pixels
            // across and 0 down, so the icon is drawn at (12,5). An oversized icon gets no free
            // space and is drawn from the top-left corner, which the debug log reports.
            Rectangle cellBounds = editorButtonObjectInfoArgs.Bounds;

            if (Log.IsDebugEnabled)
            {
                if (cellBounds.Height < customDrawButtonEventArgs.Icon.Height || cellBounds.Width < customDrawButtonEventArgs.Icon.Width)
                    Log.Debug("[GridPainterEditorBase.drawCustomButtonIcon] Icon size {0} shall be smaller then size for drawing: {1}.", 
                        customDrawButtonEventArgs.Icon.Size, cellBounds.Size);
            }

            int freeSpaceByHeight = Math.Max(0, cellBounds.Height - customDrawButtonEventArgs.Icon.Height);
            int freeSpaceByWidth = Math.Max(0, cellBounds.Width - customDrawButtonEventArgs.Icon.Width);
            DrawImage(customDrawButtonEventArgs.Icon, cellBounds.X + freeSpaceByWidth/2, cellBounds.Y + freeSpaceByHeight/2);
        }

        private void drawSpinButtons(SpinButtonObjectInfoArgs spinButtonObjectInfoArgs)
        {
            InTableButtonProperties inTableButtonProperties;

            // The background is filled only when button images are available and the spin info
            // asks for a fill.
            if(spinButtonObjectInfoArgs != null && TablePaint.IsButtonImageAvailable(spinButtonObjectInfoArgs.ViewInfo, out inTableButtonProperties) &&
                spinButtonObjectInfoArgs.FillBackground)
            {
                AppearanceObject paintAppearance = inTableButtonProperties.UseBackAppearance ?
                    spinButtonObjectInfoArgs.BackAppearance : spinButtonObjectInfoArgs.Appearance;
                FillRectangle(paintAppearance.GetBackColor(), spinButtonObjectInfoArgs.Bounds);
            }

            // Both halves take the spin's back appearance, which they use when UseBackAppearance
            // is set.
            spinButtonObjectInfoArgs.UpButtonInfo.BackAppearance = spinButtonObjectInfoArgs.DownButtonInfo.BackAppearance =
            spinButtonObjectInfoArgs.BackAppearance;

            drawSpinButton(spinButtonObjectInfoArgs, spinButtonObjectInfoArgs.UpButtonInfo);
            drawSpinButton(spinButtonObjectInfoArgs, spinButtonObjectInfoArgs.DownButtonInfo);
        }

        private void drawSpinButton(SpinButtonObjectInfoArgs spinButtonObjectInfoArgs,
                                 EditorButtonObjectInfoArgs editorButtonObjectInfoArgs)
        {
            RepositoryItemInTableSpinEdit repositoryItemInTableSpinEdit =
                spinButtonObjectInfoArgs.ViewInfo == null
                    ? null
                    : (spinButtonObjectInfoArgs.ViewInfo.Item as RepositoryItemInTableSpinEdit);
            InTableButtonProperties inTableButtonProperties = repositoryItemInTableSpinEdit == null
                                                                   ? null
                                                                   : repositoryItemInTableSpinEdit.
                                                                         InTableButtonProperties;

            // The arrow direction is chosen by comparing the half passed in with UpButtonInfo by
            // reference.
            Action<PaintArgs> drawForeground =
                ControlPaint.GetSpinArrowDrawMethod(spinButtonObjectInfoArgs.UpButtonInfo ==
                                                    editorButtonObjectInfoArgs);
            // Nothing is drawn unless the editor is an in-table spin edit with button images
            // configured.
            if (inTableButtonProperties == null || inTableButtonProperties.ButtonImages == null)
                return;
            AppearanceObject paintAppearance = inTableButtonProperties.UseBackAppearance
                ? editorButtonObjectInfoArgs.BackAppearance
                : editorButtonObjectInfoArgs.Appearance;
            // Spin halves are always drawn unpressed and not toggled, with the arrow painted by
            // the foreground callback.
            DrawButtonImage(editorButtonObjectInfoArgs, paintAppearance, inTableButtonProperties, false, editorButtonObjectInfoArgs.Button.Image, false, drawForeground);
        }
    }
}
