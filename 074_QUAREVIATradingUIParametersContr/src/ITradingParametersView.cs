/*
 * Defines a disposable view component that callers configure through properties for appearance,
 * title, symbol tooltip, global font size and several visibility and checked flags. It reports
 * font size changes and requests for a formula action, model commit or execution pattern through
 * events, the last carrying the pattern string in its event data.
 */
using System;
using System.ComponentModel;
using QUAREVIA.Framework.UI.Controls.Types;

namespace QUAREVIA.Trading.UI.ParametersContract
{
	public interface ITradingParametersView : IComponent, IDisposable
	{
		AppearanceStyle AppearanceStyle { get; set; }
		void SetSymbolTooltip(string customSymbolTooltip);
		event EventHandler<FontSizeChangeEventArgs> GlobalFontSizeChanged;
		FontSize GlobalFontSize { get; set; }
		event EventHandler QFormulaActionRequested;
		event EventHandler ModelCommitRequested;
		event EventHandler<ExecutionPatternRequestedEventArgs> ExecutionPatternRequested;
		bool CopyExecutionPatternEnabled { get; set; }

		string Title { get; set; }

		bool QFormulaButtonVisible { get; set; }
		string QFormulaButtonText { get; set; }
		bool ApplyToAllTradingInterfacesVisible { get; set; }
		bool ApplyToAllTradingInterfacesChecked { get; set; }
		bool ChangeQFormulaDefaultsVisible { get; set; }
		bool ChangeQFormulaDefaultsChecked { get; set; }
	}
}
