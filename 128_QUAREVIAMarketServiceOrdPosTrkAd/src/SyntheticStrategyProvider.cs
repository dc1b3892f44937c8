/*
 * Wraps the ISynthStrategyProvider obtained from the accessor so callers can register synthetic
 * strategies by symbol. Create fetches the provider once, then logs any failure and rethrows it
 * wrapped in OrdPosTrkException. AddSyntheticStrategy forwards the symbol unchanged and wraps any
 * error through CreateException.
 */
using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.OptProviderAccessorContract;
using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;
using ORILib;

namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	internal sealed class SyntheticStrategyProvider : ISyntheticStrategyProvider
	{
		private readonly ISynthStrategyProvider _syntheticStrategyProvider;

		private SyntheticStrategyProvider(ISynthStrategyProvider syntheticStrategyProvider)
		{
			_syntheticStrategyProvider = QUAREVIAUtils.EnsureArgumentNotNull(syntheticStrategyProvider, "syntheticStrategyProvider");
		}

		public static SyntheticStrategyProvider Create(IOptProviderAccessor accessor)
		{
			try
			{
				QUAREVIAUtils.VerifyNotNull(accessor, "accessor");
				// A null provider returned here fails EnsureArgumentNotNull in the constructor.
				// The catch below reports it like any other creation error.
				return new SyntheticStrategyProvider(accessor.GetProvider<ISynthStrategyProvider>());
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[SyntheticStrategyProvider] Failed to create an instance of synthetic strategy provider.");
				throw new OrdPosTrkException("[SyntheticStrategyProvider] Error happened during a synthetic strategy provider instance creating.", ex);
			}
		}

		public void AddSyntheticStrategy(string symbol)
		{
			try
			{
				// The symbol is not checked here; whatever the underlying provider rejects
				// surfaces as the wrapped exception.
				_syntheticStrategyProvider.AddSynthStrategy(symbol);
			}
			catch (Exception ex)
			{
				throw OrdPosTrkUtil.CreateException(ex, "[SyntheticStrategyProvider] Error happened during adding synthetic strategy.");
			}
		}
	}
}
