/*
 * Formats price scale values for one contract by handing each value to the host UI's price
 * formatter. It also makes equality and hashing depend on the contract id as well as the base
 * descriptor. When no host service is available, every value formats as an empty string.
 */
using System;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;
using QUAREVIA.Framework.UI.Charting.Services;

namespace QUAREVIA.Market.UI.Widget.CurveBase.DataRepresentations
{
    using Com = QUAREVIA.Market.UI.Widget.CurveBase.Com;
    using Man = QUAREVIA.Market.UI.Widget.CurveBase.Manager;

    public class PriceScaleDescriptor : QUAREVIA.Framework.UI.Charting.DataRepresentations.ScaleDescriptor
    {
        public readonly int ContractId;
        private ICustomServiceProvider _formatterServices;

        internal PriceScaleDescriptor(string measurementUnit, int contractId, ICustomServiceProvider formatterServices)
            : base(measurementUnit)
        {
            this.ContractId = contractId;
            this._formatterServices = formatterServices;
        }

        /// <summary>
        /// Two descriptors with the same unit but different contracts are not equal, so each
        /// contract keeps its own scale descriptor.
        /// </summary>
        public override Boolean Equals(Object obj)
        {
            return base.Equals(obj) && ((PriceScaleDescriptor)obj).ContractId == this.ContractId;
        }

        public override Int32 GetHashCode()
        {
            // XOR-ing in the contract id keeps the hash consistent with Equals, which also
            // compares ContractId.
            return base.GetHashCode() ^ this.ContractId.GetHashCode();
        }

        public override String Format(Double value)
        {
            // The service is looked up on each call rather than cached, so a host service that
            // becomes available later is used from then on.
            IHostUIServices hostServices = this._formatterServices.GetService<IHostUIServices>();
            if (hostServices != null)
            {
                // FormatPrices takes an array of values, so the single value is wrapped and the
                // first formatted string is returned.
                return hostServices.FormatPrices(ContractId, new Double[] { value })[0];
            }
            return String.Empty;
        }
    }
}
