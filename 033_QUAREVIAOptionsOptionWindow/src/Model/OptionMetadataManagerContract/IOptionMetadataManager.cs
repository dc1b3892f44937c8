using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;
using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.Model.Contract;

using OptionType = QUAREVIA.Options.Domain.Data.OptionType;

namespace QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract {
  internal interface IOptionMetadataManager : IOptionMetadataContext, IArchiveSerializable, IReleasable {
    
    /// <summary>
    /// Symbol the dialect group subscription is made on; an empty value makes that subscription
    /// yield no specifications.
    /// </summary>
    string QuareviaOptionCommodityWithCountryCode { get; }

    /// <summary>
    /// Subscribes to option series' metadata - underlying symbol, option commodity - with/without country code etc.
    /// </summary>
    /// <param name="optionSeries">Option series to subscribe to.</param>
    /// <param name="strike">Strike id.</param>
    /// <param name="adjacentStrikeCount">Adjacent adjacentStrikeCount element count.</param>
    void SubscribeToOptionData(OptionSeries optionSeries, int strike, int? adjacentStrikeCount);

    /// <summary>
    /// Strike ids of the current metadata; the other lookups take these ids.
    /// </summary>
    IEnumerable<StrikeId> GetStrikeIds();
    
    StrikeSpecification GetStrikeSpecification(StrikeId strikeId);

    SymbolSpecification GetSymbolSpecification(OptionType optionType, StrikeId strikeId);

    /// <summary>
    /// The output is nullable, because the at-the-money strike can be unknown.
    /// </summary>
    IOptionValueOutput<int?> GetAtTheMoneyStrikeOutput();

    void Clear();

    /// <summary>
    /// Maps any strike value to the id of the closest listed strike.
    /// </summary>
    StrikeId GetStrikeIdForNearestStrike(int strike);

    /// <summary>
    /// Raised when instrument data changes; the payload is an int.
    /// </summary>
    event EventHandler<DataEventArgs<int>> OptionInstrumentDataChanged;
  }
}
