/*
 * Builds the text of a CDP label request from a legacy symbol, its labels and the subscription
 * parameters. Both Build overloads fill the same four-slot template: label list, symbol, scale
 * statement and optional parameters. The string-label overload applies one price scale to the
 * whole request. The LabelSubscriptionData overload tags each non-default scale mode with a number
 * and emits one scale statement per distinct mode. Empty optional statements are dropped before
 * joining.
 */
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static QUAREVIA.Framework.Service.CdpClient.CdpQueryUtility;

namespace QUAREVIA.Framework.Service.CdpClient.Label
{
    /// <summary>
    /// Defines Label request query fields.
    /// </summary>
    internal static class LabelQuery    
    {
        /// <summary>
        /// Slots: {0} label list, {1} symbol, {2} scale statement or statements, {3} optional
        /// parameters joined by spaces; when {3} is empty the request ends in a space.
        /// </summary>
        private const string LABEL_REQUEST_TEMPLATE = "Request Current {0} for '{1}' {2} {3}";
        private const string NO_ERRORS = "noerrors";

        /// <summary>
        /// Provides request string for getting labels for legacy symbol.
        /// </summary>
        /// <param name="legacySymbol">Legacy symbol name.</param>
        /// <param name="labels">Label to return.</param>
        /// <param name="priceScale">Price scale.</param>
        /// <param name="parameters">Subscription parameters.</param>
        /// <returns>CDP tick request.</returns>
        public static string Build(string legacySymbol, IList<string> labels,
            QUAREVIA.Framework.Domain.Data.TimeSeries.PriceScale priceScale, LabelSubscriptionParameters parameters)
        {
            return string.Format(LABEL_REQUEST_TEMPLATE,
                generateLabelStatement(labels),
                GetSymbolStatement(legacySymbol),
                GetScaleModeStatement(priceScale),
                formatOptionalParameters(parameters));
        }

        /// <summary>
        /// Provides request string for getting labels for legacy symbol.
        /// </summary>
        /// <param name="legacySymbol">Legacy symbol name.</param>
        /// <param name="labels">Labels to return.</param>
        /// <param name="parameters">Subscription parameters.</param>
        /// <returns>CDP request in legacy label format.</returns>
        public static string Build(string legacySymbol, IList<LabelSubscriptionData> labels,
            LabelSubscriptionParameters parameters)
        {
            Tuple<string, string> labelStatement = generateLabelStatement(labels);

            return string.Format(LABEL_REQUEST_TEMPLATE, labelStatement.Item1, legacySymbol, labelStatement.Item2,
                formatOptionalParameters(parameters));
        }

        private static string generateLabelStatement(IEnumerable<string> labels)
        {
            return string.Join(", ", new List<string>(labels).ToArray());
        }

        private static Tuple<string, string> generateLabelStatement(IEnumerable<LabelSubscriptionData> labels)
        {
            // The enumerator only tests for an empty sequence, and the foreach below walks the
            // labels again from the start; empty input gives two empty strings.
            IEnumerator<LabelSubscriptionData> labelEnumerator = labels.GetEnumerator();
            if (!labelEnumerator.MoveNext())
            {
                return new Tuple<string, string>(string.Empty, string.Empty);
            }

            var scaleModes = new Dictionary<QUAREVIA.Framework.Service.CdpClientContract.Label.ScaleMode, int>(21);
            var labelBuilder = new StringBuilder();
            var scaleModeBuilder = new StringBuilder();
            foreach (LabelSubscriptionData labelData in labels)
            {
                // Labels with the default scale mode get no tag and add no scale statement.
                if (labelData.ScaleMode.IsDefault)
                {
                    labelBuilder.AppendFormat("{0}, ", labelData.Label);
                    continue;
                }

                int scaleTag;
                // Each distinct non-default mode gets the next tag (1, 2, ...) when first seen,
                // and its statement is written once; for example A (mode X), B (default), C (mode
                // X), D (mode Y) give "A:1, B, C:1, D:2" plus statements for X with tag 1 and Y
                // with tag 2.
                if (!scaleModes.TryGetValue(labelData.ScaleMode, out scaleTag))
                {
                    scaleTag = scaleModes.Count + 1;
                    scaleModes.Add(labelData.ScaleMode, scaleTag);
                    scaleModeBuilder.AppendFormat("{0} ", GetScaleModeStatement(labelData.ScaleMode, scaleTag));
                }

                labelBuilder.AppendFormat("{0}:{1}, ", labelData.Label, scaleTag);
            }
            // Every label ends with ", " and every statement with a space, so two or one trailing
            // characters are cut off; an empty scale builder gives an empty string.
            return new Tuple<string, string>(labelBuilder.ToString(0, labelBuilder.Length - 2),
                scaleModeBuilder.Length > 0 ? scaleModeBuilder.ToString(0, scaleModeBuilder.Length - 1) : string.Empty);           
        }

        private static string formatOptionalParameters(LabelSubscriptionParameters parameters)
        {
            // This list fixes the order of options in the request: notification mode, session
            // number, noerrors, then option context.
            var strings = new List<string>
            {
                GetNotificationModeStatement(parameters.DataUpdateMode,
                    parameters.DataUpdateNotificationMode),
                parameters.SessionNumber == null ? string.Empty
                    : GetSessionNumberStatement(parameters.SessionNumber.Value),
                parameters.ErrorMode == ErrorMode.NoErrors ? NO_ERRORS : string.Empty,
                parameters.OptionContextId.Equals(Guid.Empty) ? string.Empty
                    : GetOptionContextStatement(parameters.OptionContextId)
            };
            // Empty entries are removed so that absent options do not leave extra spaces between
            // the joined statements.
            IEnumerable<string> resultStrings =
                strings.FindAll(parameter => parameter != string.Empty);
            return string.Join(" ", resultStrings);
        }
    }
}
