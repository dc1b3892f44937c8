/*
 * Builds the grid's rows and columns once and holds the presenter's view state: the model, the
 * settings, the grid, the per-leg change masks, the re-entrancy guards and the row fields that the
 * other parts read and write. initializeView creates the caption column and six super groups, each
 * with child rows made by RowBuilder or by row presenters. It then registers the row presenters in
 * one container and hooks the help and color picker events. The small set/update helpers show,
 * hide, enable or disable one leg column's cells within a group, and are shared by the
 * model-to-grid refresh and the grid-to-model handlers. LegOrderTypeView and ComboEditCellFactory
 * supply the values for the order type radio and for the drop-down text cells.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;

using QUAREVIA.Framework.UI.Controls.ColorPicker;
using QUAREVIA.Framework.UI.Controls.Menu;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Buttons;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Cells;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.CellFactories;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Visitors;
using QUAREVIA.Trading.Parameters;
using QUAREVIA.Trading.Parameters.Spread;
using QUAREVIA.Trading.Presentation.Parameters.RowPresenters;

using ContextMenuStrip = QUAREVIA.Framework.UI.Controls.Menu.ContextMenuStrip;
using ToolStripMenuItem = QUAREVIA.Framework.UI.Controls.Menu.ToolStripMenuItem;
using Spread = QUAREVIA.Trading.Parameters.Spread;

namespace QUAREVIA.Trading.Presentation.Parameters
{
	public sealed partial class SpreadModelPresenter
	{
		/// <summary>
		/// Null after the parameterless constructor until Model is assigned.
		/// </summary>
		private Spread.Model _model;

		/// <summary>
		/// Null after the parameterless constructor until SetSettings runs; UpdateView and the unit
		/// radio handler read it.
		/// </summary>
		private SpreadModelPresenterSettings _settings;

		/// <summary>
		/// Created in initializeView and disposed in Dispose; column 0 holds the captions and
		/// columns 1 to n hold the legs.
		/// </summary>
		private VerticalGridControl _view;

		/// <summary>
		/// Grid column of the sole working leg, or -1 when no leg or several legs are working;
		/// applyWorkingLegsPolicy compares it with the current state to find which column's cells
		/// must change.
		/// </summary>
		private int _theOnlyWorkingLegColumnIndex = -1;

		/// <summary>
		/// Each change mask sets bit 1 &lt;&lt; legIndex while that leg's ShouldSerialize method
		/// reports a non-default value for the property; masks are rebuilt in updateLegs and
		/// updated per property in handleModelLegChanged.
		/// </summary>
		private BitVector32 _sensitivityChannelChangeMask;

		private BitVector32 _farFromMarketOrderActionChangeMask;

		private BitVector32 _deltaThresholdChangeMask;

		private BitVector32 _correctionPeriodChangeMask;

		private BitVector32 _proportionAdjustmentChangeMask;

		private BitVector32 _priceLadderMinSizeChangeMask;

		private BitVector32 _priceLadderMaxSizeChangeMask;

		private BitVector32 _passiveLevelsNumberChangeMask;

		private BitVector32 _priceLevelDistanceChangeMask;

		private BitVector32 _incompleteTimeoutChangeMask;

		private BitVector32 _replaceOrderChangeMask;

		private BitVector32 _replaceOrderTypeChangeMask;

		private BitVector32 _replaceOrderSlipTicksChangeMask;

		private BitVector32 _monitorDOMThresholdChangeMask;

		/// <summary>
		/// True while the fill size cell or its unit radio is being written by code, so their
		/// change handlers return early.
		/// </summary>
		private bool _lockProportionAdjustmentChange;

		/// <summary>
		/// A counter rather than a flag, so the user-initiated write and the model's echo can nest;
		/// any non-zero value means the mode checkbox handler must not write AlignToStrategyLots.
		/// </summary>
		private int _lockProportionAdjustmentModeChange;

		#region View control members

		/// <summary>
		/// The six top-level groups in display order; the help lookup compares the sender against
		/// the individual fields.
		/// </summary>
		private SuperGroupRow[] _superGroups;

		// ---- Spread Properties ----
		private SuperGroupRow _spreadPropertiesSuperGroup;
		private Row _symbolColorRow;
		private RadioButtonRow _overfillManagementRow;
		private RadioButtonRowController _overfillManagementRadioGroup;
		private Row _skipSecondaryPriceAdjustmentRow;

		// ---- How to Work ----
		private SuperGroupRow _howToWorkSuperGroup;
		private Row _sizeRow;
		private RadioButtonRowController _roundingModeRadioGroup;
		private RadioButtonGroupRow _orderTypesGroupRow;
		private Row _workingRow;
		private RadioButtonRowController _orderTypesRadioGroup;
		private Row _initialOffsetRow;
		/// <summary>
		/// The FAK and FOK option rows of the order type group, which are shown or hidden and
		/// enabled together.
		/// </summary>
		private RowBase[] _fakFokRows;
		private GroupRowBase _priceLevelControlsGroupRow;
		private Row _primaryBifurcationRow;
		private GroupRowBase _liquidityControlsGroupRow;
		private Row _volumeMultiplierRow;

		// ---- Messaging ---
		private SuperGroupRow _messagingSuperGroup;
		private RowUndoButtonPolicy _messagingPolicy;
		private GroupRowBase _sensivityChannelGroupRow;
		private Row _sensitivityChannelRow;
		private RadioButtonRow _farFromMarketOrderActionRow;
		private RadioButtonRowController _farFromMarketOrderActionRadioGroup;
		private Row _deltaThresholdRow;
		private Row _correctionPeriodRow;

		// ---- Proportional Execution ----
		private SuperGroupRow _proportionExecutionSuperGroup;
		private RowUndoButtonPolicy _proportionExecutionPolicy;
		private Row _proportionAdjustmentModeRow;
		private RadioButtonRow _proportionAdjustmentRow;
		private RadioButtonRowController _proportionAdjustmentRadioGroup;

		// ---- Queue Holders ----
		private SuperGroupRow _queueHoldersSuperGroup;
		private RowUndoButtonPolicy _queueHoldersPolicy;
		private Row _priceLadderMinSizeRow;
		private Row _priceLadderMaxSizeRow;
		private Row _priceLevelDistanceRow;
		private Row _passiveLevelsNumberRow;

		// ---- If incomplete ----
		private SuperGroupRow _ifIncompleteSuperGroup;
		private RowUndoButtonPolicy _ifIncompletePolicy;
		private Row _replaceOrderRow;
		private Row _incompleteTimeoutRow;
		private RadioButtonRow _replaceOrderSlipTicksRow;
		private RadioButtonRowController _replaceOrderSlipTicksRadioGroup;
		private Row _monitorDOMThresholdRow;

		#endregion

		private RowPresenterDomThreshold _replaceOrderDOMThresholdPresenter;

		private RowPresenterMinSizeIncrement _minSizeIncPresenter;

		/// <summary>
		/// Replaced in initializeView; the empty container keeps the field non-null before then.
		/// </summary>
		private RowPresenterContainer<Spread.Leg> _rowPresenters = new RowPresenterContainer<Spread.Leg>(Array.Empty<IRowPresenter<Spread.Leg>>());

		/// <summary>
		/// Applies appearance style.
		/// </summary>
		/// <param name="appearanceStyle"></param>
		public override void ApplyAppearanceStyle(AppearanceStyle appearanceStyle)
		{
			// The undo buttons of the four groups that have one are styled separately from the
			// base appearance.
			base.ApplyAppearanceStyle(appearanceStyle);

			_messagingPolicy.SetAppearanceStyle(appearanceStyle);
			_proportionExecutionPolicy.SetAppearanceStyle(appearanceStyle);
			_queueHoldersPolicy.SetAppearanceStyle(appearanceStyle);
			_ifIncompletePolicy.SetAppearanceStyle(appearanceStyle);
		}

		/// <summary>
		/// Builds a menu entry: the key is the text shown, and the value is what the cell receives
		/// when the entry is picked.
		/// </summary>
		private static KeyValuePair<string, object> sop(string key, object value)
		{
			return new KeyValuePair<string, object>(key, value);
		}

		private static KeyValuePair<string, object> sop(string key)
		{
			// The shown text and the cell value are the same string.
			return new KeyValuePair<string, object>(key, key);
		}

		private void initializeView()
		{
			_view = new VerticalGridControl()
			{
				Font = DefaultFont,
			};

			// Layout stays suspended until all rows and columns exist, and resumes at the end of
			// this method.
			_view.SuspendGridLayout();

			// ---- Columns ----

			_view.Columns.Add(new Column(string.Empty, FirstColumnWidth));

			// ---- Spread Properties ----

			_spreadPropertiesSuperGroup = new SuperGroupRow("Spread Properties")
			{
				Name = "spreadPropertiesSuperGroup"
			};
			_symbolColorRow = RowBuilder.CreatePropertyGridRow("Color", ColorCellFactory.Instance, true);
			_overfillManagementRow = RowBuilder.CreatePropertyGridRadioRow("Overfill Management", new CheckBoxCellFactory(), true,
				 options: new[] { "Auto Hedge Overfills", "Avoid Overfills" },
				 values: new object[] { OverfillManagement.AutoHedge, OverfillManagement.Avoid },
				 ignoreFirstCheckBoxRadioButton: true);

			// The controller exposes the row's radio options per column; the model-wide rows use
			// only column 1.
			_overfillManagementRadioGroup = new RadioButtonRowController(_overfillManagementRow);
			_overfillManagementRow.Tooltip = "Set the server to automatically manage overfills or to avoid overfills.";
			_overfillManagementRow.ChildRows[0].Tooltip =
				"Change the size of the leaning leg order to match the overfilled working order.";
			_overfillManagementRow.ChildRows[1].Tooltip =
				"Wait for confirmation from the exchange before entering modified working leg order.";
			_skipSecondaryPriceAdjustmentRow =
				RowBuilder.CreatePropertyGridRow("Ignore partial fills in price discovery", new CheckBoxCellFactory(), true);
			_skipSecondaryPriceAdjustmentRow.Tooltip =
				"Use the last quote of the working leg not the average filled price to set the leaning leg order price.";
			_spreadPropertiesSuperGroup.ChildRows.AddRange(new RowBase[]
			{
				_symbolColorRow,
				_overfillManagementRow,
				_skipSecondaryPriceAdjustmentRow
			});
			SetBackgroundColor(_spreadPropertiesSuperGroup.ChildRows, Level2Color);
			SetBackgroundColor(_overfillManagementRow.ChildRows, Level3Color);

			// ---- How to Work ----

			_howToWorkSuperGroup = new SuperGroupRow("How to Work")
			{
				Name = "howToWorkSuperGroup"
			};
			_sizeRow = RowBuilder.CreatePropertyGridRow("Size", new TextEditCellFactory(Numeric.UDoubleValidator));

			var roundingModeGroupRow = RowBuilder.CreatePropertyGridRadioGroup("Fractional Lot Size Rounding",
				new[] { "Round Up", "Round Down", "Round Mathematically" },
				new[] { RoundingMode.Up, RoundingMode.Down, RoundingMode.Math },
				true);
			roundingModeGroupRow.Name = nameof(roundingModeGroupRow);
			roundingModeGroupRow.ChildRows[0].Tooltip = "Always round up. For example, 7.63 becomes 8.";
			roundingModeGroupRow.ChildRows[1].Tooltip = "Always round down. For example, 7.63 becomes 7.";
			roundingModeGroupRow.ChildRows[2].Tooltip = "Round up numbers with fractional part greater than or equal to 0.5.\r\nRound down numbers with fractional part less than 0.5.";
			// Starts collapsed; applyVisualSettings applies a saved state if there is one.
			roundingModeGroupRow.Collapsed = true;

			_roundingModeRadioGroup = new RadioButtonRowController(roundingModeGroupRow);

			SetBackgroundColor(roundingModeGroupRow.ChildRows, Level3Color);

			_workingRow = RowBuilder.CreatePropertyGridRow("Work", new CheckBoxCellFactory());

			_orderTypesGroupRow = RowBuilder.CreatePropertyGridRadioGroup("Complete strategy using:",
				new[] { "LMT", "LMT with offset", "LMT FAK", "LMT FOK", "MKT" },
				new[] {LegOrderTypeView.Limit, LegOrderTypeView.LimitWithOffset, LegOrderTypeView.LimitFillAndKill,
					LegOrderTypeView.LimitFillOrKill, LegOrderTypeView.Market},
				false);

			_orderTypesGroupRow.Name = "orderTypesGroupRow";

			_orderTypesRadioGroup = new RadioButtonRowController(_orderTypesGroupRow);

			_orderTypesGroupRow.ChildRows[1].Tooltip = "Leaning leg order is a limit order with a positive or negative offset.";
			// Captured before the Offset row is inserted, because afterwards children 2 and 3 are
			// the Offset and FAK rows.
			_fakFokRows = new RowBase[]
			{
				_orderTypesGroupRow.ChildRows[2],
				_orderTypesGroupRow.ChildRows[3],
			};
			_initialOffsetRow = RowBuilder.CreatePropertyGridRow("Offset", new TextEditCellFactory(Numeric.IntValidator));
			// Inserted at index 2, so the Offset row sits directly under LMT with offset.
			_orderTypesGroupRow.ChildRows.Insert(2, _initialOffsetRow);
			SetBackgroundColor(_orderTypesGroupRow.ChildRows, Level3Color);

			_priceLevelControlsGroupRow = new GroupRowBase("Price Level Controls")
			{
				Name = "priceLevelControlsGroupRow"
			};
			// The drop-down offers Default, Off and 1 to 9, the same texts that
			// handlePrimaryBifurcationCellValueChanged parses.
			_primaryBifurcationRow = RowBuilder.CreatePropertyGridRow("Ticks away to work at additional level",
				new ComboEditCellFactory(new[] { DEFAULT_VALUE,
					PRIMARY_BIFURCATION_ZERO, "1", "2", "3", "4", "5", "6", "7", "8", "9"}));
			_primaryBifurcationRow.Tooltip = "Allows you to work part of an order at another level if there is not enough to lean on at the current level.";
			_priceLevelControlsGroupRow.ChildRows.AddRange(new RowBase[]
			{
				_primaryBifurcationRow,
			});
			SetBackgroundColor(_priceLevelControlsGroupRow.ChildRows, Level3Color);
			// Row presenters own their rows and their per-leg handling; they are registered in
			// _rowPresenters at the end, so UpdateView and the subscription methods reach them.
			var domUsagePresenter = new RowPresenterDomUsage(this);
			var hedgeTypePresenter = RowPresenterHedgeType.CreateForSpread(this);
			var legOffsetPresenter = RowPresenterLegOffset.CreateForSpread(this);
			var isShortSalePresenter = RowPresenterIsShortSale.CreateForSpread(this);

			_liquidityControlsGroupRow = new GroupRowBase("Liquidity Controls")
			{
				Name = "liquidityControlsGroupRow"
			};
			_volumeMultiplierRow = RowBuilder.CreatePropertyGridRow("Volume Multiplier",
				new TextEditCellFactory(Numeric.DoubleValidator));
			_volumeMultiplierRow.Tooltip = "Determines the size of working orders based on a percentage \r\nof the resting volume available in the queue of the monitored market. \r\nAllowed values: 0.1 to 99999.9, Default = 1.";

			var workThresholdPresenter = RowPresenterWorkThreshold.CreateForSpread(this);

			_liquidityControlsGroupRow.ChildRows.AddRange(new RowBase[]
			{
				_volumeMultiplierRow,
				workThresholdPresenter.Row,
			});

			SetBackgroundColor(_liquidityControlsGroupRow.ChildRows, Level3Color);

			_howToWorkSuperGroup.ChildRows.AddRange(new RowBase[]
			{
				_sizeRow,
				roundingModeGroupRow,
				hedgeTypePresenter.RadioGroup.Row,
				legOffsetPresenter.Row,
				isShortSalePresenter.Row,
				_workingRow,
				_orderTypesGroupRow,
				_priceLevelControlsGroupRow,
				domUsagePresenter.RadioGroup.Row,
				_liquidityControlsGroupRow,
			});

			SetBackgroundColor(_howToWorkSuperGroup.ChildRows, Level2Color);

			// ---- Messaging ----
			_messagingPolicy = new RowUndoButtonPolicy();
			_messagingSuperGroup = new SuperGroupRow("Messaging", _messagingPolicy)
			{
				Name = "messagingSuperGroup"
			};

			_minSizeIncPresenter = new RowPresenterMinSizeIncrement(this);

			_sensivityChannelGroupRow = new GroupRowBase("Active Price Range")
			{
				Name = "sensivityChannelGroupRow"
			};
			// Each sop pair gives the label shown and the text inserted; the 0 entry shows an
			// explanation but puts plain 0 into the cell.
			_sensitivityChannelRow = RowBuilder.CreatePropertyGridRow("Price Range for Working Orders",
				new ComboEditCellFactory(new[]
				{
					sop(DEFAULT_VALUE),
					sop(SENSITIVITY_CHANNEL_INFINITY),
					sop("0 (Best Bid/Offer only)", "0"),
					sop("1"),
					sop("2"),
					sop("3"),
					sop("4"),
					sop("5"),
					sop("6"),
					sop("7"),
					sop("8"),
					sop("9"),
					sop("10"),
					sop("20"),
					sop("30")
				}));
			_sensitivityChannelRow.Tooltip = "Set the range of prices  from market where your order will be actively \r\nmodified and what to do with an order outside of this range. This helps minimize transaction count.";
			// Option values line up with the labels; DBNull.Value marks Default, and the radio
			// handler turns it into a null mode.
			_farFromMarketOrderActionRow = RowBuilder.CreatePropertyGridRadioRow("Order Action outside active range", NullCellFactory.Instance, true,
				options: new[] { DEFAULT_VALUE, "Cancel working leg", "Work leg, periodically update", "Work leg, periodically update, and actively move away from MKT" },
				values: new object[] { DBNull.Value, FarFromMarketMode.NoOrders, FarFromMarketMode.DontMove, FarFromMarketMode.MoveAwayOnly });
			_farFromMarketOrderActionRadioGroup = new RadioButtonRowController(_farFromMarketOrderActionRow);
			SetBackgroundColor(_farFromMarketOrderActionRow.ChildRows, Level3Color);
			_sensivityChannelGroupRow.ChildRows.AddRange(new RowBase[]
			{
				_sensitivityChannelRow,
				_farFromMarketOrderActionRow,
			});
			_deltaThresholdRow = RowBuilder.CreatePropertyGridRow("Min Price Change",
				new ComboEditCellFactory(new[] { DEFAULT_VALUE, "1", "2", "3" }));
			_deltaThresholdRow.Tooltip = "Number of ticks the market must move before modifying an order.";
			_correctionPeriodRow = RowBuilder.CreatePropertyGridRow("Periodic Force Update",
				new ComboEditCellFactory(new[] { DEFAULT_VALUE, "1", "5", "10", "30", "60", "300", "600" }));
			_correctionPeriodRow.Tooltip = "Number of seconds before over-riding Min Price Change setting and modifying an order.";

			_messagingSuperGroup.ChildRows.AddRange(new RowBase[]
			{
				_minSizeIncPresenter.RadioGroup.Row,
				_sensivityChannelGroupRow,
				_deltaThresholdRow,
				_correctionPeriodRow
			});

			SetBackgroundColor(_messagingSuperGroup.ChildRows, Level2Color);

			// ---- Proportional Execution ----

			_proportionExecutionPolicy = new RowUndoButtonPolicy();

			_proportionExecutionSuperGroup = new SuperGroupRow("Proportional Execution", _proportionExecutionPolicy)
			{
				Name = "proportionExecutionSuperGroup"
			};
			_proportionAdjustmentModeRow = RowBuilder.CreatePropertyGridRow("Trigger leaning leg when first leg is partially filled",
				new CheckBoxCellFactory());
			_proportionAdjustmentModeRow.Tooltip = "Have the system to automatically manage when to initiate a leaning\r\nleg order based on a partial fill of a working order.";
			// Radio values are true for % and false for Lots; every reader of this radio treats
			// true as percent.
			_proportionAdjustmentRow = RowBuilder.CreatePropertyGridRadioRow("Fill size trigger", new TextEditCellFactory(Numeric.UIntValidator), false,
				options: new[] { "%", "Lots" },
				values: new object[] { true, false });
			_proportionAdjustmentRadioGroup = new RadioButtonRowController(_proportionAdjustmentRow);
			_proportionAdjustmentRow.Tooltip = "Set the required proportion of the size of the working order fill\r\nto the full order size before executing the leaning leg order. Default = 1 lot.";
			_proportionAdjustmentRow.ChildRows[0].Tooltip = "Use a percentage of the working order fill to the original working order size.";
			_proportionAdjustmentRow.ChildRows[1].Tooltip = "Use lots or contracts of the working order fill to the original working order size.";

			_proportionExecutionSuperGroup.ChildRows.Add(_proportionAdjustmentModeRow);
			// The fill size row is nested as a child of the mode checkbox row.
			_proportionAdjustmentModeRow.ChildRows.Add(_proportionAdjustmentRow);

			SetBackgroundColor(_proportionExecutionSuperGroup.ChildRows, Level2Color);
			SetBackgroundColor(_proportionAdjustmentModeRow.ChildRows, Level3Color);
			SetBackgroundColor(_proportionAdjustmentRow.ChildRows, Level4Color);

			// ---- Queue Holders ----

			_queueHoldersPolicy = new RowUndoButtonPolicy();

			_queueHoldersSuperGroup = new SuperGroupRow("Queue Holders", _queueHoldersPolicy)
			{
				Name = "queueHoldersSuperGroup"
			};
			// Character count of the formatted PriceLadderSizeMax, passed to both holder-count
			// text cell factories.
			var priceLadderSizeMaxLength = Numeric.Format(Leg.PriceLadderSizeMax).Length;
			_priceLadderMinSizeRow = RowBuilder.CreatePropertyGridRow("Min number of holders",
				new TextEditCellFactory(Numeric.UIntValidator, priceLadderSizeMaxLength));
			_priceLadderMinSizeRow.Tooltip = "Set the minimum number of Queue Holders to be working in the order book.\r\nAllowed values: 1-10, Default = 1";
			_priceLadderMaxSizeRow = RowBuilder.CreatePropertyGridRow("Max number of holders",
				new TextEditCellFactory(Numeric.UIntValidator, priceLadderSizeMaxLength));
			_priceLadderMaxSizeRow.Tooltip = "Set the maximum number of Queue Holders to be working in the order book.\r\nAllowed values: 1-10, Default = 1";
			_priceLevelDistanceRow = RowBuilder.CreatePropertyGridRow("# of levels to skip between queue holders",
				new TextEditCellFactory(Numeric.UIntValidator, Numeric.Format(Leg.PriceLevelDistanceMax).Length));
			_priceLevelDistanceRow.Tooltip = "Set the number of price levels between each individual Queue Holder.\r\nAllowed values: 1-5, Default = 1";
			_passiveLevelsNumberRow = RowBuilder.CreatePropertyGridRow("Order size restore threshold",
				new TextEditCellFactory(Numeric.UIntValidator, Numeric.Format(Leg.PassiveLevelsNumberMax).Length));
			_passiveLevelsNumberRow.Tooltip = "Number of ticks the market must move to restore the Queue Holder to original size. Default = 0.\r\nThe value for this parameter must be less than the smallest number in the Number of holders field.\r\nFor example, if the Number of holders = 5-9, then Order size restore threshold =4.";
			_queueHoldersSuperGroup.ChildRows.AddRange(new RowBase[]
			{
				_priceLadderMinSizeRow,
				_priceLadderMaxSizeRow,
				_priceLevelDistanceRow,
				_passiveLevelsNumberRow
			});
			SetBackgroundColor(_queueHoldersSuperGroup.ChildRows, Level2Color);

			// ---- If incomplete ----
			_ifIncompletePolicy = new RowUndoButtonPolicy();
			_ifIncompleteSuperGroup = new SuperGroupRow("If Incomplete", _ifIncompletePolicy)
			{
				Name = "ifIncompleteSuperGroup"
			};
			_replaceOrderRow = RowBuilder.CreatePropertyGridRow("Replace order to complete strategy by using selected method below", new CheckBoxCellFactory());
			_replaceOrderRow.Tooltip = "Determines the behavior for incomplete orders, either a payup or a \r\ntrailing limit, which offers greater flexibility and more nuanced decision-making.";
			_incompleteTimeoutRow = RowBuilder.CreatePropertyGridRow("Execute incomplete strategy if order is not filled in this many seconds",
				new TextEditCellFactory(Numeric.UDoubleValidator));
			_incompleteTimeoutRow.Tooltip = "Indicates the amount of time, down to seconds, that must elapse from \r\nacknowledgement before the If Incomplete strategy is executed. Default = 0.";
			_replaceOrderSlipTicksRow = RowBuilder.CreatePropertyGridRadioRow("Allow leg to slip this number of ticks", new TextEditCellFactory(Numeric.IntValidator), false,
				options: new[]
				{
					"Trailing Limit, same side",
					"Trailing Limit, opposite side",
					"Payups",
				},
				values: new object[]
				{
					LegReplaceOrderType.TrailingLimitSameSide,
					LegReplaceOrderType.TrailingLimitOppositeSise,
					LegReplaceOrderType.Payups,
				});
			_replaceOrderSlipTicksRadioGroup = new RadioButtonRowController(_replaceOrderSlipTicksRow);
			_replaceOrderSlipTicksRow.Tooltip = "Set the number of ticks of allowable movement for the Trailing Limit or tick slippage for the Payup Limit order.\r\nCan be a positive or negative value. Default = 1.";
			_replaceOrderSlipTicksRow.ChildRows[0].Tooltip = "The trailing limit order follows the same side of the market.";
			_replaceOrderSlipTicksRow.ChildRows[1].Tooltip = "The trailing limit order follows the opposite side of the market.";
			_replaceOrderSlipTicksRow.ChildRows[2].Tooltip = "A limit order with the price adjusted by the slippage number replaces the original leaning leg order.";
			_monitorDOMThresholdRow = RowBuilder.CreatePropertyGridRow("Monitor leaning DOM volume to determine when to replace order",
				new CheckBoxCellFactory());
			_monitorDOMThresholdRow.Tooltip = "Monitor the best bid and best ask queues for executing the Trailing Limit or Payup Limit order.";
			_replaceOrderDOMThresholdPresenter = new RowPresenterDomThreshold(this);
			_ifIncompleteSuperGroup.ChildRows.AddRange(new RowBase[]
			{
				_replaceOrderRow,
				_incompleteTimeoutRow,
				_replaceOrderSlipTicksRow,
				_monitorDOMThresholdRow,
				_replaceOrderDOMThresholdPresenter.RadioGroup.Row,
			});
			SetBackgroundColor(_ifIncompleteSuperGroup.ChildRows, Level2Color);
			SetBackgroundColor(_replaceOrderSlipTicksRow.ChildRows, Level3Color);

			// ---- Finalizing ----

			_superGroups = new SuperGroupRow[]
			{
				_spreadPropertiesSuperGroup,
				_howToWorkSuperGroup,
				_messagingSuperGroup,
				_proportionExecutionSuperGroup,
				_queueHoldersSuperGroup,
				_ifIncompleteSuperGroup,
			};
			_view.Rows.AddRange(_superGroups);
			foreach (SuperGroupRow row in _superGroups)
			{
				// Each super group raises context help, and handleContextHelpRequested maps the
				// sender to its help id.
				row.ContextHelpRequested += handleContextHelpRequested;
			}
			// Every row presenter created above is registered here, including the two kept in
			// fields.
			_rowPresenters = new RowPresenterContainer<Spread.Leg>(
					new IRowPresenter<Spread.Leg>[]
					{
						domUsagePresenter,
						legOffsetPresenter,
						isShortSalePresenter,
						hedgeTypePresenter,
						workThresholdPresenter,
						this._minSizeIncPresenter.Presenter,
						this._replaceOrderDOMThresholdPresenter.Presenter,
				});
			IndentHeaderCells(_overfillManagementRow.ChildRows);
			IndentHeaderCells(roundingModeGroupRow.ChildRows);
			IndentHeaderCells(_orderTypesGroupRow.ChildRows);
			IndentHeaderCells(_initialOffsetRow, 2);
			IndentHeaderCells(_minSizeIncPresenter.RadioGroup.Row.ChildRows);
			IndentHeaderCells(_farFromMarketOrderActionRow.ChildRows);
			IndentHeaderCells(_proportionAdjustmentRow, 1);
			IndentHeaderCells(_replaceOrderSlipTicksRow.ChildRows);
			IndentHeaderCells(_replaceOrderDOMThresholdPresenter.RadioGroup.Row.ChildRows);
			_view.ResumeGridLayout();
			// These hooks let the host supply and store the color palette; see
			// handleColorPickerPrePopup and handleColorPickerClosed.
			_view.ColorPicker.PopupShowing += handleColorPickerPrePopup;
			_view.ColorPicker.Closed += handleColorPickerClosed;
		}

		// ---- Generic utility show/hide/enable/disable code ----

		private static void setRowsVisible(IEnumerable<RowBase> rows, bool visible)
		{
			foreach (RowBase rowBase in rows)
			{
				rowBase.Visible = visible;
			}
		}

		private static void setColumnCellsVisible(IEnumerable<RowBase> rows, int columnIndex, bool visible)
		{
			// Every element must be a Row, as the cast requires.
			foreach (RowBase rowBase in rows)
			{
				((Row)rowBase).Cells[columnIndex].Visible = visible;
			}
		}

		/// <summary>
		/// The cell at columnIndex must be a ControlHostCell, as the cast requires.
		/// </summary>
		private static void setColumnCellEnabled(Row row, int columnIndex, bool enabled)
		{
			((ControlHostCell)row.Cells[columnIndex]).Enabled = enabled;
		}

		private static void setColumnCellsEnabled(IEnumerable<RowBase> rows, int columnIndex, bool enabled)
		{
			foreach (RowBase rowBase in rows)
			{
				setColumnCellEnabled((Row)rowBase, columnIndex, enabled);
			}
		}

		// ---- Overfill management ----

		private void setOverfillManagementCellsEnabled(int columnIndex, bool checkEnabled, bool optionEnabled)
		{
			// The checkbox cell and the radio options are enabled separately, so the options can
			// stay disabled while the box is unchecked.
			setColumnCellEnabled(_overfillManagementRow, columnIndex, checkEnabled);
			_overfillManagementRadioGroup[columnIndex].SetEnabled(optionEnabled);
		}

		// ---- Orders types ----

		private void setWatchedOrderTypeFakFokCellsEnabled(int columnIndex, bool enabled)
		{
			// Before disabling, a FAK or FOK selection is moved to LMT, so that no disabled option
			// is left selected.
			if (enabled == false)
			{
				var legOrderType = ((LegOrderTypeView)_orderTypesRadioGroup[columnIndex].Value).LegOrderType;
				if (legOrderType == LegOrderType.LimitFillAndKill || legOrderType == LegOrderType.LimitFillOrKill)
					_orderTypesRadioGroup[columnIndex].Value = LegOrderTypeView.Limit;
			}

			setColumnCellsEnabled(_fakFokRows, columnIndex, enabled);
		}

		private void setWatchedOrderTypeFakFokRowsVisible(bool visible)
		{
			setRowsVisible(_fakFokRows, visible);
		}

		// ---- Other ----

		private void setQueueHoldersGroupCellsVisible(int columnIndex, bool visible)
		{
			// All queue holder child rows are plain Rows, as setColumnCellsVisible requires.
			setColumnCellsVisible(_queueHoldersSuperGroup.ChildRows, columnIndex, visible);
		}

		private void setMessagingGroupCellsVisible(int columnIndex, bool visible)
		{
			// Covers only the built-in messaging rows; the minimum size increment presenter's row
			// is not touched here.
			_sensitivityChannelRow.Cells[columnIndex].Visible = visible;
			setColumnCellsVisible(_farFromMarketOrderActionRow.ChildRows, columnIndex, visible);
			_deltaThresholdRow.Cells[columnIndex].Visible = visible;
			_correctionPeriodRow.Cells[columnIndex].Visible = visible;
		}

		private void setProportionAdjustmentGroupCellsVisible(int columnIndex, bool visible)
		{
			_proportionAdjustmentModeRow.Cells[columnIndex].Visible = visible;
			_proportionAdjustmentRow.Cells[columnIndex].Visible = visible;
			setColumnCellsVisible(_proportionAdjustmentRow.ChildRows, columnIndex, visible);
		}

		private void updateProportionalAdjustmentCellsEnabled(int columnIndex)
		{
			// An unchecked mode disables the value cell and both unit options; a checked mode
			// enables them and may then disable Lots (child 1) on its own.
			bool proportionAdjustmentModeChecked = isProportionAdjustmentModeChecked(_model);
			setColumnCellEnabled(_proportionAdjustmentRow, columnIndex, proportionAdjustmentModeChecked);
			_proportionAdjustmentRadioGroup[columnIndex].SetEnabled(proportionAdjustmentModeChecked);
			if (proportionAdjustmentModeChecked)
			{
				setColumnCellEnabled((Row)_proportionAdjustmentRow.ChildRows[1], columnIndex, isProportionalAdjustmentInLotsEnabled());
			}
		}

		private bool isProportionalAdjustmentInLotsEnabled()
		{
			// Lots stays available for spreads of up to two legs, or for larger spreads with at
			// most one working leg. Example: three legs with two working disables it, and three
			// legs with one working allows it.
			return _model.Legs.Count <= MAX_LEGS_FOR_PROPORTION_ADJUSTMENT_IN_LOTS ||
				_model.WorkingLegsCount <= MAX_WORKING_LEGS_FOR_PROPORTION_ADJUSTMENT_IN_LOTS;
		}

		// Replace order if incomplete.
		private void setIncompleteTimeoutCellEnabled(int columnIndex, bool enabled)
		{
			setColumnCellEnabled(_incompleteTimeoutRow, columnIndex, enabled);
		}

		// Initial offset.
		private void setInitialOffsetCellEnabled(int columnIndex, bool enabled)
		{
			setColumnCellEnabled(_initialOffsetRow, columnIndex, enabled);
		}

		private void setReplaceOrderGroupDetailCellsEnabled(int columnIndex, bool enabled, bool monitorThresholdGroupEnabled)
		{
			setColumnCellEnabled(_incompleteTimeoutRow, columnIndex, enabled);
			setColumnCellEnabled(_replaceOrderSlipTicksRow, columnIndex, enabled);
			setColumnCellsEnabled(_replaceOrderSlipTicksRow.ChildRows, columnIndex, enabled);
			setColumnCellEnabled(_monitorDOMThresholdRow, columnIndex, enabled);
		}

		private void setReplaceOrderGroupCellsVisible(int columnIndex, bool visible)
		{
			_replaceOrderRow.Cells[columnIndex].Visible = visible;
			_incompleteTimeoutRow.Cells[columnIndex].Visible = visible;
			_replaceOrderSlipTicksRow.Cells[columnIndex].Visible = visible;
			setColumnCellsVisible(_replaceOrderSlipTicksRow.ChildRows, columnIndex, visible);
			_monitorDOMThresholdRow.Cells[columnIndex].Visible = visible;
		}

		private void updateProportionAdjustmentModeRowEnabled()
		{
			// Any fractional leg disables the proportional mode checkbox in every leg column;
			// updateRoundingModeEnabled uses the opposite condition.
			var enabled = !_model.Legs.HasFractionalLeg();

			for (int viewIndex = 1; viewIndex < _view.Columns.Count; viewIndex++)
				setColumnCellEnabled(_proportionAdjustmentModeRow, viewIndex, enabled);
		}

		private void updateRoundingModeEnabled()
		{
			// The rounding options are enabled only when some leg size is fractional.
			var enabled = _model.Legs.HasFractionalLeg();

			_roundingModeRadioGroup[1].SetEnabled(enabled);
		}

		/// <summary>
		/// Radio value for the order type options: a LegOrderType plus whether the Limit option
		/// with offset is meant. Two views can share LegOrderType.Limit and differ only in
		/// WithOffset.
		/// </summary>
		private struct LegOrderTypeView
		{
			public static readonly LegOrderTypeView Limit = new LegOrderTypeView(LegOrderType.Limit);
			public static readonly LegOrderTypeView LimitWithOffset = new LegOrderTypeView(LegOrderType.Limit, true);
			public static readonly LegOrderTypeView LimitFillAndKill = new LegOrderTypeView(LegOrderType.LimitFillAndKill);
			public static readonly LegOrderTypeView LimitFillOrKill = new LegOrderTypeView(LegOrderType.LimitFillOrKill);
			public static readonly LegOrderTypeView Market = new LegOrderTypeView(LegOrderType.Market);

			public readonly LegOrderType LegOrderType;
			public readonly bool WithOffset;

			public LegOrderTypeView(LegOrderType legOrderType)
			{
				LegOrderType = legOrderType;
				WithOffset = false;
			}

			public LegOrderTypeView(LegOrderType legOrderType, bool withOffset)
			{
				LegOrderType = legOrderType;
				// WithOffset is forced to false for any type but Limit; for example, (Market,
				// true) gives WithOffset false.
				WithOffset = withOffset && (legOrderType == LegOrderType.Limit);
			}
		}

		/// <summary>
		/// Text cell factory that adds a drop-down button; picking a menu item writes that item's
		/// Tag into the cell. One menu is shared by every cell the factory creates.
		/// </summary>
		private class ComboEditCellFactory : TextEditCellFactory
		{
			private readonly ContextMenuStrip _menu;

			public ComboEditCellFactory(IEnumerable<KeyValuePair<string, object>> menuItems)
			{
				_menu = new ContextMenuStrip();
				foreach (KeyValuePair<string, object> pair in menuItems)
				{
					_menu.Items.Add(new ToolStripMenuItem(pair.Key) { Tag = pair.Value });
				}
				_menu.ItemClicked += handleMenuItemClicked;
			}

			public ComboEditCellFactory(IEnumerable<string> menuItems)
			{
				// Plain strings serve as both the label and the cell value.
				_menu = new ContextMenuStrip();
				foreach (string item in menuItems)
				{
					_menu.Items.Add(new ToolStripMenuItem(item) { Tag = item });
				}
				_menu.ItemClicked += handleMenuItemClicked;
			}

			public override Cell CreateCell(int columnIndex)
			{
				ControlHostCell cell = (ControlHostCell)base.CreateCell(columnIndex);
				// Each cell gets its own button, wired to the shared menu.
				XCellPolicyButton button = new XCellPolicyButton(cell);
				button.ButtonClick += handlePolicyOnButtonClick;
				cell.ApplyPolicy(button);
				return cell;
			}

			private void handlePolicyOnButtonClick(object sender, EventArgs args)
			{
				var cell = (TextEditCell)((GridButton)sender).Owner;
				var rect = cell.ClientRectangle;
				_menu.Show(cell.Grid, rect.Left, rect.Bottom);
				// The menu's Tag records which cell opened it, so the shared click handler knows
				// where to write.
				_menu.Tag = cell;
			}

			private void handleMenuItemClicked(object sender, ToolStripItemClickedEventArgs args)
			{
				var cell = (TextEditCell)_menu.Tag;
				cell.Value = args.ClickedItem.Tag;
				// Focus returns to the cell's editor after the value is set.
				cell.Control.Focus();
			}

			private class XCellPolicyButton : CellPolicyButton
			{
				public XCellPolicyButton(ControlHostCell cell)
					: base(_buttonImage, cell, ContentAlignment.MiddleRight)
				{
				}

				protected override Padding GetButtonPadding()
				{
					// Padding order is left, top, right, bottom: 1 at the sides and 6 above and
					// below.
					return new Padding(1, 6, 1, 6);
				}

				/// <summary>
				/// Loaded once for all buttons, from an embedded resource named after the
				/// presenter's namespace.
				/// </summary>
				private static readonly Image _buttonImage = ResourceUtils.CreateImageFromResource(typeof(SpreadModelPresenter).Namespace + ".Resources.CellDropDownBtn.png", typeof(SpreadModelPresenter).Assembly);
			}
		}
	}
}
