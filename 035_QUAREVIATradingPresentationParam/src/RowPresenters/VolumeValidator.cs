/*
 * Validates and normalizes threshold text for one column. It combines a generic double check with
 * the column-aware formatter, and text passes if either accepts it. Normalization parses the text
 * through the formatter and formats it again, so the shown text follows the column's current
 * volume or ratio format.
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
using TextBoxValidator = QUAREVIA.Framework.UI.Controls.TextBox.TextBoxValidator;

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters {
	internal class VolumeValidator : TextBoxValidator.ITextValidator {
		#region fields

		private readonly IColumnNumericFormatter<decimal> _formatter;
		private readonly NumericHelper _numeric;
		/// <summary>
		/// Fixed at construction, so each validator is tied to one column's leg.
		/// </summary>
		private readonly int _colIndex;

		#endregion

		#region public methods

		public VolumeValidator ( IColumnNumericFormatter<decimal> formatter, NumericHelper numeric, int colIndex ) {
			_formatter = formatter.EnsureArgumentNotNull();
			_numeric = numeric.EnsureArgumentNotNull();
			_colIndex = colIndex;
		}

		#endregion

		#region implementation

		public bool IsValid( string text ) {
			// Short-circuits, so the formatter is only consulted when the generic double check
			// rejects the text.
			return _numeric.DoubleValidator.IsValid( text ) || _formatter.TryParse( _colIndex, text, out _ );
		}

		public string Normalize( string text ) {
			// The parse result is not checked: whatever the formatter leaves in the out value is
			// what gets formatted.
			_formatter.TryParse( _colIndex, text, out var value );
			return _formatter.Format( _colIndex, value );
		}

		#endregion
	}
}
