/*
 * Reads price, price type and volume from columns 0, 1 and 2 of a recordset row into a VolumeData
 * value. It returns VolumeData.Empty when price or volume is null, or when reading fails with one
 * of three logged exception types.
 */
using System;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.Dom;

namespace QUAREVIA.Framework.Service.CdpClient.Dom
{
    internal sealed class VolumeDataMapper : EquatableType, IDataMapper<VolumeData>
    {
        #region IDataMapper<VolumeData> Members

        public VolumeData Create(IDataRow dataRow)
        {
            try
            {
                // The null check sits inside the try, so an exception it throws of one of the
                // three caught types is logged and turned into Empty.
                QUAREVIAUtils.VerifyArgumentNotNull(dataRow, "dataRow");

                const int priceIndex = 0, priceTypeIndex = 1, volumeIndex = 2;

                var price = dataRow.AsNullableDouble(priceIndex);
                // The price type is a direct cast of the integer held in column 1.
                var priceType = (PriceType)dataRow.AsInt32(priceTypeIndex);
                var volume = dataRow.AsNullableDecimal(volumeIndex);

                // A row with either price or volume null maps to Empty, whatever its price type.
                if (price != null && volume != null)
                {
                    return new VolumeData(priceType, price.Value, volume.Value);
                }
                else
                {
                    return this.Empty;
                }
            }
            catch (ArgumentNullException ex)
            {
                Log.Error(ex, "[VolumeDataMapper.Create] Argument is null: dataRow.");
            }
            catch (ArgumentOutOfRangeException ex)
            {
                Log.Error(ex, "[VolumeDataMapper.Create] Error has occurred while getting price from the row: invalid index.");
            }
            catch (InvalidCastException ex)
            {
                Log.Error(ex, "[VolumeDataMapper.Create] Error has occurred while getting price from the row: invalid cast.");
            }

            return this.Empty;
        }

        public VolumeData Empty
        {
            get { return VolumeData.Empty; }
        }

        #endregion
    }
}
