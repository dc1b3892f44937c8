/*
 * Parses a raw contract symbol into its commodity, month and year parts and keeps them upper-cased
 * in readonly fields. Parse picks a parser from the commodity info: alias commodities, futures and
 * bonds each read the month and year from the end of the symbol in their own way, and any other
 * contract type fails. The protected copy constructor lets derived node types wrap an already
 * parsed instance and add their own fields. RemoveCommodityPrefix is a separate helper that strips
 * the text before the last dot.
 */
using QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Model.SpreadMatrixContract;
using QUAREVIA.Market.UI.Widget.SpreadMatrix.Utility;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.InstrumentDescription
{
    internal class NativeContractData
    {
        /// <summary>
        /// Every string argument is upper-cased here, so comparisons against these fields need
        /// upper-case text. A null string argument throws NullReferenceException.
        /// </summary>
        public NativeContractData(string underlyingCommodity, string monthAsText, string yearAsText, bool isAlias, string rowContract, string contractDisplayName, ContractTypes contractType)
        {
            UnderlyingCommodity = underlyingCommodity.ToUpper();
            YearAsText = yearAsText.ToUpper();
            MonthAsText = monthAsText.ToUpper();
            IsAlias = isAlias;
            RowContract = rowContract.ToUpper();
            ContractDisplayName = contractDisplayName.ToUpper();
            ContractType = contractType;
        }

        /// <summary>
        /// Copies the already upper-cased fields as they are, without upper-casing them again.
        /// </summary>
        protected NativeContractData(NativeContractData data)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(data, "data");
            if (ReferenceEquals(data, this))
            {
                return;
            }

            UnderlyingCommodity = data.UnderlyingCommodity;
            YearAsText = data.YearAsText;
            MonthAsText = data.MonthAsText;
            IsAlias = data.IsAlias;
            RowContract = data.RowContract;
            ContractDisplayName = data.ContractDisplayName;
            ContractType = data.ContractType;
        }

        /// <summary>
        /// Returns false, with data left null, in these cases: an empty row contract or commodity
        /// symbol, an alias that is not a bond, a symbol that does not fit the futures pattern, or
        /// an unsupported contract type (where Verify also reports the type).
        /// </summary>
        public static bool Parse(string rowContract, string contractDisplayName, CommodityInfo commodityInfo, out NativeContractData data)
        {
            data = null;
            if (string.IsNullOrEmpty(rowContract) || string.IsNullOrEmpty(commodityInfo.CommoditySymbol))
            {
                return false;
            }

            if (commodityInfo.IsAlias)
            {
                return parseAlias(rowContract, commodityInfo, out data);
            }

            switch (commodityInfo.ContractType)
            {
                case ContractTypes.FUTURES:
                case ContractTypes.NON_CONFIG_MONTH_FUT:
                    return parseFutures(rowContract, contractDisplayName, commodityInfo, out data);
                case ContractTypes.BOND:
                    return parseBond(rowContract, commodityInfo, out data);
                default:
                    QUAREVIAUtils.Verify(false, "Not supported contract type {0} is provided.", commodityInfo.ContractType);
                    return false;
            }
        }

        /// <summary>
        /// Keeps what follows the last dot. If the name contains '(' it also keeps everything up to
        /// and including the nearest '(' before that dot. Example: "(ABC.DEF)" has its last dot at
        /// index 4, and the scan back finds '(' at 0, giving "(" + "DEF)" = "(DEF)". A name without
        /// a dot comes back unchanged, and "ABC.DEF" becomes "DEF".
        /// </summary>
        public static string RemoveCommodityPrefix(string rowContractName)
        {
            int exchangeSeparatorIndex = rowContractName.LastIndexOf('.');
            if (exchangeSeparatorIndex == -1)
            {
                return rowContractName;
            }

            int parenthesisIndex = rowContractName.IndexOf('(');
            string rowContractNameWithoutCommodity = rowContractName.Substring(exchangeSeparatorIndex + 1);
            if (parenthesisIndex == -1)
            {
                return rowContractNameWithoutCommodity;
            }

            // Walks left from the dot to the nearest '('. If none is found, the index ends at -1
            // and the prefix is empty.
            int decrementIndex = exchangeSeparatorIndex;
            while ((--decrementIndex) >= 0)
            {
                if (rowContractName[decrementIndex] == '(')
                {
                    break;
                }
            }

            return rowContractName.Substring(0, decrementIndex + 1) + rowContractNameWithoutCommodity;
        }

        public readonly string YearAsText;
        public readonly string MonthAsText;
        public readonly string UnderlyingCommodity;
        public readonly bool IsAlias;
        public readonly string RowContract;

        public readonly ContractTypes ContractType;
        public readonly string ContractDisplayName;

        /// <summary>
        /// Takes the last four characters as two digits of month and two of year, so "XYZ0325"
        /// gives month "03" and year "25". A symbol shorter than four characters makes Substring
        /// throw. Otherwise bond parsing never returns false.
        /// </summary>
        private static bool parseBond(string rowContract, CommodityInfo commodityInfo, out NativeContractData contractData)
        {
            int rowContractLength = rowContract.Length;
            string month = rowContract.Substring(rowContractLength - 4, 2);
            string year = rowContract.Substring(rowContractLength - 2, 2);
            contractData = new NativeContractData(commodityInfo.CommoditySymbol, month, year, false, rowContract, rowContract, commodityInfo.ContractType);
            return true;
        }

        /// <summary>
        /// Finds the last non-digit, which must be one of the twelve month letters and be followed
        /// by at least yearLength characters. For FUTURES, "ABCH5" gives month "H" and year "5".
        /// NON_CONFIG_MONTH_FUT reads two characters, so "ABCH25" gives year "25". FUTURES reads
        /// only one, so "ABCH25" gives year "2".
        /// </summary>
        private static bool parseFutures(string rowContract, string contractDisplayName, CommodityInfo commodityInfo, out NativeContractData contractData)
        {
            contractData = null;

            int monthIndex = getIndexOfMonth(rowContract);
            // A negative index means the symbol is all digits. An index past Length - 2 means the
            // symbol ends in a non-digit and has no year.
            if (monthIndex < 0 || monthIndex > rowContract.Length - 2)
            {
                return false;
            }

            string monthAsText = rowContract[monthIndex].ToString();
            bool predicate(string month) { return string.Compare(month, monthAsText, true) == 0; }
            // The match ignores case, and the stored month is the table's upper-case entry rather
            // than the symbol's character.
            int quareviaMonthIndex = System.Array.FindIndex(_quareviaMonths, predicate);
            if (quareviaMonthIndex == -1)
            {
                return false;
            }

            string quareviaMonth = _quareviaMonths[quareviaMonthIndex];
            string underlyingCommodity = commodityInfo.CommoditySymbol;
            int yearLength = getYearLength(commodityInfo.ContractType);
            if (rowContract.Length < monthIndex + 1 + yearLength)
            {
                return false;
            }

            string year = rowContract.Substring(monthIndex + 1, yearLength);
            contractData = new NativeContractData(underlyingCommodity, quareviaMonth, year, false, rowContract, contractDisplayName, commodityInfo.ContractType);
            return true;
        }

        private static bool parseAlias(string rowContract, CommodityInfo commodityInfo, out NativeContractData contractData)
        {
            contractData = null;
            if (commodityInfo.ContractType != ContractTypes.BOND)
            {
                return false;
            }

            // Alias bonds carry only a year, taken from the last two characters; the month is left
            // empty.
            string year = rowContract.Substring(rowContract.Length - 2);
            contractData = new NativeContractData(commodityInfo.CommoditySymbol, string.Empty, year, true, rowContract, rowContract, commodityInfo.ContractType);

            return true;
        }

        /// <summary>
        /// Scans from the end, so the trailing run of digits is taken as the year and the character
        /// before it as the month.
        /// </summary>
        private static int getIndexOfMonth(string contractName)
        {
            for (int i = contractName.Length - 1; i >= 0; i--)
            {
                if (!char.IsDigit(contractName[i]))
                {
                    return i;
                }
            }

            return -1;
        }

        private static int getYearLength(ContractTypes contractType)
        {
            // NON_CONFIG_MONTH_FUT reads two year characters; every other type that reaches here
            // reads one.
            return (contractType == ContractTypes.NON_CONFIG_MONTH_FUT) ? 2 : 1;
        }

        private static readonly string[] _quareviaMonths = new[]
        {
            "F", "G", "H", "J", "K", "M", "N", "Q", "U", "V", "X", "Z"
        };
    }
}
