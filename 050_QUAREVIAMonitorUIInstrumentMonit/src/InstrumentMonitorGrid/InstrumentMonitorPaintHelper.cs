/*
 * Custom painting for the instrument monitor grid's cells and column headers. A data cell chooses
 * its background from the cell or, when it has no data, from a status color, sets its text and
 * color, lets the base draw the text, then overlays a shape and markers. Values that are not data
 * cells are drawn as row captions, using the best-fitting caption for the width. Headers show the
 * long caption when it fits and the short one otherwise, and the first column header also gets the
 * thermometer drawn by the grid inside the style's padding. A missing grid or grid style gives
 * simpler output instead of a failure.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls;
using QUAREVIA.Framework.UI.Controls.Table.TreeList;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.Utility.Thermometer;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.UI.Domain;
using QUAREVIA.Monitor.UI.Domain.Preferences;

using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.Utils.Text;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.InstrumentMonitorGrid
{
   /// <remarks>
   /// Thread safety: classes in this namespace are not thread safe and must be
   /// used from a single, UI thread.
   /// </remarks>
   internal sealed class InstrumentMonitorPaintHelper: TreeListTablePaintHelper
   {
      public InstrumentMonitorPaintHelper(TreeListTableStyle tableStyle)
         : base(tableStyle)
      {}

      /// <summary>
      /// With no cell color and no style, a contrasting color is chosen for the background; with no
      /// cell color, the style's text color is used; with a style, the result is adjusted by its
      /// high-contrast rule.
      /// </summary>
      public static Color GetTextColor(IVirtualTableCellUI cell, MonitorGridStyle gridStyle, Color backColor)
      {
         var color = cell.TextColor;
         //
         if ((color.IsEmpty) && (gridStyle == null))
         {
            return ColorUtilities.GetActiveTextColor(backColor);
         }
         if (color.IsEmpty)
         {
            color = gridStyle.TextColor;
         }
         //
         return (gridStyle != null) ? gridStyle.CorrectTextColorToHighContrastOption(color, backColor) : color;
      }

      public override void DrawNodeCell(CustomDrawNodeCellEventArgs e)
      {
         var cell = e.CellValue as IVirtualTableCellUI;
         var grid = e.Column.TreeList as InstrumentMonitorGrid;
         // Null when the control is not an InstrumentMonitorGrid or no style has been assigned,
         // which turns off asterisks, status colors, markers and caption coloring.
         var gridStyle = (grid != null) ? grid.Style : null;
         if (cell == null)
         {
            var vRow = e.CellValue as IVirtualTableRowUI;
            // The text is cleared so the base draws only the background, and the caption is then
            // drawn on top of it here.
            e.CellText = string.Empty;
            if ((vRow != null) && (gridStyle != null) && gridStyle.AreStudiesColored)
            {
               e.Appearance.ForeColor = vRow.CaptionColor;
            }
            base.DrawNodeCell(e);
            //
            var content = calcRowCaption(e.Appearance, e.Cache, vRow, e.EditViewInfo.Bounds);
            StringPainter.Default.DrawString(e.Cache, e.Appearance, content, e.EditViewInfo.Bounds);
            return;
         }
         //
         var cellState = cell.State;
         //
         var backColor = e.Appearance.BackColor;
         //
         if (cell.ToFillBackground)
         {
            backColor = cell.BackgroundColor;
            fillBackground(e.Cache, backColor, e.Bounds);
            //
            if ((cell.ToDrawAsterisk) && (gridStyle != null))
            {
               var image = gridStyle.GetAsteriskImage(e.Graphics);
               var location = new Point(e.Bounds.Right, e.Bounds.Top);
               // Moving the image left by its width puts it in the top-right corner of the cell.
               location.Offset(-image.Width, 0);
               e.Graphics.DrawImage(image, location);
            }
         }
         else if ((!cellState.HasData) && (gridStyle != null))
         {
            var cellStatusBackColor = gridStyle.GetCellStatusBackColor(cellState.Status);
            // Color.Empty means this status has no background of its own.
            if (cellStatusBackColor != Color.Empty)
            {
               backColor = cellStatusBackColor;
               fillBackground(e.Cache, backColor, e.Bounds);
            }
         }
         if (cell.ToDrawText)
         {
            e.CellText = cell.Text;
            // The text color is computed against the background actually used, including any fill
            // or status color.
            e.Appearance.ForeColor = GetTextColor(cell, gridStyle, backColor);
         }
         else
         {
            e.CellText = string.Empty;
         }
         // The base draws the text after the background fill, so the text stays on top of it.
         base.DrawNodeCell(e);
         if (cell.ToDrawShape)
         {
            // The shape uses the same color as the text would.
            var foreColor = GetTextColor(cell, gridStyle, backColor);
            var shapeImage = cell.GetShape(e.Bounds, HorizontalAlignment.Center, foreColor);
            e.Graphics.DrawImage(shapeImage, e.Bounds);
         }
         if (cell.ToDrawModificationMarker && (gridStyle != null))
         {
            var markerImage = gridStyle.GetModificationMarkerImage(e.Graphics);
            // The marker is drawn at the top-left corner of the cell.
            e.Cache.Graphics.DrawImage(markerImage, e.Bounds.X, e.Bounds.Y);
         }
      }

      public override void DrawColumn(CustomDrawColumnHeaderEventArgs e)
      {
         e.Caption = calcColumnCaption(e.Appearance, e.Cache, e.Column, e.CaptionRect);
         //
         base.DrawColumn(e);
         //
         if (e.Column != null && e.Column.AbsoluteIndex == 0)
         {
            var grid = e.Column.TreeList as InstrumentMonitorGrid;
            if ((grid != null) && (grid.Style != null))
            {
               var bounds = e.Bounds;
               //
               var margin = grid.Style.ThermometerPadding;
               bounds.X += margin.Left;
               bounds.Y += margin.Top;
               bounds.Width = Math.Max(0, bounds.Width - margin.Horizontal);
               bounds.Height = Math.Max(0, bounds.Height - margin.Vertical);
               //            
               grid.DrawThermometer(e.Graphics, bounds);
            }
         }
      }

      private static void fillBackground(GraphicsCache cache, Color color, Rectangle bounds)
      {
         // Fill color can be almost transparent, which makes it entirely transparent
         if (color.A != 0)
         {
            cache.FillRectangle(color, bounds);
         }
      }

      private static string calcColumnCaption(AppearanceObject paintAppearance, GraphicsCache cache, TreeListColumn column, Rectangle captionRect)
      {
         if (column == null)
         {
            return string.Empty;
         }
         // Columns without a virtual column in Tag get no caption.
         var vColumn = column.Tag as IVirtualTableColumnUI;
         if (vColumn == null)
         {
            return string.Empty;
         }
         var longCaptionSize = paintAppearance.CalcTextSize(cache, vColumn.LongCaption, 0);
         // The long caption is used only when it is strictly narrower than the caption rectangle.
         if (longCaptionSize.Width < captionRect.Width)
         {
            return vColumn.LongCaption;
         }
         return vColumn.ShortCaption;
      }

      private static string calcRowCaption(AppearanceObject paintAppearance, GraphicsCache cache, IVirtualTableRowUI vRow, Rectangle captionRect)
      {
         if (vRow == null)
         {
            return string.Empty;
         }
         // The candidate captions come from the short and long captions and the condition data,
         // and the one that best fits the bounds is drawn.
         var captions = HeaderCaptionUtility.GetAvailableCaptions
         (
            vRow.ShortCaption, vRow.LongCaption, vRow.IsCondition, vRow.ActiveConditionsCount
         );
         var caption = HeaderCaptionUtility.SelectBestFitCaption(cache.Graphics, paintAppearance, captionRect, captions);
         return caption;
      }
   }
}
