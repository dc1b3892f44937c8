/*
 * Declares the IUnknown-based COM contract a host uses to drive a monitor: register or drop a
 * callback, add charts, studies and columns, and pass on changes such as display format,
 * recalculation mode and strategy color.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapperContract
{
	[ComVisible(true)]
    [Guid("D7896979-64D0-4069-98E8-DA73E81FBB0E")]
    [InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	public interface IMonitorAx
	{
        void SetCallback(IMonitorAxCallback callback);
		void ResetCallback();
		void AddChart([MarshalAs(UnmanagedType.IUnknown)]object chartObject);
		/// <summary>
		/// Chart, study and bar spec objects cross as raw IUnknown pointers, so their types are not
		/// fixed here; the flag is marshalled as a VARIANT_BOOL.
		/// </summary>
		void AddStudy(string symbol, [MarshalAs(UnmanagedType.IUnknown)]
                                     object studyObject, [MarshalAs(UnmanagedType.IUnknown)] 
                                     object barBuildSpecObject, [MarshalAs(UnmanagedType.VariantBool)]
                                     bool useGlobalRecalculationMode);
        void AddStudy(Guid studyTypeId);
        void OnQFormulaDisplayFormatChanged();
        void RemoveStudy(Guid studyTypeId);
        void OnGlobalRecalculationModeChanged();
        void ChangeOrCreateColumn(Guid chartType);
        Guid GetCurrentlySelectedColumn();
        Guid PreferenceInstanceId { get; }
        string GroupName { get; }
        void OpenVisualParametersDialog();
        void OnSyntheticStrategyColorChanged();
	}
}
