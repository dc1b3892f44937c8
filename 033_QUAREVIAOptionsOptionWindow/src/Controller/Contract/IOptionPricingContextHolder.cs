/*
 * Exposes a pricing model name and a days-to-expiration step as read-only values.
 */
namespace QUAREVIA.Options.OptionWindow.Controller.Contract {

  public interface IOptionPricingContextHolder {

    string ModelName { get; }
    
    int DaysToExpirationIncrement { get; }

  }

}
