/*
 * Manages calculation contexts keyed by OptionValueCalculationContextId. Ids are merged in or all
 * removed at once, each id maps to a Guid, and what-if data is looked up by that Guid.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Options.OptionWindow.Controller.Contract {
  
  public interface IOptionValueCalculationContextManager {

    void MergeOptionValueCalculationContextIds(IEnumerable<OptionValueCalculationContextId> optionValueCalculationContextIds);
    
    void RemoveOptionValueCalculationContexts();

    Guid GetOptionValueCalculationContextId(OptionValueCalculationContextId optionValueCalculationContextId);

    WhatIfParameterData GetWhatIfParameterData(Guid optionPricingContextHolderId);

  }
  
}
