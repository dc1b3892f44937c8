using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands
{
  /// <summary> This class is a base class for all external commands. </summary>
  /// <remarks>
  /// The external commands are commands came from the outside via DDE or automation. The commands can be added
  /// to the command container to be executed. The command container stores and serializes all commands. The
  /// container can call execute methods on all contained commands.
  /// </remarks>
  public abstract class ExternalCommandBase : IArchiveSerializable
  {
    /// <summary> Initializes a new instance of the <see cref="T:QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands.ExternalCommandBase" /> class. </summary>
    /// <param name="type"> Type of the command. </param>
    public ExternalCommandBase(ExternalCommandType type) => CommandType = type;

    /// <summary> Gets the type of the command. </summary>
    public ExternalCommandType CommandType { get; }

    /// <summary> Executes the command by using passed <see cref="T:QUAREVIA.Monitor.Service.MonitorControllerContract.IMonitorController" />. </summary>
    /// <param name="monitorController"> The monitor controller. </param>
    public abstract void Execute(IMonitorController monitorController);

    /// <summary> Serializes the command. </summary>
    /// <param name="archive"> The bit writer. </param>
    public abstract void Serialize(IBitWriter archive);

    /// <summary> Deserialize the command. </summary>
    /// <param name="archive"> The bit reader. </param>
    public abstract void Deserialize(IBitReader archive);

    /// <summary> Gets an enumeration of the DIO components' ids. </summary>
    /// <returns> An enumeration of the DIO components' ids. </returns>
    /// <remarks>
    /// There are components that depend on all another components. These components are imbedded DIO-based components, i.e.
    /// special.Component, special.Vector in formula studies.
    /// </remarks>
    public virtual IEnumerable<Guid> GetDioComponentsIds() => new Guid[0];

    /// <summary> Releases references to DataConnection-based data, fCharts, charts, etc. </summary>
    /// <remarks> This method is used to release all DataConnection-based data in case it needs to be serialized. </remarks>
    public virtual void ReleaseData()
    {
    }
  }
}
