/*
 * Adapts a NumericHelper to the per-column numeric formatter contract for int values. Formatting
 * and parsing ignore the column index and go straight to the helper, so every column shows
 * integers the same way. Stepping adds the increment directly.
 */
using System.Windows.Forms;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Spread;
using QUAREVIA.Trading.ParametersContract;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;
using QUAREVIA.Framework.UI.Controls.TextBox;
using QUAREVIA.Trading.Presentation.ParametersContract;
using QUAREVIA.Trading.Parameters.Aggregation;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters {
	internal class IntegerFormatter : IColumnNumericFormatter<int> {
		#region fields

		private readonly NumericHelper _helper;

		#endregion

		#region public methods

		public IntegerFormatter ( NumericHelper helper ) {
			// The helper is required, so a null argument fails here rather than on the first
			// format or parse call.
			_helper = helper.EnsureArgumentNotNull();
		}

		#endregion

		#region implementation

		public string Format( int colIndex, int value ) {
			return _helper.Format( value );
		}

		public bool TryParse( int colIndex, string valueString, out int value ) {
			return _helper.TryParse( valueString, out value );
		}

		/// <summary>
		/// Plain addition with no range check: a value of 5 with an increment of -2 gives 3.
		/// </summary>
		public int Increment( int colIndex, int value, int increment ) {
			return value + increment;
		}

		#endregion
	}
}
