/*
 * Holds the unchangeable description of one pricing model parameter. It records the display name,
 * value type, allowed range, default, whether callers may change it, its interface code and
 * identifier, and, for list-type parameters, the item names.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Options.OBVONIA.PricingCalculators.QUAREVIAOptionsModelInterfaces;

namespace QUAREVIA.Options.OBVONIA.PricingCalculators
{
    internal sealed class ParameterSpecification
    {
        public readonly string Name;
        public readonly eOptionModelParmType Type;
        public readonly double MinValue;
        public readonly double MaxValue;
        public readonly double DefaultValue;
        public readonly bool IsConfigurable;
        public readonly eOptionModelParameterCode Code;
        public readonly ParameterIdentifier Identifier;
        /// <summary>
        /// Stored by reference and not copied, so specifications built from the same list share one
        /// instance.
        /// </summary>
        public readonly IList<string> ItemList;

        public ParameterSpecification(string name, eOptionModelParmType type, double minValue, double maxValue, double defaultValue,
            bool isConfigurable, eOptionModelParameterCode code, ParameterIdentifier identifier,
            IList<string> itemList)
        {
            // A list parameter must carry its item names because its numeric value is an index
            // into ItemList; other types may pass null.
            QUAREVIAUtils.VerifyArgument(type != eOptionModelParmType.PARM_TYPE_LIST || itemList != null,
                "ltemList can't be null for parameter with {0} type.", type);
            Name = name;
            Type = type;
            MinValue = minValue;
            MaxValue = maxValue;
            DefaultValue = defaultValue;
            IsConfigurable = isConfigurable;
            Code = code;
            Identifier = identifier;
            ItemList = itemList;
        }
    }
}
