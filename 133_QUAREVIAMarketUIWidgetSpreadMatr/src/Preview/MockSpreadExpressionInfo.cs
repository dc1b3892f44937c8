/*
 * Stands in for spread expression details in the preview. ProposedExpression returns the string
 * passed to the constructor, IsQFormula and IsQFormulaFormulaAvailable report false, and
 * ExpressionLegs returns null. Every other member throws NotImplementedException, so callers must
 * check the two flags before reading Q-formula data.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Market.Model.SpreadMatrixContract;

namespace QUAREVIA.Market.UI.Widget.SpreadMatrix.Preview
{
	public class MockSpreadExpressionInfo : ISpreadExpressionInfo
	{
		private readonly string _spreadExpression;

		public MockSpreadExpressionInfo(string spreadExpression)
		{
			// Stored as given with no check, so ProposedExpression may return null.
			_spreadExpression = spreadExpression;
		}
		
		#region ISpreadExpressionInfo members
		bool ISpreadExpressionInfo.IsQFormula
		{
			get { return false; }
		}

		Guid ISpreadExpressionInfo.QFormulaGuid
		{
			get { throw new NotImplementedException();}
		}

		string ISpreadExpressionInfo.QFormulaCode
		{
			get { throw new NotImplementedException(); }
		}

		string ISpreadExpressionInfo.QFormulaName
		{
			get { throw new NotImplementedException(); }
		}

		string ISpreadExpressionInfo.QFormulaDescription
		{
			get { throw new NotImplementedException(); }
		}

		string ISpreadExpressionInfo.QFormulaFormula
		{
			get { throw new NotImplementedException(); }
		}

		bool ISpreadExpressionInfo.IsQFormulaFormulaAvailable
		{
			get { return false; }
		}

		string ISpreadExpressionInfo.QFormulaDisplayString
		{
			get { throw new NotImplementedException(); }
		}

		ILegInfo[] ISpreadExpressionInfo.ExpressionLegs
		{
			// Null rather than an empty array, so callers must handle a missing leg list.
			get { return null; }
		}

		IList<string> ISpreadExpressionInfo.UniqueCommodities
		{
			get { throw new NotImplementedException(); }
		}

		string ISpreadExpressionInfo.ProposedExpression
		{
			get { return _spreadExpression; }
		}

		string ISpreadExpressionInfo.ShortSpreadExpression
		{
			get { throw new NotImplementedException(); }
		}

		string ISpreadExpressionInfo.LongSpreadExpression
		{
			get { throw new NotImplementedException(); }
		}

		string ISpreadExpressionInfo.SpreadExpressionTemplate
		{
			get { throw new NotImplementedException(); }
		}

		string ISpreadExpressionInfo.SpreadExpressionTradeRatioTemplate
		{
			get { throw new NotImplementedException(); }
		}

		/// <summary>
		/// These public members throw just like the explicit ones.
		/// </summary>
		public string RawSpreadExpression 
		{
			get { throw new NotImplementedException(); }
		}

		public string QuareviaSpreadExpression
		{
			get { throw new NotImplementedException(); }
		}

		#endregion
	}
}
