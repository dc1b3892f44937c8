// Stand-in for the native host application (not part of this code and not rebuilt): the host's option
// pricing contexts behind the option windows' pricing context holder manager (120): a group of pricing
// context holders per option window, one holder per month and option type it shows, the what-if
// parameters the user sets on a group, and the pricing of an option in the context of a holder by the
// host's option engine (103's models).

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract.OptionPricingContextHolderManager;

namespace QUAREVIA.HostStandIn
{
    /// <summary>
    /// The what-if values the user set for a group; null where the market's value is kept.
    /// </summary>
    public sealed class HostWhatIfValues
    {
        public double? UnderlyingPrice { get; set; }
        /// <summary>Volatility as a fraction of 1.</summary>
        public double? Volatility { get; set; }
        /// <summary>Interest rate as a fraction of 1.</summary>
        public double? InterestRate { get; set; }
        public int? DaysToExpiration { get; set; }
    }

    /// <summary>
    /// The host's groups and pricing context holders (<see cref="IOptionPricingContextHolderManagerAxCallback"/>).
    /// An option is priced in the context of a holder (the CDP client's "contextguid") with the
    /// what-if values of its group in place of the market's, else as the option engine prices it.
    /// What-if values set on a group are sent to the option windows through the manager component
    /// (<see cref="Manager"/>).
    /// </summary>
    public sealed class HostOptionPricingContexts : IOptionPricingContextHolderManagerAxCallback
    {
        private const int CALL_OPTION_TYPE = 1;

        private readonly HostOptionEngine _optionEngine;
        private readonly object _sync = new object();
        private readonly Dictionary<Guid, Group> _groups = new Dictionary<Guid, Group>();
        private readonly Dictionary<Guid, Holder> _holders = new Dictionary<Guid, Holder>();

        /// <summary>
        /// Creates the contexts over the host's option engine, which prices where no what-if value is set.
        /// </summary>
        public HostOptionPricingContexts(HostOptionEngine optionEngine)
        {
            _optionEngine = QUAREVIAUtils.EnsureArgumentNotNull(optionEngine, "optionEngine");
        }

        /// <summary>The manager component the option windows share, told of what-if changes; null before one is created.</summary>
        public IOptionPricingContextHolderManagerAx Manager { get; set; }

        /// <summary>The group of the option window last activated, or Guid.Empty.</summary>
        public Guid SelectedGroupId { get; private set; }

        /// <inheritdoc />
        public Guid CreateGroup()
        {
            var groupId = Guid.NewGuid();
            lock (_sync)
            {
                _groups.Add(groupId, new Group());
            }
            Log.Info("[HostOptionPricingContexts.CreateGroup] Group {0} created.", groupId);
            return groupId;
        }

        /// <inheritdoc />
        public void RemoveGroup(Guid groupId)
        {
            lock (_sync)
            {
                _groups.Remove(groupId);
                foreach (Guid holderId in _holders.Where(h => h.Value.GroupId == groupId).Select(h => h.Key).ToList())
                {
                    _holders.Remove(holderId);
                }
            }
            if (SelectedGroupId == groupId)
            {
                SelectedGroupId = Guid.Empty;
            }
        }

        /// <inheritdoc />
        public void SelectGroup(Guid groupId)
        {
            SelectedGroupId = groupId;
        }

        /// <inheritdoc />
        public Guid CreateOptionPricingContextHolder(Guid groupId, int yearCode, string monthCode, int optionType)
        {
            var holderId = Guid.NewGuid();
            lock (_sync)
            {
                QUAREVIAUtils.Verify(_groups.ContainsKey(groupId), "The group {0} is unknown.", groupId);
                _holders.Add(holderId, new Holder { GroupId = groupId, YearCode = yearCode, MonthCode = monthCode, OptionType = optionType });
            }
            return holderId;
        }

        /// <inheritdoc />
        public void RemoveOptionPricingContextHolder(Guid optionPricingContextHolderId)
        {
            lock (_sync)
            {
                _holders.Remove(optionPricingContextHolderId);
            }
        }

        /// <inheritdoc />
        public void SetCommodity(Guid groupId, string commodityName)
        {
            lock (_sync)
            {
                Group group;
                if (_groups.TryGetValue(groupId, out group))
                {
                    group.Commodity = commodityName;
                }
            }
        }

        /// <summary>The commodity the group's window shows, or null.</summary>
        public string GetCommodity(Guid groupId)
        {
            lock (_sync)
            {
                Group group;
                return _groups.TryGetValue(groupId, out group) ? group.Commodity : null;
            }
        }

        /// <inheritdoc />
        public IOptionPricingContextHolderIdDataAx[] GetOptionPricingContextHolderIdData(Guid groupId)
        {
            lock (_sync)
            {
                return _holders.Where(h => h.Value.GroupId == groupId)
                    .Select(h => (IOptionPricingContextHolderIdDataAx)new HolderIdData(h.Key, h.Value)).ToArray();
            }
        }

        /// <summary>
        /// The what-if parameters of each holder of the group, formatted as the option window shows
        /// the market's (two decimals; volatility and rate as fractions); none while the group has none.
        /// </summary>
        public IWhatIfParameterDataAx[] GetWhatIfParameters(Guid groupId)
        {
            lock (_sync)
            {
                Group group;
                if (!_groups.TryGetValue(groupId, out group) || group.WhatIf == null)
                {
                    return new IWhatIfParameterDataAx[0];
                }
                return _holders.Values.Where(h => h.GroupId == groupId)
                    .Select(h => (IWhatIfParameterDataAx)new WhatIfParameterDataAx(groupId, h, group.WhatIf)).ToArray();
            }
        }

