/*
 * Builds the DOM threshold section for spread legs. One radio row selects the threshold condition
 * type per leg, and the same row's text cells hold the threshold amount. Two private accessors
 * read and write ThresholdConditionType and ReplaceOrderDOMThreshold, and they share one state
 * rule and one list of state-affecting property names. DomThresholdFormatter chooses per column
 * between generic number handling for ratio thresholds and the context's volume handling; each
 * text cell's VolumeValidator shares that formatter. The enum and numeric presenters are combined
 * into one container exposed as Presenter.
 */
using System;
using System.Collections.Generic;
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

namespace QUAREVIA.Trading.Presentation.Parameters.RowPresenters {
	#region RowPresenterDomThreshold
	internal sealed class RowPresenterDomThreshold {
		#region ParamAccessorDomThreshold

		private sealed class ParamAccessorDomThreshold : ParameterAccessorSpread<decimal> {
			#region fields

			private readonly ISpreadContext _context;

			#endregion

			#region public methods

			public ParamAccessorDomThreshold(ISpreadContext context) {
				_context = context;
			}

			#endregion

			#region implementation

			public override decimal GetValue(Leg leg) {
				return leg.ReplaceOrderDOMThreshold;
			}

			public override void SetValue(Leg leg, decimal value) {
				leg.ReplaceOrderDOMThreshold = value;
			}

			/// <summary>
			/// Must equal the property name carried by the leg's change event, or edits made
			/// elsewhere will not refresh the cell.
			/// </summary>
			public override string ParameterName {
				get { return "ReplaceOrderDOMThreshold"; }
			}

			public override ParameterStateModifier GetState(Leg leg) {
				return getCellState(_context, leg);
			}

			/// <summary>
			/// Both accessors share the same array, so either presenter re-evaluates state when
			/// ReplaceOrder, MonitorDOMThreshold, Working or Size changes.
			/// </summary>
			public override System.Collections.Generic.IList<string> StateParameterNames {
				get {
					return StateModifierParams;
				}
			}

			public override bool ShouldSerializeValue(Leg leg) {
				return leg.ShouldSerializeReplaceOrderDOMThreshold();
			}

			#endregion
		}

		#endregion

		#region ParamAccessorThresholdConditionType

		private sealed class ParamAccessorThresholdConditionType : ParameterAccessorSpread<System.Enum> {
			#region fields

			private readonly ISpreadContext _context;

			#endregion

			#region public methods

			public ParamAccessorThresholdConditionType(ISpreadContext context) {
				_context = context;
			}

			#endregion

			#region implementation

			public override System.Enum GetValue(Leg leg) {
				return leg.ThresholdConditionType;
			}

			public override void SetValue(Leg leg, System.Enum value) {
				// Only LegThresholdConditionType values are accepted; an enum of any other type
				// makes the cast throw.
				leg.ThresholdConditionType = (LegThresholdConditionType)value;
			}

			public override string ParameterName {
				get { return "ThresholdConditionType"; }
			}

			public override ParameterStateModifier GetState(Leg leg) {
				return getCellState(_context, leg);
			}

			public override System.Collections.Generic.IList<string> StateParameterNames {
				get {
					return StateModifierParams;
				}
			}

			public override bool ShouldSerializeValue(Leg leg) {
				return leg.ShouldSerializeThresholdConditionType();
			}

			#endregion
		}

		#endregion

		#region DomThresholdFormatter

		/// <summary>
		/// IsRatioDOMThreshold is read from the column's leg on every call, so switching the
		/// condition type changes how the same amount is shown without rebuilding the row.
		/// </summary>
		private class DomThresholdFormatter : IColumnNumericFormatter<decimal> {
			#region fields

			private readonly ISpreadContext _context;

			#endregion

			#region public methods

			public DomThresholdFormatter(ISpreadContext context) {
				_context = context;
			}

			#endregion

			#region implementation

			/// <summary>
			/// A ratio threshold is converted to double and formatted as a generic number;
			/// otherwise the context formats it as a volume for that column.
			/// </summary>
			public string Format(int colIndex, decimal volume) {
				return _context.GetLeg(colIndex).IsRatioDOMThreshold
					       	? _context.Numeric.Format((double)volume)
					       	: _context.Format(colIndex, volume);
			}

			/// <summary>
			/// The out value is always assigned, including on failure, so callers must check the
			/// returned flag.
			/// </summary>
			public bool TryParse(int colIndex, string volumeString, out decimal volume) {
				if ( _context.GetLeg(colIndex).IsRatioDOMThreshold ) {
					double amount;
					bool success = _context.Numeric.TryParse(volumeString, out amount);
					volume = (decimal)amount;
					return success;
				}

				return _context.TryParse(colIndex, volumeString, out volume);
			}

			public decimal Increment(int colIndex, decimal volume, int increment) {
				// For a ratio, each spin step adds GenericNumberSpinStep: with a step s, two
				// increments from v give v + 2s. Volumes are stepped by the context for that
				// column.
				return _context.GetLeg(colIndex).IsRatioDOMThreshold
					       	? volume + (decimal)(increment*SymbolModelPresenter.GenericNumberSpinStep)
					       	: _context.Increment(colIndex, volume, increment);
			}

