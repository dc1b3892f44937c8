/*
 * Carries no data; it only signals that a nugget style changed.
 */
using System;

namespace QUAREVIA.Framework.UI.Nugget {
  public class NuggetStyleChangedEventArgs : EventArgs { }
}
