/*
 * Turns liquidate and reverse requests for one symbol and account into calls on the ORILib
 * ILiquidatePositionsManager obtained from the accessor. The caller's AccountId is mapped to an OP
 * account ID through the shared AccountProvider. The speculation type and the placement interface
 * are converted by OrdPosTrkUtil before the call. Every failure, whether in creation or in a
 * request, is logged and rethrown as OrdPosTrkException.
 */
namespace QUAREVIA.Market.Service.OrdPosTrkAdapter
{
	using System;
	using ORILib;
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.Service.OptProviderAccessorContract;
	using QUAREVIA.Market.Domain.Data;
	using QUAREVIA.Market.Service.OrdPosTrkAdapterContract;

	internal sealed class PositionManager
		: IPositionManager
	{
		private ILiquidatePositionsManager _liquidatePositionManager;
		private AccountProvider _accountProvider;

		/// <summary>
		/// Private, so instances come only from Create, which fetches the liquidation manager
		/// first.
		/// </summary>
		private PositionManager(ILiquidatePositionsManager liquidatePositionManager, AccountProvider accountProvider)
		{
			_liquidatePositionManager = liquidatePositionManager.EnsureArgumentNotNull(nameof(liquidatePositionManager));
			_accountProvider = accountProvider.EnsureArgumentNotNull(nameof(accountProvider));
		}

		public static PositionManager Create(IOptProviderAccessor accessor, AccountProvider accountProvider)
		{
			try
			{
				// Any failure here is logged and wrapped in OrdPosTrkException, including a null
				// argument rejected by the constructor.
				var liquidatePositionManager = accessor.GetProvider<ILiquidatePositionsManager>();
				return new PositionManager(liquidatePositionManager, accountProvider);
			}
			catch (Exception ex)
			{
				Log.Error(ex, "[PositionManager] Failed to create an instance of position manager.");
				throw new OrdPosTrkException("[PositionManager] Failed to create an instance of position manager.", ex);
			}
		}

		#region IDisposable Member

		/// <summary>
		/// Only drops the two references. It disposes neither the liquidation manager nor the
		/// account provider, which stays in use by the other providers sharing it.
		/// </summary>
		public void Dispose()
		{
			_liquidatePositionManager = null;
			_accountProvider = null;
		}

		#endregion

		#region IPositionManager Members

		public void LiquidatePosition(
			string symbol,
			AccountId accountId,
			OrderSpeculationType orderSpeculationType,
			OrderPlacementInterfaceId orderPlacementInterfaceId)
		{
			try
			{
				var opAccountId = _accountProvider.GetOpAccountId(accountId);
				var speculationType = OrdPosTrkUtil.Convert(orderSpeculationType);
				// Same call as in ReversePosition; the final true selects liquidation, where
				// ReversePosition passes false.
				_liquidatePositionManager
					.LiquidateReverseSymbolAccountPositions(
						opAccountId,
						symbol,
						speculationType,
						OrdPosTrkUtil.Convert(orderPlacementInterfaceId),
						true);
			}
			catch (Exception ex)
			{
				// The message carries the symbol and the account ID, so both the log entry and the
				// rethrown exception identify the request.
				var message = $"[PositionManager] Failed to liquidate a position (symbol {symbol}; account ID {accountId}).";
				Log.Error(ex, message);
				throw new OrdPosTrkException(message, ex);
			}
		}

		public void ReversePosition(
			string symbol,
			AccountId accountId,
			OrderSpeculationType orderSpeculationType,
			OrderPlacementInterfaceId orderPlacementInterfaceId)
		{
			try
			{
				var opAccountId = _accountProvider.GetOpAccountId(accountId);
				var speculationType = OrdPosTrkUtil.Convert(orderSpeculationType);
				_liquidatePositionManager
					.LiquidateReverseSymbolAccountPositions(
						opAccountId,
						symbol,
						speculationType,
						OrdPosTrkUtil.Convert(orderPlacementInterfaceId),
						false);
			}
			catch (Exception ex)
			{
				var message = $"[PositionManager] Failed to reverse a position (symbol {symbol}; account ID {accountId}).";
				Log.Error(ex, message);
				throw new OrdPosTrkException(message, ex);
			}
		}

		#endregion
	}
}