			#endregion
		}

		#endregion

		#region fields

		/// <summary>
		/// Kept so the radio controller can be exposed through RadioGroup.
		/// </summary>
		private readonly RowPresenterEnum<Leg> _thresholdConditionType;

		#endregion

		#region public methods

		public RowPresenterDomThreshold(ISpreadContext context) {
			QUAREVIAUtils.VerifyArgumentNotNull(context, "context");
			var formatter = new DomThresholdFormatter ( context );
			// A validator is created per text box with that box's column index, so each cell
			// validates against its own leg's ratio or volume mode.
			var ce = new TextEditCellFactory ( (textBox, columnIndex) =>
			         textBox.TextValidator = new VolumeValidator ( formatter, context.Numeric, columnIndex ) );
			// The label and value arrays pair by position: the first label maps to DOMVolume, the
			// second to DOMVolumeRelative and the third to DOMBBARatio. Reordering one array
			// without the other misbinds the options.
			RadioButtonRow radioGrid = RowBuilder.CreatePropertyGridRadioRow ( "Volume or volume ratio threshold",
			                        ce,
			                        false,
			                        new[] {
			                        	      	"DOM Volume",
			                        	      	"DOM Volume relative to\norder size",
			                        	      	"DOM ratio between best\nbid/ask",
			                        	      }, new[] {
			                        	      	       	LegThresholdConditionType.DOMVolume,
			                        	      	       	LegThresholdConditionType.DOMVolumeRelative,
			                        	      	       	LegThresholdConditionType.DOMBBARatio,
			                        	      	},
			                        false );
			radioGrid.Tooltip = "Enter the volume threshold or ratio values for the DOM volume if incomplete strategies.";
			// ChildRows indices follow the option order given above.
			radioGrid.ChildRows[ 0 ].Tooltip = "If the resting volume in the leaning leg queue drops below the volume threshold\r\n" +
			                                   "then execute the Trailing Limit or Payup strategy.";
			radioGrid.ChildRows[ 1 ].Tooltip = "If the ratio of the resting volume in the leaning leg queue relative to the order size\r\n" +
			                                   "drops below the volume ratio threshold then execute the Trailing Limit or Payup strategy.\r\n" +
			                                   "Allowed values 0.1 – 999.9.";
			radioGrid.ChildRows[ 2 ].Tooltip = "If the ratio of the resting volume of the best bid to the best ask in the leaning leg order\r\n" +
			                                   "queues drops below the volume ratio threshold then execute the Trailing Limit or Payup strategy.\r\n" +
			                                   "Allowed values 0.1 – 999.9.";
			SymbolModelPresenter.SetBackgroundColor(radioGrid.ChildRows, SymbolModelPresenter.Level3Color);
			// The controller built on the radio row drives the enum presenter, while the same row
			// object is passed to the numeric presenter for its text cells.
			_thresholdConditionType = new RowPresenterEnum<Leg>(new RadioButtonRowController(radioGrid), new ParamAccessorThresholdConditionType (context));
			var domThreshold = new RowPresenterNumeric<decimal, Leg>(
				formatter,
				radioGrid,
				new ParamAccessorDomThreshold (context));
			// Callers bind the model and subscriptions for both presenters through this single
			// container.
			Presenter = new RowPresenterContainer<Leg>(new IRowPresenter<Leg>[] {
				_thresholdConditionType,
				domThreshold,
			});
		}

		public RadioButtonRowController RadioGroup {
			get { return _thresholdConditionType.RadioGroup; }
		}

		public IRowPresenter<Leg> Presenter { get; private set; }

		#endregion

		#region private methods

		/// <summary>
		/// Every leg property that getCellState reads; a change to any of them can alter a cell's
		/// state.
		/// </summary>
		private static readonly string[] StateModifierParams = new string[] {
			"ReplaceOrder",
			"MonitorDOMThreshold",
			"Working",
			"Size",
		};

		/// <summary>
		/// Hiding takes precedence over disabling. A working leg while it is the only working leg,
		/// or a leg with Size 0, is hidden regardless of its flags. Otherwise both ReplaceOrder and
		/// MonitorDOMThreshold must be true to enable the cell. Example: Working false, Size 2,
		/// ReplaceOrder true, MonitorDOMThreshold false gives Disabled.
		/// </summary>
		private static ParameterStateModifier getCellState(ISpreadContext context, Leg leg) {
			if (  ( leg.Working && context.HasOnlyOneWorkingLeg ) || leg.Size == 0d ) {
				return ParameterStateModifier.Invisible;
			}
			if ( !leg.ReplaceOrder || !leg.MonitorDOMThreshold ) {
				return ParameterStateModifier.Disabled;
			}
			return ParameterStateModifier.No;
		}

		#endregion
	}
	#endregion
}
