/*
 * Helps set, release and unsubscribe the COM-backed providers used by the IC data consumers.
 * InitializeComReference releases any object already held in a field before it stores a new one.
 * ReleaseCOMObject logs its outcome and always clears the caller's reference, including when
 * release fails. The UnsubscribeConsumer overloads call Unsubscribe only when both the provider
 * and the consumer are non-null.
 */
using QUAREVIA.Framework.Core.Utility;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper.ICDataConsumers
{
    static class ICProvidersUtils
    {
        public static void InitializeComReference<T>(ref T refToSet, T newRef) where T : class
        {
            QUAREVIAUtils.VerifyArgumentNotNull(newRef, typeof(T).Name);
            // The old reference is released first, so replacing a field does not leave the
            // previous COM object held.
            if (refToSet != null)
            {
                ReleaseCOMObject(ref refToSet);
            }

            refToSet = newRef;
            Log.Info("[ICProvidersUtils] COM object: {0} initialized.", typeof(T).Name);
        }

        public static void ReleaseCOMObject<T>(ref T obj) where T : class
        {
            if (obj != null)
            {
                try
                {
                    // Only runtime callable wrappers go through FinalReleaseComObject, which drops
                    // the reference count to zero. A plain managed object is just set to null.
                    if (Marshal.IsComObject(obj))
                        Marshal.FinalReleaseComObject(obj);
                    
                    Log.Info("[ICProvidersUtils] COM object: {0} released.", typeof(T).Name);
                }
                catch
                {
                    Log.Error("[ICProvidersUtils] COM object: release of {0} caused an exception.", typeof(T).Name);
                }
                finally
                {
                    // Because the parameter is passed by ref, this clears the caller's field
                    // whether or not the release succeeded.
                    obj = null;
                }
            }
            else
            {
                // A null reference is only warned about. It is not an error, so releasing the same
                // field twice is harmless.
                Log.Warn("[ICProvidersUtils] Release COM object '{0}' request obtained for null reference.", typeof(T).Name);
            }
        }

        public static void UnsubscribeConsumer(SpreadMatrixLib.IMCQuoteProvider provider, SpreadMatrixLib.IMCQuoteConsumer consumer)
        {
            if (provider != null && consumer != null)
                provider.Unsubscribe(consumer);
        }

        public static void UnsubscribeConsumer(SpreadMatrixLib.ICommodityInfoProvider provider, SpreadMatrixLib.ICommodityInfoConsumer consumer)
        {
            if (provider != null && consumer != null)
                provider.Unsubscribe(consumer);
        }

        public static void UnsubscribeConsumer(SpreadMatrixLib.ISpreadExpressionsProvider provider, SpreadMatrixLib.ISpreadExpressionsConsumer consumer)
        {
            if (provider != null && consumer != null)
                provider.Unsubscribe(consumer);
        }

        public static void UnsubscribeConsumer(SpreadMatrixLib.ISpreadMatrixSettingsProvider provider, SpreadMatrixLib.ISpreadMatrixSettingsConsumer consumer)
        {
            if (provider != null && consumer != null)
                provider.Unsubscribe(consumer);
        }

        public static void UnsubscribeConsumer(SpreadMatrixLib.ISpreadMatrixTREnablementsProvider provider, SpreadMatrixLib.ISpreadMatrixTREnablementsConsumer consumer)
        {
            if (provider != null && consumer != null)
                provider.Unsubscribe(consumer);
        }

        public static void UnsubscribeConsumer(SpreadMatrixLib.ISpreadMatrixTradingAccountProvider provider, SpreadMatrixLib.ISpreadMatrixTradingAccountConsumer consumer)
        {
            if (provider != null && consumer != null)
                provider.Unsubscribe(consumer);
        }
    }
}
