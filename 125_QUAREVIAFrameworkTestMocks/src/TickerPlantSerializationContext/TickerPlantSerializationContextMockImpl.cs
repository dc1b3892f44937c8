/*
 * Supplies a serialization context with five named flags, all starting false, which tests change
 * through typed properties. Each flag is kept as text in one dictionary. The typed getters parse
 * it with bool.Parse and the setters write value.ToString(), while the explicit
 * ISerializationContext members read the same dictionary by parameter name. Setting a property
 * therefore changes what Contains, the indexer and GetOptionalBoolArgument report.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Framework.Test.Mocks.TickerPlantSerializationContext
{
    [ExcludeFromCodeCoverage]
    public class TickerPlantSerializationContextMockImpl : ISerializationContext
    {
        /// <summary>
        /// Holds exactly the five keys added by the constructor; setters overwrite existing keys
        /// only, so Contains is true for these names alone.
        /// </summary>
        private readonly Dictionary<string, string> _parameters;

        private readonly string EXPORT_STRATEGIES_TO_DF_PARAM = "ExportStrategiesToDF";
        private readonly string SPLIT_SNAPSHOT_INTO_SMALL_PIECES_PARAM = "SplitSnapshotIntoSmallPieces";
        private readonly string IS_ACTION_POINTERS_SUPPORT_REMOVED_PARAM = "IsActionPointersSupportRemoved";
        private readonly string SUPPORT_EXTENDED_CURRENCY_NAME_PARAM = "SupportExtendedCurrencyName";
        private readonly string EXPANDED_LEAD_OPTION_SPACE_NAME_PARAM = "ExpandedLeadOptionSpace";

        public TickerPlantSerializationContextMockImpl()
        {
            // Initial text is the lowercase "false"; after a setter runs, the stored text becomes
            // "True" or "False".
            _parameters = new Dictionary<string, string>
                {
                    {EXPORT_STRATEGIES_TO_DF_PARAM, "false"},
                    {SPLIT_SNAPSHOT_INTO_SMALL_PIECES_PARAM, "false"},
                    {IS_ACTION_POINTERS_SUPPORT_REMOVED_PARAM, "false"},
                    {SUPPORT_EXTENDED_CURRENCY_NAME_PARAM, "false"},
                    {EXPANDED_LEAD_OPTION_SPACE_NAME_PARAM, "false"}
                };
        }

        public bool ExpandedLeadOptionSpace
        {
            // bool.Parse ignores case, so both the initial "false" and a setter's "True" parse;
            // for example, setting this property to true stores "True" and this getter then
            // returns true.
            get { return bool.Parse(_parameters[EXPANDED_LEAD_OPTION_SPACE_NAME_PARAM]); }
            set
            {
                _parameters[EXPANDED_LEAD_OPTION_SPACE_NAME_PARAM] = value.ToString();
            }
        }

        public bool IsActionPointersSupportRemoved
        {
            get { return bool.Parse(_parameters[IS_ACTION_POINTERS_SUPPORT_REMOVED_PARAM]); }
            set
            {
                _parameters[IS_ACTION_POINTERS_SUPPORT_REMOVED_PARAM] = value.ToString();
            }
        }


        public bool ExportStrategiesToDF
        {
            get { return bool.Parse(_parameters[EXPORT_STRATEGIES_TO_DF_PARAM]); }
            set
            {
                _parameters[EXPORT_STRATEGIES_TO_DF_PARAM] = value.ToString();
            }
        }

        public bool SplitSnapshotIntoSmallPieces
        {
            get { return bool.Parse(_parameters[SPLIT_SNAPSHOT_INTO_SMALL_PIECES_PARAM]); }
            set
            {
               _parameters[SPLIT_SNAPSHOT_INTO_SMALL_PIECES_PARAM] = value.ToString();
            }
        }

        public bool SupportExtendedCurrencyName
        {
            get { return bool.Parse(_parameters[SUPPORT_EXTENDED_CURRENCY_NAME_PARAM]); }
            set
            {
                _parameters[SUPPORT_EXTENDED_CURRENCY_NAME_PARAM] = value.ToString();
            }
        }

        #region ISerializationContext implementation 

        bool ISerializationContext.Contains(string parameter)
        {
            return _parameters.ContainsKey(parameter);
        }

        string ISerializationContext.this[string parameter]
        {
            // Returns the raw stored text, so a flag set through a property reads "True" or
            // "False" here; any name outside the five keys throws KeyNotFoundException.
            get { return _parameters[parameter]; }
        }

        bool ISerializationContext.GetOptionalBoolArgument(string parameter, bool defaultValue)
        {
            // An unknown name yields defaultValue; a known name is parsed, so a flag set to true
            // returns true whatever default is passed.
            return _parameters.ContainsKey(parameter) ? bool.Parse(_parameters[parameter]) : defaultValue;
        }

        #endregion ISerializationContext implementation 
    }
}
