using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using QUAREVIA.Framework.Core.UnicasterContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Client.ImsConnection;
using QUAREVIA.Market.Domain.Metadata.Protocol;
using QUAREVIA.Market.Domain.Metadata.SymbolSearch;

namespace QUAREVIA.SymbolSearch.Client
{
	/// <summary>
	/// Provides access to the current search conditions.
	/// </summary>
	[SuppressMessage("Microsoft.Performance", "CA1812:AvoidUninstantiatedInternalClasses")]
	public class SymbolSearchDataSource : Component
	{
		public ConnectionStatus ConnectionStatus
		{
			get
			{
				return ClientBiz.Default.ConnectionStatus;
			}
		}

		/// <summary>
		/// Handlers are attached to ClientBiz.Default itself, not to this component. They stay
		/// attached until removed through this accessor.
		/// </summary>
		[SuppressMessage("Microsoft.Design", "CA1061:DoNotHideBaseClassMethods")]
		public event EventHandler<ConnectionStatusEventArgs> ConnectionStatusChanged
		{
			add
			{
				ClientBiz.Default.ConnectionStatusChanged += value;
			}
			remove
			{
				ClientBiz.Default.ConnectionStatusChanged -= value;
			}
		}

		/// <summary>
		/// Gets the server side filters (specified in the search client settings).
		/// </summary>
		public IList<FilterMetadata> GetServerSideFilters()
		{
			return ClientBiz.Default.Filters;
		}

		public ICollection<CategoryMetadata> GetCategories()
		{
			return ClientBiz.Default.Categories;
		}

		/// <summary>
		/// Gets the IDs of exchanges with enabled Primary service.
		/// </summary>
		public virtual int[] GetPrimaryServiceEnabledExchanges()
		{
			return new int[0];
		}

		/// <summary>
		/// Gets the IDs of exchanges with enabled Delayed quotes.
		/// </summary>
		public virtual int[] GetDelayedQuotesEnabledExchanges()
		{
			return new int[0];
		}

		/// <summary>
		/// Gets the IDs of exchanges with end of day data enabled.
		/// </summary>
		public virtual int[] GetEndOfDayDataEnabledExchanges()
		{
			return new int[0];
		}

		/// <summary>
		/// Gets the application symbol colors.
		/// </summary>
		public virtual SymbolColors GetSymbolSearchColors()
		{
			return SymbolColors.GetDefaultColors();
		}

		/// <summary>
		/// Determines whether the chart display is available.
		/// </summary>
		public virtual bool IsChartEnabled()
		{
			return true;
		}

		/// <summary>
		/// Determines whether the Cspec button is available.
		/// </summary>
		public virtual bool IsDisplayCSpecButtonEnabled()
		{
			return true;
		}

		/// <summary>
		/// Determines whether the Time and Sales (Tick chart) display option is enabled.
		/// </summary>
		public virtual bool IsTimeAndSalesEnabled()
		{
			return true;
		}

		/// <summary>
		/// Determines whether the Spread Matrix display option is enabled.
		/// </summary>
		public virtual bool IsSpreadMatrixEnabled()
		{
			return true;
		}

		/// <summary>
		/// Determines whether the search results display option "Show only enabled" is enabled.
		/// </summary>
		public virtual bool IsShowOnlyEnabledMode()
		{
			return true;
		}

		public SymbolSearchViewMode GetSymbolSearchViewMode()
		{
			return ClientBiz.Default.SymbolSearchViewMode;
		}

		/// <summary>
		/// Raised only through OnSystemWidePreferencesUpdated.
		/// </summary>
		public event EventHandler SystemWidePreferencesUpdated;

		public SymbolSearchResponse FindSymbols(SearchCriteria searchCriteria)
		{
			return ClientBiz.Default.FindSymbols(searchCriteria);
		}

		/// <summary>
		/// A byte, so the length is within 0 to 255.
		/// </summary>
		public byte GetMinSearchStringLength()
		{
			return ClientBiz.Default.MinSearchStringLength;
		}

		public string GetPreferencesFilePath()
		{
			return ClientBiz.Default.PreferencesFilePath;
		}

		public void FlushCategoryCache()
		{
			ClientBiz.Default.FlushCategoryCache(false);
		}

		public void RetrieveSearchConditions()
		{
			ClientBiz.Default.RetrieveSearchConditions();
		}

		protected void OnSystemWidePreferencesUpdated()
		{
			EventsHelper.InvokeEventHandler(
				SystemWidePreferencesUpdated, this, EventArgs.Empty);
		}
	}
}
