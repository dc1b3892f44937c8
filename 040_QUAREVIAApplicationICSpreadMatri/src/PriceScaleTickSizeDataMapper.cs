/*
 * Maps the first column of a data row to a double tick size. If reading it throws one of the four
 * caught exception types, the error is logged and NaN is returned; any other exception propagates
 * to the caller.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Service.CdpClientContract;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
   internal sealed class PriceScaleTickSizeDataMapper : EquatableType, IDataMapper<double>
   {
      #region IDataMapper<double> methods

      public double Create(IDataRow dataRow)
      {
         try
         {
            return dataRow.AsDouble(0);
         }
         catch (System.InvalidCastException ex)
         {
            Log.Error(ex, "[PriceScaleTickSizeDataMapper.Create] Cannot get tick size.");
         }
         catch (System.InvalidOperationException ex)
         {
            Log.Error(ex, "[PriceScaleTickSizeDataMapper.Create] Cannot get tick size.");
         }
         catch (System.ArgumentOutOfRangeException ex)
         {
            Log.Error(ex, "[PriceScaleTickSizeDataMapper.Create] Cannot get tick size.");
         }
         catch (System.ArgumentNullException ex)
         {
            Log.Error(ex, "[PriceScaleTickSizeDataMapper.Create] Cannot get tick size.");
         }

         // Callers get NaN instead of an exception, so they must test with double.IsNaN, since NaN
         // never compares equal to itself.
         return Empty;
      }

      public double Empty
      {
         get
         {
            return double.NaN;
         }
      }

      #endregion
   }
}
