/*
 * Supplies a preview cell for the virtual table whose display state is filled with random values
 * instead of real monitor data. The constructor gives each cell about a one-in-ten chance of a
 * modification marker, and separately about a one-in-ten chance of starting in ErrorAlerted rather
 * than OK. The explicit interface members expose the public fields read-only to the table
 * renderer. GenerateCondition and GenerateStudyCurveOutput first move Status one random step, then
 * clear the drawing flags, and only fill in shape, colors or text when State reports data.
 * VirtualTableRow later reads ToDrawShape and ToFillBackground to decide which cells count as
 * active conditions.
 */
using System;

using Drawing = System.Drawing;
using Forms = System.Windows.Forms;
using QUAREVIA.Monitor.Service.MonitorControllerContract.InstrumentMonitor.VirtualTable;
using QUAREVIA.Monitor.Domain.Data;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Service.Resources;

namespace QUAREVIA.Monitor.UI.InstrumentMonitor.Preview
{
    internal sealed class VirtualTableCell : IVirtualTableCellUI
    {
        /// <summary>
        /// Fixed at construction. Row also supplies the caption whenever the modification marker is
        /// off.
        /// </summary>
        public readonly IVirtualTableColumnUI Column;
        public readonly IVirtualTableRowUI Row;

        public Drawing.Color BackgroundColor;
        public Drawing.Color TextColor;

        public string Text;
        public MarkItShape Shape;

        /// <summary>
        /// These drawing flags are cleared by resetCellData before each generation run, so they
        /// only describe the latest run.
        /// </summary>
        public bool ToFillBackground = false;
        public bool ToDrawText = false;
        /// <summary>
        /// Set once in the constructor and never reset by resetCellData; it drives Caption and
        /// IsCustomModified as well as the marker itself.
        /// </summary>
        public bool ToDrawModificationMarker;
        public bool ToDrawShape = false;

        public bool IsDirty = false;
        
        /// <summary>
        /// One generator shared by every cell, so all cells draw from the same random sequence.
        /// </summary>
        private static readonly Random _random = new Random();
        /// <summary>
        /// Returned by Caption in place of the row's short caption while the modification marker is
        /// set.
        /// </summary>
        public string ModifiedCellCaption;

        public MonitorCellStatus Status;

        public VirtualTableCell(IVirtualTableColumnUI column, IVirtualTableRowUI row)
        {
            Column = column.EnsureArgumentNotNull();
            Row = row.EnsureArgumentNotNull();
            // Two independent draws: a cell can start marked, in ErrorAlerted, both, or neither.
            ToDrawModificationMarker = (_random.NextDouble() < 0.1f);
            Status = (_random.NextDouble() < .1f) ? MonitorCellStatus.ErrorAlerted : MonitorCellStatus.OK;
        }

        #region IVirtualTableCellUI Members

