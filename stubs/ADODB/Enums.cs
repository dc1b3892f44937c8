// Replacement of ADODB, Microsoft's record-set library (what part 017 calls). Enumerations.
namespace ADODB
{
    /// <summary>Cursor of a recordset.</summary>
    public enum CursorTypeEnum
    {
        adOpenStatic = 0
    }

    /// <summary>Locking of a recordset.</summary>
    public enum LockTypeEnum
    {
        adLockReadOnly = 0
    }

    /// <summary>Why a record changed.</summary>
    public enum EventReasonEnum
    {
        adRsnAddNew = 0,
        adRsnDelete,
        adRsnUpdate
    }

    /// <summary>Status of an operation reported to an event handler; a handler may set adStatusUnwantedEvent.</summary>
    public enum EventStatusEnum
    {
        adStatusOK = 0,
        adStatusErrorsOccurred,
        adStatusUnwantedEvent
    }

    /// <summary>Whether an object is open or closed.</summary>
    public enum ObjectStateEnum
    {
        adStateClosed = 0,
        adStateOpen = 1
    }
}
