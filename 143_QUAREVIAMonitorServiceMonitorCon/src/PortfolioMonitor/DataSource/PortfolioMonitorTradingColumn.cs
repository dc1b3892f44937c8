/*
 * Defines a portfolio monitor column bound to a trading entity. The base constructor receives the
 * entity id's text as the name, the column type, and a data type that VisualParametersProvider
 * derives from the specification. The constructor then stores the id and specification, exposes
 * the specification as ColumnSpecification, and builds the column's visual-parameters context.
 * CreateVisualParametersContext is static, so a context can also be built without a column. It
 * pairs the current and default parameters for the entity type, keyed by the id's string, and
 * takes its captions from the specification's long and short names.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;
using QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource.Cells;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
	/// <summary>
	/// The class that implements IPortfolioMonitorColumn for trading entities (orders, positions, executions).
	/// </summary>
	internal sealed class PortfolioMonitorTradingColumn : PortfolioMonitorColumnBase
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="PortfolioMonitorTradingColumn"/> class.
		/// </summary>
		/// <param name="tradingEntityId">The column trading entity identifier.</param>
		/// <param name="tradingEntitySpecification">The trading entity specification.</param>
		/// <param name="columnType">The column type.</param>
		public PortfolioMonitorTradingColumn(TradingEntityId tradingEntityId, TradingEntitySpecification tradingEntitySpecification, ColumnType columnType)
			: base(tradingEntityId.ToString(), columnType, VisualParametersProvider.GetDataType(tradingEntitySpecification))
		{
			TradingEntityId = tradingEntityId.EnsureArgumentNotNull("tradingEntityId");
			TradingEntitySpecification = tradingEntitySpecification.EnsureArgumentNotNull("tradingEntitySpecification");
			// The same specification object is also published through ColumnSpecification.
			ColumnSpecification = TradingEntitySpecification;
			// Runs after both properties are assigned, because it reads them.
			Context = CreateVisualParametersContext(TradingEntityId, TradingEntitySpecification);
		}

		/// <summary>
		/// Creates the visual parameters context.
		/// </summary>
		public static VisualParametersContext CreateVisualParametersContext(TradingEntityId tradingEntityId, TradingEntitySpecification tradingEntitySpecification)
		{
			tradingEntityId.VerifyArgumentNotNull("tradingEntityId");
			tradingEntitySpecification.VerifyArgumentNotNull("tradingEntitySpecification");
			// Parameters are looked up by entity type, so all columns of one type share them; only
			// the key string differs per id.
			var currentParameters = VisualParametersProvider.GetParameters(tradingEntitySpecification.TradingEntityType);
			var defaultParameters = VisualParametersProvider.GetDefaultParameters(tradingEntitySpecification.TradingEntityType);
			var visualParametersContext = new VisualParametersContext(currentParameters, tradingEntityId.ToString(), defaultParameters)
			{
				LongCaption = tradingEntitySpecification.LongName,
				ShortCaption = tradingEntitySpecification.ShortName,
			};
			return visualParametersContext;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Assigned only in the constructor.
		/// </summary>
		public TradingEntityId TradingEntityId { get; private set; }
		public TradingEntitySpecification TradingEntitySpecification { get; private set; }

		#endregion
	}
}
