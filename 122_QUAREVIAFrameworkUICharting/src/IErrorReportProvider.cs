/*
 * Shows error messages, optionally at an absolute position, and hides them.
 */
using System.Drawing;

namespace QUAREVIA.Framework.UI.Charting
{
	public interface IErrorReportProvider
	{
		void Show(string message);
		void Show(string message, Point absolutePosition);
		void Hide();
	}
}
