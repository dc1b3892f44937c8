/*
 * Provides the shared base for presenters that show a symbol model's parameters in a grid view.
 * Derived classes supply the view, the model, the help context and the mapping from grid column to
 * leg. This class hands volume formatting, parsing and stepping to whichever handlers subscribe to
 * its events, so with no subscribers the formatter returns an empty string, a failed parse or an
 * unchanged volume. Static helpers snap timeout values to spin steps and indent or colour trees of
 * rows, and Dispose runs the virtual cleanup hook at most once.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;
using QUAREVIA.Trading.Presentation.ParametersContract;
using QUAREVIA.Trading.ParametersContract;

namespace QUAREVIA.Trading.Presentation.Parameters
{
    public abstract class SymbolModelPresenter : ISymbolModelPresenter, IContextHelpRequestor, IAcceptSymbolModelPresenterVisitor, IDisposable, IColumnNumericFormatter<decimal>
    {
        public delegate void FormatVolumeEventHandler(int legIndex, decimal volume, ref string result);
        public delegate void IncrementVolumeEventHandler(int legIndex, int increment, ref decimal volume);
        public delegate void ParseVolumeEventHandler(int legIndex, string volume, ref decimal result, ref bool success);
        public delegate void SymbolColorsChangedEventHandler(Color[] customSymbolColors);
        public delegate void SymbolColorsRequestedEventHandler(ref Color[] fixedSymbolColors, ref Color[] customSymbolColors);

        /// <summary>
        /// Evaluates to 0.1, the step for generic numeric spin editors.
        /// </summary>
        internal static readonly double GenericNumberSpinStep = Math.Pow(10, -1);

        /// <summary>
        /// Background shades for nested levels, growing lighter from grey at level 2 to white at
        /// level 4.
        /// </summary>
        internal static readonly Color Level2Color = Color.FromArgb(200, 200, 200);
        internal static readonly Color Level3Color = Color.FromArgb(233, 233, 233);
        internal static readonly Color Level4Color = Color.FromArgb(255, 255, 255);

        protected static readonly Font DefaultFont = new Font("Tahoma", 11, GraphicsUnit.Pixel);
        protected static readonly ColumnWidth FirstColumnWidth = new ColumnWidth(17);
        protected static readonly ColumnWidth LegColumnWidth = new ColumnWidth(6);

        public abstract void UpdateView();

        /// <summary>
        /// Maps a grid column to the leg index passed to the volume events; Format, TryParse and
        /// Increment all go through it before raising their events.
        /// </summary>
        protected abstract int GetLegIndex(int columnIndex);

        #region ISymbolModelPresenter Members

        public abstract ISymbolModel SymbolModel { get; }

        #endregion

        /// <summary>Occurs when symbol colors are requested by presenter.</summary>
        public event SymbolColorsRequestedEventHandler SymbolColorsRequested;

        protected void RaiseSymbolColorsRequested(ref Color[] fixedSymbolColors,
            ref Color[] customSymbolColors)
        {
            if (SymbolColorsRequested != null)
                SymbolColorsRequested(ref fixedSymbolColors, ref customSymbolColors);
        }

        /// <summary>Occurs when custom symbol colors have been changed.</summary>
        public event SymbolColorsChangedEventHandler SymbolColorsChanged;

        protected void RaiseSymbolColorsChanged(Color[] customSymbolColors)
        {
            if (SymbolColorsChanged != null)
                SymbolColorsChanged(customSymbolColors);
        }

        #region IColumnNumericFormatter<decimal> Members

        /// <summary>Formats decimal volume value to its text representation.</summary>
        public string Format(int colIndex, decimal volume)
        {
            // Starts empty, so with no FormatVolume subscriber the cell text is an empty string.
            var result = string.Empty;
            if (FormatVolume != null)
                FormatVolume(GetLegIndex(colIndex), volume, ref result);
            return result;
        }

        /// <summary>Parses decimal volume value from its text representation.</summary>
        public bool TryParse(int colIndex, string volumeString, out decimal volume)
        {
            // Without a ParseVolume subscriber the volume stays zero and the parse reports
            // failure; a handler must set success itself for the parse to count.
            volume = decimal.Zero;
            var success = false;
            if (ParseVolume != null)
                ParseVolume(GetLegIndex(colIndex), volumeString, ref volume, ref success);
            return success;
        }

        /// <summary>Increments specified volume by given step.</summary>
        public decimal Increment(int colIndex, decimal volume, int increment)
        {
            // With no IncrementVolume subscriber the volume comes back unchanged, so spinning has
            // no effect.
            if (IncrementVolume != null)
                IncrementVolume(GetLegIndex(colIndex), increment, ref volume);
            return volume;
        }

        #endregion

        /// <summary>Occurs when <see cref="Format(int,decimal)"/> is requested.</summary>
        public event FormatVolumeEventHandler FormatVolume;

        /// <summary>Occurs when <see cref="TryParse(int,string,out decimal)"/> is requested.</summary>
        public event ParseVolumeEventHandler ParseVolume;

        /// <summary>Occurs when <see cref="Increment(int, decimal, int)"/> is requested.</summary>
        public event IncrementVolumeEventHandler IncrementVolume;

        protected NumericHelper Numeric { get; private set; }

        private const double TIMEOUT_SPIN_STEP = 0.5;
        protected const int FIRST_LEG_COLUMN_INDEX = 1;

        protected SymbolModelPresenter()
        {
            Numeric = new NumericHelper();
        }

        /// <summary>
        /// Moves timeout by delta steps of 0.5, but first snaps a value that is off that grid onto
        /// it in the spin direction and counts the snap as one step. Example: 1.25 with delta 2
        /// gives tsMulti 2.5, snaps up to 1.5, delta drops to 1, result 2.0; 1.25 with delta -1
        /// snaps down to 1.0 and returns that.
        /// </summary>
        protected static double SpinTimeout(double timeout, int delta)
        {
            if (delta == 0)
                return timeout;

            var result = timeout;
            var tsMulti = timeout / TIMEOUT_SPIN_STEP;
            if (tsMulti != Math.Round(tsMulti))
            {
                // timeout doesn't consist of TIMEOUT_SPIN_STEP steps so it needs to be adjusted (increased or decreased).
                result = (delta > 0 ? Math.Ceiling(tsMulti) : Math.Floor(tsMulti)) * TIMEOUT_SPIN_STEP;
                // actual delta must be decreased by one because timeout was adjusted as a result of the spin movement.
                delta -= Math.Sign(delta); // delta is replaced by sign value (1 or -1) then subtracted to decrees value.
            }

            return result + delta * TIMEOUT_SPIN_STEP;
        }

        /// <summary>
        /// Rounds timeToSpin to the next multiple of a step of 1, 10, 60 or 300, chosen by size and
        /// signed by direction; with direction -1 the thresholds are 20, 120 and 600 instead of 10,
        /// 60 and 300. The sum is computed as long and integer division truncates toward zero.
        /// Example: 75 up uses 60, (75+60)/60*60 = 120; 75 down uses -10, 65/(-10)*(-10) = 60.
        /// </summary>
        protected static uint SpinTimeoutExp(uint timeToSpin, int direction)
        {
            var exp = direction;
            if (timeToSpin >= 300 * (3 - direction) / 2)
            {
                exp *= 300;
            }
            else if (timeToSpin >= 60 * (3 - direction) / 2)
            {
                exp *= 60;
            }
            else if (timeToSpin >= 10 * (3 - direction) / 2)
            {
                exp *= 10;
            }
            return (uint)((timeToSpin + exp) / exp * exp);
        }

        internal static void SetBackgroundColor(IEnumerable<RowBase> rows, Color color)
        {
            // The foreach casts each RowBase to GridElement to reach BackColor; an empty sequence
            // changes nothing.
            foreach (GridElement row in rows)
                row.BackColor = color;
        }

        /// <summary>
        /// Indents this row's cells through a visitor, then recurses into its child rows with
        /// indent plus one, so each nesting level sits one step deeper than its parent.
        /// </summary>
        protected void IndentHeaderCells(RowBase row, uint indent)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(row, "row");
            var indenter = new RowIndentPlacer(indent);
            row.AcceptVisitor(indenter);

            if (row.ChildRows != null && row.ChildRows.Count > 0)
                IndentHeaderCells(row.ChildRows, indent + 1);
        }

        /// <summary>
        /// Top-level rows default to indent 1, and a null collection is rejected before any row is
        /// touched.
        /// </summary>
        protected void IndentHeaderCells(RowCollection rows, uint indent = 1)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(rows, "rows");
            foreach (RowBase row in rows)
                IndentHeaderCells(row, indent);
        }

        #region Implementation of IAcceptSymbolModelPresenterVisitor

        public abstract System.Windows.Forms.Control View { get; }
        public abstract ulong HelpContext { get; }

        public virtual void ApplyAppearanceStyle(AppearanceStyle appearanceStyle)
        {
        }

        public abstract void AcceptVisitor(ISymbolModelPresenterVisitor visitor);

        #endregion

        #region Implementation of ISymbolModelPresenter

        /// <summary>Occurs when symbol model presenter changes are available.</summary>
        public event EventHandler ChangesAvailable;

        /// <summary>
        /// Reports this presenter as the sender with empty args; the overload below lets a caller
        /// pass through another sender and its args.
        /// </summary>
        protected void RaiseChangesAvailable()
        {
            RaiseChangesAvailable(this, EventArgs.Empty);
        }

        protected void RaiseChangesAvailable(object sender, EventArgs e)
        {
            if (ChangesAvailable != null)
                ChangesAvailable(sender, e);
        }

        #endregion Implementation of ISymbolModelPresenter

        #region IContextHelpRequestor Members
        /// <summary>Occurs when the presenter requests to display context-sensitive help for its controls.</summary>
        public event EventHandler<ContextHelpEventArgs> ContextHelpRequested;

        protected void RaiseContextHelpRequested(ulong helpContext)
        {
            if (ContextHelpRequested != null)
                ContextHelpRequested(this, new ContextHelpEventArgs(helpContext));
        }
        #endregion IContextHelpRequestor Members

        private bool _disposed;

        /// <summary>Disposes this presenter.</summary>
        public void Dispose()
        {
            // Repeated calls do nothing. The flag is set only after Dispose(true) returns, so if
            // that call throws, a later Dispose runs the hook again.
            if (_disposed)
                return;

            Dispose(true);
            _disposed = true;
        }

        /// <summary>Releases the unmanaged resources used by this object and optionally releases the managed resources.</summary>
        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
