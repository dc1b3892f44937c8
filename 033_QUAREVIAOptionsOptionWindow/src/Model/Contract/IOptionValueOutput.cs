/*
 * Subscribable source of one TValue value with its request state.
 */
using QUAREVIA.Market.Domain.Data;

namespace QUAREVIA.Options.OptionWindow.Model.Contract {

  internal interface IOptionValueOutput<out TValue> 
  {

    TValue GetValue();

    void Subscribe();

    void Unsubscribe();

    ValueRequestState State { get; }

  }
  
}
