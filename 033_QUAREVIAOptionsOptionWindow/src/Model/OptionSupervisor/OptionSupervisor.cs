/*
 * Keeps a registry of option entities, each an option type paired with a label column type,
 * together with one label specification per column type and the live value outputs built from
 * them. Outputs are keyed by entity and strike, by option type and strike, by strike alone, or by
 * option type for calculation parameters. When column metadata is ready, processLabelList rebuilds
 * the specifications, drops entities whose type cannot be resolved, recreates all outputs and
 * raises OptionEntityTypeSpecificationsChanged. AddOptionEntity and RemoveOptionEntity keep the
 * entity map, the specification map and the per-entity outputs in step. Serialization writes a
 * version byte, then the specifications, then the entities, and Deserialize reprocesses them when
 * metadata is ready.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

using QUAREVIA.Framework.Core.Components;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.OptionWindow.Controller.Contract;
using QUAREVIA.Options.OptionWindow.Domain;
using QUAREVIA.Options.OptionWindow.Model.Contract;
using QUAREVIA.Options.OptionWindow.Model.OptionMetadataManagerContract;
using QUAREVIA.Options.OptionWindow.Model.OptionSupervisorContract;

using DomainParameterData = QUAREVIA.Options.OptionWindow.Domain.OptionCalculationParameterData;

namespace QUAREVIA.Options.OptionWindow.Model.OptionSupervisor
{
  internal sealed class OptionSupervisor : IOptionSupervisor, IReleasable, IArchiveSerializable
  {
    /// <summary>
    /// Raised at the end of processLabelList, after specifications and outputs have been rebuilt,
    /// so handlers can read the new outputs at once.
    /// </summary>
    public event EventHandler<EventArgs> OptionEntityTypeSpecificationsChanged;

    /// <summary>
    /// Written first by Serialize. Deserialize accepts this value and the legacy value 0.
    /// </summary>
    private const byte SERIALIZATION_VERSION = 1;

    private readonly ICdpAdapter _cdpAdapter;
    /// <summary>
    /// Wraps cdpAdapter.LabelProvider and feeds only the per-entity value outputs. Price status and
    /// calculation parameter outputs subscribe to the unwrapped LabelProvider, so suspending
    /// subscriptions does not reach them.
    /// </summary>
    private readonly AggregatingLabelProvider _aggregatingLabelProvider;
    private readonly IColumnMetaDataProvider _columnMetaDataProvider;
    private readonly ITimeZoneManager _timeZoneManager;
    private readonly IOptionMetadataManager _optionMetadataManager;

    /// <summary>
    /// One specification per column type, shared by every entity of that type. Not readonly because
    /// deserialization replaces the whole dictionary.
    /// </summary>
    private IDictionary<ColumnTypeId, LabelSpecification> _optionEntityTypeSpecifications;

    private readonly IOptionValueCalculationContextManager _optionValueCalculationContextManager;
    /// <summary>
    /// Maps each entity to its option type (Item1) and label column type (Item2). Deserialization
    /// also replaces this map wholesale.
    /// </summary>
    private Dictionary<OptionEntityId, Tuple<OptionType, ColumnTypeId>> _optionEntityIdToOptionEntityTypeDataMap;

    /// <summary>
    /// One at-the-money flag output per strike, created for every strike the metadata manager
    /// reports.
    /// </summary>
    private readonly IDictionary<StrikeId, IOptionValueOutput<bool>> _isAtTheMoneyStrikeOutputs;
    /// <summary>
    /// Holds up to two outputs per strike, one for Call and one for Put, created only when a symbol
    /// exists for that pair.
    /// </summary>
    private readonly IDictionary<Tuple<OptionType, StrikeId>, IOptionValueOutput<OptionPriceStatusData>> _optionPriceStatusOutputs;
    /// <summary>
    /// One text output per entity and strike. Pairs whose symbol, specification or CDP label type
    /// cannot be resolved have no entry.
    /// </summary>
    private readonly IDictionary<Tuple<OptionEntityId, StrikeId>, IOptionValueOutput<string>> _optionValueOutputs;
    /// <summary>
    /// Both parameter outputs stay null until metadata is ready, and again after
    /// RemoveOptionOutputs.
    /// </summary>
    private IOptionValueOutput<DomainParameterData> _callCalculationParametersOutput;
    private IOptionValueOutput<DomainParameterData> _putCalculationParametersOutput;

    public OptionSupervisor(ICdpAdapter cdpAdapter,
                            IColumnMetaDataProvider columnMetaDataProvider,
                            ITimeZoneManager timeZoneManager,
                            IOptionMetadataManager optionMetadataManager,
                            IOptionValueCalculationContextManager optionValueCalculationContextManager)
    {
      _cdpAdapter = cdpAdapter;
      _columnMetaDataProvider = columnMetaDataProvider;
      _timeZoneManager = timeZoneManager;
      _optionMetadataManager = optionMetadataManager;
      _optionValueCalculationContextManager = optionValueCalculationContextManager;
      // Value outputs go through this wrapper so that Suspend and Resume can act on all of them
      // together.
      _aggregatingLabelProvider = new AggregatingLabelProvider(cdpAdapter.LabelProvider);
      _optionEntityTypeSpecifications = new Dictionary<ColumnTypeId, LabelSpecification>();
      _isAtTheMoneyStrikeOutputs = new Dictionary<StrikeId, IOptionValueOutput<bool>>();
      _optionPriceStatusOutputs = new Dictionary<Tuple<OptionType, StrikeId>, IOptionValueOutput<OptionPriceStatusData>>();
      _optionEntityIdToOptionEntityTypeDataMap = new Dictionary<OptionEntityId, Tuple<OptionType, ColumnTypeId>>();
      _optionValueOutputs = new Dictionary<Tuple<OptionEntityId, StrikeId>, IOptionValueOutput<string>>();

      // Created once here and never cleared by RemoveOptionOutputs or Clear.
      LineTimeOutput = new LineTimeOutput(_cdpAdapter.SysInfoProvider);

      // Must run after every dictionary above exists, because processLabelList may run
      // synchronously and reads all of them.
      initialize();
    }

    public IEnumerable<OptionEntityId> GetOptionEntityIds()
    {
      // Returns the map's live key collection rather than a copy, so adding or removing entities
      // while a caller enumerates it invalidates that enumeration.
      return _optionEntityIdToOptionEntityTypeDataMap.Keys;
    }

    public IEnumerable<OptionEntityId> GetOptionEntityIds(OptionType optionType)
    {
      // Builds a snapshot list, so callers may add or remove entities while iterating the result.
      var optionEntityIds = new List<OptionEntityId>();

      foreach (var pair in _optionEntityIdToOptionEntityTypeDataMap)
      {
        if (pair.Value.Item1 == optionType)
        {
          optionEntityIds.Add(pair.Key);
        }
      }

      return optionEntityIds;
    }

    public OptionType GetOptionType(OptionEntityId optionEntityId)
    {
      Tuple<OptionType, ColumnTypeId> data;
      if (_optionEntityIdToOptionEntityTypeDataMap.TryGetValue(optionEntityId, out data))
      {
        return data.Item1;
      }

      // An unknown id falls back to Call instead of throwing, unlike GetOptionEntityTypeId, whose
      // indexer lookup throws for unknown ids.
      return OptionType.Call;
    }

    public ColumnTypeId GetOptionEntityTypeId(OptionEntityId optionEntityId)
    {
      return _optionEntityIdToOptionEntityTypeDataMap[optionEntityId].Item2;
    }

    public LabelSpecification GetOptionEntityTypeSpecification(OptionEntityId optionEntityId)
    {
      // Both lookups use indexers, so this throws if the entity is unknown or its type has no
      // specification.
      ColumnTypeId optionEntityTypeId = _optionEntityIdToOptionEntityTypeDataMap[optionEntityId].Item2;
      return _optionEntityTypeSpecifications[optionEntityTypeId];
    }

    public void AddOptionEntity(OptionType optionType, ColumnTypeId optionEntityTypeId)
    {
      // Only DataLabelColumn column types are accepted as entity types.
      QUAREVIAUtils.VerifyArgument(optionEntityTypeId.ColumnType == ColumnType.DataLabelColumn, "Provided option entity type {0} is not label type.", optionEntityTypeId.ColumnType);

      // A fresh id is made on every call, so adding the same type twice creates two independent
      // entities that share one specification.
      var optionEntityId = new OptionEntityId();

      // A specification is built only the first time a column type is seen; later entities of that
      // type reuse it.
      if (!_optionEntityTypeSpecifications.ContainsKey(optionEntityTypeId))
      {
        LabelSpecification optionEntitySpecification = createOptionEntityTypeSpecification(optionEntityTypeId);

        if (optionEntitySpecification == null)
        {
          Log.Warn("[OptionSupervisor.AddOptionEntity] Failed to create option entity type specification for option type {0} and option entity type id {1}.", optionType, optionEntityTypeId);
          // On failure the entity is not registered, and nothing in the void result tells the
          // caller so.
          return;
        }

        _optionEntityTypeSpecifications[optionEntityTypeId] = optionEntitySpecification;
      }

      var optionEntityData = new Tuple<OptionType, ColumnTypeId>(optionType, optionEntityTypeId);
      _optionEntityIdToOptionEntityTypeDataMap.Add(optionEntityId, optionEntityData);

      // Creates outputs for the new entity at every current strike. Any strike whose symbol or CDP
      // label type is missing is skipped silently.
      foreach (StrikeId strikeId in _optionMetadataManager.GetStrikeIds())
      {
        createOptionValueOutput(optionEntityId, strikeId, optionType, optionEntityTypeId);
      }
    }

    public void RemoveOptionEntity(OptionEntityId entityId)
    {
      if (!_optionEntityIdToOptionEntityTypeDataMap.ContainsKey(entityId))
      {
        Log.Error("[OptionSupervisor.RemoveOptionEntity] Requested entity id {0} not found to be deleted.", entityId);
        return;
      }

      // Reads the column type before removal so the check below can test whether any remaining
      // entity still uses it.
      var optionEntityTypeId = _optionEntityIdToOptionEntityTypeDataMap[entityId].Item2;
      _optionEntityIdToOptionEntityTypeDataMap.Remove(entityId);

      // All is true when no remaining entity uses this column type, including when the map is now
      // empty, so the shared specification is dropped.
      var isLastOptionEntityWithGivenTypeBeingRemove = _optionEntityIdToOptionEntityTypeDataMap.Values.All(
        pair => pair.Item2 != optionEntityTypeId);

      if (isLastOptionEntityWithGivenTypeBeingRemove)
      {
        _optionEntityTypeSpecifications.Remove(optionEntityTypeId);
      }

      // Keys are copied with ToList first because removing from a dictionary while enumerating its
      // keys throws. Strike and price status outputs are not per entity and stay.
      var outputsToRemove = _optionValueOutputs.Keys.Where(outputKey => outputKey.Item1 == entityId).ToList();
      foreach (var outputKey in outputsToRemove)
      {
        _optionValueOutputs.Remove(outputKey);
      }
    }

    public void AddOptionOutputs()
    {
      // Clearing first matters because createIsAtTheMoneyStrikeOutput and
      // createOptionPriceStatusOutput use Add, which throws on keys that are already present.
      RemoveOptionOutputs();
      createOutputs();
    }

    public void RemoveOptionOutputs()
    {
      // Drops references to the outputs only. Entities, specifications and LineTimeOutput are
      // kept, so createOutputs can rebuild from them.
      _optionValueOutputs.Clear();
      _isAtTheMoneyStrikeOutputs.Clear();
      _optionPriceStatusOutputs.Clear();
      _putCalculationParametersOutput = null;
      _callCalculationParametersOutput = null;
    }

    public IOptionValueOutput<bool> GetIsAtTheMoneyStrikeOutput(StrikeId strikeId)
    {
      IOptionValueOutput<bool> output;
      // Yields null when the strike has no output, for example before outputs are built.
      _isAtTheMoneyStrikeOutputs.TryGetValue(strikeId, out output);
      return output;
    }

    public IOptionValueOutput<OptionPriceStatusData> GetOptionPriceStatusOutput(OptionType optionType, StrikeId strikeId)
    {
      var pair = new Tuple<OptionType, StrikeId>(optionType, strikeId);
      IOptionValueOutput<OptionPriceStatusData> output;
      _optionPriceStatusOutputs.TryGetValue(pair, out output);
      return output;
    }

    public IOptionValueOutput<string> GetOptionValueOutput(OptionEntityId optionEntityId, StrikeId strikeId)
    {
      var key = new Tuple<OptionEntityId, StrikeId>(optionEntityId, strikeId);

      IOptionValueOutput<string> output;
      _optionValueOutputs.TryGetValue(key, out output);
      return output;
    }

    public IOptionValueOutput<DomainParameterData> GetOptionCalculationParameterOutput(OptionType optionType)
    {
      // Any type other than Call receives the put output.
      return optionType != OptionType.Call
               ? _putCalculationParametersOutput
               : _callCalculationParametersOutput;
    }

    public IOptionValueOutput<Nullable<DateTime>> LineTimeOutput { get; private set; }

    public void SuspendOptionValueOutputSubscription()
    {
      // Reaches only the outputs built through _aggregatingLabelProvider, which are the per-entity
      // value outputs.
      _aggregatingLabelProvider.SuspendSubscriptions();
    }

    public void ResumeOptionValueOutputSubscription()
    {
      _aggregatingLabelProvider.ResumeSubscriptions();
    }

    public void Clear()
    {
      // Entities and specifications survive Clear, so a later AddOptionOutputs restores the
      // outputs.
      RemoveOptionOutputs();
      Log.Info("[OptionSupervisor.Clear] Cleared.");
    }

    public void Release()
    {
      // Detaches the readiness handler in case metadata never became ready during this instance's
      // life. onColumnMetaDataChanged already detaches it after the first notification.
      _columnMetaDataProvider.IsMetaDataReadyChanged -= onColumnMetaDataChanged;
      Log.Info("[OptionSupervisor.Release] Released.");
    }

    public void Serialize(IBitWriter archive)
    {
      Log.Debug("[OptionSupervisor.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
      QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

      // The version byte must come first because Deserialize reads it to choose the format for the
      // rest of the stream.
      archive.WriteByte(SERIALIZATION_VERSION);

      serializeRecentVersion(archive);

      Log.Debug("[OptionSupervisor.Serialize] Finished.");
    }

    public void Deserialize(IBitReader archive)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

      byte version = archive.ReadByte();

      Log.Info("[OptionSupervisor.Deserialize] Started. Version: {0}.", version);

      switch (version)
      {
        // Version 0 stores each specification as a counted byte array in the legacy label format.
        case 0:
          deserializeVersion0(archive);
          break;
        case SERIALIZATION_VERSION:
          deserializeVersion1(archive);
          break;
        default:
          // For an unsupported version, neither map is read from the archive, so the processing
          // below works on the existing state.
          QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, GetType());
          break;
      }

      // Restored entities have no outputs until processLabelList runs. If metadata is not ready,
      // the handler attached in initialize, if still attached, does this later.
      if (_columnMetaDataProvider.IsMetaDataReady)
      {
        processLabelList();
      }

      Log.Info("[OptionSupervisor.Deserialize] Finished.");
    }

    private void initialize()
    {
      // If metadata is already ready, the label list is processed at once and no subscription is
      // made.
      if (_columnMetaDataProvider.IsMetaDataReady)
      {
        processLabelList();
        return;
      }

      _columnMetaDataProvider.IsMetaDataReadyChanged += onColumnMetaDataChanged;
    }

    private void onColumnMetaDataChanged(object sender, EventArgs e)
    {
      // Detaching first makes the handler run only once, even if readiness changes again.
      _columnMetaDataProvider.IsMetaDataReadyChanged -= onColumnMetaDataChanged;

      processLabelList();
    }

    private void processLabelList()
    {
      // Ids are collected first because RemoveOptionEntity modifies the map being enumerated here.
      var toRemove = new List<OptionEntityId>();

      foreach (var optionEntityIdDataPair in _optionEntityIdToOptionEntityTypeDataMap)
      {
        var optionEntityTypeId = optionEntityIdDataPair.Value.Item2;

        var labelSpecification = createOptionEntityTypeSpecification(optionEntityTypeId);

        if (labelSpecification == null)
        {
          toRemove.Add(optionEntityIdDataPair.Key);
          continue;
        }

        // Overwrites specifications that came from raw column data or from an archive with freshly
        // built ones. Specifications of types with no entities are left as they are.
        _optionEntityTypeSpecifications[optionEntityTypeId] = labelSpecification;
      }

      foreach (var optionEntityId in toRemove)
      {
        RemoveOptionEntity(optionEntityId);
      }

      // Rebuilds every output for the entities that survived, so any outputs created before this
      // point are replaced.
      AddOptionOutputs();

      EventsHelper.InvokeEventHandler(OptionEntityTypeSpecificationsChanged, this, EventArgs.Empty);
    }

    /// <summary>
    /// Before metadata is ready, a specification can be built only from raw column data. After it
    /// is ready, the specification comes from the label data for QuoteMode.Trade. Returns null when
    /// neither source knows the type.
    /// </summary>
    private LabelSpecification createOptionEntityTypeSpecification(ColumnTypeId optionEntityTypeId)
    {
      if (!_columnMetaDataProvider.IsMetaDataReady)
      {
        RawColumnData rawColumnData = _columnMetaDataProvider.GetRawColumnData(optionEntityTypeId);
        return rawColumnData == null
                 ? null
                 : new LabelSpecification(rawColumnData.Name, rawColumnData.LongName, rawColumnData.ShortName, rawColumnData.Description);
      }

      LabelData labelData = _columnMetaDataProvider.GetLabelData(optionEntityTypeId, QuoteMode.Trade);

      return labelData == null
               ? null
               : LabelUtility.CreateLabelSpecification(labelData);
    }

    /// <summary>
    /// Returns null until metadata is ready, so per-entity value outputs are never created before
    /// then, even though specifications can already exist.
    /// </summary>
    private string getCdpLabelTypeId(ColumnTypeId optionEntityTypeId)
    {
      if (!_columnMetaDataProvider.IsMetaDataReady)
      {
        return null;
      }

      LabelData labelData = _columnMetaDataProvider.GetLabelData(optionEntityTypeId, QuoteMode.Trade);
      return labelData == null ? null : labelData.CdpLabelTypeId;
    }

    private void createOutputs()
    {
      // Example: with 3 strikes and 2 entities this yields up to 6 value outputs, 3 at-the-money
      // outputs and up to 6 price status outputs, then the two parameter outputs.
      foreach (StrikeId strikeId in _optionMetadataManager.GetStrikeIds())
      {
        foreach (var optionEntity in _optionEntityIdToOptionEntityTypeDataMap)
        {
          OptionEntityId optionEntityId = optionEntity.Key;
          OptionType optionType = optionEntity.Value.Item1;
          ColumnTypeId optionEntityTypeId = optionEntity.Value.Item2;

          createOptionValueOutput(optionEntityId, strikeId, optionType, optionEntityTypeId);
        }

        // Created for every strike without a null check, so every strike id reported must have a
        // strike specification.
        createIsAtTheMoneyStrikeOutput(strikeId);
        createOptionPriceStatusOutput(OptionType.Call, strikeId);
        createOptionPriceStatusOutput(OptionType.Put, strikeId);
      }
      createOptionCalculationParametersOutputs();
    }

    private void createOptionValueOutput(OptionEntityId optionEntityId, StrikeId strikeId, OptionType optionType, ColumnTypeId optionEntityTypeId)
    {
      // Each of the three guards below skips the pair silently, leaving no entry for that entity
      // and strike.
      SymbolSpecification symbolSpecification = _optionMetadataManager.GetSymbolSpecification(optionType, strikeId);

      if (symbolSpecification == null)
      {
        return;
      }

      LabelSpecification labelSpecification;
      if (!_optionEntityTypeSpecifications.TryGetValue(optionEntityTypeId, out labelSpecification))
      {
        return;
      }

      string cdpLabelTypeId = getCdpLabelTypeId(optionEntityTypeId);
      if (cdpLabelTypeId == null)
      {
        return;
      }

      // The context depends on the currently selected month as well as the option type, so outputs
      // follow the month selected when they were built.
      Guid optionValueCalculationContextId = getOptionValueCalculationContextId(optionType);

      var outputKey = new Tuple<OptionEntityId, StrikeId>(optionEntityId, strikeId);

      ISubscribableValueOutput output = LabelUtility.CreateLabelOutput(_aggregatingLabelProvider, _cdpAdapter.ScaleProvider, _timeZoneManager, optionValueCalculationContextId, symbolSpecification.FullSymbol, cdpLabelTypeId, labelSpecification);

      // The indexer replaces any earlier output for the same key. wrapOutput returns null for an
      // unknown label type, and that null is stored as the entry.
      _optionValueOutputs[outputKey] = wrapOutput(labelSpecification.Type, output);
    }

    private void createOptionCalculationParametersOutputs()
    {
      // Before metadata is ready, both parameter outputs stay null.
      if (!_columnMetaDataProvider.IsMetaDataReady)
      {
        return;
      }
      
      _callCalculationParametersOutput = createOptionCalculationParametersOutput(OptionType.Call);
      _putCalculationParametersOutput = createOptionCalculationParametersOutput(OptionType.Put);
    }

    private void createIsAtTheMoneyStrikeOutput(StrikeId strikeId)
    {
      // The strike value is compared by IsAtTheMoneyStrikeOutput against the manager's shared
      // at-the-money strike output.
      int strikeValue = _optionMetadataManager.GetStrikeSpecification(strikeId).Strike;
      var output = new IsAtTheMoneyStrikeOutput(_optionMetadataManager.GetAtTheMoneyStrikeOutput(), strikeValue);
      _isAtTheMoneyStrikeOutputs.Add(strikeId, output);
    }

    private void createOptionPriceStatusOutput(OptionType optionType, StrikeId strikeId)
    {
      SymbolSpecification symbolSpecification = _optionMetadataManager.GetSymbolSpecification(optionType, strikeId);

      if (symbolSpecification == null)
      {
        return;
      }

      Guid optionValueCalculationContextId = getOptionValueCalculationContextId(optionType);
      var key = new Tuple<OptionType, StrikeId>(optionType, strikeId);

      var output = new OptionPriceStatusOutput(_cdpAdapter.LabelProvider, symbolSpecification.FullSymbol, optionValueCalculationContextId);
      // Add throws if the key exists, which AddOptionOutputs prevents by clearing first.
      _optionPriceStatusOutputs.Add(key, output);
    }

    private OptionCalculationParametersOutput createOptionCalculationParametersOutput(OptionType optionType)
    {
      var symbolSpecifications = _optionMetadataManager.GetSymbolSpecifications();

      // The output is built from the first symbol of this type in the manager's order. Null is
      // returned when no such symbol exists.
      if (symbolSpecifications.Any(symbolSpecification => symbolSpecification.OptionType == optionType))
      {
        var optionValueCalculationContextId = getOptionValueCalculationContextId(optionType);
        SymbolSpecification symbolSpecification = symbolSpecifications.First(specification => specification.OptionType == optionType);
        return new OptionCalculationParametersOutput(_cdpAdapter.LabelProvider,
                                                     _optionValueCalculationContextManager,
                                                     symbolSpecification.FullSymbol,
                                                     optionValueCalculationContextId);
      }
      return null;
    }

    private Guid getOptionValueCalculationContextId(OptionType optionType)
    {
      MonthSpecification selectedMonth = _optionMetadataManager.GetSelectedMonthSpec();
      // The context key combines the selected month's year and month codes with the option type.
      var calculationContextId = new OptionValueCalculationContextId(selectedMonth.YearCode, selectedMonth.MonthCode, optionType);
      return _optionValueCalculationContextManager.GetOptionValueCalculationContextId(calculationContextId);
    }

    private void serializeRecentVersion(IBitWriter archive)
    {
      // Layout: specification count, then each column type id followed by name, full name, short
      // name and description; then entity count, then each id, option type as Int32 and column
      // type id. deserializeVersion1 reads the same order.
      ArchiveUtils.WriteInt32(archive, _optionEntityTypeSpecifications.Count);
      foreach (var labelSpecificationPair in _optionEntityTypeSpecifications)
      {
        labelSpecificationPair.Key.Serialize(archive);
        archive.WriteString(labelSpecificationPair.Value.Name);
        archive.WriteString(labelSpecificationPair.Value.FullName);
        archive.WriteString(labelSpecificationPair.Value.ShortName);
        archive.WriteString(labelSpecificationPair.Value.Description);
      }

      ArchiveUtils.WriteInt32(archive, _optionEntityIdToOptionEntityTypeDataMap.Count);
      foreach (var idTypeDataPair in _optionEntityIdToOptionEntityTypeDataMap)
      {
        SerializationUtils.Serialize(archive, idTypeDataPair.Key);
        ArchiveUtils.WriteInt32(archive, (int)idTypeDataPair.Value.Item1);
        idTypeDataPair.Value.Item2.Serialize(archive);
      }
    }

    private void deserializeVersion0(IBitReader archive)
    {
      // Read label specifications.
      int numLabelSpecs = ArchiveUtils.ReadInt32(archive);
      // The whole specification map is replaced. Outputs built from the old map stay until
      // processLabelList rebuilds them.
      _optionEntityTypeSpecifications = new Dictionary<ColumnTypeId, LabelSpecification>(numLabelSpecs);
      for (int i = 0; i < numLabelSpecs; i++)
      {
        var optionEntityTypeId = new ColumnTypeId(archive);
        // Each legacy specification is read from its own byte array through a separate BitReader.
        LabelSpecification labelSpecification = LabelUtility.DeserializeLegacyLabelSpecification(new BitReader(archive.ReadCountedByteArray()));
        _optionEntityTypeSpecifications.Add(optionEntityTypeId, labelSpecification);
      }

      // Read Option Entities.
      deserializeOptionEntityIdToOptionEntityTypeDataMap(archive);
    }

    private void deserializeVersion1(IBitReader archive)
    {
      // Read label specifications.
      int numLabelSpecs = ArchiveUtils.ReadInt32(archive);
      _optionEntityTypeSpecifications = new Dictionary<ColumnTypeId, LabelSpecification>(numLabelSpecs);
      for (int i = 0; i < numLabelSpecs; i++)
      {
        // Fields are read in exactly the order serializeRecentVersion writes them; any change to
        // one must be mirrored in the other.
        var optionEntityTypeId = new ColumnTypeId(archive);
        string name = archive.ReadString();
        string fullname = archive.ReadString();
        string shortName = archive.ReadString();
        string description = archive.ReadString();
        var labelSpecification = new LabelSpecification(name, fullname, shortName, description);
        _optionEntityTypeSpecifications.Add(optionEntityTypeId, labelSpecification);
      }

      // Read Option Entities.
      deserializeOptionEntityIdToOptionEntityTypeDataMap(archive);
    }

    /// <summary>
    /// Must run after the specifications are read, because entities are filtered against that map.
    /// </summary>
    private void deserializeOptionEntityIdToOptionEntityTypeDataMap(IBitReader archive)
    {
      int numDataIds = ArchiveUtils.ReadInt32(archive);
      _optionEntityIdToOptionEntityTypeDataMap = new Dictionary<OptionEntityId, Tuple<OptionType, ColumnTypeId>>(numDataIds);
      for (int i = 0; i < numDataIds; i++)
      {
        var optionEntityId = new OptionEntityId();
        SerializationUtils.Deserialize(archive, optionEntityId);
        // The Int32 is cast to OptionType without a range check.
        var optionType = (OptionType)ArchiveUtils.ReadInt32(archive);
        var labelTypeId = new ColumnTypeId(archive);

        // Filter out entities whose label type has no specification.
        if (_optionEntityTypeSpecifications.ContainsKey(labelTypeId))
        {
          _optionEntityIdToOptionEntityTypeDataMap.Add(optionEntityId, new Tuple<OptionType, ColumnTypeId>(optionType, labelTypeId));
        }
      }
    }

    /// <summary>
    /// Casts the untyped output to the generic interface matching the label's declared type. Any
    /// other type is logged and yields null.
    /// </summary>
    private static IOptionValueOutput<string> wrapOutput(LabelOutputType type, ISubscribableValueOutput output)
    {
      switch (type)
      {
        case LabelOutputType.DateTime:
          return new OptionValueOutputAdapter<DateTime>((ISubscribableValueOutput<DateTime>)output);
        case LabelOutputType.Double:
          return new OptionValueOutputAdapter<double>((ISubscribableValueOutput<double>)output);
        case LabelOutputType.Int:
          return new OptionValueOutputAdapter<int>((ISubscribableValueOutput<int>)output);
        case LabelOutputType.String:
          return new OptionValueOutputAdapter<String>((ISubscribableValueOutput<String>)output);
        case LabelOutputType.Decimal:
          return new OptionValueOutputAdapter<decimal>((ISubscribableValueOutput<decimal>)output);
      }

      Log.Error("[OptionSupervisor.wrapOutput] Invalid label data type: {0}", type);
      return null;
    }
  }
}
