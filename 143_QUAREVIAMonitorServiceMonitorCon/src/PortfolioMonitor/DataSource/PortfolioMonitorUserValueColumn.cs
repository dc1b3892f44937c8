/*
 * Describes a portfolio monitor column for a user value entity. It passes the id string to the
 * base as the column key, with a UserValue column type and String data type, and exposes the
 * specification as the column specification. Its visual context allows all basic formatting
 * parameters and takes its captions from the specification's long and short names.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Monitor.Domain.Data;
using ColumnType = QUAREVIA.Monitor.Domain.Data.ColumnType;
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    internal sealed class PortfolioMonitorUserValueColumn : PortfolioMonitorColumnBase
    {
        private readonly UserValueEntitySpecification _userValueEntitySpecification;
        public PortfolioMonitorUserValueColumn(
            UserValueEntityId userValueEntityId,
            UserValueEntitySpecification userValueEntitySpecification) : base(userValueEntityId.ToString(), ColumnType.UserValue, DataType.String)
        {
            UserValueEntityId = userValueEntityId.EnsureArgumentNotNull("userValueEntityId");
            _userValueEntitySpecification = userValueEntitySpecification.EnsureArgumentNotNull("userValueEntitySpecification");
            ColumnSpecification = _userValueEntitySpecification;
            var visualParameters = new VisualParameters
            {
                BasicFormatting = new BasicFormattingGroup(BasicFormattingGroupParameters.All)
            };
            // The context is keyed by the same id string that the base column uses.
            Context = new VisualParametersContext(visualParameters, userValueEntityId.ToString())
            {
                LongCaption = userValueEntitySpecification.LongName,
                ShortCaption = userValueEntitySpecification.ShortName
            };
        }

        public UserValueEntityId UserValueEntityId { get; private set; }

        /// <summary>
        /// Read through the specification on each call rather than copied at construction.
        /// </summary>
        public UserValueType UserValueType
        {
            get { return _userValueEntitySpecification.UserValueType; }
        }
    }
}
