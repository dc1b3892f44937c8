/*
 * Delegate types whose signatures and marshalling attributes match the control's COM events, so
 * managed events can be declared with the same shapes.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    /// <summary>
    /// Receives the previous button state, whereas the COM ButtonsStateChanged event passes a state
    /// value.
    /// </summary>
    public delegate void ButtonsStateFunctionDelegate(ButtonsState previousState);

    public delegate void ContractsEventDelegate([In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
        Contract[] contracts,
        [In] Int32 cb);

    /// <summary>
    /// Uses the same R4 points and in/out BSTR labels marshalling as the COM FormatPrices event, so
    /// the two stay compatible.
    /// </summary>
    public delegate void FormatPricesDelegate(
            Int32 contractId,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4)]
            double[] points,
            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.BStr)] 
            String[] labels,
            Int32 cb);

    public delegate void FunctionDelegate();

    public delegate void RemoveCurveDelegate(Int32 curveId);

    public delegate void StringFunctionDelegate(String contractId);

    public delegate String UpdatePointLabelDelegate(
            Int32 contractId,
            Int32 curveId);
}