        Drawing.Color IVirtualTableCellUI.BackgroundColor
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return BackgroundColor; }
        }

        Drawing.Color IVirtualTableCellUI.TextColor
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return TextColor; }
        }

        bool IVirtualTableCellUI.IsCondition
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return false; } // cells Column/Row can have IsCondition member as alternative
        }

        bool IVirtualTableCellUI.IsEmpty
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return false; }//not used so far
        }

        string IVirtualTableCellUI.Text
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return Text; }
        }

        /// <summary>
        /// A marked cell shows ModifiedCellCaption; an unmarked cell falls back to the row's
        /// ShortCaption.
        /// </summary>
        string IVirtualTableCellUI.Caption
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ToDrawModificationMarker ? ModifiedCellCaption : Row.ShortCaption; }
        }

        bool IVirtualTableCellUI.ToFillBackground
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ToFillBackground; }
        }

        bool IVirtualTableCellUI.ToDrawText
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ToDrawText; }
        }

        bool IVirtualTableCellUI.ToDrawModificationMarker
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ToDrawModificationMarker; }
        }

        /// <summary>
        /// Reports the same flag as ToDrawModificationMarker, so a marked cell is also reported as
        /// custom-modified.
        /// </summary>
        bool IVirtualTableCellUI.IsCustomModified
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ToDrawModificationMarker; }
        }

        bool IVirtualTableCellUI.ToDrawAsterisk
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return false; }
        }

        bool IVirtualTableCellUI.ToDrawShape
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return ToDrawShape; }
        }

        IVirtualTableColumnUI IVirtualTableCellUI.Column
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return Column; }
        }

        IVirtualTableRowUI IVirtualTableCellUI.Row
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return Row; }
        }

        bool IVirtualTableCellUI.IsDirty
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return IsDirty; }
        }

        /// <summary>
        /// Both GetShape overloads return null, so no shape image comes from this cell even when
        /// ToDrawShape is true.
        /// </summary>
        Drawing.Image IVirtualTableCellUI.GetShape(Drawing.Rectangle bounds, Forms.HorizontalAlignment alignment)
        {
            return null;
        }

        Drawing.Image IVirtualTableCellUI.GetShape(Drawing.Rectangle bounds, Forms.HorizontalAlignment alignment,
                                                   Drawing.Color shapeColor)
        {
            return null;
        }

        string IVirtualTableCellUI.GetCultureSpecificText()
        {
            return Text;
        }

        #endregion

        /// <summary>
        /// Recomputed from Status on every read; its HasData value gates what the generators fill
        /// in.
        /// </summary>
        public MonitorCellState State
        {
            get { return MonitorUtils.GetMonitorCellState(Status); }
        }

        #region Object overrides

        /// <summary>
        /// Null Text is shown as an empty string.
        /// </summary>
        public override string ToString()
        {
            return Text ?? String.Empty;
        }

        #endregion

        #region VirtualTableCell Members

        /// <summary>
        /// Order matters: Status advances first, so HasData is judged on the new status; the reset
        /// then clears the previous run. A shape appears on a fair coin, and only then are
        /// TextColor and Shape set. Text stays empty in every case.
        /// </summary>
        public void GenerateCondition()
        {
            this.Status = this.generateCellStatus();
            this.resetCellData();
            if (!this.State.HasData)
                return;
            this.ToDrawShape = generateBool();
            if (!this.ToDrawShape)
                return;
            // Only the color is used here; the byte array is discarded.
            byte[] rgb;
            this.TextColor = generateColor(out rgb);
            this.Shape = generateShape();
            return;
        }

        /// <summary>
        /// The background decision runs before the HasData check, so a cell without data can still
        /// end up with a filled background. TextColor is drawn unconditionally because its bytes
        /// are needed for the inverted background.
        /// </summary>
        public void GenerateStudyCurveOutput(bool hasCollapsedConditions)
        {
            this.Status = this.generateCellStatus();
            this.resetCellData();
            byte[] rgb;
            var textColor = generateColor(out rgb);
            if (hasCollapsedConditions)
            {
                this.ToFillBackground = generateBool();
                if (this.ToFillBackground)
                {
                    // Each channel is inverted; for example, text bytes (10, 200, 255) give a
                    // background of (245, 55, 0).
                    for (var i = 0; i < 3; i++)
                        rgb[i] = (byte)Math.Max(0, 255 - rgb[i]);
                    this.BackgroundColor = Drawing.Color.FromArgb(rgb[0], rgb[1], rgb[2]);
                }
            }
            if (!this.State.HasData)
                return;       
            this.TextColor = textColor;
            this.ToDrawText = generateBool();
            // A value in [0, 100) rounded to two decimals, for example 0.123456 becomes 12.35. It
            // is formatted with the current culture because ToString is called without arguments.
            this.Text = Math.Round(100 * _random.NextDouble(), 2).ToString();
        }

        /// <summary>
        /// Each branch is a fair coin. OK goes to DataWaitRequest or None. DataWaitRequest goes to
        /// DataWaitError or DataWaitSuccess. DataWarningNoData and DataWaitError go to
        /// DataWaitError or DataWarningNoData. Any other status, such as None, DataWaitSuccess or
        /// ErrorAlerted, stays unchanged on every later call.
        /// </summary>
        MonitorCellStatus generateCellStatus()
        {
            switch (this.Status)
            {
                case MonitorCellStatus.OK:
                    if (generateBool())
                        return MonitorCellStatus.DataWaitRequest;
                    return MonitorCellStatus.None;
                case MonitorCellStatus.DataWaitRequest:
                    if (generateBool())
                        return MonitorCellStatus.DataWaitError;
                    return MonitorCellStatus.DataWaitSuccess;
                case MonitorCellStatus.DataWarningNoData:
                case MonitorCellStatus.DataWaitError:
                    if (generateBool())
                        return MonitorCellStatus.DataWaitError;
                    return MonitorCellStatus.DataWarningNoData;
                default:
                    return this.Status;
            }
        }

        /// <summary>
        /// Colors, Shape and the modification marker are left as they were; only the flags and Text
        /// are cleared, so stale colors are simply not drawn.
        /// </summary>
        void resetCellData()
        {
            this.ToDrawText = false;
            this.ToFillBackground = false;
            this.ToDrawShape = false;
            this.Text = string.Empty;
        }

        /// <summary>
        /// Picks a member of MarkItShape by index into its declared values, and falls back to
        /// Rectangle if the enum has none.
        /// </summary>
        static MarkItShape generateShape()
        {
            var values = Enum.GetValues(typeof (MarkItShape));
            if (values.Length <= 0)
                return MarkItShape.Rectangle;
            var index = _random.Next(0, values.Length - 1);
            return (MarkItShape) values.GetValue(index);
        }

        /// <summary>
        /// NextBytes fills all three bytes with 0–255. FromArgb with three components gives an
        /// opaque color. The bytes are handed back so a caller can derive a related color.
        /// </summary>
        static Drawing.Color generateColor(out byte[] rgb)
        {
            rgb = new byte[3];
            _random.NextBytes(rgb);
            return Drawing.Color.FromArgb(rgb[0], rgb[1], rgb[2]);
        }

        /// <summary>
        /// A fair coin, used for every yes/no choice in this class.
        /// </summary>
        static bool generateBool()
        {
            return _random.NextDouble() < 0.5;
        }

        #endregion
    }
}
