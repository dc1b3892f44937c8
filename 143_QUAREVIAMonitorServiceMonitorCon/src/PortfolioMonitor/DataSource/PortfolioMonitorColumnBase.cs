/*
 * Base for portfolio monitor columns. It holds a column's unique name, column type, data type and
 * enabled flag, and it resolves display captions from an optional custom name or else from a
 * column specification. Derived classes must assign ColumnSpecification and Context before any
 * caption method, SetCustomName or UpdateContext runs, because these read them without checks.
 * SetCustomName stores the trimmed name and then calls the virtual UpdateContext, so the
 * visual-parameters context picks up the new captions.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor.DataSource;

namespace QUAREVIA.Monitor.Service.MonitorController.PortfolioMonitor.DataSource
{
    internal abstract class PortfolioMonitorColumnBase : IPortfolioMonitorColumn, IVisualParametersContextProvider
    {
        private string _uniqueName;
        /// <summary>
        /// Set once at construction. Match tests filters against it, and derived classes cannot
        /// change it.
        /// </summary>
        private readonly ColumnType _type;

        protected PortfolioMonitorColumnBase(string uniqueName, ColumnType columnType, DataType dataType)
        {
            UniqueName = uniqueName;

            _type = columnType;
            DataType = dataType;
            IsEnabled = true;
        }

        public string UniqueName
        {
            get
            {
                return _uniqueName;
            }

            protected set
            {
                // Every assignment, including the constructor's, goes through the
                // not-null-or-empty check.
                _uniqueName = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(value, "UniqueName");
            }
        }

        public virtual bool IsVisible { get { return true; } }

        public DataType DataType { get; protected set; }

        public bool IsEnabled { get; set; }

        public string GetCaption(bool shortCaption)
        {
            // A non-empty custom name wins for both the short and the long form. Otherwise the
            // specification's short or long name is used.
            if (!string.IsNullOrEmpty(CustomName))
            {
                return CustomName;
            }

            return GetSpecificationCaption(shortCaption);
        }

        public string GetSpecificationCaption(bool shortCaption)
        {
            return shortCaption ? ColumnSpecification.ShortName : ColumnSpecification.LongName;
        }

        public string Description { get { return ColumnSpecification.Description; } }

        public string CustomName { get; private set; }

        public bool Match(ColumnTypeFilter filter)
        {
            return filter.Match(_type);
        }

        public void SetCustomName(string newName)
        {
            newName = StringUtil.Trim(newName);

            // A name equal to the specification's long name is stored as empty, so it does not
            // count as custom. A name equal only to the short name is kept.
            CustomName = object.Equals(
                newName, ColumnSpecification.LongName) ? string.Empty : newName;

            UpdateContext();
        }

        protected VisualParametersContext Context { get; set; }

        protected EntitySpecification ColumnSpecification { get; set; }

        protected virtual void UpdateContext()
        {
            if (string.IsNullOrEmpty(CustomName))
            {
                Context.LongCaption = ColumnSpecification.LongName;
                Context.ShortCaption = ColumnSpecification.ShortName;
            }
            else
            {
                Context.LongCaption = CustomName;
                Context.ShortCaption = CustomName;
            }
        }

        IMonitorVisualParametersContext IVisualParametersContextProvider.Context { get { return Context; } }
    }
}
