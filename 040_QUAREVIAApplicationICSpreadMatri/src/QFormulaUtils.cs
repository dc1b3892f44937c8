/*
 * Builds display strings for a spread expression that is a Q formula: a short title, a
 * comma-joined long title and a multi-line tooltip. Each method returns null for a null input or a
 * non-Q-formula expression, and starts from the display string before appending optional parts.
 */
using System;

using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Application.IC.SpreadMatrixWrapper
{
   internal sealed class QFormulaUtils
   {
      public static string GetShortTitle(ISpreadExpressionInfo spreadExpressionInfo)
      {
         if ((spreadExpressionInfo == null) || !spreadExpressionInfo.IsQFormula)
         {
            return null;
         }

         return spreadExpressionInfo.QFormulaDisplayString;
      }

      public static string GetLongTitle(ISpreadExpressionInfo spreadExpressionInfo)
      {
         if ((spreadExpressionInfo == null) || !spreadExpressionInfo.IsQFormula)
         {
            return null;
         }

         var title = spreadExpressionInfo.QFormulaDisplayString;
         var formula = spreadExpressionInfo.IsQFormulaFormulaAvailable
            ? spreadExpressionInfo.QFormulaFormula
            : spreadExpressionInfo.QFormulaName;
         var code = spreadExpressionInfo.QFormulaCode;

         // add formula, if available
         // do not duplicate if already included into the display string
         var result = title;
         // Example: title "Spread A" and formula "X-Y" give "Spread A, X-Y", while a formula
         // already inside the title is not repeated; an empty or null title gives ", X-Y".
         if (spreadExpressionInfo.IsQFormulaFormulaAvailable && !string.IsNullOrEmpty(formula))
         {
            if (string.IsNullOrEmpty(result) || !result.Contains(formula))
            {
               result = result + ", " + formula;
            }
         }

         // add code, if available and different from default display string
         if (!string.IsNullOrEmpty(code) && !string.Equals(code, title, StringComparison.InvariantCultureIgnoreCase))
         {
            // The code is compared to the original title case-insensitively, so code "spread a"
            // with title "Spread A" is left out.
            result = result + ", " + code;
         }

         return result;
      }

      public static string GetExtendedTooltip(ISpreadExpressionInfo spreadExpressionInfo)
      {
         if ((spreadExpressionInfo == null) || !spreadExpressionInfo.IsQFormula)
         {
            return null;
         }

         var title = spreadExpressionInfo.QFormulaDisplayString;
         var formula = spreadExpressionInfo.IsQFormulaFormulaAvailable ? spreadExpressionInfo.QFormulaFormula : spreadExpressionInfo.QFormulaName;
         var longDescription = spreadExpressionInfo.QFormulaDescription;

         // add formula, if available
         // do not duplicate if already included into the display string
         var result = title;
         // Same rule as in the long title, but parts are joined with Environment.NewLine so the
         // tooltip renders as separate lines.
         if (spreadExpressionInfo.IsQFormulaFormulaAvailable && !string.IsNullOrEmpty(formula))
         {
            if (string.IsNullOrEmpty(result) || !result.Contains(formula))
            {
               result = result + Environment.NewLine + formula;
            }
         }

         // add long description, if available
         if (!string.IsNullOrEmpty(longDescription))
         {
            // The description is appended whenever it is non-empty, with no check for repetition.
            result = result + Environment.NewLine + longDescription;
         }

         return result;
      }
   }
}
