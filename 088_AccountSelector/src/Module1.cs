/*
 * Connects native MFC-style documents and views to managed .NET objects for the RFQ and
 * forward-curve screens through static helpers that work on raw pointers into native memory.
 * Several record types keep a GCHandle as an Int64 in their first eight bytes. An Alloc or Create
 * helper fills that slot, Get and Set helpers read or replace the handle's target, and a Free
 * helper releases the handle and zeroes the slot, so calls must follow that order. Owning-pointer
 * records are moved by copying the pointer out of the source and zeroing the source, and released
 * by freeing any contained handle before deleting the native block. Document and view factories
 * allocate fixed-size blocks and construct them inside a try/finally that returns the memory if
 * construction throws, and forward-curve document operations reach their view through a
 * runtime-class downcast that turns the operation into a no-op when it fails.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Security;

using Microsoft.VisualC.MFC;

using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Framework.Service.MetricsContract;

using DotNet;
using DotNet.MetricReporter;
using DotNet.ComponentManager;
using DotNet.SystemMessageSender;
using DotNet.OPTProviderAccessor;
using DotNet.ExpressionResolutionManager;

using QUAREVIACommon.DotNet;
using QUAREVIACommon.DotNet.Threading;
using QUAREVIACommon.DotNet.Utils;

using MonitorTradeLink;

internal partial class Module1
{
	/// <summary>
	/// Releases the 16-byte block only when _Dealloc is true; with false the call does nothing and
	/// the memory stays with the caller.
	/// </summary>
	internal unsafe static void ReleaseAdeBlock(std.ade* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			delete((void *)self, 16UL);
		}
	}
	
	/// <summary>
	/// Same 16-byte conditional release as ReleaseAdeBlock, for std.adc.
	/// </summary>
	internal unsafe static void ReleaseAdcBlock(std.adc* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			delete((void *)self, 16UL);
		}
	}
	
	/// <summary>
	/// Same 16-byte conditional release, for std.adb.
	/// </summary>
	internal unsafe static void ReleaseAdbBlock(std.adb* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			delete((void *)self, 16UL);
		}
	}
	
	/// <summary>
	/// Does no copying itself; both pointers go straight to jau.
	/// </summary>
	internal unsafe static void CopyLaunchInfoHints(CTRILaunchInfoHints* _Obj, CTRILaunchInfoHints* source)
	{
		jau(_Obj, source);
	}
	
	/// <summary>
	/// Always returns null without reading self; the two type_info overloads below also ignore
	/// their typeInfo argument.
	/// </summary>
	internal unsafe static void* GetNullAdnPointer(boost.detail.adn* self)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAdnInterface(boost.detail.adn* self, type_info* typeInfo)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAdnTypeInfo(boost.detail.adn* self, type_info* typeInfo)
	{
		return null;
	}
	
	/// <summary>
	/// Empty override: nothing is drawn through the supplied CDC.
	/// </summary>
	internal unsafe static void OnDrawWinFormsView(CWinFormsView* self, CDC* dc)
	{
		
	}
	
	/// <summary>
	/// Reinterprets self as a CWnd and hands it to olq.
	/// </summary>
	internal unsafe static void ReleaseWindow(ks* self)
	{
		olq((CWnd *)self);
	}
	
	/// <summary>
	/// Allocates 704 bytes and constructs the view in place with kbl. constructed becomes true only
	/// after kbl returns, or when the allocation gave null. If kbl throws, the finally block still
	/// sees false and returns the buffer through FreeMemory. A null allocation yields a null result
	/// instead of an exception.
	/// </summary>
	internal unsafe static CObject* CreateActiveRfqView()
	{
		ActiveRfqView* buffer;
		ActiveRfqView* activeRfqView;
		System.Boolean constructed;
		buffer = (ActiveRfqView*)@new(704UL);
		constructed = false;
		try
		{
			if (buffer != null)
			{
				activeRfqView = kbl(buffer);
				constructed = true;
			}
			else
			{
				activeRfqView = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				// Reached only on the exceptional path; after the buffer is released the exception
				// keeps propagating to the caller.
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&FreeMemory), buffer);
			}
		}
		return (CObject*)activeRfqView;
	}
	
	/// <summary>
	/// Returns olp(), the same call GetForwardCurveViewClass makes.
	/// </summary>
	internal unsafe static CRuntimeClass* GetActiveRfqViewClass()
	{
		return olp();
	}
	
	/// <summary>
	/// The row argument is not read; every call requests the lvuOnFocus linked-view update through
	/// kcd.
	/// </summary>
	internal unsafe static void OnRfqRowUpdated(ActiveRfqView* self, QUAREVIA.Market.UI.ActiveRfq.RfqDataSet.RfqListRow i_row)
	{
		kcd(self, LinkedViewUpdate.lvuOnFocus);
	}
	
	/// <summary>
	/// Unhooks two events and then disposes the control held by the record's GCHandle. The handler
	/// object is rebuilt with kch from the pointer stored in self's first eight bytes and that
	/// pointer plus 656. -= removes a delegate only when its target and method equal the subscribed
	/// one, so if kch yields a different instance the removal silently does nothing.
	/// </summary>
	internal unsafe static void DetachRfqListHandlers(ac.Layouts.LayoutBlock8B* self, RecordAcc* i_control)
	{
		QUAREVIA.Market.UI.ActiveRfq.ActiveRfqListControl activeRfqListControl;
		QUAREVIA.Market.UI.ActiveRfq.ActiveRfqListControl secondControl;
		System.Int64 num;
		activeRfqListControl = GetActiveRfqListControl(i_control);
		System.Action<QUAREVIA.Market.UI.ActiveRfq.RfqDataSet.RfqListRow> respondHandler = kch((*(System.Int64*)self + 656L), (*(System.Int64*)self)).OnRespondButtonHit;
		activeRfqListControl.RespondButtonHit -= respondHandler;
		num = *(System.Int64*)self;
		secondControl = GetActiveRfqListControl(i_control);
		System.Action<QUAREVIA.Market.UI.ActiveRfq.RfqDataSet.RfqListRow> rowChangedHandler = kch((num + 656L), num).OnCurrentRowChanged;
		secondControl.CurrentRowChanged -= rowChangedHandler;
		// Dispose runs only after both handlers have been removed. A handle whose target was never
		// set yields null, and the dispose step is skipped.
		QUAREVIA.Market.UI.ActiveRfq.ActiveRfqListControl targetControl = GetRfqListControlTarget(i_control);
		if (targetControl != null)
		{
			targetControl.Dispose();
		}
	}
	
	/// <summary>
	/// Converts the Int64 in the record's first eight bytes back into a GCHandle and casts its
	/// target. The slot must hold a handle from AllocRfqListGcHandle that has not been freed, and
	/// the cast throws if the target is some other type.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static QUAREVIA.Market.UI.ActiveRfq.ActiveRfqListControl GetRfqListControlTarget(RecordAcc* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		return (QUAREVIA.Market.UI.ActiveRfq.ActiveRfqListControl)gCHandle.Target;
	}
	
	/// <summary>
	/// Changes the target of the handle that already exists instead of allocating a new one, so the
	/// value stored in the slot does not change; returns self for chaining.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static RecordAcc* SetRfqListControlTarget(RecordAcc* self, QUAREVIA.Market.UI.ActiveRfq.ActiveRfqListControl t)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		gCHandle.Target = t;
		return self;
	}
	
	/// <summary>
	/// Frees the handle and writes 0 into the slot; the record's own memory is not released here.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeRfqListGcHandle(RecordAcc* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		gCHandle.Free();
		*(System.Int64*)self = 0L;
	}
	
	/// <summary>
	/// Allocates a normal (strong) handle with no target and stores it in the first eight bytes.
	/// Until SetRfqListControlTarget runs, GetRfqListControlTarget returns null. Returns self.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static RecordAcc* AllocRfqListGcHandle(RecordAcc* self)
	{
		IntPtr intPtr;
		intPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(System.Int64*)self = (System.Int64)intPtr;
		return self;
	}
	
	/// <summary>
	/// Same free-then-zero sequence as FreeRfqListGcHandle, for RecordLu.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeGcHandleLu(RecordLu* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		gCHandle.Free();
		*(System.Int64*)self = 0L;
	}
	
	/// <summary>
	/// Same read-and-cast as GetRfqListControlTarget, here for a CWinFormsEventsHelper held in a
	/// RecordLv.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static CWinFormsEventsHelper GetEventsHelperTarget(RecordLv* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		return (CWinFormsEventsHelper)gCHandle.Target;
	}
	
	/// <summary>
	/// Body is identical to GetEventsHelperTarget.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static CWinFormsEventsHelper GetEventsHelperTargetAlt(RecordLv* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		return (CWinFormsEventsHelper)gCHandle.Target;
	}
	
	/// <summary>
	/// Frees the RecordKt handle and zeroes its slot; pairs with AllocGcHandleKt.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeGcHandleKt(RecordKt* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		gCHandle.Free();
		*(System.Int64*)self = 0L;
	}
	
	/// <summary>
	/// Stores an empty strong handle for RecordKt and returns self.
	/// </summary>
	[DebuggerStepThrough]
	[SecuritySafeCritical]
	internal unsafe static RecordKt* AllocGcHandleKt(RecordKt* self)
	{
		IntPtr intPtr;
		intPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(System.Int64*)self = (System.Int64)intPtr;
		return self;
	}
	
	/// <summary>
	/// Returns the delegate_proxy_type held in the RecordNo handle; GetDelegateProxyAlt has the
	/// same body. Lifecycle: AllocDelegateProxyHandle, then SetDelegateProxy, then any reads, and
	/// FreeDelegateProxyHandle last.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static ActiveRfqView.delegate_proxy_type GetDelegateProxy(RecordNo* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		return (ActiveRfqView.delegate_proxy_type)gCHandle.Target;
	}
	
	[SecuritySafeCritical]
	internal unsafe static ActiveRfqView.delegate_proxy_type GetDelegateProxyAlt(RecordNo* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		return (ActiveRfqView.delegate_proxy_type)gCHandle.Target;
	}
	
	/// <summary>
	/// Replaces the target of the allocated handle. The strong handle keeps the proxy reachable for
	/// the garbage collector until the target is replaced or the handle is freed.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static RecordNo* SetDelegateProxy(RecordNo* self, ActiveRfqView.delegate_proxy_type t)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		gCHandle.Target = t;
		return self;
	}
	
	/// <summary>
	/// After this call the slot holds 0, so no further Get or Set may use the record until it is
	/// allocated again.
	/// </summary>
	[DebuggerStepThrough]
	[SecurityCritical]
	internal unsafe static void FreeDelegateProxyHandle(RecordNo* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		gCHandle.Free();
		*(System.Int64*)self = 0L;
	}
	
	[SecuritySafeCritical]
	[DebuggerStepThrough]
	internal unsafe static RecordNo* AllocDelegateProxyHandle(RecordNo* self)
	{
		IntPtr intPtr;
		intPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(null);
		*(System.Int64*)self = (System.Int64)intPtr;
		return self;
	}
	
	/// <summary>
	/// Forwards the procedure block to kbp and reports 0 whatever kbp does; ReleaseProcedureY and
	/// ReleaseProcedureAg follow the same pattern with kbz and kcb.
	/// </summary>
	internal unsafe static int ReleaseRfqProcedure(void* i_procedure)
	{
		kbp((z.Layouts.LayoutBlock8A *)i_procedure);
		return 0;
	}
	
	internal unsafe static int ReleaseProcedureY(void* i_procedure)
	{
		kbz((y.Layouts.LayoutBlock40 *)i_procedure);
		return 0;
	}
	
	internal unsafe static int ReleaseProcedureAg(void* i_procedure)
	{
		kcb((ag.Layouts.LayoutBlock16 *)i_procedure);
		return 0;
	}
	
	internal unsafe static void ReleaseAehBlock(std.aeh* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
	{
		if (_Dealloc)
		{
			delete((void *)self, 16UL);
		}
	}
	
	/// <summary>
	/// Wraps the managed component manager in a CDotNetObjectWrapper and stores a strong GCHandle
	/// to that wrapper in self's first eight bytes. The wrapper stays alive until
	/// FreeComponentManagerGcHandle runs, and GetComponentManagerWrapper and
	/// GetComponentManagerObject read it back.
	/// </summary>
	internal unsafe static CComponentManagerHandle* CreateComponentManagerHandle(CComponentManagerHandle* self, ComponentManagerAx @object)
	{
		IntPtr intPtr;
		intPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(new CDotNetObjectWrapper<ComponentManagerAx>(@object));
		*(System.Int64*)self = (System.Int64)intPtr;
		return self;
	}
	
	/// <summary>
	/// Same wrapping for an IMetricReporter; paired with GetMetricReporterWrapper and
	/// FreeMetricReporterGcHandle.
	/// </summary>
	internal unsafe static CMetricReporterHandle* CreateMetricReporterHandle(CMetricReporterHandle* self, IMetricReporter @object)
	{
		IntPtr intPtr;
		intPtr = (IntPtr)System.Runtime.InteropServices.GCHandle.Alloc(new CDotNetObjectWrapper<IMetricReporter>(@object));
		*(System.Int64*)self = (System.Int64)intPtr;
		return self;
	}
	
	/// <summary>
	/// Passes the builder to oin as a CLog; WriteAxConstructorLog does the same for CAxConstructor.
	/// </summary>
	internal unsafe static void WriteExpressionBuilderLog(CExpressionResolutionManagerAxBuilder* self)
	{
		oin((CLog *)self);
	}
	
	/// <summary>
	/// Takes the pointer out of _Right, zeroes _Right, then writes the pointer into self's slot
	/// directly. Because x is read before the zeroing, self equal to _Right still ends holding the
	/// pointer: x is read, the slot is set to 0, and x is written back.
	/// </summary>
	internal unsafe static std.ze* MoveAssignInvocator(std.ze* self, std.ze* _Right)
	{
		CInvocator* x;
		x = (CInvocator*)(*(System.Int64*)_Right);
		*(System.Int64*)_Right = 0L;
		*(System.Int64*)self = (System.Int64)x;
		return self;
	}
	
	/// <summary>
	/// Same take-zero-store move, for a CSpreadMatrixManager pointer.
	/// </summary>
	internal unsafe static std.aen* MoveAssignSpreadMatrix(std.aen* self, std.aen* _Right)
	{
		CSpreadMatrixManager* x;
		x = (CSpreadMatrixManager*)(*(System.Int64*)_Right);
		*(System.Int64*)_Right = 0L;
		*(System.Int64*)self = (System.Int64)x;
		return self;
	}
	
	/// <summary>
	/// Same move, for a CDomain pointer.
	/// </summary>
	internal unsafe static std.aeo* MoveAssignDomain(std.aeo* self, std.aeo* _Right)
	{
		CDomain* x;
		x = (CDomain*)(*(System.Int64*)_Right);
		*(System.Int64*)_Right = 0L;
		*(System.Int64*)self = (System.Int64)x;
		return self;
	}
	
	/// <summary>
	/// A zero slot means nothing is owned and nothing happens. Otherwise the GCHandle stored inside
	/// the 8-byte handle block is freed first, because that slot lives in the block, and then the
	/// block is deleted. self's own slot keeps the old address.
	/// </summary>
	internal unsafe static void ReleaseMetricReporterPointer(std.aeq* self)
	{
		System.UInt64 num;
		CMetricReporterHandle* cMetricReporterHandlePtr;
		num = (System.UInt64)(*(System.Int64*)self);
		if (num != 0UL)
		{
			cMetricReporterHandlePtr = (CMetricReporterHandle*)num;
			FreeMetricReporterGcHandle((RecordAey *)cMetricReporterHandlePtr);
			delete((void *)cMetricReporterHandlePtr, 8UL);
		}
	}
	
	/// <summary>
	/// Same order for a CComponentManagerHandle: free the contained handle, then delete the 8-byte
	/// block.
	/// </summary>
	internal unsafe static void ReleaseComponentManagerPointer(std.aep* self)
	{
		System.UInt64 num;
		CComponentManagerHandle* cComponentManagerHandlePtr;
		num = (System.UInt64)(*(System.Int64*)self);
		if (num != 0UL)
		{
			cComponentManagerHandlePtr = (CComponentManagerHandle*)num;
			FreeComponentManagerGcHandle((RecordAfa *)cComponentManagerHandlePtr);
			delete((void *)cComponentManagerHandlePtr, 8UL);
		}
	}
	
	/// <summary>
	/// Frees the handle to the wrapper and zeroes the slot; nothing is called on the wrapped
	/// reporter.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeMetricReporterGcHandle(RecordAey* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		gCHandle.Free();
		*(System.Int64*)self = 0L;
	}
	
	/// <summary>
	/// Runs olt on the factory before deleting its 40-byte block; a zero slot is skipped.
	/// </summary>
	internal unsafe static void ReleaseComponentsFactory(std.aet* self)
	{
		System.UInt64 num;
		CComponentsFactory* cComponentsFactoryPtr;
		num = (System.UInt64)(*(System.Int64*)self);
		if (num != 0UL)
		{
			cComponentsFactoryPtr = (CComponentsFactory*)num;
			olt(cComponentsFactoryPtr);
			delete((void *)cComponentsFactoryPtr, 40UL);
		}
	}
	
	/// <summary>
	/// Component-manager counterpart of FreeMetricReporterGcHandle.
	/// </summary>
	[SecurityCritical]
	[DebuggerStepThrough]
	internal unsafe static void FreeComponentManagerGcHandle(RecordAfa* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		gCHandle.Free();
		*(System.Int64*)self = 0L;
	}
	
	/// <summary>
	/// Takes and zeroes like MoveAssignSpreadMatrix, but passes the pointer to kfv instead of
	/// writing self's slot directly.
	/// </summary>
	internal unsafe static std.aen* MoveAssignSpreadMatrixReset(std.aen* self, std.aen* _Right)
	{
		CSpreadMatrixManager* x;
		x = (CSpreadMatrixManager*)(*(System.Int64*)_Right);
		*(System.Int64*)_Right = 0L;
		kfv(self, x);
		return self;
	}
	
	/// <summary>
	/// Plain take-zero-store move for a CComponentsFactory pointer.
	/// </summary>
	internal unsafe static std.aet* MoveAssignComponentsFactory(std.aet* self, std.aet* _Right)
	{
		CComponentsFactory* x;
		x = (CComponentsFactory*)(*(System.Int64*)_Right);
		*(System.Int64*)_Right = 0L;
		*(System.Int64*)self = (System.Int64)x;
		return self;
	}
	
	/// <summary>
	/// Takes and zeroes _Right, then hands the pointer to kft instead of storing it directly.
	/// </summary>
	internal unsafe static std.aev* MoveAssignSystemMessageSenderReset(std.aev* self, std.aev* _Right)
	{
		CSystemMessageSender* x;
		x = (CSystemMessageSender*)(*(System.Int64*)_Right);
		*(System.Int64*)_Right = 0L;
		kft(self, x);
		return self;
	}
	
	/// <summary>
	/// Plain take-zero-store move for a CSystemMessageSender pointer.
	/// </summary>
	internal unsafe static std.aev* MoveAssignSystemMessageSender(std.aev* self, std.aev* _Right)
	{
		CSystemMessageSender* x;
		x = (CSystemMessageSender*)(*(System.Int64*)_Right);
		*(System.Int64*)_Right = 0L;
		*(System.Int64*)self = (System.Int64)x;
		return self;
	}
	
	/// <summary>
	/// Takes and zeroes _Right, then hands the pointer to kfs.
	/// </summary>
	internal unsafe static std.aex* MoveAssignOptProviderReset(std.aex* self, std.aex* _Right)
	{
		COPTProviderAccessor* x;
		x = (COPTProviderAccessor*)(*(System.Int64*)_Right);
		*(System.Int64*)_Right = 0L;
		kfs(self, x);
		return self;
	}
	
	/// <summary>
	/// Plain take-zero-store move for a COPTProviderAccessor pointer.
	/// </summary>
	internal unsafe static std.aex* MoveAssignOptProvider(std.aex* self, std.aex* _Right)
	{
		COPTProviderAccessor* x;
		x = (COPTProviderAccessor*)(*(System.Int64*)_Right);
		*(System.Int64*)_Right = 0L;
		*(System.Int64*)self = (System.Int64)x;
		return self;
	}
	
	/// <summary>
	/// Writes the new pointer into the slot before tearing down the old one. Example: the slot
	/// holds A and _Ptr is B; the slot becomes B, then olt(A) runs and A's 40 bytes are deleted.
	/// When the old pointer is null, only the store happens.
	/// </summary>
	internal unsafe static void ResetComponentsFactory(std.aet* self, CComponentsFactory* _Ptr)
	{
		CComponentsFactory* cComponentsFactoryPtr;
		cComponentsFactoryPtr = (CComponentsFactory*)(*(System.Int64*)self);
		*(System.Int64*)self = (System.Int64)_Ptr;
		if (cComponentsFactoryPtr != null)
		{
			olt(cComponentsFactoryPtr);
			delete((void *)cComponentsFactoryPtr, 40UL);
		}
	}
	
	/// <summary>
	/// Returns true without inspecting self.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static System.Boolean IsSpreadMatrixValid(CSpreadMatrixManager* self)
	{
		return true;
	}
	
	/// <summary>
	/// Reads the wrapper through the handle slot and returns the object it wraps; the slot must
	/// still hold a live handle.
	/// </summary>
	internal unsafe static ComponentManagerAx GetComponentManagerObject(DotNet.Cli.ael* self)
	{
		return GetComponentManagerWrapper((RecordAfa *)self).GetObject();
	}
	
	/// <summary>
	/// Reads the handle pointer from the record and passes it on. A null pointer is accepted,
	/// because DestroyMetricReporterHandle checks for it.
	/// </summary>
	internal unsafe static void ReleaseMetricReporterHandle(boost.afn* self)
	{
		DestroyMetricReporterHandle((CMetricReporterHandle*)(*(System.Int64*)self));
	}
	
	/// <summary>
	/// Reads the factory pointer from the record and destroys it through DestroyComponentsFactory;
	/// a null pointer is a no-op there.
	/// </summary>
	internal unsafe static void ReleaseComponentsFactoryHandle(boost.afj* self)
	{
		DestroyComponentsFactory((CComponentsFactory*)(*(System.Int64*)self));
	}
	
	/// <summary>
	/// Reads the handle pointer from the record and destroys it through
	/// DestroyComponentManagerHandle; a null pointer is a no-op there.
	/// </summary>
	internal unsafe static void ReleaseComponentManagerHandle(boost.afi* self)
	{
		DestroyComponentManagerHandle((CComponentManagerHandle*)(*(System.Int64*)self));
	}
	
	/// <summary>
	/// Null is a no-op. Otherwise the contained GCHandle is freed before the 8-byte block that
	/// holds it is deleted.
	/// </summary>
	internal unsafe static void DestroyMetricReporterHandle(CMetricReporterHandle* x)
	{
		if (x != null)
		{
			FreeMetricReporterGcHandle((RecordAey *)x);
			delete((void *)x, 8UL);
		}
	}
	
	/// <summary>
	/// Null is a no-op. Otherwise olt runs before the 40-byte block is deleted.
	/// </summary>
	internal unsafe static void DestroyComponentsFactory(CComponentsFactory* x)
	{
		if (x != null)
		{
			olt(x);
			delete((void *)x, 40UL);
		}
	}
	
	internal unsafe static void DestroyComponentManagerHandle(CComponentManagerHandle* x)
	{
		if (x != null)
		{
			FreeComponentManagerGcHandle((RecordAfa *)x);
			delete((void *)x, 8UL);
		}
	}
	
	/// <summary>
	/// Returns the wrapper object, not the reporter inside it.
	/// </summary>
	[SecuritySafeCritical]
	internal unsafe static CDotNetObjectWrapper<IMetricReporter> GetMetricReporterWrapper(RecordAey* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		return (CDotNetObjectWrapper<IMetricReporter>)gCHandle.Target;
	}
	
	[SecuritySafeCritical]
	internal unsafe static CDotNetObjectWrapper<ComponentManagerAx> GetComponentManagerWrapper(RecordAfa* self)
	{
		IntPtr intPtr;
		System.Runtime.InteropServices.GCHandle gCHandle;
		intPtr = new IntPtr(*(System.Int64*)self);
		gCHandle = (System.Runtime.InteropServices.GCHandle)intPtr;
		return (CDotNetObjectWrapper<ComponentManagerAx>)gCHandle.Target;
	}
	
	/// <summary>
	/// Passes the net-change type to ong as its CurveTypeSpec base; ApplyCurveTypeForward and
	/// ApplyCurveTypeYield do the same for their types.
	/// </summary>
	internal unsafe static void ApplyNetChangeCurveType(ForwardCurve.CurveTypeNetChange* self)
	{
		ong((ForwardCurve.CurveTypeSpec*)self);
	}
	
	/// <summary>
	/// Returns one(), while GetForwardCurveDocRuntimeClass returns ocr().
	/// </summary>
	internal unsafe static CRuntimeClass* GetForwardCurveDocClass()
	{
		return one();
	}
	
	/// <summary>
	/// Same allocate-construct-cleanup pattern as CreateActiveRfqView, with a 1656-byte block
	/// constructed by khx.
	/// </summary>
	internal unsafe static CObject* CreateForwardCurveDoc()
	{
		CForwardCurveDoc* buffer;
		CForwardCurveDoc* cForwardCurveDocPtr;
		System.Boolean constructed;
		buffer = (CForwardCurveDoc*)@new(1656UL);
		constructed = false;
		try
		{
			if (buffer != null)
			{
				cForwardCurveDocPtr = khx(buffer);
				constructed = true;
			}
			else
			{
				cForwardCurveDocPtr = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&FreeMemory), buffer);
			}
		}
		return (CObject*)cForwardCurveDocPtr;
	}
	
	internal unsafe static CRuntimeClass* GetForwardCurveDocRuntimeClass()
	{
		return ocr();
	}
	
	/// <summary>
	/// Reinterprets self as std.agl and forwards it to DestroyCurveNodeSetB.
	/// </summary>
	internal unsafe static void DestroyForwardCurveList(std.afz* self)
	{
		DestroyCurveNodeSetB((std.agl*)self);
	}
	
	/// <summary>
	/// Reinterprets self as std.agj and forwards it to DestroyCurveNodeSetA.
	/// </summary>
	internal unsafe static void DestroyForwardCurveSet(std.aga* self)
	{
		DestroyCurveNodeSetA((std.agj*)self);
	}
	
	internal unsafe static void ApplyCurveTypeForward(ForwardCurve.CurveTypeForward* self)
	{
		ong((ForwardCurve.CurveTypeSpec*)self);
	}
	
	internal unsafe static void ApplyCurveTypeYield(ForwardCurve.CurveTypeYield* self)
	{
		ong((ForwardCurve.CurveTypeSpec*)self);
	}
	
	/// <summary>
	/// Gets the document's view through ohs and keeps it only if AfxDynamicDownCast accepts it as
	/// the kri() runtime class. Any other view, or no view, makes the launch a no-op. i_bUpdateNow
	/// reaches ksg unchanged.
	/// </summary>
	internal unsafe static void LaunchForwardCurveView(CForwardCurveDoc* self, LaunchInfo* i_pLaunchInfo, System.Int32 i_bUpdateNow)
	{
		CView* cViewPtr;
		CForwardCurveView* cForwardCurveViewPtr1;
		cViewPtr = ohs((NativeDocument *)self);
		cForwardCurveViewPtr1 = (CForwardCurveView*)((CObject*)AfxDynamicDownCast(kri(), (CObject*)cViewPtr));
		if (cForwardCurveViewPtr1 != null)
		{
			ksg(cForwardCurveViewPtr1, i_pLaunchInfo, i_bUpdateNow);
		}
	}
	
	/// <summary>
	/// Same lookup and downcast; kup runs only when the downcast succeeds.
	/// </summary>
	internal unsafe static void RefreshForwardCurveView(CForwardCurveDoc* self)
	{
		CView* cViewPtr;
		CForwardCurveView* cForwardCurveViewPtr1;
		cViewPtr = ohs((NativeDocument *)self);
		cForwardCurveViewPtr1 = (CForwardCurveView*)((CObject*)AfxDynamicDownCast(kri(), (CObject*)cViewPtr));
		if (cForwardCurveViewPtr1 != null)
		{
			kup(cForwardCurveViewPtr1);
		}
	}
	
	/// <summary>
	/// Tests the downcast, then fetches and downcasts the view a second time for the ktn call
	/// instead of reusing the first result.
	/// </summary>
	internal unsafe static void ApplyCurveColorToView(CForwardCurveDoc* self, QUAREVIAColorDlg* i_pDlgColor)
	{
		CView* cViewPtr;
		cViewPtr = ohs((NativeDocument *)self);
		if ((CObject*)AfxDynamicDownCast(kri(), (CObject*)cViewPtr) != null)
		{
			cViewPtr = ohs((NativeDocument *)self);
			ktn((CForwardCurveView*)((CObject*)AfxDynamicDownCast(kri(), (CObject*)cViewPtr)), i_pDlgColor);
		}
	}
	
	/// <summary>
	/// Passes self to oms as its CurvePointContinuationSpec base; the standard and active
	/// continuation helpers at the end do the same.
	/// </summary>
	internal unsafe static void ApplyNoContinuation(ForwardCurve.CurvePointNoContinuation* self)
	{
		oms((ForwardCurve.CurvePointContinuationSpec*)self);
	}
	
	/// <summary>
	/// kuo runs only when the downcast finds a forward-curve view. oju on the document runs in
	/// every case, and its result is returned.
	/// </summary>
	internal unsafe static System.Int32 CloseForwardCurveView(CForwardCurveDoc* self)
	{
		CView* cViewPtr;
		CForwardCurveView* cForwardCurveViewPtr1;
		cViewPtr = ohs((NativeDocument *)self);
		cForwardCurveViewPtr1 = (CForwardCurveView*)((CObject*)AfxDynamicDownCast(kri(), (CObject*)cViewPtr));
		if (cForwardCurveViewPtr1 != null)
		{
			kuo(cForwardCurveViewPtr1);
		}
		return oju((NativeDocument *)self);
	}
	
	/// <summary>
	/// Passes the same address to kld under two types; DestroyCurveNodeSetB and
	/// DestroyCurveNodeSetC follow this pattern with klf and klh.
	/// </summary>
	internal unsafe static void DestroyCurveNodeSetA(std.agj* self)
	{
		kld((std.agv*)self, (std.ahb*)self);
	}
	
	internal unsafe static void DestroyCurveNodeSetB(std.agl* self)
	{
		klf((std.agx*)self, (std.ahc*)self);
	}
	
	internal unsafe static void DestroyCurveNodeSetC(std.agg* self)
	{
		klh((std.agt*)self, (std.ahd*)self);
	}
	
	internal unsafe static void DestroyCurveListNodes(std.afx* self)
	{
		klp(self);
	}
	
	internal unsafe static void DestroyCurveBuffer(std.mo* self)
	{
		klr(self);
	}
	
	/// <summary>
	/// Stores only the node pointer in the iterator's first eight bytes; _Plist is not kept.
	/// </summary>
	internal unsafe static std.afq* InitCurveIterator(std.afq* self, std.agu* _Pnode, std.agv* _Plist)
	{
		*(System.Int64*)self = (System.Int64)_Pnode;
		return self;
	}
	
	internal unsafe static std.afr* InitCurveIteratorAlt(std.afr* self, std.agw* _Pnode, std.agx* _Plist)
	{
		*(System.Int64*)self = (System.Int64)_Pnode;
		return self;
	}
	
	/// <summary>
	/// Releases 32 bytes through iwt; the allocator argument is not read.
	/// </summary>
	internal unsafe static void FreeCurveBuffer32(std.ahd* _Al, std.ags* _Ptr)
	{
		iwt((void *)_Ptr, 32UL);
	}
	
	/// <summary>
	/// Overwrites the slot with knk's result without reading the previous value; the B and C
	/// variants do the same with knl and knm.
	/// </summary>
	internal unsafe static void ResetCurveNodeSetA(std.agj* self)
	{
		*(System.Int64*)self = (System.Int64)knk((std.ahb*)self);
	}
	
	internal unsafe static void ResetCurveNodeSetB(std.agl* self)
	{
		*(System.Int64*)self = (System.Int64)knl((std.ahc*)self);
	}
	
	internal unsafe static void ResetCurveNodeSetC(std.agg* self)
	{
		*(System.Int64*)self = (System.Int64)knm((std.ahd*)self);
	}
	
	/// <summary>
	/// Copies the pointer value as a raw 64-bit word.
	/// </summary>
	internal unsafe static void AssignCurveNodePointer(std.ags** _Obj, std.ags** source)
	{
		*(System.Int64*)_Obj = *(System.Int64*)source;
	}
	
	internal unsafe static void AssignInt2(System.Int32* _Obj, System.Int32* source)
	{
		*_Obj = *source;
	}
	
	/// <summary>
	/// Same null-returning trio as the adn helpers, repeated for aht, ahv, ahw, ahx and ahy.
	/// </summary>
	internal unsafe static void* GetNullAhtPointer(boost.detail.aht* self)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhtInterface(boost.detail.aht* self, type_info* typeInfo)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhtTypeInfo(boost.detail.aht* self, type_info* typeInfo)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhvPointer(boost.detail.ahv* self)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhvInterface(boost.detail.ahv* self, type_info* typeInfo)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhvTypeInfo(boost.detail.ahv* self, type_info* typeInfo)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhwPointer(boost.detail.ahw* self)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhwInterface(boost.detail.ahw* self, type_info* typeInfo)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhwTypeInfo(boost.detail.ahw* self, type_info* typeInfo)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhxPointer(boost.detail.ahx* self)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhxInterface(boost.detail.ahx* self, type_info* typeInfo)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhxTypeInfo(boost.detail.ahx* self, type_info* typeInfo)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhyPointer(boost.detail.ahy* self)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhyInterface(boost.detail.ahy* self, type_info* typeInfo)
	{
		return null;
	}
	
	internal unsafe static void* GetNullAhyTypeInfo(boost.detail.ahy* self, type_info* typeInfo)
	{
		return null;
	}
	
	/// <summary>
	/// Returns a fixed constant; self is not read, and the next two methods follow the same
	/// pattern.
	/// </summary>
	internal unsafe static System.UInt64 GetCurveNodeSetMaxSize(std.agg* self)
	{
		return 576460752303423487UL;
	}
	
	internal unsafe static System.UInt64 GetCurveListMaxSize(std.afx* self)
	{
		return 384307168202282325UL;
	}
	
	internal unsafe static System.UInt64 GetCurveBufferMaxSize(std.mo* self)
	{
		return 4611686018427387903UL;
	}
	
	/// <summary>
	/// Raw 64-bit copy; the C and D variants have the same bodies as A and B.
	/// </summary>
	internal unsafe static void AssignCurveNodeIteratorA(std.agu** _Obj, std.agu** source)
	{
		*(System.Int64*)_Obj = *(System.Int64*)source;
	}
	
	internal unsafe static void AssignCurveNodeIteratorB(std.agw** _Obj, std.agw** source)
	{
		*(System.Int64*)_Obj = *(System.Int64*)source;
	}
	
	internal unsafe static void AssignCurveNodeIteratorC(std.agu** _Obj, std.agu** source)
	{
		*(System.Int64*)_Obj = *(System.Int64*)source;
	}
	
	internal unsafe static void AssignCurveNodeIteratorD(std.agw** _Obj, std.agw** source)
	{
		*(System.Int64*)_Obj = *(System.Int64*)source;
	}
	
	internal unsafe static void AssignCurveNodePointerAlt(std.ags** _Obj, std.ags** source)
	{
		*(System.Int64*)_Obj = *(System.Int64*)source;
	}
	
	/// <summary>
	/// Does nothing.
	/// </summary>
	internal unsafe static void NoOpCurveCleanup(std.aib* self)
	{
	}
	
	/// <summary>
	/// Returns a fixed constant regardless of the set's contents; the B variant does the same.
	/// </summary>
	internal unsafe static System.UInt64 GetCurveNodeSetAStride(std.agj* self)
	{
		return 209622091746699450UL;
	}
	
	internal unsafe static System.UInt64 GetCurveNodeSetBStride(std.agl* self)
	{
		return 329406144173384850UL;
	}
	
	/// <summary>
	/// Passes self to ovt as its InfoSpec base.
	/// </summary>
	internal unsafe static void ApplyNullInfoSpec(NullInfoSpec* self)
	{
		ovt((InfoSpec*)self);
	}
	
	/// <summary>
	/// Always returns CurveTimeType value 0, whatever self holds.
	/// </summary>
	internal unsafe static ForwardCurve.CurveTimeType GetNetChangeTimeType(ForwardCurve.CurveTimeAndDataSpecNetChange* self)
	{
		return 0;
	}
	
	/// <summary>
	/// Always returns OnePageUp.
	/// </summary>
	internal unsafe static ScrollBehavior GetNetChangeScrollBehavior(ForwardCurve.CurveTimeAndDataSpecNetChange* self)
	{
		return ScrollBehavior.OnePageUp;
	}
	
	/// <summary>
	/// Same allocate-construct-cleanup pattern, with a 1464-byte block constructed by krt.
	/// </summary>
	internal unsafe static CObject* CreateForwardCurveView()
	{
		CForwardCurveView* buffer;
		CForwardCurveView* cForwardCurveViewPtr;
		System.Boolean constructed;
		buffer = (CForwardCurveView*)@new(1464UL);
		constructed = false;
		try
		{
			if (buffer != null)
			{
				cForwardCurveViewPtr = krt(buffer);
				constructed = true;
			}
			else
			{
				cForwardCurveViewPtr = null;
				constructed = true;
			}
		}
		finally
		{
			if (!constructed)
			{
				___CxxCallUnwindDelDtor((delegate*<void*, void>)(&FreeMemory), buffer);
			}
		}
		return (CObject*)cForwardCurveViewPtr;
	}
	
	internal unsafe static CRuntimeClass* GetForwardCurveViewClass()
	{
		return olp();
	}
	
	/// <summary>
	/// Returns krl() without reading self.
	/// </summary>
	internal unsafe static AFX_MSGMAP* GetForwardCurveMessageMap(CForwardCurveView* self)
	{
		return krl();
	}
	
	/// <summary>
	/// Copies only bits 1, 2 and 4 into the forward-curve enum and drops any higher bit. Example:
	/// 13 (8|4|1) sets num to 1, skips bit 2, then ORs in 4, giving 5.
	/// </summary>
	internal static ForwardCurve.ButtonsState ConvertButtonsState(QUAREVIA.Market.UI.Widget.CurveBase.Com.ButtonsState i_state)
	{
		System.Int32 num;
		num = 0;
		if (((int)i_state & 1) != 0)
		{
			num = 1;
		}
		if (((int)i_state & 2) != 0)
		{
			num = num | 2;
		}
		if (((int)i_state & 4) != 0)
		{
			num = num | 4;
		}
		return (ForwardCurve.ButtonsState)num;
	}
	
	internal unsafe static void ApplyViewPreferences(ForwardCurve.ForwardCurveViewPreferences* self)
	{
		okd((tp.ViewTradingPreferences*)self);
	}
	
	internal unsafe static void DestroyTradingPreferencesA(std.ajb* self)
	{
		ClearTradingPreferencesSet((std.ajr*)self);
	}
	
	internal unsafe static void DestroyTradingPreferencesB(std.ajc* self)
	{
		ClearNodeSetB((std.ake*)self);
	}
	
	internal unsafe static void DestroyTradingPreferencesC(std.ajd* self)
	{
		ClearNodeSetC((std.akk*)self);
	}
	
	internal unsafe static void ResetCurveColorEntry(CurveColorEntrySpec* self)
	{
		nzc((ATL.cj*)self);
	}
	
	/// <summary>
	/// Compares bits 0 to 2 of the old and new states and acts only on changes. A bit that was set
	/// and is now clear calls ktb with its index, a newly set bit calls kta, and each change is
	/// followed by kvz. Example: prev 3 and new 6 give ktb(0), nothing for bit 1, kta(2), and kvz
	/// twice.
	/// </summary>
	internal unsafe static void UpdateButtonsStateChanges(CForwardCurveView* self, ForwardCurve.ButtonsState i_newButtonsState, ForwardCurve.ButtonsState i_prevButtonsState)
	{
		System.UInt64 num;
		System.Boolean wasSet;
		System.Boolean isSet;
		num = 0UL;
		while (true)
		{
			ForwardCurve.ButtonsState mask = (ForwardCurve.ButtonsState)(1 << (int)num);
			wasSet = (mask & i_prevButtonsState) != 0;
			isSet = (mask & i_newButtonsState) != 0;
			if (wasSet)
			{
				if (!isSet)
				{
					ktb(self, num);
					kvz(self);
				}
			}
			else if (isSet)
			{
				kta(self, num);
				kvz(self);
			}
			num = num + 1UL;
			// The loop stops after index 2, so exactly three bits are examined.
			if (num >= 3UL)
			{
				break;
			}
		}
	}
	
	/// <summary>
	/// Compares only the first Int32 of each element; equal values make both this method and
	/// IsFirstGreaterThanSecond return false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static System.Boolean IsFirstLessThanSecond(std.ajl* i_first, std.ajl* i_second)
	{
		return *(System.Int32*)i_first < *(System.Int32*)i_second;
	}
	
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static System.Boolean IsFirstGreaterThanSecond(std.ajl* i_first, std.ajl* i_second)
	{
		return *(System.Int32*)i_first > *(System.Int32*)i_second;
	}
	
	/// <summary>
	/// The base resize through opn runs first, then kuq.
	/// </summary>
	internal unsafe static void ResizeForwardCurveView(CForwardCurveView* self, System.UInt32 nType, System.Int32 cx, System.Int32 cy)
	{
		opn((Microsoft.VisualC.MFC.CWinFormsView *)self, nType, cx, cy);
		kuq(self);
	}
	
	/// <summary>
	/// Both this method and DisableForwardCurveView go through kvw, passing true here and false
	/// there.
	/// </summary>
	internal unsafe static void EnableForwardCurveView(CForwardCurveView* self)
	{
		kvw(self, true);
	}
	
	internal unsafe static void DisableForwardCurveView(CForwardCurveView* self)
	{
		kvw(self, false);
	}
	
	/// <summary>
	/// Calls ktp once per element with its ContractId, in array order, bounded by the array's own
	/// Length. An empty array makes no calls.
	/// </summary>
	internal unsafe static void AddContractsToView(CForwardCurveView* self, QUAREVIA.Market.UI.Widget.CurveBase.Com.Contract[] i_contracts, System.Int32 i_contractsCount)
	{
		System.Int32 num;
		num = 0;
		if (0 < (int)i_contracts.Length)
		{
			do
			{
				ktp(self, i_contracts[num].ContractId);
				num = num + 1;
			}
			while (num < (int)i_contracts.Length);
		}
	}
	
	/// <summary>
	/// Goes through ConvertButtonsState, so only bits 1, 2 and 4 of the previous state reach kui.
	/// </summary>
	internal unsafe static void RestorePreviousButtonsState(CForwardCurveView* self, QUAREVIA.Market.UI.Widget.CurveBase.Com.ButtonsState i_previousState)
	{
		ForwardCurve.ButtonsState buttonsState;
		buttonsState = ConvertButtonsState(i_previousState);
		kui(self, buttonsState);
	}
	
	/// <summary>
	/// Base activation through oos always runs first; kwe(self, 0) follows only when bActivate is
	/// nonzero.
	/// </summary>
	internal unsafe static void OnViewActivated(CForwardCurveView* self, System.Int32 bActivate, CView* pActivateView, CView* pDeactiveView)
	{
		oos((Microsoft.VisualC.MFC.CWinFormsView *)self, bActivate, pActivateView, pDeactiveView);
		if (bActivate != 0)
		{
			kwe(self, 0L);
		}
	}
	
	/// <summary>
	/// wParam and lParam are not read. kxe runs only when kts returns true, and the result is 1
	/// either way.
	/// </summary>
	internal unsafe static System.Int64 OnViewCommand(CForwardCurveView* self, System.UInt64 wParam, System.Int64 lParam)
	{
		if (kts(self))
		{
			kxe(self, 0);
		}
		return 1L;
	}
	
	/// <summary>
	/// Plain take-zero-store move for a portfolio display pane pointer.
	/// </summary>
	internal unsafe static std.ajq* MoveAssignPortfolioDisplayPane(std.ajq* self, std.ajq* _Right)
	{
		CTPPagePortfolioCurveDisplayPaneBase* x;
		x = (CTPPagePortfolioCurveDisplayPaneBase*)(*(System.Int64*)_Right);
		*(System.Int64*)_Right = 0L;
		*(System.Int64*)self = (System.Int64)x;
		return self;
	}
	
	/// <summary>
	/// Accepts only characters from 32 to 127: any value at or above 128, or below a space, fails
	/// at once. An empty string, where nzf returns 0, passes. Example: "A\t" passes 'A' (65), then
	/// tab (9) is below 32, so the result is false.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static System.Boolean IsPrintableString(ATL.cj* i_string)
	{
		System.Int32 num;
		num = 0;
		while (num < (int)nzf((ATL.ek*)i_string))
		{
			if ((uint)nwm((ATL.ek*)i_string, num) >= 128u || (int)nwm((ATL.ek*)i_string, num) < (int)' ')
			{
				return false;
			}
			num = num + 1;
		}
		return true;
	}
	
	/// <summary>
	/// The Clear helpers only forward self, sometimes under two types, to their routines.
	/// </summary>
	internal unsafe static void ClearNodeSetA(std.aka* self)
	{
		lbo(self);
	}
	
	internal unsafe static void ClearNodeSetB(std.ake* self)
	{
		lax((std.akx*)self, (std.akz*)self);
	}
	
	internal unsafe static void ClearTradingPreferencesSet(std.ajr* self)
	{
		lba((std.aks*)self, (std.alb*)self);
	}
	
	internal unsafe static void ClearNodeSetC(std.akk* self)
	{
		lbd((std.aku*)self, (std.alc*)self);
	}
	
	internal unsafe static void ClearNodeListA(std.akn* self)
	{
		lci(self);
	}
	
	internal unsafe static void ClearNodeListB(std.ako* self)
	{
		lck(self);
	}
	
	internal unsafe static void ClearNodeTreeA(std.lw* self)
	{
		lbj((std.nf*)self, (std.ng*)self);
	}
	
	/// <summary>
	/// Same logging call as WriteExpressionBuilderLog.
	/// </summary>
	internal unsafe static void WriteAxConstructorLog(CAxConstructor* self)
	{
		oin((CLog *)self);
	}
	
	internal unsafe static void ApplyStandardContinuation(ForwardCurve.CurvePointStandardContinuation* self)
	{
		oms((ForwardCurve.CurvePointContinuationSpec*)self);
	}
	
	internal unsafe static void ApplyActiveContinuation(ForwardCurve.CurvePointActiveContinuation* self)
	{
		oms((ForwardCurve.CurvePointContinuationSpec*)self);
	}
}
