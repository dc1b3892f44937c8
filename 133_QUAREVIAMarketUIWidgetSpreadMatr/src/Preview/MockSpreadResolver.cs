/*
 * Produces preview spread matrix models with no server behind them. Resolve splits a proposed
 * expression into commodity tokens, generates forty synthetic contracts for each, wraps them in a
 * MockSpreadMatrixModel and reports through the callback on the calling thread, so no resolution
 * is ever pending. CreateSampleModel builds a fixed single-commodity model with five contracts.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Exceptions;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
    public class MockSpreadResolver : ISpreadResolver
    {
        /// <summary>
        /// Twelve letter codes, cycled in order to form contract suffixes.
        /// </summary>
        public static string[] EXPIRE_MONTHS = new string[] { "F", "G", "H", "J", "K", "M", "N", "Q", "U", "V", "X", "Z" };

        public bool ResolveInProgress
        {
            get { return false; }
        }

        public void Resolve(string proposedSpreadExpression, EventHandler<ResolveSpreadExpressionEventArgs> resolveResponseCallback)
        {
            parseExpression(proposedSpreadExpression, resolveResponseCallback);
        }

        public static ISpreadMatrixModel CreateSampleModel(SpreadMatrixViewType type)
        {
            string spreadExpression = "CLE";
            string[] commodities = new string[] { "CLE" };

            Dictionary<string, IList<IContractInfo>> contracts = new Dictionary<string, IList<IContractInfo>>();
            List<IContractInfo> clecontracts = new List<IContractInfo>();

            clecontracts.Add(new ContractInfo("CLEZ7", "CLE", "Z7", 0));
            clecontracts.Add(new ContractInfo("CLEF8", "CLE", "F8", 1));
            clecontracts.Add(new ContractInfo("CLEG8", "CLE", "G8", 2));
            clecontracts.Add(new ContractInfo("CLEH8", "CLE", "H8", 3));
            clecontracts.Add(new ContractInfo("CLEK8", "CLE", "K8", 4));

            contracts[commodities[0]] = clecontracts;

            //create machine-made known strategy spreads
            List<SpreadMetadata> strategySpreads = new List<SpreadMetadata>();
            // Pairs each contract with every later one, so five contracts give ten entries.
            for (int i = 0; i < clecontracts.Count - 1; i++)
            {
                var left = clecontracts[i];
                for (int j = i + 1; j < clecontracts.Count; j++)
                {
                    var right = clecontracts[j];
                    string name = String.Format("{0}-{1}", left, right);

                    var spreadInfo = new SpreadMetadata(name, new IContractInfo[] { left, right }, name, DateTime.MaxValue);
                    strategySpreads.Add(spreadInfo);
                }
            }

            // Periodic generation is off, and the model is a strategy model only for the Pyramid
            // view.
            return new MockSpreadMatrixModel(spreadExpression, commodities, contracts, false, type == SpreadMatrixViewType.Pyramid);
        }

        private void parseExpression(string proposedSpreadExpression, EventHandler<ResolveSpreadExpressionEventArgs> resolveResponseCallback)
        {
            // Splits on spaces and the signs *, + and -, so "CLE-2*HO" yields "CLE", "2" and "HO";
            // only tokens that start with a letter become legs.
            string[] commodities = proposedSpreadExpression.Split(new char[] { ' ', '*', '+', '-' }, StringSplitOptions.RemoveEmptyEntries);
            int index;
            int i = 0;

            Dictionary<string, IList<IContractInfo>> contracts = new Dictionary<string, IList<IContractInfo>>();

            int idx = 0;

            foreach (string s in commodities)
            {
                //first part of the string must be a commodity

                int numberOfMonths = 40;

                if (Char.IsLetter(s.ToCharArray()[0]))
                {
                    ++i;

                    List<IContractInfo> commodityContracts = new List<IContractInfo>();
                    for (index = 0; index < numberOfMonths; ++index)
                    {
                        // The letter cycles every twelve contracts while the trailing number
                        // rises: index 0 gives "F8", 11 gives "Z8", 12 gives "F9" and 39 gives
                        // "J11".
                        string suffix = String.Format("{0}{1}", EXPIRE_MONTHS[index % EXPIRE_MONTHS.Length], 8 + index / EXPIRE_MONTHS.Length);
                        string symbol = String.Format("{0}{1}", s, suffix);
                        // idx is shared across commodities, so the second commodity's
                        // ContractNumber values start at 40; a repeated token replaces its earlier
                        // list but still counts as a leg.
                        commodityContracts.Add(new ContractInfo(symbol, s, suffix, idx++));

                        contracts[s] = commodityContracts;
                    }
                }
            }

            ResolveSpreadExpressionEventArgs eventArgs;

            // No letter-led token means no legs, which is reported as an exception instead of a
            // model.
            if (i == 0)
            {
                eventArgs = new ResolveSpreadExpressionEventArgs(new QUAREVIAException("Number of spread legs in parsed expression is 0!"));
            }
            else
            {
                string[] comm = new string[contracts.Keys.Count];
                index = 0;
                foreach (string s in contracts.Keys)
                {
                    comm[index++] = s;
                }

                string spreadExpression = proposedSpreadExpression;
                index = 0;
                foreach (string symbol in contracts.Keys)
                {
                    spreadExpression = spreadExpression.Replace(symbol, "{" + index++ + "}");
                }

                eventArgs = new ResolveSpreadExpressionEventArgs(new MockSpreadMatrixModel(proposedSpreadExpression, comm, contracts, true, true));
            }

            // On success the callback fires twice, first with a null model and then with the new
            // one; a failure is reported once.
            if (eventArgs.Exception == null)
            {
                EventsHelper.InvokeEventHandler(resolveResponseCallback, this, new ResolveSpreadExpressionEventArgs((ISpreadMatrixModel)null));
            }

            EventsHelper.InvokeEventHandler(resolveResponseCallback, this, eventArgs);
        }

    }
}
