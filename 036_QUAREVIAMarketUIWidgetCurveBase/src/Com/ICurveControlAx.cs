using System;
using System.Runtime.InteropServices;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Com
{
    
    /// <summary>
    /// Dual interface, so vtable order matters: add members only at the end.
    /// </summary>
    [ComVisible(true),
    InterfaceType(ComInterfaceType.InterfaceIsDual),
    Guid(Constants.CurveControlAxInterfaceGuid)]
    public interface ICurveControlAx
    {
        /// <summary>
        /// Gets collection of contracts
        /// </summary>
        /// <returns>number of contracts</returns>
        Int32 GetContracts(
            [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Contract[] contracts,
            [In] Int32 cb);

        /// <summary>
        /// Sets collectgion of contracts
        /// </summary>
        void SetContracts(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Contract[] contracts,
            [In] Int32 cb);

        /// <summary>
        /// Resolves the contract by specified name
        /// </summary>
        void ExpandContract(
            String rawName,
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 2)]
            Contract[] contracts,
            [In] Int32 cb);

        /// <summary>
        /// Updates single contract
        /// </summary>
        void UpdateContract(
            [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)]
            Contract[] contract);

        /// <summary>
        /// Gets collection of curves
        /// </summary>
        /// <returns>number of curves</returns>
        Int32 GetCurves(
            [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Curve[] curves,
            [In] Int32 cb);

        /// <summary>
        /// Sets collection of curves
        /// </summary>
        void SetCurves(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            Curve[] curves,
            [In] Int32 cb);

        /// <summary>
        /// Updates single curve
        /// </summary>
        void UpdateCurve(
            [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)]
            Curve[] curve);

        /// <summary>
        /// Adds single curve
        /// </summary>
        void AddCurve(
            [In, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)]
            Curve[] curve);

        /// <summary>
        /// Gets single curve
        /// </summary>
        void GetCurve(
            Int32 curveId,
            [Out, MarshalAs(UnmanagedType.LPArray, SizeConst = 1)]
            Curve[] curve);

        /// <summary>
        /// Removes single curve
        /// </summary>
        void DeleteCurve(
            Int32 curveId);

        /// <summary>
        /// Sets collection of points
        /// </summary>
        void SetCurvePoint(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
            CurvePoint[] curvePoints,
            Int32 cb);

        #region Common properties

        ButtonsState Buttons
        {
            get;
            set;
        }

        void SetButtonText(
            ButtonsState button,
            String text);

        /// <summary>
        /// Gets or sets the maximum number of contracts allowed
        /// </summary>
        Int32 MaximumContracts
        {
            get;
            set;
        }

        /// <summary>
        /// Gets or sets the scale type of curves
        /// </summary>
        Manager.CurveType ScaleType
        {
            get;
            set;
        }

        #endregion

        #region Common methods

        Int32 GetColors(
            [Out, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
        ControlColor[] curves,
            [In]
        Int32 cb);

        void SetColors(
            [In, MarshalAs(UnmanagedType.LPArray, SizeParamIndex = 1)]
        ControlColor[] curves,
            [In]
        Int32 cb);

        /// <summary>
        /// Load control state from string
        /// </summary>
        /// <param name="controlState">control state to be loaded</param>
        void LoadState(
        String controlState);

        /// <summary>
        /// Save control state to string
        /// </summary>
        /// <returns>string which represents control state</returns>
        String SaveState();

        void SetAppearance(
        AppearanceStyle appearanceStyle);

        void SetShowValueBox(
            [MarshalAs(UnmanagedType.VariantBool)]
            Boolean show);

        /// <summary>
        /// The VariantBool attributes marshal these flags as VARIANT_BOOL for hosts.
        /// </summary>
        void Print(
            String deviceName,
            [MarshalAs(UnmanagedType.VariantBool)]
            Boolean landscape,
            Int32 paperSize,
            Int32 copies,
            Int32 printQuality,
            [MarshalAs(UnmanagedType.VariantBool)]
            Boolean color,
            [MarshalAs(UnmanagedType.VariantBool)]
            Boolean printOnly);
        #endregion
    }
}
