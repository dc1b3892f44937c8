/*
 * Translates the option model interface's enum values and numeric codes into the pricing service's
 * own enum types, and throws on any value that has no mapping. The string overloads parse a member
 * name with Enum.Parse and then call the enum overloads, so both paths use one mapping.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.Service.PricingCalculators;
using UnderlyingType = QUAREVIA.Options.Service.PricingCalculators.UnderlyingType;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators
{
    internal static class ComEnumConverter
    {
        private const double PUT_OPTION = 0.0d;
        private const double CALL_OPTION = 1.0d;

        public static UnderlyingType ConvertUnderlyingType(eUnderlyingType obvoniaUnderlyingType)
        {
            switch (obvoniaUnderlyingType)
            {
                case eUnderlyingType.Futures:
                    return UnderlyingType.Futures;
                case eUnderlyingType.Equity:
                    return UnderlyingType.Stock;
                case eUnderlyingType.Currency:
                    return UnderlyingType.Currency;
                default:
                    // Reached for any value without a case, including a number cast to the enum
                    // that matches no case.
                    throw new ArgumentException(string.Format("The incorrect eUnderlyingType ({0}) came.", obvoniaUnderlyingType), "obvoniaUnderlyingType");
            }
        }

        public static UnderlyingType ConvertUnderlyingType(string obvoniaUnderlyingType)
        {
            // Enum.Parse matches member names case-sensitively and throws ArgumentException for an
            // unknown name. A numeric string such as "7" parses without error and, if it has no
            // case, then lands in the default branch above.
            return ConvertUnderlyingType((eUnderlyingType)Enum.Parse(typeof(eUnderlyingType), obvoniaUnderlyingType));
        }

        public static ExerciseType ConvertOptionStyle(eOptionStyle obvoniaOptionStyle)
        {
            switch (obvoniaOptionStyle)
            {
                case eOptionStyle.American:
                    return ExerciseType.American;
                case eOptionStyle.European:
                    return ExerciseType.European;
                default:
                    throw new ArgumentException(string.Format("The incorrect eExerciseType ({0}) came.", obvoniaOptionStyle), "obvoniaOptionStyle");
            }
        }

        public static ExerciseType ConvertOptionStyle(string obvoniaOptionStyle)
        {
            return ConvertOptionStyle((eOptionStyle) Enum.Parse(typeof (eOptionStyle), obvoniaOptionStyle));
        }

        public static OptionType ConvertToOptionType(double optionType)
        {
            // The comparison is exact: 1.0 gives Call and 0.0 gives Put. A value such as 0.5 or
            // 1.0000001 fails this check and is not rounded to either.
            QUAREVIAUtils.VerifyArgument(optionType == PUT_OPTION || optionType == CALL_OPTION,
                "Incorrect Option Type value ({0}) came.",optionType);

            if(optionType == CALL_OPTION)
                return OptionType.Call;
            return OptionType.Put;
        }
    }
}
