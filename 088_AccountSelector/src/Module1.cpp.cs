/*
 * Provides the native interop glue for this module. It moves owned pointers between slots by
 * reading the source and nulling it. It tears owned objects down with a helper call and then frees
 * a fixed-size block. It keeps managed objects inside native records through GCHandle values, with
 * get, set and free helpers whose setters can dispose the object they replace. It also does
 * address-only pointer searches and returns fixed size limits. A few managed conversions handle
 * colours, Unix nanosecond times, time zones and the RFQ list control, and one method creates the
 * RFQ document.
 */
using System;
using System.Runtime.InteropServices;

using Excel2IC;

using ChartingAPI;

using DotNet;

internal partial class Module1
{
/// <summary>
/// Reinterprets the owner as the buffer type and hands it to itn, the same teardown DestroyBuffer
/// uses.
/// </summary>
internal unsafe static void DestroyOwner(std.df* self)
{
itn((std.eg*) self);
}
/// <summary>
/// Moves a parameter pointer out of _Right: it reads the pointer, nulls the source slot, then
/// passes the raw pointer with self to itp. Once the call returns, _Right no longer refers to the
/// parameter, so later destruction of _Right leaves it alone. Each MoveAssign...Parm method below
/// repeats this sequence for its own parameter subtype, upcast to StudyParmDef before itp.
/// </summary>
internal unsafe static std.dl* MoveAssignInputParm(std.dl* self, std.dm* _Right)
{
{
StudyInputParm* parm = *(StudyInputParm**) _Right;
*(StudyInputParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignValueParm(std.dl* self, std.dn* _Right)
{
{
StudyValueParm* parm = *(StudyValueParm**) _Right;
*(StudyValueParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignChoiceParm(std.dl* self, std.dp* _Right)
{
{
StudyChoiceParm* parm = *(StudyChoiceParm**) _Right;
*(StudyChoiceParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignColorParm(std.dl* self, std.dq* _Right)
{
{
StudyColorParm* parm = *(StudyColorParm**) _Right;
*(StudyColorParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignMoreParm(std.dl* self, std.dr* _Right)
{
{
StudyMoreParm* parm = *(StudyMoreParm**) _Right;
*(StudyMoreParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignColorSignalParm(std.dl* self, std.ds* _Right)
{
{
StudyColorSignalParm* parm = *(StudyColorSignalParm**) _Right;
*(StudyColorSignalParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignCheckParm(std.dl* self, std.dt* _Right)
{
{
StudyCheckParm* parm = *(StudyCheckParm**) _Right;
*(StudyCheckParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignShapeParm(std.dl* self, std.du* _Right)
{
{
StudyShapeParm* parm = *(StudyShapeParm**) _Right;
*(StudyShapeParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignDateParm(std.dl* self, std.dv* _Right)
{
{
StudyDateParm* parm = *(StudyDateParm**) _Right;
*(StudyDateParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignTimeParm(std.dl* self, std.dw* _Right)
{
{
StudyTimeParm* parm = *(StudyTimeParm**) _Right;
*(StudyTimeParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignConditionParm(std.dl* self, std.dx* _Right)
{
{
StudyConditionParm* parm = *(StudyConditionParm**) _Right;
*(StudyConditionParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignFileSelectParm(std.dl* self, std.dy* _Right)
{
{
StudyFileSelectParm* parm = *(StudyFileSelectParm**) _Right;
*(StudyFileSelectParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignBrowseButtonParm(std.dl* self, std.dz* _Right)
{
{
StudyBrowseButtonParm* parm = *(StudyBrowseButtonParm**) _Right;
*(StudyBrowseButtonParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignStringParm(std.dl* self, std.ea* _Right)
{
{
StudyStringParm* parm = *(StudyStringParm**) _Right;
*(StudyStringParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignPriceStringParm(std.dl* self, std.eb* _Right)
{
{
StudyPriceStringParm* parm = *(StudyPriceStringParm**) _Right;
*(StudyPriceStringParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static std.dl* MoveAssignInstanceIdParm(std.dl* self, std.ec* _Right)
{
{
StudyInstanceIdParm* parm = *(StudyInstanceIdParm**) _Right;
*(StudyInstanceIdParm**) _Right = null;
itp(self, (StudyParmDef*) parm);
}

return self;
}
internal unsafe static void ClearStudyList(std.ef* self)
{
iss(self);
}
internal unsafe static void DestroyBuffer(std.eg* self)
{
itn(self);
}
internal unsafe static void ReleaseVector(std.dh* self)
{
ito((std.dh*) self);
}
/// <summary>
/// Searches [_First, _Last) linearly with __std_find_trivial_8, which compares raw 8-byte values.
/// Matching is by address only, never by the contents of the definition. FindStudyOutputDef and
/// FindUserDomainAffinitive use the same approach.
/// </summary>
internal unsafe static StudyDefinition** FindStudyDefinition(StudyDefinition** _First, StudyDefinition** _Last, StudyDefinition** _Val)
{
{
StudyDefinition* target = *(StudyDefinition**) _Val;
return (StudyDefinition**) __std_find_trivial_8((void*) _First, (void*) _Last, (ulong) target);
}

}
internal unsafe static StudyOutputDef** FindStudyOutputDef(StudyOutputDef** _First, StudyOutputDef** _Last, StudyOutputDef** _Val)
{
{
StudyOutputDef* target = *(StudyOutputDef**) _Val;
return (StudyOutputDef**) __std_find_trivial_8((void*) _First, (void*) _Last, (ulong) target);
}

}
/// <summary>
/// Builds an iterator by storing the raw element pointer in its first field. _Pvector is ignored,
/// so no container link is recorded.
/// </summary>
internal unsafe static std.cq* InitOutputIterator(std.cq* self, StudyOutputDef** _Parg, std._Container_base0* _Pvector)
{
*(StudyOutputDef***) self = _Parg;
return self;
}
/// <summary>
/// Returns a fixed limit whatever self is. Every Max...Size method in this file works this way,
/// each with its own constant.
/// </summary>
internal unsafe static ulong MaxStudyListSize(std.ef* self)
{
return 2305843009213693951ul;
}
internal unsafe static std.cm* InitDefinitionIterator(std.cm* self, StudyDefinition** _Parg, std._Container_base0* _Pvector)
{
*(StudyDefinition***) self = _Parg;
return self;
}
/// <summary>
/// Frees the 16-byte block only when _Dealloc is true. With false the call does nothing and the
/// memory stays with its current owner.
/// </summary>
internal unsafe static void DeleteFmBlock(std.fm* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
{
if (_Dealloc)
{
delete((void*) self, 16ul);
}
}
internal unsafe static void DeleteFlBlock(std.fl* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
{
if (_Dealloc)
{
delete((void*) self, 16ul);
}
}
/// <summary>
/// Copies the 32 bits unchanged, so a negative int reappears as a large unsigned value: -1 becomes
/// 4294967295.
/// </summary>
internal unsafe static void AssignUInt(uint* _Obj, int* source)
{
*(int*) _Obj = *(int*) source;
}
internal unsafe static void AssignOutputDefPointer(StudyOutputDef** _Obj, StudyOutputDef** source)
{
*(StudyOutputDef***) _Obj = *(StudyOutputDef***) source;
}
internal unsafe static void AssignDefinitionPointer(StudyDefinition** _Obj, StudyDefinition** source)
{
*(StudyDefinition***) _Obj = *(StudyDefinition***) source;
}
internal unsafe static ulong MaxVectorSize(std.dh* self)
{
return 2305843009213693951ul;
}
/// <summary>
/// Both parameter destructors hand the StudyParmDef base view to iva, so subtype-specific state is
/// not touched here.
/// </summary>
internal unsafe static void DestroyInstanceIdParm(StudyInstanceIdParm* self)
{
iva((StudyParmDef*) self);
}
internal unsafe static void DestroySignalParm(StudySignalParm* self)
{
iva((StudyParmDef*) self);
}

/// <summary>
/// Placement-form delete with an empty body: memory that was constructed in place is not freed by
/// this overload.
/// </summary>
internal unsafe static void delete(void* memory, void* place, k.__clr_placement_new_t tag)
{
}
internal unsafe static ulong MaxHsSize(std.hs* self)
{
return 768614336404564650ul;
}
internal unsafe static void* AllocateBytes(ulong _Bytes)
{
if (_Bytes == 0ul) return (void*) (byte*) 0;
if (_Bytes >= 4096ul) return (void*) (byte*) ivl(_Bytes);
return @new(_Bytes);
}
internal unsafe static void DestroyQString(QString* self)
{
nzc((ATL.cj*) self);
}
internal unsafe static void FreeMemory(void* p)
{
delete((void*) (byte*) p);
}
internal unsafe static void EmptyCObjectDestructor(CObject* self)
{
}
internal unsafe static void EmptyGuidDestructor(QGuid* self)
{
}
/// <summary>
/// Forwards to iwv with a null exception, so reports raised through this path never carry exception
/// details.
/// </summary>
internal unsafe static void ReportSeverity(global::ESeverityLevel i_severity, ATL.cj* i_operatorName, ATL.cj* i_msg, [MarshalAs(UnmanagedType.U1)] bool i_systemPopup)
{
iwv(i_severity, i_operatorName, i_msg, (Exception) null, i_systemPopup);
}
/// <summary>
/// Registers iwy with _atexit_m so that it runs during the module's exit processing.
/// </summary>
internal unsafe static void RegisterAtexitHandler()
{
_atexit_m((delegate* <void>) (&iwy));
}

internal static void UnloadChartingDomain()
{
ChartingAPI.DomainHolder.Unload();
}
/// <summary>
/// Ignores the procedure argument, runs iww and reports 0.
/// </summary>
internal unsafe static int HandleProcedure(void* i_procedure)
{
iww();
return 0;
}
/// <summary>
/// Treats the first byte of the boost object as a flag and clears it. A flag that is already false
/// is left untouched.
/// </summary>
internal unsafe static void ResetFlag(boost.kg* self)
{
if (*(bool*) self)
{
*(bool*) self = false;
}
}
internal unsafe static void ClearMcContainer(std.kl* self)
{
ClearNhContainer((std.mc*) self);
}
internal unsafe static void EmptyUserCtrlDestructor(QUAREVIAUserCtrl* self)
{
}
/// <summary>
/// Passes the same address to izx under two pointer types; ClearMcContainer reaches this through a
/// cast.
/// </summary>
internal unsafe static void ClearNhContainer(std.mc* self)
{
izx((std.nh*) self, (std.ni*) self);
}
internal unsafe static void ReleaseBoostKn(boost.kn* self)
{
jac(self);
}
internal unsafe static void ClearNjContainer(std.mm* self)
{
izz((std.nj*) self, (std.nk*) self);
}
internal unsafe static void DestroyMpBuffer(std.mp* self)
{
jai((std.mp*) self);
}
internal unsafe static std.NativeValue* MoveAssignLaunchInfo(std.NativeValue* self, std.NativeValue* _Right)
{
{
LaunchInfo* info = *(LaunchInfo**) _Right;
*(LaunchInfo**) _Right = null;
*(LaunchInfo**) self = info;
return self;
}

}
/// <summary>
/// Registers a callback whose body is empty, so nothing happens at exit for this registration.
/// </summary>
internal unsafe static void RegisterAtexitHandlerTwo()
{
_atexit_m((delegate* <void>) (&EmptyAtexitCallback));
}
/// <summary>
/// Destroys the owned LaunchInfo if there is one: nzn runs first, then the 584-byte block is freed.
/// A null pointer skips both steps.
/// </summary>
internal unsafe static void DestroyLaunchInfo(std.NativeValue* self)
{
{
LaunchInfo* info = *(LaunchInfo**) self;
if ((info)!=null)
{
nzn(info);
delete((void*) (byte*) info, 584ul);
}
}
}
static internal void EmptyAtexitCallback()
{
}
/// <summary>
/// Frees the node through iwt with a fixed 48-byte size; _Al plays no part.
/// </summary>
internal unsafe static void DeallocateNx(std.ni* _Al, std.nx* _Ptr)
{
iwt((void*) (byte*) _Ptr, 48ul);
}
internal unsafe static ulong MaxMpSize(std.mp* self)
{
return 4611686018427387903ul;
}
internal unsafe static void DestroyPm(std.pm* self)
{
jbc(self);
}
internal unsafe static void DestroyMk(std.mk* self)
{
jbb((std.ns*) self, (std.po*) self);
}
internal unsafe static void EmptyRefCountDestructor(std._Ref_count_base* self)
{
}
/// <summary>
/// Frees the BSTR held in the wrapper's first field with SysFreeString. The field itself is not
/// reset and still holds the old pointer afterwards.
/// </summary>
internal unsafe static void FreeComBstr(ATL.CComBSTR* self)
{
_ = SysFreeString(*(void**) self);
}
internal unsafe static void EmptyExceptionDestructor(std.exception* exception)
{
}

internal unsafe static void delete(void* memory, void* place, j.__clr_placement_new_t tag)
{
}
internal unsafe static ulong MaxEjSize(std.ej* self)
{
return 9223372036854775807ul;
}
/// <summary>
/// Allocates one byte more than the requested capacity, then restores *_Capacity, so the caller
/// sees its original value while the block holds one extra byte. For a capacity of 15,
/// AllocateBytes receives 16 and *_Capacity reads 15 again on return. A capacity of 0 becomes a
/// 1-byte request, so it never reaches AllocateBytes' zero-size null return.
/// </summary>
internal unsafe static sbyte* AllocateStringBuffer(std.hg* _Al, ulong* _Capacity)
{
*(ulong*) _Capacity = *(ulong*) _Capacity + 1;
void* _Data = AllocateBytes(*(ulong*) _Capacity);
*(ulong*) _Capacity = *(ulong*) _Capacity - 1;
return (sbyte*) _Data;
}
internal unsafe static void AssignBytePointer(sbyte** _Obj, sbyte** source)
{
*(sbyte***) _Obj = *(sbyte***) source;
}
/// <summary>
/// Releases through jdu only when a count object exists; an empty shared_count does nothing.
/// </summary>
internal unsafe static void ReleaseSharedCount(boost.detail.shared_count* self)
{
{
boost.detail.sp_counted_base* counter = *(boost.detail.sp_counted_base**) self;
if ((counter)!=null)
{
jdu(counter);
}
}
}
internal unsafe static void EmptyBxtyDestructor(std.hf._Bxty* self)
{
}
internal unsafe static void EmptyHhDestructor(std.hh* self)
{
}
/// <summary>
/// Converts a point size into a negative height stored in the first field. The height is the point
/// size times the device's vertical pixels per inch (GetDeviceCaps index 90, LOGPIXELSY), divided
/// by 72 points per inch through MulDiv, then negated. At 96 DPI, 10 points gives MulDiv(10, 96,
/// 72) = 13, stored as -13. With no DC passed in, the screen DC is borrowed for the query.
/// </summary>
internal unsafe static void SetLogFontHeight(WTL.CLogFont* self, int nPointSize, global::HDC__* hDC)
{
global::HDC__* hDCFrom;
if (hDC!=null)
{
hDCFrom = (global::HDC__*) (byte*) hDC;
}
else
{
hDCFrom = (global::HDC__*) (byte*) GetDC(null);
}
*(int*) self = - MulDiv(nPointSize, GetDeviceCaps(hDCFrom, 90), 72);
// Releases only the screen DC obtained by GetDC above; a DC supplied by the caller stays open.
if (hDC==null)
{
_ = ReleaseDC(null, hDCFrom);
}
}
internal unsafe static void AssignInt(int* _Obj, int* source)
{
*_Obj = *source;
}
internal unsafe static void RegisterAtexitHandlerThree()
{
_atexit_m((delegate* <void>) (&jfi));
}
/// <summary>
/// Loads TComponent from its assembly file into i_appDomain, unwraps the proxy and registers it
/// with the component manager under the IComponent interface. CreateInstanceFromAndUnwrap needs a
/// public parameterless constructor. A type used across domains must be marshalable by reference or
/// serializable.
/// </summary>
internal static IComponent CreateComponentInAppDomain<IComponent, TComponent>(System.AppDomain i_appDomain, QUAREVIA.Framework.Interop.Components.ComponentManagerAx i_componentManagerAx) where IComponent : class
where TComponent : IComponent
{
{
string componentTypeName = typeof(TComponent).FullName;
var location = typeof(TComponent).Assembly.Location;
var component = (IComponent) i_appDomain.CreateInstanceFromAndUnwrap(location, componentTypeName);
i_componentManagerAx.RegisterExternalComponent<IComponent>(component);
return component;
}
}

/// <summary>
/// Forwards to DestroyVu, which passes the same address to jfu under two pointer types.
/// </summary>
internal unsafe static void DestroyVq(std.vq* self)
{
DestroyVu((std.vu*) self);
}
internal unsafe static void DestroyVu(std.vu* self)
{
jfu((std.vw*) self, (std.vx*) self);
}
/// <summary>
/// Stores jge's result as a 64-bit value in the container's first field; SetWqCapacity does the
/// same with jir.
/// </summary>
internal unsafe static void SetVuCapacity(std.vu* self)
{
*(long*) self = (long) jge((std.vx*) self);
}
internal unsafe static void AssignVvPointer(std.vv** _Obj, std.vv** source)
{
*(std.vv***) _Obj = *(std.vv***) source;
}
internal unsafe static void CopyVvPointer(std.vv** _Obj, std.vv** source)
{
*(std.vv***) _Obj = *(std.vv***) source;
}
internal unsafe static ulong MaxVuSize(std.vu* self)
{
return 384307168202282325ul;
}
/// <summary>
/// Hands the 64-bit value stored in the wrapper's first field to nzi.
/// </summary>
internal unsafe static void FreeWgHandle(msclr.interop.details.wg* self)
{
nzi(*(long*) self);
}
internal unsafe static void DestroyWq(std.NativeFontSet* self)
{
jid((std.wt*) self, (std.wv*) self);
}
internal unsafe static void EmptyWuDestructor(std.wu* self)
{
}
internal unsafe static void SetWqCapacity(std.NativeFontSet* self)
{
*(long*) self = (long) jir((std.wv*) self);
}
internal unsafe static void AssignWsPointer(std.ws** _Obj, std.ws** source)
{
*(std.ws***) _Obj = *(std.ws***) source;
}
internal unsafe static void CopyWsPointer(std.ws** _Obj, std.ws** source)
{
*(std.ws***) _Obj = *(std.ws***) source;
}
internal unsafe static ulong MaxWqSize(std.NativeFontSet* self)
{
return 329406144173384850ul;
}
internal unsafe static void DestroyXe(std.xe* self)
{
jlc((std.xq*) self);
}
internal unsafe static void DestroyXd(std.xd* self)
{
jlf((std.xr*) self);
}
internal unsafe static void DestroyXc(std.xc* self)
{
jli((std.xs*) self);
}
internal unsafe static void DestroyXg(std.xg* self)
{
jkw((std.xn*) self);
}
internal unsafe static void DestroyXf(std.xf* self)
{
jkz((std.xo*) self);
}
/// <summary>
/// Tears the subscription down with jjx, then frees its 8-byte block. A null subscription is
/// skipped.
/// </summary>
internal unsafe static void ReleaseExcelSubscription(Excel2IC.ap.__l2.xj* self)
{
{
Excel2IC.Excel2ICSubscription* subscription = *(Excel2IC.Excel2ICSubscription**) self;
if ((subscription)!=null)
{
jjx((msclr.xl*) subscription);
delete((void*) (byte*) subscription, 8ul);
}
}
}
internal unsafe static void DestroyXn(std.xn* self)
{
jkw(self);
}
internal unsafe static void DestroyXo(std.xo* self)
{
jkz(self);
}
internal unsafe static void DestroyXq(std.xq* self)
{
jlc(self);
}
internal unsafe static void DestroyXr(std.xr* self)
{
jlf(self);
}
internal unsafe static void DestroyXs(std.xs* self)
{
jli(self);
}
internal unsafe static void DestroyXk(std.xk* self)
{
jlm(self);
}
internal unsafe static void DestroyXp(std.xp* self)
{
jlp(self);
}
/// <summary>
/// Reads the GCHandle stored as a 64-bit value in the record's first field and returns its target,
/// cast to the expected type. A zeroed field, as FreeExcelSubscriptionHandle leaves it, makes the
/// GCHandle conversion throw InvalidOperationException, so a get must not follow a free. A target
/// of a different type throws InvalidCastException, while a null target returns null. The get, set
/// and free methods for the other Record types follow the same pattern.
/// </summary>
[System.Security.SecuritySafeCritical]
internal unsafe static IExcelSubscriptionHandler GetExcelSubscriptionHandler(RecordXt* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
return (Excel2IC.IExcelSubscriptionHandler) handle.Target;
}
/// <summary>
/// Frees the handle, then zeroes the field so the record no longer names a released handle. The
/// target becomes collectable once nothing else references it.
/// </summary>
[System.Security.SecurityCritical, System.Diagnostics.DebuggerStepThrough]
internal unsafe static void FreeExcelSubscriptionHandle(RecordXt* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
handle.Free();
*(long*) self = 0L;
}
internal unsafe static ulong MaxXkSize(std.xk* self)
{
return 576460752303423487ul;
}
internal unsafe static ulong MaxXpSize(std.xp* self)
{
return 2305843009213693951ul;
}
internal unsafe static ulong MaxKvSize(std.kv* self)
{
return 2305843009213693951ul;
}
/// <summary>
/// Each procedure adapter casts the untyped argument to its record, runs the matching handler and
/// returns 0.
/// </summary>
internal unsafe static int ExcelSubscriptionProcedure(void* i_procedure)
{
jjn((Excel2IC.an.__l2.xh*) i_procedure);
return 0;
}
internal unsafe static int ExcelOperatorProcedure(void* i_procedure)
{
jjp((Excel2IC.ao.__l2.xi*) i_procedure);
return 0;
}
internal unsafe static int ExcelOrderProcedure(void* i_procedure)
{
ReleaseExcelSubscription((Excel2IC.ap.__l2.xj*) i_procedure);
return 0;
}
internal unsafe static void AssignDouble(double* _Obj, double* source)
{
*_Obj = *source;
}
internal unsafe static void DestroyKv(std.kv* self)
{
jmx(self);
}


/// <summary>
/// Packs a colour into 32 bits: red in the low byte, then green, then blue, and 255 minus alpha in
/// the top byte. Subtraction binds tighter than the shift, so the top byte is (uint.MaxValue - A)
/// shifted left by 24. Opaque red (A 255, R 255) gives 0x000000FF, and fully transparent black
/// gives 0xFF000000. Color.Empty maps to 0xFFFFFFFF, but a colour built from ARGB zero is not equal
/// to Empty and gets packed normally.
/// </summary>
internal static uint ColorToArgb(System.Drawing.Color i_color)
{
if (i_color == System.Drawing.Color.Empty) return uint.MaxValue;
var alphaMask = uint.MaxValue - i_color.A << 24;
var blueMask = ((uint)i_color.B << 16) | alphaMask;
var greenMask = ((uint)i_color.G << 8) | blueMask;
return i_color.R | greenMask;

}
internal unsafe static UserDomainAffinitive** FindUserDomainAffinitive(UserDomainAffinitive** _First, UserDomainAffinitive** _Last, UserDomainAffinitive** _Val)
{
{
UserDomainAffinitive* target = *(UserDomainAffinitive**) _Val;
return (UserDomainAffinitive**) __std_find_trivial_8((void*) _First, (void*) _Last, (ulong) target);
}

}
[System.Security.SecuritySafeCritical]
internal unsafe static BarsRebuildSink GetBarsRebuildSink(RecordYi* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
return (ChartingAPI.BarsRebuildSink) handle.Target;
}
[System.Security.SecurityCritical, System.Diagnostics.DebuggerStepThrough]
internal unsafe static void FreeBarsRebuildSinkHandle(RecordYi* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
handle.Free();
*(long*) self = 0L;
}
[System.Security.SecuritySafeCritical]
internal unsafe static System.Collections.Generic.List<object> GetObjectList(RecordYj* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
return (System.Collections.Generic.List<object>) handle.Target;
}
[System.Security.SecurityCritical, System.Diagnostics.DebuggerStepThrough]
internal unsafe static void FreeObjectListHandle(RecordYj* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
handle.Free();
*(long*) self = 0L;
}
[System.Security.SecuritySafeCritical]
internal unsafe static ChartingAPI.OperatorState GetOperatorState(RecordYk* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
return (ChartingAPI.OperatorState) handle.Target;
}
[System.Security.SecurityCritical, System.Diagnostics.DebuggerStepThrough]
internal unsafe static void FreeOperatorStateHandle(RecordYk* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
handle.Free();
*(long*) self = 0L;
}
[System.Security.SecuritySafeCritical]
internal unsafe static QUAREVIA.Operators.IOperator GetOperator(RecordYl* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
return (QUAREVIA.Operators.IOperator) handle.Target;
}
[System.Diagnostics.DebuggerStepThrough, System.Security.SecurityCritical]
internal unsafe static void FreeOperatorHandle(RecordYl* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
handle.Free();
*(long*) self = 0L;
}
internal unsafe static ulong MaxYdSize(std.yd* self)
{
return 128102389400760775ul;
}
/// <summary>
/// Replaces the sink held in the record's GCHandle. When the new object differs by reference, the
/// current sink is disposed first and the existing handle is then retargeted. The direct
/// IDisposable cast means a non-null current sink has to implement IDisposable. Passing the same
/// object does nothing; passing null disposes the old sink and clears the target.
/// </summary>
internal unsafe static void SetBarsRebuildSink(msclr.ye* self, BarsRebuildSink _new_ptr)
{
if ((object) GetBarsRebuildSink((RecordYi*) self) != (object) _new_ptr)
{
bool hasCurrent;
if ((object) GetBarsRebuildSink((RecordYi*) self) == (object) null)
{
hasCurrent = false;
}
else
{
hasCurrent = true;
}
if (hasCurrent)
{
BarsRebuildSink current = GetBarsRebuildSink((RecordYi*) self);
if ((object) current != (object) null)
{
((System.IDisposable) current).Dispose();
}
}
SetBarsRebuildSinkHandle((RecordYi*) self, _new_ptr);
}
}
/// <summary>
/// Follows the same replace sequence, but disposes the old list only when the object also
/// implements IDisposable. Otherwise the old list is dropped without any call.
/// </summary>
internal unsafe static void SetObjectList(msclr.yf* self, System.Collections.Generic.List<object> _new_ptr)
{
if ((object) GetObjectList((RecordYj*) self) != (object) _new_ptr)
{
bool hasCurrent;
if ((object) GetObjectList((RecordYj*) self) == (object) null)
{
hasCurrent = false;
}
else
{
hasCurrent = true;
}
if (hasCurrent)
{
var current = (object) GetObjectList((RecordYj*) self) as System.IDisposable;
if ((object) current != (object) null)
{
current.Dispose();
}
}
SetObjectListHandle((RecordYj*) self, _new_ptr);
}
}
/// <summary>
/// Retargets the handle when the state object changes. Unlike the other setters, the old state is
/// read but never disposed.
/// </summary>
internal unsafe static void SetOperatorState(msclr.yg* self, ChartingAPI.OperatorState _new_ptr)
{
if ((object) GetOperatorState((RecordYk*) self) != (object) _new_ptr)
{
GetOperatorState((RecordYk*) self);
SetOperatorStateHandle((RecordYk*) self, _new_ptr);
}
}
internal unsafe static void SetOperator(msclr.yh* self, QUAREVIA.Operators.IOperator _new_ptr)
{
if ((object) GetOperator((RecordYl*) self) != (object) _new_ptr)
{
bool hasCurrent;
if ((object) GetOperator((RecordYl*) self) == (object) null)
{
hasCurrent = false;
}
else
{
hasCurrent = true;
}
if (hasCurrent)
{
var current = (object) GetOperator((RecordYl*) self) as System.IDisposable;
if ((object) current != (object) null)
{
current.Dispose();
}
}
SetOperatorHandle((RecordYl*) self, _new_ptr);
}
}
internal unsafe static void AssignUserDomainAffinitivePointer(UserDomainAffinitive** _Obj, UserDomainAffinitive** source)
{
*(ChartingAPI.UserDomainAffinitive***) _Obj = *(ChartingAPI.UserDomainAffinitive***) source;
}
/// <summary>
/// Retargets an already allocated handle in place. The field must hold a live handle, because a
/// zero value makes the conversion throw before Target is set.
/// </summary>
[System.Diagnostics.DebuggerStepThrough, System.Security.SecurityCritical]
internal unsafe static RecordYi* SetBarsRebuildSinkHandle(RecordYi* self, BarsRebuildSink t)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
handle.Target = t;
return self;
}
[System.Diagnostics.DebuggerStepThrough, System.Security.SecurityCritical]
internal unsafe static RecordYj* SetObjectListHandle(RecordYj* self, System.Collections.Generic.List<object> t)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
handle.Target = t;
return self;
}
[System.Security.SecurityCritical, System.Diagnostics.DebuggerStepThrough]
internal unsafe static RecordYk* SetOperatorStateHandle(RecordYk* self, ChartingAPI.OperatorState t)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
handle.Target = t;
return self;
}
[System.Diagnostics.DebuggerStepThrough, System.Security.SecurityCritical]
internal unsafe static RecordYl* SetOperatorHandle(RecordYl* self, QUAREVIA.Operators.IOperator t)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
handle.Target = t;
return self;
}
internal unsafe static ulong MaxEhSize(std.eh* self)
{
return 2305843009213693951ul;
}
/// <summary>
/// Moves the object pointer from _Right into self and nulls the source. Whatever self held before
/// is overwritten, not destroyed.
/// </summary>
internal unsafe static std.yy* MoveAssignAoZg(std.yy* self, std.yz* _Right)
{
{
Atomic.Objects.AtomicObject56* moved = *(Atomic.Objects.AtomicObject56**) _Right;
*(Atomic.Objects.AtomicObject56**) _Right = null;
*(Atomic.Objects.AtomicObject56**) self = moved;
return self;
}

}
/// <summary>
/// Resolves the wrapper from the record's GCHandle, then returns the object that wrapper holds.
/// </summary>
internal unsafe static QUAREVIA.Framework.Core.PreferencesContract.IPreferenceManager GetPreferenceManager(DotNet.Cli.PreferenceManagerPointer* self)
{
return GetDotNetWrapper((RecordZd*) self).GetObject();
}
internal unsafe static void DestroyZh(std.zh* self)
{
jrm((std.zh*) self);
}
internal unsafe static std.yy* MoveAssignAutomationObject(std.yy* self, std.yy* _Right)
{
{
AutomationObject* moved = *(AutomationObject**) _Right;
*(AutomationObject**) _Right = null;
*(AutomationObject**) self = moved;
return self;
}

}
[System.Security.SecuritySafeCritical]
internal unsafe static CDotNetObjectWrapper<QUAREVIA.Framework.Core.PreferencesContract.IPreferenceManager> GetDotNetWrapper(RecordZd* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
return (DotNet.CDotNetObjectWrapper<QUAREVIA.Framework.Core.PreferencesContract.IPreferenceManager>) handle.Target;
}
internal unsafe static void DestroyAutomationObject(Atomic.Objects.AtomicObject40* self)
{
oir((AutomationObject*) self);
}
internal unsafe static void AssignDocType(DocType* _Obj, DocType* source)
{
*(DocType*) _Obj = *(DocType*) source;
}
internal unsafe static ulong MaxZhSize(std.zh* self)
{
return 4611686018427387903ul;
}
/// <summary>
/// Both containers are cleared through their shared Container view by oim.
/// </summary>
internal unsafe static void ClearOrderContainer(O_OrderPreservingContainer* self)
{
oim((Container*) self);
}
internal unsafe static void ClearStudyKeyContainer(StudyKeyContainer* self)
{
oim((Container*) self);
}
/// <summary>
/// Finds the last occurrence of _c with the multibyte-aware _mbsrchr, returning null when the
/// character is absent.
/// </summary>
internal unsafe static sbyte* FindLastCharInString(sbyte* _s1, uint _c)
{
return (sbyte*) _mbsrchr((byte*) _s1, _c);
}
internal unsafe static void DestroyWrapperArray(AutomationObjectWrapperArray* self)
{
jth((std.ie*) self);
}
/// <summary>
/// Allocates 1880 bytes and constructs an ActiveRfqDoc in them through juc. The constructed flag is
/// set only after juc returns. If juc throws, the finally block passes the raw block to FreeMemory
/// through the unwind helper. On success the caller owns the document, and a null allocation yields
/// a null result without running juc.
/// </summary>
internal unsafe static CObject* CreateActiveRfqDoc()
{
ActiveRfqDoc* document = (ActiveRfqDoc*) @new(1880ul);
bool constructed = false;
try
{
CObject* result = null;
if ((document)!=null)
{
result = (CObject*) juc((ActiveRfqDoc*) document);
}
constructed = true;
return result;
}
finally
{
if (!constructed)
{
___CxxCallUnwindDelDtor((delegate* <void*, void>) (&FreeMemory), (void*) (byte*) document);
}
}
}
internal unsafe static CRuntimeClass* GetRuntimeClass()
{
return ocr();
}
internal unsafe static AFX_MSGMAP* GetMessageMap(ActiveRfqDoc* self)
{
return jub();
}
internal unsafe static void CloseLinkedDoc(MonitorTradeLink.CLinkedQUAREVIADoc* self)
{
oke((NativeDocument*) self);
}
internal unsafe static void CloseRfqPreferences(tp.ActiveRFQPreferences* self)
{
okd((tp.ViewTradingPreferences*) self);
}
internal unsafe static void DestroyAbx(boost.abx* self)
{
jwy((boost.aby*) self);
}
internal unsafe static void DestroyUv(boost.uv* self)
{
jwz((boost.kk*) self);
}
internal unsafe static void DestroyAbz(boost.abz* self)
{
jxa((boost.acu*) self);
}
/// <summary>
/// Serializes through jun and reports 1 on every call.
/// </summary>
internal unsafe static int SerializeRfqDoc(ActiveRfqDoc* self, Archive* i_archive)
{
jun((ActiveRfqDoc*) self, (Archive*) i_archive);
return 1;
}
internal unsafe static void DestroyAcd(std.acd* self)
{
jww((std.act*) self);
}
/// <summary>
/// Reads a signed minute offset from the layout's first field and builds a fixed-offset custom time
/// zone with empty display names and no daylight rules. For example, 120 gives UTC+02:00 and -300
/// gives UTC-05:00. CreateCustomTimeZone rejects offsets beyond 14 hours in either direction with
/// ArgumentOutOfRangeException.
/// </summary>
internal unsafe static void SetControlTimeZone(ae.Layouts.LayoutBlock4* self, RecordAcc* control)
{
var timeZoneOffset = System.TimeSpan.FromMinutes (*(int*) self);
var fieldNames = "";
var quareviaTimeZone = System.TimeZoneInfo.CreateCustomTimeZone ("quareviaTimeZone", timeZoneOffset, fieldNames, fieldNames);
GetActiveRfqListControl((RecordAcc*) control).SetTimeZone (quareviaTimeZone);
}
/// <summary>
/// Treats i_dateTime as nanoseconds since the Unix epoch in UTC; dividing by 100 converts it to
/// 100-nanosecond ticks. For example, 1,000,000,000 becomes 10,000,000 ticks, one second after the
/// epoch. Zero maps to DateTime.MinValue, not to the epoch, and any remainder below 100 ns is
/// dropped.
/// </summary>
internal unsafe static System.DateTime UnixTimeToDateTime(g.__l2.acn* self, ulong i_dateTime)
{
var unixEpoch = new System.DateTime (1970, 1, 1, 0, 0, 0, 0, System.DateTimeKind.Utc);
var baseDate = (System.DateTime) unixEpoch;
System.DateTime result;
if (i_dateTime > 0ul)
result = baseDate.AddTicks((long) (i_dateTime / 100ul));
else
result = System.DateTime.MinValue;
return (System.DateTime) result;
}
internal unsafe static std.kw* AssignLaunchHints(std.kw* self, CTRILaunchInfoHints* _Right)
{
jwg((std.nc*) self, (CTRILaunchInfoHints*) _Right);
return self;
}
internal unsafe static void DestroyAct(std.act* self)
{
jww((std.act*) self);
}
/// <summary>
/// Destroys the owned provider through oiv, then frees its 72-byte block; a null pointer skips
/// both.
/// </summary>
internal unsafe static void DestroyAcq(std.acq* self)
{
{
CRfqProvider* provider = *(CRfqProvider**) self;
if ((provider)!=null)
{
oiv((CRfqProvider*) provider);
delete((void*) (byte*) provider, 72ul);
}
}
}
internal unsafe static void DestroyAcl(std.acl* self)
{
jxb((std.acl*) self);
}
internal unsafe static void DestroyAcv(std.acv* self)
{
jxc((std.acv*) self);
}
internal unsafe static void DestroyAcw(std.acw* self)
{
jxd((std.acw*) self);
}
internal unsafe static void DestroyAbw(std.abw* self)
{
jxe((std.abw*) self);
}
[System.Security.SecuritySafeCritical]
internal unsafe static QUAREVIA.Market.UI.ActiveRfq.ActiveRfqListControl GetActiveRfqListControl(RecordAcc* self)
{
var handlePointer = new System.IntPtr(*(long*) self);
var handle = (System.Runtime.InteropServices.GCHandle) handlePointer;
return (QUAREVIA.Market.UI.ActiveRfq.ActiveRfqListControl) handle.Target;
}
/// <summary>
/// Installs _Ptr before tearing down the previous LaunchInfo, so self already holds the new pointer
/// while nzn runs on the old one. A null previous pointer skips the teardown.
/// </summary>
internal unsafe static void ReplaceLaunchInfo(std.NativeValue* self, LaunchInfo* _Ptr)
{
global::LaunchInfo* previous = *(global::LaunchInfo**) self;
*(global::LaunchInfo**) self = _Ptr;
if ((previous)!=null)
{
nzn(previous);
delete((void*) (byte*) previous, 584ul);
}
}
/// <summary>
/// Each Delete... method frees its fixed-size block only when _Dealloc is true, like DeleteFmBlock.
/// </summary>
internal unsafe static void DeleteAdk(std.adk* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
{
if (_Dealloc)
{
delete((void*) self, 16ul);
}
}
internal unsafe static void DeleteAdj(std.adj* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
{
if (_Dealloc)
{
delete((void*) self, 16ul);
}
}
/// <summary>
/// Clears every row of the control's DataTable; self is unused. Data must be a DataTable, or the
/// cast throws InvalidCastException. ClearAdgData does the same.
/// </summary>
internal unsafe static void ClearRfqListData(std.adj* self, RecordAcc* control)
{
System.Data.DataTable dt = (System.Data.DataTable) GetActiveRfqListControl((RecordAcc*) control).Data;
dt.Clear ();
}
internal unsafe static void DeleteAdi(std.adi* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
{
if (_Dealloc)
{
delete((void*) self, 24ul);
}
}
internal unsafe static void DeleteAdh(std.adh* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
{
if (_Dealloc)
{
delete((void*) self, 16ul);
}
}
/// <summary>
/// Reinterprets the function buffer as the bound object stored in it and hands it to kab.
/// </summary>
internal unsafe static void DestroyFunctionBuffer(boost.detail.function.function_buffer* function_obj_ptr)
{
kab((boost._bi.abp*) function_obj_ptr);
}
internal unsafe static void DeleteAdg(std.adg* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
{
if (_Dealloc)
{
delete((void*) self, 16ul);
}
}
internal unsafe static void ClearAdgData(std.adg* self, RecordAcc* control)
{
System.Data.DataTable dt = (System.Data.DataTable) GetActiveRfqListControl((RecordAcc*) control).Data;
dt.Clear ();
}
internal unsafe static void DeleteAdf(std.adf* self, [MarshalAs(UnmanagedType.U1)] bool _Dealloc)
{
if (_Dealloc)
{
delete((void*) self, 24ul);
}
}

}
