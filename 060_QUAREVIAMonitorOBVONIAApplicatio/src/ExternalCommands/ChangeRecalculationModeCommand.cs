using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.TimeSeries;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands
{
  /// <summary> This class represents a command to change the global recalculation mode. </summary>
  internal sealed class ChangeRecalculationModeCommand : ExternalCommandBase
  {
    /// <summary> A version of serialization implementation. </summary>
    private const byte SERIALIZATION_VERSION = 0;

    /// <summary> The global recalculation mode. </summary>
    private RecalculationMode _recalculationMode;

    /// <summary> Initializes a new instance of the ChangeRecalculationModeCommand class. </summary>
    /// <param name="recalculationMode"> The global recalculation mode. </param>
    public ChangeRecalculationModeCommand(RecalculationMode recalculationMode)
      : this() => _recalculationMode = QUAREVIAUtils.EnsureArgumentNotNull(recalculationMode, nameof (recalculationMode));

    /// <summary> Initializes a new instance of the ChangeRecalculationModeCommand class. </summary>
    public ChangeRecalculationModeCommand()
      : base(ExternalCommandType.ChangeGlobalRecalculationMode)
    {
    }

    /// <summary> Executes the command by using passed <see cref="T:QUAREVIA.Monitor.Service.MonitorControllerContract.IMonitorController" />. </summary>
    /// <param name="monitorController"> The monitor controller. </param>
    public override void Execute(IMonitorController monitorController)
    {
      Log.Info("[{0}.{1}] Start.", nameof (ChangeRecalculationModeCommand), nameof (Execute));
      QUAREVIAUtils.EnsureArgumentNotNull(monitorController, nameof (monitorController));
      monitorController.SetRecalculationMode(_recalculationMode);
      Log.Info("[{0}.{1}] Finish.", nameof (ChangeRecalculationModeCommand), nameof (Execute));
    }

    /// <summary> Serializes the command. </summary>
    /// <param name="archive"> The bit writer. </param>
    public override void Serialize(IBitWriter archive)
    {
      // The leading byte is the format version that Deserialize checks.
      archive.WriteByte(SERIALIZATION_VERSION);
      ArchiveUtils.WriteInt32(archive, (int) _recalculationMode.Code);
      // Only the end-of-bar-and-period mode carries extra data, so the seconds field is written
      // for that code alone and every other mode ends after its code.
      if (_recalculationMode.Code != RecalculationModeCode.EndOfBarAndPeriod)
        return;
      // The cast relies on that code always belonging to an EndOfBarAndPeriodRecalculationMode
      // instance.
      ArchiveUtils.WriteUInt32(archive, ((EndOfBarAndPeriodRecalculationMode) _recalculationMode).Seconds);
    }

    /// <summary> Deserialize the command. </summary>
    /// <param name="archive"> The bit reader. </param>
    public override void Deserialize(IBitReader archive)
    {
      byte version = archive.ReadByte();
      // Any version other than 0 fails verification, so a newer format needs its own branch here
      // before it is written anywhere.
      if (version == 0)
        deserializeVersion0(archive);
      else
        QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof (ChangeRecalculationModeCommand));
    }

    /// <summary> Implements the deserialization of version 0. </summary>
    /// <param name="archive"> The bit reader. </param>
    private void deserializeVersion0(IBitReader archive)
    {
      RecalculationModeCode recalculationModeCode = (RecalculationModeCode) ArchiveUtils.ReadInt32(archive);
      uint seconds = 0;
      // This mirrors Serialize: the seconds are read only for end-of-bar-and-period, and every
      // other code is rebuilt with zero seconds.
      if (recalculationModeCode == RecalculationModeCode.EndOfBarAndPeriod)
        seconds = ArchiveUtils.ReadUInt32(archive);
      _recalculationMode = RecalculationMode.GetRecalculationMode(recalculationModeCode, seconds);
    }
  }
}
