/*
 * Adapts the AO symbol-session association manager, fetched once from the factory in the
 * constructor, to the study engine's ISymbolSessionAssociationManager interface. Each lookup calls
 * the wrapped manager, either by GUID string or by symbol. It logs a COMException and returns null
 * instead of throwing. Otherwise it passes the raw result to createAssociation, which returns
 * either null or a wrapper built by SymbolSessionAssociation.Create. Dispose only clears the
 * reference to the wrapped manager.
 */
using System;
using System.Runtime.InteropServices;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.StudyEngineContract;
using AutomationLib;

namespace QUAREVIA.Market.Service.StudyEngine.CustomObjects
{
	/// <summary>
	/// Manager to get symbol-session association.
	/// </summary>
	internal sealed class SymbolSessionAssociationManager : ISymbolSessionAssociationManager, IDisposable
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="factory">AoObjectsFactory object.</param>
		public SymbolSessionAssociationManager(IAoObjectsFactory factory)
		{
			// Validated before the factory is dereferenced to fetch the AO manager.
			factory.VerifyArgumentNotNull("factory");
			_quareviaSymbolSessionAssociationManager =
				factory.GetSymbolSessionAssociationManager();
		}

		#region ISymbolSessionAssociationManager Members

		/// <summary>
		/// Get symbol-session association by unique identifier.
		/// </summary>
		/// <param name="symbolSessionAssociationId">Identifier.</param>
		/// <returns>Symbol-session association.</returns>
		ISymbolSessionAssociation ISymbolSessionAssociationManager.GetById(Guid symbolSessionAssociationId)
		{
			object result;
			try
			{
				// The AO call takes a string key, so the Guid is formatted with the default "D"
				// layout: 32 hex digits in hyphenated groups, without braces.
				var guid = symbolSessionAssociationId.ToString();
				result = _quareviaSymbolSessionAssociationManager.GetByGUID(guid);
			}
			catch (COMException exception)
			{
				var reason = "Error is occurred during AO call.";
				Log.Error(exception, "[SymbolSessionAssociationManager.GetById] {0}", reason);
				// Callers cannot tell an AO failure from a missing association, because both come
				// back as null.
				return null;
			}
			return createAssociation(result);
		}

		/// <summary>
		/// Get symbol-session association by commodity symbol.
		/// </summary>
		/// <param name="commoditySymbol">Commodity symbol.</param>
		/// <returns>Symbol-session association.</returns>
		ISymbolSessionAssociation ISymbolSessionAssociationManager.GetByCommoditySymbol(string commoditySymbol)
		{
			// The symbol is checked before any AO call, whereas GetById passes any Guid through
			// unchecked.
			commoditySymbol.VerifyArgumentNotNullOrEmpty("commoditySymbol");
			object result;
			try
			{
				result = _quareviaSymbolSessionAssociationManager.GetBySymbol(commoditySymbol);
			}
			catch (COMException exception)
			{
				var reason = "Error is occurred during AO call.";
				Log.Error(exception, "[SymbolSessionAssociationManager.GetByCommoditySymbol] {0}", reason);
				return null;
			}
			return createAssociation(result);
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// <see cref="IDisposable"/>
		/// </summary>
		public void Dispose()
		{
			// Only drops the reference. Later lookups would call through a null field.
			_quareviaSymbolSessionAssociationManager = null;
		}

		#endregion

		#region Private Members

		/// <summary>
		/// Returns null for a null input or a non-ICQGSymbolSessionAssociation input, logging only
		/// the latter. Otherwise returns the wrapped association.
		/// </summary>
		private static ISymbolSessionAssociation createAssociation(object quareviaAssociationObject)
		{
			if (quareviaAssociationObject == null)
			{
				return null;
			}
			// The type test guards the explicit cast below, so the cast cannot throw.
			if (quareviaAssociationObject is ICQGSymbolSessionAssociation == false)
			{
				var reason = string.Format("Result is not casted to {0}!",
				 	 typeof(ICQGSymbolSessionAssociation).Name);
				Log.Error("[SymbolSessionAssociationManager.createAssociation] {0}", reason);
				return null;
			}
			var quareviaAssociation = (ICQGSymbolSessionAssociation) quareviaAssociationObject;
			return SymbolSessionAssociation.Create(quareviaAssociation);
		}

		#endregion

		#region Private Fields

		private ICQGSymbolSessionAssociationManager _quareviaSymbolSessionAssociationManager;

		#endregion
	}
}
