/*
 * Declares an exception type carrying only a message, and an interface for listing portfolios,
 * reading one portfolio's symbols, and creating a portfolio from a list of symbols.
 */
using System;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Core.PortfolioContract
{
    public sealed class PortfolioException : Exception
    {
        public PortfolioException(string message)
            : base(message)
        {
        }
    }

    public interface IPortfolioManager
    {
        IList<string> GetPortfolios();
        IList<string> GetPortfolioSymbols(string portfolioName);
        void CreatePortfolioInPortfolioEditor(IList<string> symbols);
    }
}
