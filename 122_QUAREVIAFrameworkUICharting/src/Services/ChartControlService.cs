using QUAREVIA.Framework.Core.Utility;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
namespace QUAREVIA.Framework.UI.Charting.Services
{
	/// <summary>
	/// Exposes a WinForms control to chart code. The control acts as the ISynchronizeInvoke for
	/// marshalling calls onto its thread. Its client rectangle, which starts at 0,0 and excludes
	/// borders, is reported as the chart extents.
	/// </summary>
	public class ChartControlService : IChartControlService
	{
		private readonly Control _chartControl;

		public ISynchronizeInvoke SynchronizeInvoke
		{
			get
			{
				return this._chartControl;
			}
		}

		public Rectangle ChartExtents
		{
			get
			{
				return this._chartControl.ClientRectangle;
			}
		}

		internal Control ChartControl
		{
			get
			{
				return this._chartControl;
			}
		}

		public ChartControlService(Control chartControl)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(chartControl, "chartControl");
			this._chartControl = chartControl;
		}
	}
}
