/*
 * Wraps a COM account summary object whose ten methods each take a day_ argument and return a
 * double; the runtime forwards every call to the COM object by dispatch id. Five methods (Balance,
 * MVO, OTE, NLV, UPL) default day_ to 0 and the other five default it to 1, so omitting the
 * argument sends different values depending on the method.
 */
using System;
using System.Diagnostics;
using System.Runtime;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace QUAREVIA
{
    /// <summary>
    /// The Guid is the COM class id the runtime uses when an instance is created with new; no
    /// managed code backs any member.
    /// </summary>
    [ComImport, ClassInterface(ClassInterfaceType.None), Guid("B6A295C6-DAA4-4276-8BAB-413DE091051A")]
    public class QUAREVIAAccountSummaryClass : ICQGAccountSummary, QUAREVIAAccountSummary
    {
        // Methods
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DebuggerStepThrough, DispId(3)]
        public virtual extern double Balance([In] int day_ = 0);
        /// <summary>
        /// Optional defaults are compiled into the calling code, so CashExcess() sends day_ = 1
        /// while Balance() sends day_ = 0.
        /// </summary>
        [DebuggerStepThrough, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(8)]
        public virtual extern double CashExcess([In] int day_ = 1);
        [DebuggerStepThrough, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(11)]
        public virtual extern double Collaterals([In] int day_ = 1);
        [DispId(4), MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DebuggerStepThrough]
        public virtual extern double MVO([In] int day_ = 0);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(10), DebuggerStepThrough]
        public virtual extern double MaintenanceMargin([In] int day_ = 1);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DebuggerStepThrough, DispId(5)]
        public virtual extern double OTE([In] int day_ = 0);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DebuggerStepThrough, DispId(9)]
        public virtual extern double InitialMargin([In] int day_ = 1);
        [DispId(13), DebuggerStepThrough, MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime)]
        public virtual extern double ProfitLoss([In] int day_ = 1);
        /// <summary>
        /// NLV() sends day_ = 0, and the returned double is whatever the COM object computes, since
        /// the body is extern.
        /// </summary>
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DispId(6), DebuggerStepThrough]
        public virtual extern double NLV([In] int day_ = 0);
        [MethodImpl(MethodImplOptions.InternalCall, MethodCodeType=MethodCodeType.Runtime), DebuggerStepThrough, DispId(7)]
        public virtual extern double UPL([In] int day_ = 0);
    }
}
