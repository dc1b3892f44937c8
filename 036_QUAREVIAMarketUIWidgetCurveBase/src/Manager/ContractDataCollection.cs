/*
 * Names a plain list of ContractData with no added behaviour.
 */
using System.Collections.Generic;


namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
  public class ContractDataCollection : List<ContractData>
  {
  }
}
