namespace QUAREVIA.News.System.SplashScreen.ClientContract.Supervisor
{
/// <summary>
/// Supervisor message container
/// </summary>
public sealed class SupervisorMessage
{
    private readonly SupervisorMessageType _type;
    /// <summary>
    /// Only the pointer value is stored; this class neither copies nor frees the memory behind it.
    /// </summary>
    private readonly global::System.IntPtr _data;


/// <summary>
/// Type of the message
/// </summary>
public SupervisorMessageType Type
{
    get { return _type; }
}

/// <summary>
/// Pointer to raw data. Must be in non-managed memory
/// </summary>
public global::System.IntPtr Data
{
    get { return _data; }
}


/// <summary>
/// Initializes object
/// </summary>
///
/// <param name="type">Message's type</param>
/// <param name="data">Raw message's data</param>
public SupervisorMessage(SupervisorMessageType type, global::System.IntPtr data)
{
    // Neither argument is checked, so a zero pointer or an undefined message type is stored as
    // given.
    _type = type;
    _data = data;
}


}


}
