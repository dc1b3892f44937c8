using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Trading.ParametersContract;

namespace QUAREVIA.Trading.Parameters.Spread
{
	/// <summary>
	/// The spread model. Basically it is a collection of legs (see <see cref="Legs"/>) plus additional properties.
	/// </summary>
	[DebuggerDisplay("Spread symbol = {Symbol}, Legs = {Legs}, SymbolEnablements = {SymbolEnablements}")]
	public sealed class Model : SymbolModel, ICloneable
	{
		#region Public Constructors

		#region ....................model construction/initialization.....................

		/// <summary>
		/// Constructor (version for model's initialization with empty <see cref="Legs"/> collection).
		/// </summary>
		/// <param name="spreadSymbol">Tradable instrument (spread) symbol.</param>
		/// <param name="isQFormula">Either this symbol model represents Q-formula spread or not.</param>
		/// <param name="enablements">How to collect model's property values used by underlying tradables.</param>
		public Model(
			string spreadSymbol,
			bool isQFormula,
			ModelEnablements enablements)
			: base(spreadSymbol, isQFormula)
		{
			_enablements = enablements.EnsureArgumentNotNull("enablements");
			_legs = new LegCollection();

			initialize();
		}

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="spreadSymbol">Tradable instrument (spread) symbol.</param>
		/// <param name="isQFormula">Either this symbol model represents Q-formula spread or not.</param>
		/// <param name="legs">The collection of spread legs (regular and strategy).</param>
		/// <param name="enablements">How to collect model's property values used by underlying tradables.</param>
		public Model(
			string spreadSymbol,
			bool isQFormula,
			IEnumerable<Leg> legs,
			ModelEnablements enablements)
			: base(spreadSymbol, isQFormula)
		{
			_enablements = enablements.EnsureArgumentNotNull("enablements");
			_legs = new LegCollection(legs);

			initialize();
		}

		#endregion ....................model construction/initialization.....................

		#endregion Public Constructors
		#region Public Interface


		#region ...................properties provided by ISymbolModel..................

		/// <summary>
		/// Model's enablements specific to tradable category that can be traded via model.
		/// </summary>
		public override ISymbolModelEnablements SymbolEnablements
		{
			[DebuggerStepThrough]
			get { return _enablements; }
		}


		#endregion ...................properties provided by ISymbolModel..................

		#region .....................various properties........................

		/// <summary>
		/// Spread model enablements.
		/// </summary>
		public ModelEnablements SpreadEnablements
		{
			[DebuggerStepThrough]
			get { return _enablements; }
		}

		/// <summary>
		/// Gets or sets overfill management policies.
		/// </summary>
		public OverfillManagement OverfillManagement
		{
			[DebuggerStepThrough]
			get { return _overfillManagement; }
			set
			{
				if (_overfillManagement == value)
					return;

				var doesSpreadHaveFillKillLeg = _legs.HasFillKillLeg();

				// Moving away from Avoid is refused while any leg watches a fill-kill order type,
				// so such a spread always keeps Avoid once it has been set.
				var shouldDropSpreadModel = value != OverfillManagement.Avoid && doesSpreadHaveFillKillLeg;
				if (!shouldDropSpreadModel)
				{
					// With no working legs only None is accepted, except Avoid when a fill-kill
					// leg exists; a refused value leaves the old setting and raises no change
					// notification.
					shouldDropSpreadModel = value != OverfillManagement.None && WorkingLegsCount == 0
                                            // exception for default OverfillManagement 
                                            // to reset value after all spread working order cancellation
                                            && !(value == OverfillManagement.Avoid && doesSpreadHaveFillKillLeg);
				}

				if (shouldDropSpreadModel)
					return;

				_overfillManagement = value;
				RaisePropertyChanged("OverfillManagement");
			}
		}

		/// <summary>
		/// Gets or sets rounding preference for spread price calculation. 
		/// </summary>
		/// <remarks>
		/// Used as hint for spread price calculation. 
		/// </remarks>
		public RoundingMode RoundingMode
		{
			[DebuggerStepThrough]
			get { return _roundingMode; }
			set
			{
				if (_roundingMode == value)
					return;

				_roundingMode = value;
				RaisePropertyChanged("RoundingMode");
			}

		}

