/*
 * Builds the ParameterSpecification objects that the pricing model adapters expose: numeric
 * parameters with fixed ranges and defaults, and list parameters whose value is an index into a
 * list of names. Names, bounds and defaults live in static fields and constants. The list contents
 * are built once, on first use of the class, partly in field initializers and partly in the static
 * constructor. Each Create method returns a new specification, but every list specification of a
 * given kind refers to the same shared static list.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.Lookback;
using QUAREVIA.Options.OBVONIA.PricingCalculators.ExoticOptions.VanillaBarrier;
using QUAREVIA.Options.Service.PricingCalculators;
using QUAREVIA.Options.Service.PricingCalculators.ExoticOptions.VanillaBarrier;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators
{
    internal static class ParameterSpecificationFactory
    {
        private static readonly string _solverListParameterName = "IV Calculation Method";
        /// <summary>
        /// Copied once from the solver type's names; CreateSolverList finds the default in this
        /// list by name.
        /// </summary>
        private static readonly List<string> _solvers = new List<string>(ImpliedVolatilitySolverType.GetNames());
        private static readonly string _underlyingListParameterName = "Underlying Contract Type";
        /// <summary>
        /// Holds the enum member names, which are the same strings Enum.Parse accepts in
        /// ComEnumConverter's string overloads.
        /// </summary>
        private static readonly List<string> _underlyingTypes = new List<string>(Enum.GetNames(typeof(eUnderlyingType)));
        private static readonly string _optionStyleListParameterName = "Option Contract Style";
        private static readonly List<string> _optionStyles = new List<string>(Enum.GetNames(typeof(eOptionStyle)));

        private static readonly string _dividendParameterName = "Dividends Amount";
        private const double DIVIDEND_MIN_VALUE = 0.0d;
        private const double DIVIDEND_MAX_VALUE = 10.0d;
        private const double DIVIDEND_DEFAULT_VALUE = 0.0d;

        private static readonly string _foregnIRParameterName = "Foreign Interest Rate";
        private const double FOREIGN_IR_MIN_VALUE = 0.0d;
        private const double FOREIGN_IR_MAX_VALUE = 10.0d;
        private const double FOREIGN_IR_DEFAULT_VALUE = 0.05d;

        private static readonly string _lookbackTypeListParameterName = "Lookback Type";
        /// <summary>
        /// Created empty, with its capacity taken from the accepter's lookback type list; the
        /// static constructor adds the names.
        /// </summary>
        private static readonly List<string> _lookbackTypes = new List<string>(LookbackParameterAccepter.LookbackTypeList.Count);
        private const string DEFAULT_LOOKBACK_TYPE = "Floating Strike";

        private static readonly string _highestPriceParameterName = "Highest Price";
        private const double HIGHEST_PRICE_MIN_VALUE = 0.0d;
        private const double HIGHEST_PRICE_MAX_VALUE = 100000.0d;
        private const double HIGHEST_PRICE_DEFAULT_VALUE = 0.0d;

        private static readonly string _lowestPriceParameterName = "Lowest Price";
        private const double LOWEST_PRICE_MIN_VALUE = 0.0d;
        private const double LOWEST_PRICE_MAX_VALUE = 100000.0d;
        private const double LOWEST_PRICE_DEFAULT_VALUE = 0.0d;

        private static readonly string _iterationNumberParameterName = "Iteration Number";
        private const double ITERATION_NUMBER_MIN_VALUE = 1.0d;
        private const double ITERATION_NUMBER_MAX_VALUE = 1000.0d;
        private const double ITERATION_NUMBER_DEFAULT_VALUE = 50.0d;

        private static readonly string _smoothingFactorParameterName = "Smoothing Factor";
        private const double SMOOTHING_FACTOR_MIN_VALUE = 0.0d;
        private const double SMOOTHING_FACTOR_MAX_VALUE = 10.0d;
        private const double SMOOTHING_FACTOR_DEFAULT_VALUE = 1.0d;

        private static readonly string _barrierTypeListParameterName = "Barrier Type";
        /// <summary>
        /// Created empty, with its capacity taken from BarrierTypeList; the static constructor
        /// fills it with that collection's keys, so item order follows its enumeration order.
        /// </summary>
        private static readonly List<string> _barrierTypeList = new List<string>(VanillaBarrierParameterAccepter.BarrierTypeList.Count);
        private const string DEFAULT_BARRIER_TYPE = "Up and In";

        private static readonly string _barrierValueParameterName = "Barrier Value";
        /// <summary>
        /// A tiny positive lower bound, so the adapter's range check rejects a barrier of 0 but
        /// accepts any positive value up to 10000.
        /// </summary>
        private const double BARRIER_VALUE_MIN_VALUE = 0.00000000000000000001d;
        private const double BARRIER_VALUE_MAX_VALUE = 10000.0d;
        private const double BARRIER_VALUE_DEFAULT_VALUE = 95.0d;

        private static readonly string _barrierRebateParameterName = "Barrier Rebate";
        private const double BARRIER_REBATE_MIN_VALUE = 0.0d;
        private const double BARRIER_REBATE_MAX_VALUE = 10000.0d;
        private const double BARRIER_REBATE_DEFAULT_VALUE = 0.0d;

        /// <summary>
        /// Static field initializers run before this body, so both lists already exist here. The
        /// default lookback name is added first, which gives it index 0, and the second name gets
        /// index 1.
        /// </summary>
        static ParameterSpecificationFactory()
        {
            _lookbackTypes.Add(DEFAULT_LOOKBACK_TYPE);
            _lookbackTypes.Add("Fixed Strike");

            foreach (var append in VanillaBarrierParameterAccepter.BarrierTypeList)
            {
                _barrierTypeList.Add(append.Key);
            }
        }

        public static ParameterSpecification CreateSolverList(bool isConfigurable, ImpliedVolatilitySolverType defaultSolverType)
        {
            // The default is encoded as the position of its name in the shared solver list, and
            // the range is 0 to Count - 1. For example, with three solvers and the default named
            // third, min is 0, max is 2 and default is 2. If the name is absent, IndexOf returns
            // -1 and that becomes the default. The code is undefined, so the adapter can reach
            // this parameter only by index and not through SetParameterByCode.
            int defaultValueIndex = _solvers.IndexOf(defaultSolverType.Name);
            return new ParameterSpecification(_solverListParameterName, eOptionModelParmType.PARM_TYPE_LIST,
                0, _solvers.Count - 1, defaultValueIndex, isConfigurable,
                eOptionModelParameterCode.PARAMETER_CODE_UNDEFINED, ParameterIdentifier.IVSolverType, _solvers);
        }

        public static ParameterSpecification CreateUnderlyingTypeList(bool isConfigurable, eUnderlyingType defaultUnderlyingType)
        {
            // Enum.GetName yields the same member name that Enum.GetNames placed in the list, so
            // the default is that member's position in the order Enum.GetNames returns.
            int defaultValueIndex = _underlyingTypes.IndexOf(Enum.GetName(typeof(eUnderlyingType), defaultUnderlyingType));
            return new ParameterSpecification(_underlyingListParameterName,
                eOptionModelParmType.PARM_TYPE_LIST, 0, _underlyingTypes.Count - 1, defaultValueIndex, isConfigurable,
                eOptionModelParameterCode.PARAMETER_CODE_UND_TYPE, ParameterIdentifier.UnderlyingType, _underlyingTypes);
        }

        public static ParameterSpecification CreateOptionStyleList(bool isConfigurable, eOptionStyle defaultOptionStyle)
        {
            int defaultValueIndex = _optionStyles.IndexOf(Enum.GetName(typeof(eOptionStyle), defaultOptionStyle));
            // Works the same way as the underlying list. This parameter and the underlying one
            // carry defined codes, so the adapter also accepts them through SetParameterByCode.
            return new ParameterSpecification(_optionStyleListParameterName,
                eOptionModelParmType.PARM_TYPE_LIST, 0, _optionStyles.Count - 1, defaultValueIndex, isConfigurable,
                eOptionModelParameterCode.PARAMETER_CODE_STYLE, ParameterIdentifier.OptionExerciseType, _optionStyles);
        }

        public static ParameterSpecification CreateDividendParameter()
        {
            // A decimal parameter that is always configurable, with range 0 to 10 and default 0.
            // It has no item list, which the constructor allows for non-list types.
            return new ParameterSpecification(_dividendParameterName, eOptionModelParmType.PARM_TYPE_DECIMAL,
                DIVIDEND_MIN_VALUE, DIVIDEND_MAX_VALUE, DIVIDEND_DEFAULT_VALUE, true,
                eOptionModelParameterCode.PARAMETER_CODE_DIVIDENDS, ParameterIdentifier.Dividends, null);
        }

        /// <summary>
        /// Same shape as the dividend parameter, but the default is 0.05 within the 0 to 10 range,
        /// and it has its own interface code so it can be set by code.
        /// </summary>
        public static ParameterSpecification CreateForeignIRParameter()
        {
            return new ParameterSpecification(_foregnIRParameterName, eOptionModelParmType.PARM_TYPE_DECIMAL,
                FOREIGN_IR_MIN_VALUE, FOREIGN_IR_MAX_VALUE, FOREIGN_IR_DEFAULT_VALUE, true,
                eOptionModelParameterCode.PARAMETER_CODE_FOREIGN_IR, ParameterIdentifier.ForiegnInterestRate, null);
        }

        public static ParameterSpecification CreateIterationNumberParameter()
        {
            // Integer-typed, with range 1 to 1000 and default 50; the adapter checks only the
            // bounds, comparing them as doubles.
            return new ParameterSpecification(_iterationNumberParameterName, eOptionModelParmType.PARM_TYPE_INTEGER,
                ITERATION_NUMBER_MIN_VALUE, ITERATION_NUMBER_MAX_VALUE, ITERATION_NUMBER_DEFAULT_VALUE, true,
                eOptionModelParameterCode.PARAMETER_CODE_UNDEFINED, ParameterIdentifier.IterationNumber, null);
        }

        public static ParameterSpecification CreateLookbackTypeList()
        {
            // DEFAULT_LOOKBACK_TYPE was added first in the static constructor, so this index is 0
            // and the range is 0 to 1.
            int defaultValueIndex = _lookbackTypes.IndexOf(DEFAULT_LOOKBACK_TYPE);
            return new ParameterSpecification(_lookbackTypeListParameterName,
                eOptionModelParmType.PARM_TYPE_LIST, 0, _lookbackTypes.Count - 1, defaultValueIndex, true,
                eOptionModelParameterCode.PARAMETER_CODE_UNDEFINED, ParameterIdentifier.LookbackType, _lookbackTypes);
        }

        /// <summary>
        /// Highest and lowest price share the same 0 to 100000 range and default 0, and both use
        /// the undefined code, so they can be set only by index.
        /// </summary>
        public static ParameterSpecification CreateHighestPriceParameter()
        {
            return new ParameterSpecification(_highestPriceParameterName, eOptionModelParmType.PARM_TYPE_DECIMAL,
                HIGHEST_PRICE_MIN_VALUE, HIGHEST_PRICE_MAX_VALUE, HIGHEST_PRICE_DEFAULT_VALUE, true,
                eOptionModelParameterCode.PARAMETER_CODE_UNDEFINED, ParameterIdentifier.HighestPrice, null);
        }

        public static ParameterSpecification CreateLowestPriceParameter()
        {
            return new ParameterSpecification(_lowestPriceParameterName, eOptionModelParmType.PARM_TYPE_DECIMAL,
                LOWEST_PRICE_MIN_VALUE, LOWEST_PRICE_MAX_VALUE, LOWEST_PRICE_DEFAULT_VALUE, true,
                eOptionModelParameterCode.PARAMETER_CODE_UNDEFINED, ParameterIdentifier.LowestPrice, null);
        }

        public static ParameterSpecification CreateBarrierTypeList()
        {
            // The default's index depends on where the key "Up and In" falls in BarrierTypeList's
            // enumeration, and it is -1 if no such key exists.
            int defaultValueIndex = _barrierTypeList.IndexOf(DEFAULT_BARRIER_TYPE);
            return new ParameterSpecification(_barrierTypeListParameterName,
                eOptionModelParmType.PARM_TYPE_LIST, 0, _barrierTypeList.Count - 1, defaultValueIndex, true,
                eOptionModelParameterCode.PARAMETER_CODE_UNDEFINED, ParameterIdentifier.BarrierType, _barrierTypeList);
        }

        public static ParameterSpecification CreateBarrierValueParameter()
        {
            return new ParameterSpecification(_barrierValueParameterName, eOptionModelParmType.PARM_TYPE_DECIMAL,
                BARRIER_VALUE_MIN_VALUE, BARRIER_VALUE_MAX_VALUE, BARRIER_VALUE_DEFAULT_VALUE, true,
                eOptionModelParameterCode.PARAMETER_CODE_UNDEFINED, ParameterIdentifier.BarrierValue, null);
        }

        /// <summary>
        /// Unlike the barrier value, the rebate may be 0; its range goes up to 10000 with default
        /// 0.
        /// </summary>
        public static ParameterSpecification CreateBarrierRebateParameter()
        {
            return new ParameterSpecification(_barrierRebateParameterName, eOptionModelParmType.PARM_TYPE_DECIMAL,
                BARRIER_REBATE_MIN_VALUE, BARRIER_REBATE_MAX_VALUE, BARRIER_REBATE_DEFAULT_VALUE, true,
                eOptionModelParameterCode.PARAMETER_CODE_UNDEFINED, ParameterIdentifier.BarrierRebate, null);
        }

        public static ParameterSpecification CreateSmoothingParameter()
        {
            // Integer-typed like the iteration number, but its lower bound of 0 is allowed; the
            // range is 0 to 10 and the default is 1.
            return new ParameterSpecification(_smoothingFactorParameterName, eOptionModelParmType.PARM_TYPE_INTEGER,
                SMOOTHING_FACTOR_MIN_VALUE, SMOOTHING_FACTOR_MAX_VALUE, SMOOTHING_FACTOR_DEFAULT_VALUE, true,
                eOptionModelParameterCode.PARAMETER_CODE_UNDEFINED, ParameterIdentifier.SmoothingFactor, null);
        }
    }
}
