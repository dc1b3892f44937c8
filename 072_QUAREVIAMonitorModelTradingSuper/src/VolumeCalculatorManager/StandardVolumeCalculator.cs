/*
 * Looks up the volume at one exact price for one price type. Calculate scans the entries in order
 * and returns the volume of the first non-empty entry whose type matches and whose price
 * DoubleUtility.Compare reports as equal; no match or a null collection gives null.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Monitor.Model.Data;
using QUAREVIA.Monitor.Model.TradingSupervisorContract;

namespace QUAREVIA.Monitor.Model.TradingSupervisor.VolumeCalculatorManager
{
    /// <summary>
    /// Standard volume calculator.
    /// </summary>
    internal sealed class StandardVolumeCalculator : IVolumeCalculator
    {
        #region Creation Functions
        public StandardVolumeCalculator(PriceType priceType)
        {
            ExceptionUtils.Verify(priceType != PriceType.PriceTypeNone, "Invalid type of price");

            _priceType = priceType;
        }
        #endregion

        #region IVolumeCalculator Members
        public decimal? Calculate(IEnumerable<VolumeData> domDataCollection, double price)
        {
            if (domDataCollection == null)
            {
                Log.Error("[StandardVolumeCalculator.Calculate] DOM data collection is null.");
                return null;
            }

            foreach (VolumeData volumeData in domDataCollection)
            {
                // Later entries at the same price are ignored because the first match returns; the
                // object cast makes the Empty test a reference comparison.
                if ((object)volumeData != VolumeData.Empty && volumeData.PriceType == _priceType && 
                        DoubleUtility.Compare(volumeData.Price, price) == 0)
                {
                    return volumeData.Volume;
                }
            }

            return null;
        }
        #endregion

        private readonly PriceType _priceType;
    }
}
