/*
 * Initialize takes string parameters and a bar rebuilder; Calculate maps input series to outputs,
 * carrying state by reference.
 */
using System.Collections.Generic;

namespace QUAREVIA.Operators
{
    public interface IOperator
    {
        int Initialize(IDictionary<string, string> i_params, IBarsRebuilder i_barsRebuilder);

        void Calculate(IList<double>[] i_inputs, double[] io_outputs,
                       ref IDeepCloneable io_state, IList<object> io_primitives);
    }
}