        /// <summary>
        /// Sets the group's what-if values (null: back to the market's) and tells the option windows.
        /// </summary>
        public void SetWhatIf(Guid groupId, HostWhatIfValues whatIf)
        {
            lock (_sync)
            {
                Group group;
                QUAREVIAUtils.Verify(_groups.TryGetValue(groupId, out group), "The group {0} is unknown.", groupId);
                group.WhatIf = whatIf;
            }

            Log.Info("[HostOptionPricingContexts.SetWhatIf] Group {0}: {1}.", groupId, whatIf == null ? "reset" : "what-if values set");
            IOptionPricingContextHolderManagerAx manager = Manager;
            if (manager == null)
            {
                return;
            }
            if (whatIf == null)
            {
                manager.ResetWhatIfParameters(groupId);
            }
            else
            {
                manager.SetWhatIfParameters(GetWhatIfParameters(groupId));
            }
        }

        /// <summary>The what-if values of the group, or null.</summary>
        public HostWhatIfValues GetWhatIf(Guid groupId)
        {
            lock (_sync)
            {
                Group group;
                return _groups.TryGetValue(groupId, out group) ? group.WhatIf : null;
            }
        }

        /// <summary>
        /// Prices the option in the context of the holder: the what-if values of its group replace
        /// the underlying's price, the volatility, the interest rate and the days to expiration in
        /// the prices and Greeks, while the inputs reported are the market's; an unknown holder (or
        /// Guid.Empty) prices as the host's option engine does.
        /// </summary>
        public HostOptionValues Price(Guid contextId, HostInstrument option, HostInstrument underlying, DateTime today)
        {
            HostWhatIfValues whatIf = null;
            lock (_sync)
            {
                Holder holder;
                Group group;
                if (_holders.TryGetValue(contextId, out holder) && _groups.TryGetValue(holder.GroupId, out group))
                {
                    whatIf = group.WhatIf;
                }
            }

            if (whatIf == null)
            {
                return _optionEngine.Price(option, underlying, today);
            }

            var engine = new HostOptionEngine(whatIf.Volatility ?? _optionEngine.Volatility, whatIf.InterestRate ?? _optionEngine.InterestRate);
            var priced = new HostInstrument { Symbol = underlying.Symbol, TickSize = underlying.TickSize, Last = whatIf.UnderlyingPrice ?? underlying.Last };
            DateTime pricingDay = whatIf.DaysToExpiration.HasValue ? option.Expiry.Date.AddDays(-whatIf.DaysToExpiration.Value) : today;
            HostOptionValues values = engine.Price(option, priced, pricingDay);

            // The inputs stay the market's: the option window shows the what-if values beside them.
            HostOptionValues market = _optionEngine.Price(option, underlying, today);
            values.UnderlyingPrice = market.UnderlyingPrice;
            values.Volatility = market.Volatility;
            values.InterestRate = market.InterestRate;
            values.DaysToExpiration = market.DaysToExpiration;
            return values;
        }

        private static string format(double? value)
        {
            return value.HasValue ? value.Value.ToString("F2", CultureInfo.InvariantCulture) : string.Empty;
        }

        private sealed class Group
        {
            public string Commodity;
            public HostWhatIfValues WhatIf;
        }

        private sealed class Holder
        {
            public Guid GroupId;
            public int YearCode;
            public string MonthCode;
            public int OptionType;
        }

        private sealed class HolderIdData : IOptionPricingContextHolderIdDataAx
        {
            public HolderIdData(Guid id, Holder holder)
            {
                Id = id;
                YearCode = holder.YearCode;
                MonthCode = holder.MonthCode;
                OptionType = holder.OptionType;
            }

            public Guid Id { get; private set; }
            public int YearCode { get; private set; }
            public string MonthCode { get; private set; }
            public int OptionType { get; private set; }
        }

        private sealed class WhatIfParameterDataAx : IWhatIfParameterDataAx
        {
            public WhatIfParameterDataAx(Guid groupId, Holder holder, HostWhatIfValues whatIf)
            {
                GroupId = groupId;
                YearCode = holder.YearCode;
                MonthCode = holder.MonthCode;
                OptionType = holder.OptionType == CALL_OPTION_TYPE ? CALL_OPTION_TYPE : 0;
                FormattedUnderlyingPrice = format(whatIf.UnderlyingPrice);
                FormattedVolatility = format(whatIf.Volatility);
                FormattedImpliedVolatilityShift = string.Empty;
                FormattedInterestRate = format(whatIf.InterestRate);
                FormattedDaysToExpiration = whatIf.DaysToExpiration.HasValue ? whatIf.DaysToExpiration.Value.ToString(CultureInfo.InvariantCulture) : string.Empty;
            }

            public Guid GroupId { get; private set; }
            public int YearCode { get; private set; }
            public string MonthCode { get; private set; }
            public int OptionType { get; private set; }
            public string FormattedUnderlyingPrice { get; private set; }
            public string FormattedVolatility { get; private set; }
            public string FormattedImpliedVolatilityShift { get; private set; }
            public string FormattedInterestRate { get; private set; }
            public string FormattedDaysToExpiration { get; private set; }
        }
    }
}
