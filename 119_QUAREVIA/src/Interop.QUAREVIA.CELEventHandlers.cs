/*
 * Declares the delegate types that event handler methods must match, one per callback kind. Every
 * delegate returns void and is marked ComVisible(false), which keeps it out of COM type export.
 * Every object parameter is marshaled as a COM interface pointer, while enum, int and DateTime
 * parameters pass by value. Most object kinds form a group of Added, Inserted, Removed and Updated
 * delegates. In each group, Added passes only the object, and the other delegates add an int
 * index_ after it.
 */
namespace QUAREVIA
{
    /// <summary>
    /// Passes only the object, with no index. Any method with this exact parameter list can be
    /// attached, and the MarshalAs attribute makes the runtime hand the argument over as an
    /// interface pointer of the declared type.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_AdvancedStudyAddedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAAdvancedStudy quarevia_advanced_study);
    /// <summary>
    /// Takes the same object as the Added delegate, plus an int index_ in second position. A
    /// handler's parameters must keep this order, or it will not bind to the delegate.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_AdvancedStudyInsertedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAAdvancedStudy quarevia_advanced_study, [System.Runtime.InteropServices.In] int index_);
    /// <summary>
    /// This delegate has the same signature as the Inserted and Updated delegates beside it. C#
    /// still treats them as distinct types, so an instance of one cannot be assigned to another
    /// without wrapping the method again.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_AdvancedStudyRemovedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAAdvancedStudy quarevia_advanced_study, [System.Runtime.InteropServices.In] int index_);
    /// <summary>
    /// One method can be attached to both the Removed and Updated delegates, because they have the
    /// same parameters, but it cannot tell from its arguments which one invoked it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_AdvancedStudyUpdatedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAAdvancedStudy quarevia_advanced_study, [System.Runtime.InteropServices.In] int index_);
    /// <summary>
    /// Takes no parameters, so a handler receives no data and only observes the call.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_CELStartedEventHandler();
    /// <summary>
    /// The condition group follows the advanced study pattern: Added has one object parameter, and
    /// the next three delegates add int index_.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ConditionAddedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIACondition quarevia_condition);
    /// <summary>
    /// A handler written for the advanced study Inserted delegate will not bind here, because the
    /// first parameter type differs even though the shape is the same.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ConditionInsertedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIACondition quarevia_condition, [System.Runtime.InteropServices.In] int index_);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ConditionRemovedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIACondition quarevia_condition, [System.Runtime.InteropServices.In] int index_);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ConditionUpdatedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIACondition quarevia_condition, [System.Runtime.InteropServices.In] int index_);
    /// <summary>
    /// The constant volume bars group repeats the four-delegate pattern, with the object first and,
    /// except for Added, an int index_.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ConstantVolumeBarsAddedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAConstantVolumeBars quarevia_constant_volume_bars);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ConstantVolumeBarsInsertedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAConstantVolumeBars quarevia_constant_volume_bars, [System.Runtime.InteropServices.In] int index_);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ConstantVolumeBarsRemovedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAConstantVolumeBars quarevia_constant_volume_bars, [System.Runtime.InteropServices.In] int index_);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ConstantVolumeBarsUpdatedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAConstantVolumeBars quarevia_constant_volume_bars, [System.Runtime.InteropServices.In] int index_);
    /// <summary>
    /// A single-object delegate that has no Inserted, Removed or Updated counterparts and no index.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_CurrencyRatesChangedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIACurrencyRates quarevia_currency_rates);
    /// <summary>
    /// The custom study group uses the same four-delegate layout as the other study and bar groups.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_CustomStudyAddedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIACustomStudy quarevia_custom_study);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_CustomStudyInsertedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIACustomStudy quarevia_custom_study, [System.Runtime.InteropServices.In] int index_);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_CustomStudyRemovedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIACustomStudy quarevia_custom_study, [System.Runtime.InteropServices.In] int index_);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_CustomStudyUpdatedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIACustomStudy quarevia_custom_study, [System.Runtime.InteropServices.In] int index_);
    /// <summary>
    /// The status arrives as an eConnectionStatus value passed by value. On a by-value parameter,
    /// [In] matches the default marshaling direction.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_DataConnectionStatusChangedEventHandler([System.Runtime.InteropServices.In] QUAREVIA.eConnectionStatus new_status);
    /// <summary>
    /// The expression group follows the same Added, Inserted, Removed and Updated pattern.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ExpressionAddedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAExpression quarevia_expression);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ExpressionInsertedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAExpression quarevia_expression, [System.Runtime.InteropServices.In] int index_);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ExpressionRemovedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAExpression quarevia_expression, [System.Runtime.InteropServices.In] int index_);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ExpressionUpdatedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAExpression quarevia_expression, [System.Runtime.InteropServices.In] int index_);
    /// <summary>
    /// Uses the same eConnectionStatus enum as the data connection delegate, so one method with
    /// this signature can be attached to both delegate types.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_GWConnectionStatusChangedEventHandler([System.Runtime.InteropServices.In] QUAREVIA.eConnectionStatus new_status);
    /// <summary>
    /// Passes three values in a fixed order: an eGWEnvChangeCode, then account_id, then phase_.
    /// Because the two int parameters share a type, swapping them in a handler still compiles but
    /// reads the wrong values.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_GWEnvironmentChangedEventHandler([System.Runtime.InteropServices.In] QUAREVIA.eGWEnvChangeCode event_code, [System.Runtime.InteropServices.In] int account_id, [System.Runtime.InteropServices.In] int phase_);
    /// <summary>
    /// Uses eICConnectionStatus rather than eConnectionStatus, so a handler written for the other
    /// two connection delegates will not bind here.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ICConnectionStatusChangedEventHandler([System.Runtime.InteropServices.In] QUAREVIA.eICConnectionStatus new_status);
    /// <summary>
    /// This is the only delegate here whose parameter is out, so it is the only one that hands a
    /// value back to its caller. A handler must assign ready_status on every path before returning,
    /// or the compiler rejects it.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_IsReadyEventHandler(out QUAREVIA.eReadyStatus ready_status);
    /// <summary>
    /// Passes a System.DateTime by value, so changes a handler makes to new_line_time are not seen
    /// by the caller.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_LineTimeChangedEventHandler([System.Runtime.InteropServices.In] System.DateTime new_line_time);
    /// <summary>
    /// The second parameter is an eManualFillUpdateType value rather than an int index, so the kind
    /// of change arrives as an enum alongside the object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_ManualFillChangedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAManualFill quarevia_manual_fill, [System.Runtime.InteropServices.In] QUAREVIA.eManualFillUpdateType modify_type);
    /// <summary>
    /// Like the started delegate, this one takes no parameters and returns nothing.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_OnIdleEventHandler();
    /// <summary>
    /// The point and figure bars group repeats the four-delegate pattern, with Added taking only
    /// the object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_PointAndFigureBarsAddedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_PointAndFigureBarsInsertedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars, [System.Runtime.InteropServices.In] int index_);
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_PointAndFigureBarsRemovedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars, [System.Runtime.InteropServices.In] int index_);
    /// <summary>
    /// Same parameter shape as the Inserted and Removed delegates of this group, and still a
    /// distinct type from them.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_PointAndFigureBarsUpdatedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIAPointAndFigureBars quarevia_point_and_figure_bars, [System.Runtime.InteropServices.In] int index_);
    /// <summary>
    /// The sub-minute bars group starts here, and its Added delegate takes only the object.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_SubMinuteBarsAddedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIASubMinuteBars quarevia_submintue_bars);
    /// <summary>
    /// Adds int index_ after the sub-minute bars object, matching the Inserted shape of the other
    /// groups.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_SubMinuteBarsInsertedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIASubMinuteBars quarevia_subminute_bars, [System.Runtime.InteropServices.In] int index_);
    /// <summary>
    /// Has the same parameters as the Inserted delegate just above, and it is the last delegate
    /// declared in the namespace.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public delegate void _ICQGCELEvents_SubMinuteBarsRemovedEventHandler([System.Runtime.InteropServices.In][System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.Interface)] QUAREVIA.QUAREVIASubMinuteBars quarevia_subminute_bars, [System.Runtime.InteropServices.In] int index_);
}
