using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.Model.Contract;

using OptionType = QUAREVIA.Options.Domain.Data.OptionType;

namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisorContract {

  internal interface IOptionSupervisor : IReleasable, IArchiveSerializable {

    /// <summary>
    /// Returns a collection of entities contained by the option supervisor.
    /// </summary>
    IEnumerable<OptionEntityId> GetOptionEntityIds();

    /// <summary>
    /// Returns a subset of entities contained by the option supervisor containing only the entities for the specified option type.
    /// </summary>
    IEnumerable<OptionEntityId> GetOptionEntityIds(OptionType optionType);

    /// <summary>
    /// Option type of an existing entity id.
    /// </summary>
    OptionType GetOptionType(OptionEntityId optionEntityId);

    /// <summary>
    /// Gets an option entity type identifier (such as implied volatility.)
    /// </summary>
    ColumnTypeId GetOptionEntityTypeId(OptionEntityId optionEntityId);

    /// <summary>
    /// Gets an option entity type specification <see cref="LabelSpecification"/> instance (such as implied volatility label specification.)
    /// </summary>
    LabelSpecification GetOptionEntityTypeSpecification(OptionEntityId optionEntityId);

    /// <summary>
    /// Adds a new entity to the option supervisor with the specified option type and option entity type specification.
    /// </summary>
    void AddOptionEntity(OptionType optionType, ColumnTypeId optionEntityTypeId);

    /// <summary>
    /// Removes an option entity with the specified id from the option supervisor.
    /// </summary>
    void RemoveOptionEntity(OptionEntityId entityId);

    /// <summary>
    /// Creates the value outputs for the current entities; RemoveOptionOutputs undoes this.
    /// </summary>
    void AddOptionOutputs();

    void RemoveOptionOutputs();

    /// <summary>
    /// Per-strike flag saying whether that strike is the at-the-money one.
    /// </summary>
    IOptionValueOutput<bool> GetIsAtTheMoneyStrikeOutput(StrikeId strikeId);

    /// <summary>
    /// Price status per option type and strike.
    /// </summary>
    IOptionValueOutput<OptionPriceStatusData> GetOptionPriceStatusOutput(OptionType optionType, StrikeId strikeId);

    /// <summary>
    /// Formatted text value for one entity at one strike.
    /// </summary>
    IOptionValueOutput<string> GetOptionValueOutput(OptionEntityId optionEntityId, StrikeId strikeId);

    /// <summary>
    /// Calculation parameters per option type, used in band captions.
    /// </summary>
    IOptionValueOutput<OptionCalculationParameterData> GetOptionCalculationParameterOutput(OptionType optionType);

    IOptionValueOutput<DateTime?> LineTimeOutput { get; }

    /// <summary>
    /// Pauses output subscriptions; it is meant to be paired with
    /// ResumeOptionValueOutputSubscription.
    /// </summary>
    void SuspendOptionValueOutputSubscription();

    void ResumeOptionValueOutputSubscription();

    void Clear();

    event EventHandler<EventArgs> OptionEntityTypeSpecificationsChanged;

  }

}
