/*
 * Declares contracts for converting a symbol's price between a double and two string forms, plain
 * text and normalized. It also declares a value holder that exposes its value both untyped and
 * typed.
 */
using QUAREVIA.Monitor.Domain.Data.Identifiers;

namespace QUAREVIA.Monitor.Model.Data
{
    public interface IPriceFormatter
    {
        string GetPriceAsNormalized(SymbolId symbolId, double price);

        string GetPriceAsPlainText(SymbolId symbolId, double price);

        double? GetPriceAsDecimalFromPlain(SymbolId symbolId, string price);

        double? GetPriceAsDecimalFromNormalized(SymbolId symbolId, string price);
    }

    public interface IValueOutput
    {
        object Value { get; }
    }

   public interface IValueOutput<T> :IValueOutput
    {
        /// <summary>
        /// `new` hides the untyped Value, so an implementer supplies both properties, usually one
        /// of them through an explicit interface implementation.
        /// </summary>
        new T Value { get; }
    }
}
