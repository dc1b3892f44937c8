// Stand-in for Excel itself, the Office host program the Excel2IC add-in runs in (not rebuilt): the
// End property of a range of the in-memory Excel (a property with a parameter in Excel).

using System;
using Microsoft.Office.Interop.Excel;

namespace OfficeHostStandIn
{
    /// <summary>
    /// The cell that Ctrl+arrow reaches from a range's first cell, indexed by the direction.
    /// </summary>
    public sealed class ExcelRangeEnd
    {
        private readonly ExcelRange _range;

        internal ExcelRangeEnd(ExcelRange range)
        {
            _range = range;
        }

        /// <summary>The cell reached in <paramref name="direction"/>.</summary>
        public ExcelRange this[XlDirection direction]
        {
            get
            {
                if (direction != XlDirection.xlDown)
                {
                    throw new NotSupportedException(direction + " is not moved in by the stand-in.");
                }
                return _range.EndDown();
            }
        }
    }
}
