/*
 * IDispatch event interface through which the ActiveX curve control raises events to its COM host.
 * Events that carry arrays pass the array with a count; SizeParamIndex = 1 points the marshaller
 * at the cb argument to size the array. Two members return data to the control: UpdatePointLabel
 * returns a string, and FormatPrices fills its labels array in place.
 */
using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    /// <summary>
    /// ActiveX control events
    /// </summary>
    /// <note>
    /// See IDL:
    /// [
    ///     Guid(IID_EventsInterface)
    /// ]
    /// dispinterface _ICurveControlAxEvents
    /// {
    /// };
    /// </note>
    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsIDispatch),
    Guid("1E8EC8D0-41F2-49b5-A1A4-4F376B792F66")]
    public interface ICurveControlAxEventSource
    {
        void ResolveMainSymbol(
            String symbol);

        /// <summary>
        /// The contracts array is both In and Out, so entries the host changes can be marshalled
        /// back to the control.
        /// </summary>
        void ContractAdded(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)] [Out]
            Contract[] contracts,
            [In] Int32 cb);

        void ContractDeleted(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Contract[] contracts,
            [In] Int32 cb);

        void ButtonsStateChanged(
            ButtonsState state);

        void DisplayChart(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Contract[] contracts,
            [In] Int32 cb);

        void AddToPortfolio(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Contract[] contracts,
            [In] Int32 cb);

        void SaveAsPortfolio(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Contract[] contracts,
            [In] Int32 cb);

        void PlaceOrder(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Contract[] contracts,
            [In] Int32 cb);

        void OpenPortfolio();

        String UpdatePointLabel(
            Int32 contractId,
            Int32 curveId);

        /// <summary>
        /// Points are marshalled element by element as R4, and labels are in/out BSTRs that the
        /// host fills. Neither array has a SizeParamIndex, so cb is the only count the two sides
        /// share.
        /// </summary>
        void FormatPrices(
            Int32 contractId,
            [In, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.R4)]
            Double[] points,
            [In, Out, MarshalAs(UnmanagedType.LPArray, ArraySubType = UnmanagedType.BStr)]
            String[] labels,
            Int32 cb);

        void RemoveCurve(
            Int32 curveId);

        void StateChanged();

        void DefaultContractAction(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Contract[] contracts,
            [In] Int32 cb);
    }
}
