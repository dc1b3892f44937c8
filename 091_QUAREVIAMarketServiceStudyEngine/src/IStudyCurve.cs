#region Using Directives

using System.Collections.Generic;
using System.Drawing;

#endregion

namespace QUAREVIA.Market.Service.StudyEngineContract
{
	/// <summary>
	/// An interface of a study curve.
	/// </summary>
	public interface IStudyCurve
	{
		/// <summary>
		/// Gets study output (or series) name.
		/// For example "BarPlot.C". 
		/// </summary>
		string Name { get; }

		/// <summary>
		/// Gets tag of the curve.
		/// </summary>
		string Tag { get; }

		/// <summary>
		/// Gets is the curve is switched off.
		/// If the curve is switched off then it is not visible and doesn't have output, conditions and colors.
		/// </summary>
		bool IsSwitchedOff { get; }

		/// <summary>
		/// Gets is the curve hidden.
		/// </summary>
		bool IsHidden { get; }

		/// <summary>
		/// Gets the curve color.
		/// </summary>
		Color Color { get; }

		/// <summary>
		/// Gets value indicating whether the curve has different colors on the chart or always one color.
		/// </summary>
		bool HasColors { get; }

		/// <summary>
		/// Study output series.
		/// </summary>
		IMarketIndicators<IStudyOutput> StudyOutputs { get; }
		/// <summary>
		/// Curve boolean conditions used for filtering data.
		/// </summary>
		IMarketIndicators<ICondition> Conditions { get; }

		/// <summary>
		/// Gets a value indicating whether it is possible to add more conditions to the curve.
		/// </summary>
		bool CanAddCondition { get; }

		/// <summary>
		/// Gets a value indicating whether the curve can be an underlying for study.
		/// </summary>
		bool CanBeUnderlyingForStudy { get; }

		/// <summary>
		/// Adds the clone of the specified condition.
		/// </summary>
		/// <param name="condition">condition to clone and add.</param>
		void AddConditionClone(ICondition condition);

		/// <summary>
		/// Replaces all the conditions with the specified list.
		/// </summary>
		/// <param name="conditions">conditions to replace curve conditions with.</param>
		void ReplaceConditions(IList<ICondition> conditions);

		/// <summary>
		/// Removes the condition with specified name from the available curve conditions.
		/// </summary>
		/// <param name="conditionName">The name of the condition to remove.</param>
		/// <returns><c>true</c> if condition is removed; otherwise <c>false</c>.</returns>
		bool RemoveCondition(string conditionName);

		/// <summary>
		/// Sets the color of the condition.
		/// </summary>
		/// <param name="conditionName">Name of the condition.</param>
		/// <param name="color">The color.</param>
		void SetConditionColor(string conditionName, Color color);

		/// <summary>
		/// Sets the color of the study output.
		/// </summary>
		/// <param name="outputName">Name of the output.</param>
		/// <param name="color">The color.</param>
		void SetOutputColor(string outputName, Color color);
	}
}
