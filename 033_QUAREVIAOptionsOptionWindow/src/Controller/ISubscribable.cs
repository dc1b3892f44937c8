/*
 * Starts and stops a subscription and reports whether one is active.
 */
using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;

namespace QUAREVIA.Options.OptionWindow.Controller {
  internal interface ISubscribable {

    void Subscribe();

    void Unsubscribe();

    bool IsSubscribed { get; }

  }
  
}
