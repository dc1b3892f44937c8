/*
 * Resolves one symbol at a time through the expression resolution manager. The resolved launch
 * symbol, or the proposed expression when that is null, is passed to a callback. The handler stays
 * attached for the instance's lifetime and is detached on Dispose. Each Invoke releases the
 * previous request first, and uint.MaxValue marks that no request is pending.
 */
using System;

using QUAREVIA.Framework.Service.ExpressionResolutionManagerContract;

namespace QUAREVIA.Options.OptionWindow.Controller.OperationInvokers {

  /// <summary>
  /// Provides functionality that allows to invoke actions with dialect symbols.
  /// The invoker resolves a QUAREVIA symbol to a dialect one and invokes the specified action with this dialect symbol.
  /// </summary>
  internal sealed class DialectSymbolOperationInvoker : IDisposable {

    public DialectSymbolOperationInvoker(IExpressionResolutionManager expressionResolutionManager) {
      _expressionResolutionManager = expressionResolutionManager;
      _expressionResolutionManager.ExpressionResolved += onExpressionResolved;
    }

    public void Invoke(string quareviaSymbol, Action<string> action) {
      releaseRequest();
      // An empty symbol is not sent for resolution; the callback gets an empty string at once.
      if (string.IsNullOrEmpty(quareviaSymbol)) {
        if (action != null) {
          action.Invoke(string.Empty);
        }

        return;
      }

      _action = action;
      _requestId = _expressionResolutionManager.PlaceRequest(quareviaSymbol);
    }

    public void CancelInvoke() {
      releaseRequest();
    }

    public void Dispose() {
      releaseRequest();
      _expressionResolutionManager.ExpressionResolved -= onExpressionResolved;
    }

    private void onExpressionResolved(object sender, ResolvedExpressionArgs e) {
      // Events for other requests on the shared manager are ignored.
      if (_requestId != e.RequestId) {
        return;
      }

      _action?.Invoke(e.ResolvedExpressionData.LaunchSymbol ?? e.ResolvedExpressionData.ProposedExpression);
      releaseRequest();
    }

    private void releaseRequest() {
      if (_requestId == uint.MaxValue) {
        return;
      }

      _expressionResolutionManager.ReleaseRequest(_requestId);
      _requestId = uint.MaxValue;
      _action = null;
    }

    private readonly IExpressionResolutionManager _expressionResolutionManager;

    private Action<string> _action;

    private uint _requestId = uint.MaxValue;

  }

}