		/// <summary>
		/// How to handle spread volume. If any strategy leg is for "aligned to strategy size" it's chained with or makes
		/// overfill, spread volume applied to strategy leg will be in strategy lot. For example while trading butterfly spread
		/// "-1 ES, 2 * +1 ES calendar, -1 ES calendar" with volume 1, spread will have two legs and with volume 1.
		/// </summary>
		public AlignToStrategyLots AlignToStrategyLots
		{
			[DebuggerStepThrough]
			get { return _alignToStrategyLots; }
			set
			{
				if (_alignToStrategyLots == value)
					return;

				_alignToStrategyLots = value;
				RaisePropertyChanged("AlignToStrategyLots");
			}
		}

		/// <summary>
		/// Default used both for serialization skipping and for reset.
		/// </summary>
		internal const AlignToStrategyLots ALIGN_TO_STRATEGY_LOTS_DEFAULT = AlignToStrategyLots.None;

		[UsedImplicitly]
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Reviewed. Suppression is OK here.")]
		public bool ShouldSerializeAlignToStrategyLots()
		{
			// Lets serializers and designers omit the value when it equals the default None.
			return AlignToStrategyLots != ALIGN_TO_STRATEGY_LOTS_DEFAULT;
		}

		[UsedImplicitly]
		[SuppressMessage("Microsoft.Design", "CA1024:UsePropertiesWhereAppropriate", Justification = "Reviewed. Suppression is OK here.")]
		public void ResetAlignToStrategyLots()
		{
			AlignToStrategyLots = ALIGN_TO_STRATEGY_LOTS_DEFAULT;
		}

		/// <summary>
		/// If number of working (by themselves) legs of spread greater than zero and true then per leg price adjustment option
		/// will not be enabled automatically.
		/// </summary>
		public bool SkipSecondaryPriceAdjustment
		{
			[DebuggerStepThrough]
			get { return _skipSecondaryPriceAdjustment; }
			set
			{
				if (_skipSecondaryPriceAdjustment != value)
				{
					_skipSecondaryPriceAdjustment = value;
					RaisePropertyChanged("SkipSecondaryPriceAdjustment");
				}
			}
		}

		#endregion .....................various properties........................

		#region .........................leg properties........................

		/// <summary>
		/// Returns a collection of spread legs.
		/// </summary>
		public LegCollection Legs
		{
			get { return _legs; }
		}

		/// <summary>
		/// Gets or sets a number of legs (in the collection <see cref="Legs"/>) that have <see cref="Leg.Working"/> property equal
		/// to <code>true</code>.
		/// </summary>
		public int WorkingLegsCount
		{
			[DebuggerStepThrough]
			get { return _workingLegsCount; }
			set
			{
				if (_workingLegsCount == value)
					return;
				try
				{
					_workingLegsCount = value;
					// Dropping to zero working legs resets overfill handling to None, which the
					// OverfillManagement setter always accepts, so a spread with nothing working
					// never keeps Avoid or any other policy.
					if (WorkingLegsCount == 0)
						OverfillManagement = OverfillManagement.None;
				}
				finally
				{
					// The notification is raised in finally so listeners still hear about the new
					// count even if the nested OverfillManagement change throws.
					RaisePropertyChanged("WorkingLegsCount");
				}
			}
		}

		#endregion .........................leg properties........................

		#region ....................visitor pattern related....................

		/// <summary>
		/// Always invokes method <see cref="ISymbolModelVisitor.Visit(QUAREVIA.Trading.Parameters.Spread.Model)"/>
		/// of the passed parameter. I mean that model doesn't know if it's ok for passed visitor to visit it,
		/// but in this case it is ok to do.
		/// The method is a part of <a href="http://en.wikipedia.org/wiki/Visitor_pattern">Visitor pattern</a> implementation.
		/// </summary>
		/// <param name="visitor">Instance of visitor that will visit the object.</param>
		/// <exception cref="ArgumentNullException">Method has been called with <paramref name="visitor"/>
		/// equal to <see langword="null"/>.</exception>
		public override void AcceptVisitor(ISymbolModelVisitor visitor)
		{
			visitor.Visit(this);
		}

