using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands
{
  /// <summary> The container for executing commands. </summary>
  internal sealed class ExternalCommandContainer : IArchiveSerializable
  {
    /// <summary> A version of serialization implementation. </summary>
    private const byte SERIALIZATION_VERSION = 0;
    /// <summary> The list of commands. </summary>
    private readonly List<ExternalCommandBase> _commands = new List<ExternalCommandBase>();
    /// <summary> Reference to methods to process list before execution. </summary>
    private readonly Action<IList<ExternalCommandBase>> _preProcessAction;
    /// <summary> Reference to component groups. </summary>
    private readonly MonitorAxComponentsBase _monitorComponents;

    /// <summary> Initializes a new instance of class and sets <paramref name="preProcessAction" />. </summary>
    /// <param name="preProcessAction">
    /// The reference to method which will run every time when new command is added to the 
    /// <see cref="T:QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands.ExternalCommandContainer" />.
    /// </param>
    /// <param name="monitorComponents"> The monitor components provider. </param>
    public ExternalCommandContainer(Action<IList<ExternalCommandBase>> preProcessAction, MonitorAxComponentsBase monitorComponents)
    {
      _preProcessAction = QUAREVIAUtils.EnsureArgumentNotNull(preProcessAction, nameof (preProcessAction));
      _monitorComponents = QUAREVIAUtils.EnsureArgumentNotNull(monitorComponents, nameof (monitorComponents));
    }

    /// <summary> Gets the commands from container. </summary>
    public IList<ExternalCommandBase> Commands => _commands;

    /// <summary> Executes all commands from container. </summary>
    /// <param name="monitorController"> The monitor controller. </param>
    public void ExecuteAllCommands(IMonitorController monitorController)
    {
      QUAREVIAUtils.VerifyArgumentNotNull((object) monitorController, nameof (monitorController));
      // An empty container returns early, so an empty batch never suspends or resumes layout
      // updates.
      if (_commands.Count == 0)
        return;
      // Layout-change notifications are suspended so that a batch of commands triggers a single
      // layout update on resume instead of one per command.
      int executed = 0;
      monitorController.SuspendDataLayoutChanged();
      try
      {
        foreach (ExternalCommandBase command in _commands)
        {
          command.Execute(monitorController);
          ++executed;
        }
      }
      finally
      {
        // Layout updates are resumed even if a command throws, so suspend and resume stay balanced.
        monitorController.ResumeDataLayoutChanged(true);
        // Commands that have run are removed, so each stored command executes once.
        _commands.RemoveRange(0, executed);
      }
    }

    /// <summary> Adds the command to container. </summary>
    /// <param name="command"> The command. </param>
    /// <remarks>
    /// This method will release all DataConnection-based data in command before adding it to container and
    /// will call <see cref="F:QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands.ExternalCommandContainer._preProcessAction" /> after adding.
    /// </remarks>
    public void Add(ExternalCommandBase command)
    {
      // Data is released before the command is stored, because stored commands may be serialized
      // later and must not hold DataConnection-based references.
      command.ReleaseData();
      _commands.Add(command);
      // The pre-process action receives the live list after each addition, so it may reorder,
      // merge or drop entries, including the new one.
      _preProcessAction(_commands);
    }

    /// <summary> Gets an enumeration of the DIO components' ids. </summary>
    /// <returns> An enumeration of the DIO components' ids. </returns>
    /// <remarks> This method handles nested embedded DIO components. </remarks>
    public IEnumerable<Guid> GetDioComponentsIds()
    {
      // A set is used so that an id reported by several commands is returned only once.
      HashSet<Guid> guidSet = new HashSet<Guid>();
      foreach (ExternalCommandBase command in _commands)
      {
        foreach (Guid dioComponentsId in command.GetDioComponentsIds())
          guidSet.Add(dioComponentsId);
      }
      return guidSet;
    }

    /// <summary> Serializes the container. </summary>
    /// <param name="archive"> The bit writer. </param>
    public void Serialize(IBitWriter archive)
    {
      // Layout: version byte, then the command count, then for each command its type as an Int32
      // followed by that command's own payload.
      archive.WriteByte(SERIALIZATION_VERSION);
      ArchiveUtils.WriteInt32(archive, _commands.Count);
      foreach (ExternalCommandBase command in _commands)
        serializeCommand(archive, command);
    }

    /// <summary> Deserialize the container. </summary>
    /// <param name="archive"> The bit reader. </param>
    public void Deserialize(IBitReader archive)
    {
      // Existing commands are dropped first, so loading replaces the contents rather than
      // appending to them.
      _commands.Clear();
      byte version = archive.ReadByte();
      if (version == 0)
        deserializeVersion0(archive);
      else
        QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof (ExternalCommandContainer));
    }

    /// <summary> Implements the deserialization of version 0. </summary>
    /// <param name="archive"> The bit reader. </param>
    private void deserializeVersion0(IBitReader archive)
    {
      int commandCount = ArchiveUtils.ReadInt32(archive);
      for (int index = 0; index < commandCount; ++index)
        _commands.Add(deserializeCommand(archive));
    }

    /// <summary> Serializes command. </summary>
    /// <param name="archive"> The bit writer. </param>
    /// <param name="command"> The command. </param>
    private static void serializeCommand(IBitWriter archive, ExternalCommandBase command)
    {
      // The type tag comes before the payload so that deserializeCommand can create the matching
      // class before reading the payload.
      ArchiveUtils.WriteInt32(archive, (int) command.CommandType);
      command.Serialize(archive);
    }

    /// <summary> Deserializes the command. </summary>
    /// <param name="archive"> The bit reader. </param>
    /// <returns> The deserialized command. </returns>
    private ExternalCommandBase deserializeCommand(IBitReader archive)
    {
      // Every ExternalCommandType value needs a case here; an unknown tag fails verification, and
      // if that returns, null is passed to the list.
      ExternalCommandType externalCommandType = (ExternalCommandType) ArchiveUtils.ReadInt32(archive);
      ExternalCommandBase command;
      switch (externalCommandType)
      {
        case ExternalCommandType.AddSymbols:
          command = new AddSymbolsCommand();
          break;
        case ExternalCommandType.ApplySymbol:
          command = new ApplySymbolCommand();
          break;
        case ExternalCommandType.ChangeGlobalRecalculationMode:
          command = new ChangeRecalculationModeCommand();
          break;
        case ExternalCommandType.ApplyVisualParameters:
          command = new ApplyVisualParametersCommand();
          break;
        case ExternalCommandType.MergeStudyManager:
          // Unlike the other commands, this one needs the study factory from the monitor
          // components, which is why the container keeps that reference.
          command = new MergeStudyManagerCommand(_monitorComponents.StudyFactory);
          break;
        case ExternalCommandType.SetGatewayAccount:
          command = new SetGatewayAccountCommand();
          break;
        default:
          QUAREVIAUtils.Verify(false, "Unexpected command type {0} for enumeration {1}.", externalCommandType, externalCommandType.GetType());
          return null;
      }
      command.Deserialize(archive);
      return command;
    }
  }
}
