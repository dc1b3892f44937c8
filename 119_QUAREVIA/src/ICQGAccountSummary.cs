/*
 * Declares a COM interface of ten numeric queries on an account summary. Each query takes an
 * optional integer day_ and returns a double computed by the COM object. The first five queries
 * default day_ to 0 and the last five default it to 1. Omitting the argument therefore passes a
 * different value depending on the query.
 */
#pragma warning disable 1591

namespace QUAREVIA
{
    using System;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    
    
    /// <summary>
    /// Because the interface is dual, both the member order and the DispId values must match the
    /// COM definition. Reordering or renumbering members breaks the calls.
    /// </summary>
    [ComImport()]
    [TypeLibType(((short)(TypeLibTypeFlags.FHidden | TypeLibTypeFlags.FDual | TypeLibTypeFlags.FDispatchable)))]
    [Guid("43DF66EA-D9BF-4092-AEB5-63A2BE056108")]
    public interface ICQGAccountSummary
    {
        
        /// <summary>
        /// Calling Balance() with no argument sends day_ = 0 through the optional-parameter
        /// default.
        /// </summary>
        [DispId(3)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double Balance([In] [Optional] [DefaultParameterValue(0)] int day_);
        
        [DispId(4)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double MVO([In] [Optional] [DefaultParameterValue(0)] int day_);
        
        [DispId(5)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double OTE([In] [Optional] [DefaultParameterValue(0)] int day_);
        
        [DispId(6)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double NLV([In] [Optional] [DefaultParameterValue(0)] int day_);
        
        [DispId(7)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double UPL([In] [Optional] [DefaultParameterValue(0)] int day_);
        
        /// <summary>
        /// The default changes from this member on: CashExcess() with no argument sends day_ = 1,
        /// not 0.
        /// </summary>
        [DispId(8)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double CashExcess([In] [Optional] [DefaultParameterValue(1)] int day_);
        
        [DispId(9)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double InitialMargin([In] [Optional] [DefaultParameterValue(1)] int day_);
        
        [DispId(10)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double MaintenanceMargin([In] [Optional] [DefaultParameterValue(1)] int day_);
        
        [DispId(11)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double Collaterals([In] [Optional] [DefaultParameterValue(1)] int day_);
        
        /// <summary>
        /// Dispatch ids jump from 11 to 13 here, so callers binding by id must use 13 for
        /// ProfitLoss.
        /// </summary>
        [DispId(13)]
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        double ProfitLoss([In] [Optional] [DefaultParameterValue(1)] int day_);
    }
}
#pragma warning restore 1591