		#endregion ....................visitor pattern related....................

		#region .......implementing the ICloneable interface...............

		/// <summary>
		/// Creates a deep copy of the initial model (including underlying legs).
		/// </summary>
		/// <returns>Copy of this object.</returns>
		/// <seealso cref="LegCollection.Clone()"/>
		public object Clone()
		{
			var legs = new Leg[Legs.Count];

			for (var i = 0; i < Legs.Count; ++i)
				legs[i] = (Leg)Legs[i].Clone();

			// Legs and enablements are cloned so the copy shares no mutable state with this model.
			var copy = new Model(Symbol, IsQFormula, legs, (ModelEnablements)SpreadEnablements.Clone())
				{
					SymbolColor = SymbolColor,
					OverfillManagement = OverfillManagement,
					SkipSecondaryPriceAdjustment = SkipSecondaryPriceAdjustment,
					RoundingMode = RoundingMode,
					AlignToStrategyLots = AlignToStrategyLots
				};

			return copy;
		}

		#endregion .......implementing the ICloneable interface...............

		#endregion Public Interface

		#region Private Methods

		private void initialize()
		{
			// The count is computed directly into the field so no property change or overfill
			// reset fires during construction.
			_workingLegsCount = _legs.CalculateWorkingLegsCount();

			// Runs before handlers are attached; a fractional leg forces lot alignment off from
			// the start.
			applyLegSizePolicy();

			_legs.LegAdded += handleLegAdded;
			_legs.LegChanged += handleLegChanged;
			_legs.LegUpdated += handleLegUpdated;
			_legs.LegRemoved += handleLegRemoved;
		}

		private void applyLegSizePolicy()
		{
			// Strategy-lot alignment is only kept while every leg size is whole; any fractional
			// size resets it to None.
			if (_legs.HasFractionalLeg())
			{
				AlignToStrategyLots = AlignToStrategyLots.None;
			}
		}

		#region ..............collection events handlers..............

		private void handleLegAdded(object sender, LegEventArgs<Leg> args)
		{
			// Adding a working leg raises the count first, so a fill-kill leg added after it can
			// switch the policy to Avoid even when it is the first leg.
			if (args.Leg.Working)
				++WorkingLegsCount;

			if (args.Leg.IsWatchedOrderTypeFillKill)
				OverfillManagement = OverfillManagement.Avoid;
		}

		private void handleLegChanged(object sender, LegChangedEventArgs<Leg> args)
		{
			// Every leg property change marks the spread as changed, even for properties not
			// handled below.
			RaiseChanged();

			switch (args.PropertyName)
			{
				case "Working":
					// The count tracks only transitions reported here, so each flip of Working
					// must be matched by exactly one increment or decrement.
					if (args.Leg.Working)
						++WorkingLegsCount;
					else
						--WorkingLegsCount;
					break;

				case "WatchedOrderType":
					if (args.Leg.IsWatchedOrderTypeFillKill)
						OverfillManagement = OverfillManagement.Avoid;
					else if (WorkingLegsCount == 0)
						OverfillManagement = OverfillManagement.None;
					break;
				case "Size":
					applyLegSizePolicy();
					break;
			}
		}

		private void handleLegUpdated(object sender, LegUpdatedEventArgs<Leg> args)
		{
			// A replaced leg adjusts the count only when its Working flag differs from the old
			// leg's, keeping the count equal to the working legs.
			if (args.OldLeg.Working && !args.Leg.Working)
				--WorkingLegsCount;
			else if (!args.OldLeg.Working && args.Leg.Working)
				++WorkingLegsCount;
		}

		private void handleLegRemoved(object sender, LegEventArgs<Leg> args)
		{
			if (args.Leg.Working)
				--WorkingLegsCount;
		}
		#endregion ..............collection events handlers..............

		#endregion Private Methods

		#region Private Fields

		private readonly ModelEnablements _enablements;
		private OverfillManagement _overfillManagement;
		private AlignToStrategyLots _alignToStrategyLots;
		private bool _skipSecondaryPriceAdjustment;
		private readonly LegCollection _legs;
		private int _workingLegsCount;
		private RoundingMode _roundingMode;

		#endregion Private Fields
	}
}
