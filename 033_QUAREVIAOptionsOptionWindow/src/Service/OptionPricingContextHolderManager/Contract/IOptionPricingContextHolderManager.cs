/*
 * Manages pricing context holders organised into groups identified by Guid. Groups are created,
 * removed and selected, and each holder is created within a group for a year code, month code and
 * option type. Each group has a commodity setter and exposes its holder ids and what-if
 * parameters, with events for what-if changes and resets.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;

using QUAREVIA.Options.Domain.Data;

namespace QUAREVIA.Options.OptionWindow.Service.OptionPricingContextHolderManager.Contract {

  public interface IOptionPricingContextHolderManager {

    Guid CreateGroup();

    void RemoveGroup(Guid groupId);

    void SelectGroup(Guid groupId);

    Guid CreateOptionPricingContextHolder(Guid groupId, int yearCode, string monthCode, OptionType optionType);

    void RemoveOptionPricingContextHolder(Guid optionPricingContextHolderId);

    void SetCommodity(Guid groupId, string commodityName);
    
    IEnumerable<OptionPricingContextHolderIdData> GetOptionPricingContextHolderIds(Guid groupId);

    IEnumerable<WhatIfParameterData> GetWhatIfParameters(Guid groupId);

    event EventHandler<DataEventArgs<IEnumerable<WhatIfParameterData>>> WhatIfParametersChanged;

    event EventHandler<DataEventArgs<Guid>> WhatIfParametersReset;

  }

}
