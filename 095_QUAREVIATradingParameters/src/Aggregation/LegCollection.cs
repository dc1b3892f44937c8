/*
 * A concrete leg collection; its constructors and the add, change and update events Model
 * subscribes to come from LegCollectionBase.
 */
namespace QUAREVIA.Trading.Parameters.Aggregation
{
    using System.Collections.Generic;
    using System.Diagnostics;

    [DebuggerDisplay("Count = {Count}")]
    public class LegCollection : LegCollectionBase<Leg>
    {
        public LegCollection()
        {
        }

        public LegCollection(IEnumerable<Leg> legs)
            : base(legs)
        {
        }
    }
}
