/*
 * EntitySpecification that also carries a UserValueType. The base constructor checks the name,
 * short name and long name and trims the description before the type is stored.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;

namespace QUAREVIA.Monitor.Domain.Data
{
    [DebuggerStepThrough]
    public sealed class UserValueEntitySpecification : EntitySpecification
    {
        public UserValueEntitySpecification(string name, string shortName, string longName, string description,
            UserValueType userValueType)
            : base(name, shortName, longName, description)
        {
            UserValueType = userValueType;
        }

        public UserValueType UserValueType { get; private set; }
    }
}
