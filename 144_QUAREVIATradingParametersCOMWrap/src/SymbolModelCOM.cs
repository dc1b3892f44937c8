/*
 * Abstract base for COM model wrappers. Subclasses supply the wrapped SymbolModel and build the
 * parameters, while SymbolColor is forwarded live to that model.
 */
using System.Drawing;
using QUAREVIA.Trading.Parameters.COMInterop;

namespace QUAREVIA.Trading.Parameters.COMWrappers
{
    internal abstract class SymbolModelCOM : IModel
    {
        public abstract IModelParameters GetParameters();

        #region Protected members

        protected abstract SymbolModel Model { get; }

        #endregion

        public Color SymbolColor
        {
            get { return Model.SymbolColor; }
            set { Model.SymbolColor = value; }
        }
    }
}
