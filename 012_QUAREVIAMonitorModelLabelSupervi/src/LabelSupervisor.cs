/*
 * Tracks which data labels are attached to symbols and owns the per-symbol value outputs that
 * deliver them, built from column metadata through an aggregating label provider. Label ids map to
 * label types, and each type maps to a specification and, once metadata supplies it, a CDP label
 * type id. Outputs exist per resolved symbol and label when the type is enabled and valid. The two
 * price label types are mandatory: they are always enabled and get outputs before metadata is
 * ready, while other labels keep provisional specifications until readiness triggers
 * processLabelList. State round-trips through a versioned archive that is merged into existing
 * entries.
 */
using System;
using System.Collections.Generic;
using QUAREVIA.Framework.Core.TimeContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Service.CdpClientContract.Label;
using QUAREVIA.Framework.Service.CdpClientContract.LabelList;
using QUAREVIA.Framework.Service.CdpClientContract.Scale;
using QUAREVIA.Market.Domain.Data.Output;
using QUAREVIA.Market.Service.ColumnManagerContract;
using QUAREVIA.Market.Service.ColumnManagerContract.Column;
using QUAREVIA.Market.Service.LabelComponents;
using QUAREVIA.Market.Service.LabelComponents.AggregatingLabelProvider;
using QUAREVIA.Monitor.Domain.Data;
using QUAREVIA.Monitor.Domain.Data.Identifiers;
using QUAREVIA.Monitor.Model.LabelSupervisorContract;
using QUAREVIA.Monitor.Model.SymbolSupervisor;
using QUAREVIA.Monitor.Service.ComponentsContract.MetricReporter;
using ColumnType = QUAREVIA.Market.Service.ColumnManagerContract.Column.ColumnType;

namespace QUAREVIA.Monitor.Model.LabelSupervisor
{
  /// <summary>
  /// Label management support class.
  /// </summary>
  public sealed class LabelSupervisor : ILabelSupervisor
  {
    #region private fields

    /// <summary>
    /// Holds CDP label type ids only for types built from metadata or read from an archive.
    /// Provisional specifications made before metadata is ready add no entry here, and
    /// GetLabelOutput returns null for types missing from this map.
    /// </summary>
    private readonly Dictionary<ColumnTypeId, string> _labelTypeIdToCdpLabelTypeIdMap = new Dictionary<ColumnTypeId, string>();
    /// <summary>
    /// Several label ids can share one label type, so type-level entries in the other maps are
    /// removed only when the last id referencing that type goes.
    /// </summary>
    private readonly Dictionary<LabelId, ColumnTypeId> _labelIdToLabelTypeIdMap = new Dictionary<LabelId, ColumnTypeId>();
    /// <summary>
    /// Specification per label type; isValidLabel needs an entry here whose Type is not Undefined
    /// before any output is created for the type.
    /// </summary>
    private readonly Dictionary<ColumnTypeId, LabelSpecification> _labelTypeIdToLabelSpecificationMap = new Dictionary<ColumnTypeId, LabelSpecification>();
    /// <summary>
    /// AddSymbol creates an outer entry only when at least one output was built, while
    /// addOutputs(LabelId, ColumnTypeId) creates one for each resolved symbol; inner maps can be
    /// left empty after releases.
    /// </summary>
    private readonly Dictionary<SymbolId, Dictionary<LabelId, ISubscribableValueOutput>> _symbolIdToLabelsOutputsMap = new Dictionary<SymbolId, Dictionary<LabelId, ISubscribableValueOutput>>();
    private readonly ISymbolSupervisor _symbolSupervisor;
    private readonly AggregatingLabelProvider _aggregatingLabelProvider;
    private readonly IScaleProvider _scaleProvider;
    private readonly IColumnMetaDataProvider _columnMetaDataProvider;
    private readonly IPortfolioMonitorMetricReporter _metricReporter;
    /// <summary>
    /// Starts at the enum's default value; SetQuoteMode changes it, and
    /// createLabelSpecificationAndCdpTypeId reads it when fetching label data.
    /// </summary>
    private QuoteMode _quoteMode;
    /// <summary>
    /// Starts false, so until SetLabelsEnablement(true) only the two mandatory price labels are
    /// enabled.
    /// </summary>
    private bool _areLabelsEnabled;
    private readonly ITimeZoneManager _timeZoneManager;
    private readonly Guid _optionContextId;

    #endregion

    /// <summary>
    /// Serialize writes this as the first byte; Deserialize accepts 0, 1 and 2.
    /// </summary>
    private const Byte SERIALIZATION_VERSION = 2;

    #region construction

    /// <summary>
    /// The label provider is only wrapped in the AggregatingLabelProvider, to which
    /// SuspendSubscriptions and ResumeSubscriptions forward. The constructor is private so that
    /// Create can run initialize afterwards.
    /// </summary>
    private LabelSupervisor(ILabelProvider labelProvider, IScaleProvider scaleProvider, ITimeZoneManager timeZoneManager, ISymbolSupervisor symbolSupervisor, IColumnMetaDataProvider columnMetaDataProvider, IPortfolioMonitorMetricReporter metricReporter, Guid optionContextId)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(labelProvider, "labelProvider");
      QUAREVIAUtils.VerifyArgument(optionContextId != Guid.Empty, "optionContextId");
      _scaleProvider = QUAREVIAUtils.EnsureArgumentNotNull(scaleProvider, "scaleProvider");
      _timeZoneManager = QUAREVIAUtils.EnsureArgumentNotNull(timeZoneManager, "timeZoneManager");
      _symbolSupervisor = QUAREVIAUtils.EnsureArgumentNotNull(symbolSupervisor, "symbolSupervisor");
      _columnMetaDataProvider = QUAREVIAUtils.EnsureArgumentNotNull(columnMetaDataProvider, "columnMetaDataProvider");
      _metricReporter = QUAREVIAUtils.EnsureArgumentNotNull(metricReporter, "metricReporter");
      _optionContextId = optionContextId;
      _aggregatingLabelProvider = new AggregatingLabelProvider(labelProvider);
    }

    #endregion

    #region event

    public event EventHandler<EventArgs> LabelSpecificationCollectionChanged;

    #endregion

    #region members

    /// <summary>
    /// Unresolved symbols are skipped, and a symbol already present keeps its outputs;
    /// ReplaceSymbol is the way to rebuild them. The ContainsKey check also keeps
    /// addOutputs(SymbolId) from adding a second outer entry, which Dictionary.Add would reject.
    /// </summary>
    public void AddSymbol(SymbolId symbolId)
    {
      Log.Debug("[LabelSupervisor.AddSymbol] Started. Symbol Id is |{0}|.", symbolId);
      if (_symbolSupervisor.GetSymbolSpecification(symbolId).ResolveState != ResolveState.Resolved)
        return;
      if (!_symbolIdToLabelsOutputsMap.ContainsKey(symbolId))
        addOutputs(symbolId);
      Log.Debug("[LabelSupervisor.AddSymbol] Finished.");
    }

    public void RemoveSymbol(SymbolId symbolId)
    {
      Log.Debug("[LabelSupervisor.RemoveSymbol] Started. SymbolId is ({0}).", symbolId);
      // Outputs dropped here are released, as in Dispose.
      Dictionary<LabelId, ISubscribableValueOutput> labelOutputs;
      if (_symbolIdToLabelsOutputsMap.TryGetValue(symbolId, out labelOutputs))
      {
        foreach (ISubscribableValueOutput output in labelOutputs.Values)
          ((IReleasable)output).Release();
        _symbolIdToLabelsOutputsMap.Remove(symbolId);
      }
      Log.Debug("[LabelSupervisor.RemoveSymbol] Finished.");
    }

    /// <summary>
    /// Rebuilds the symbol's outputs from its current specification; a symbol that is no longer
    /// resolved ends up with no outputs.
    /// </summary>
    public void ReplaceSymbol(SymbolId symbolId)
    {
      RemoveSymbol(symbolId);
      AddSymbol(symbolId);
    }

    /// <summary>
    /// Each call makes a new LabelId, so adding the same type twice yields two ids sharing one
    /// type-level specification. The specification is built only for an unknown type. Outputs are
    /// created at once for resolved symbols when metadata is ready or the type is mandatory;
    /// otherwise they wait for processLabelList.
    /// </summary>
    public LabelId AddLabel(ColumnTypeId labelTypeId)
    {
      QUAREVIAUtils.VerifyArgument(labelTypeId.ColumnType == ColumnType.DataLabelColumn, "Provided column type {0} is not label type.", labelTypeId.ColumnType);
      Log.Info("[LabelSupervisor.AddLabel] Started. Label type id is '{0}'.", labelTypeId);

      if (!_labelTypeIdToLabelSpecificationMap.ContainsKey(labelTypeId))
        createLabelSpecificationAndCdpTypeId(labelTypeId);

      LabelId result = new LabelId();
      _labelIdToLabelTypeIdMap.Add(result, labelTypeId);
      if (_columnMetaDataProvider.IsMetaDataReady || isMandatoryLabel(labelTypeId))
        addOutputs(result, labelTypeId);
      // reportLabelAddition skips the report when createLabelSpecificationAndCdpTypeId stored no
      // specification.
      reportLabelAddition(labelTypeId);
      Log.Info("[LabelSupervisor.AddLabel] Finished.");

      return result;
    }

    /// <summary>
    /// Unknown ids are logged and ignored. The id's outputs are released for every symbol, and the
    /// type's specification and CDP id are dropped only when no other label id still maps to that
    /// type.
    /// </summary>
    public void RemoveLabel(LabelId labelId)
    {
      if (!_labelIdToLabelTypeIdMap.ContainsKey(labelId))
      {
        Log.Error("[LabelSupervisor.RemoveLabel] Requested label id {0} not found to be deleted.", labelId);
        return;
      }

      ColumnTypeId labelTypeId = _labelIdToLabelTypeIdMap[labelId];
      // The CDP id is logged only when metadata is ready and the type has one; otherwise a
      // placeholder text is logged.
      Log.Info("[LabelSupervisor.RemoveLabel] Started. Label type id is |{0}|, CDP label id: '{1}'.",
        labelTypeId,
        _columnMetaDataProvider.IsMetaDataReady && _labelTypeIdToCdpLabelTypeIdMap.ContainsKey(labelTypeId) ? _labelTypeIdToCdpLabelTypeIdMap[labelTypeId] : "No label (metadata is not ready)");

      _labelIdToLabelTypeIdMap.Remove(labelId);
      if (!_labelIdToLabelTypeIdMap.ContainsValue(labelTypeId))
      {
        _labelTypeIdToCdpLabelTypeIdMap.Remove(labelTypeId);
        _labelTypeIdToLabelSpecificationMap.Remove(labelTypeId);
      }

      // remove label from outputs by symbol id
      foreach (KeyValuePair<SymbolId, Dictionary<LabelId, ISubscribableValueOutput>> labelsData in _symbolIdToLabelsOutputsMap)
      {
        releaseOutput(labelsData.Value, labelId);
      }

      Log.Info("[LabelSupervisor.RemoveLabel] Finished.");
    }

    /// <summary>
    /// Returns null at the first failed condition: unknown symbol, unknown label id, a type with no
    /// CDP id (such as a non-mandatory label before metadata is ready), a disabled type, an
    /// unresolved symbol, or no output for this label. A resolved symbol with no outer entry is
    /// also logged as an error, because AddSymbol leaves such symbols out when it built no output.
    /// </summary>
    public ISubscribableValueOutput<T> GetLabelOutput<T>(SymbolId symbolId, LabelId labelId) where T : IEquatable<T>, IComparable<T>
    {
      if (!_symbolSupervisor.ContainsSymbolId(symbolId))
        return null;

      ColumnTypeId labelTypeId;
      if (!_labelIdToLabelTypeIdMap.TryGetValue(labelId, out labelTypeId))
        return null;

      if (!_labelTypeIdToCdpLabelTypeIdMap.ContainsKey(labelTypeId))
        return null;

      if (!isLabelEnabled(labelTypeId))
        return null;

      SymbolSpecification symbolSpec = _symbolSupervisor.GetSymbolSpecification(symbolId);
      if (symbolSpec.ResolveState != ResolveState.Resolved)
        return null;

      ISubscribableValueOutput result;
      if (_symbolIdToLabelsOutputsMap.ContainsKey(symbolId))
      {
        if (!_symbolIdToLabelsOutputsMap[symbolId].TryGetValue(labelId, out result))
          return null;
      }
      else
      {
        Log.Error("[LabelSupervisor.GetLabelOutput] " +
                  "There is no label ouput for symbolId: {0} and labelTypeId {1}. Symbol fullName: {2}, resolution status: {3}",
          symbolId, labelTypeId, symbolSpec.FullSymbol, symbolSpec.ResolveState);
        return null;
      }

      // A T that differs from the output's value type makes the as-cast null, which is handed to
      // EnsureValueNotNull with the type-mismatch message.
      return QUAREVIAUtils.EnsureValueNotNull(result as ISubscribableValueOutput<T>,
        "Try get exist label data with incorrect label type for SymbolId: {0}, LabelId: {1}.", symbolId, labelId);
    }

    /// <summary>
    /// Returns the dictionary's live key collection, so it reflects later AddLabel, RemoveLabel and
    /// Deserialize calls rather than a snapshot.
    /// </summary>
    public ICollection<LabelId> GetLabelIds()
      => _labelIdToLabelTypeIdMap.Keys;

    /// <summary>
    /// Both lookups use the indexer, so an unknown label id, or a type with no specification,
    /// throws KeyNotFoundException.
    /// </summary>
    public LabelSpecification GetLabelSpecification(LabelId labelId)
    {
      ColumnTypeId labelTypeId = _labelIdToLabelTypeIdMap[labelId];
      return _labelTypeIdToLabelSpecificationMap[labelTypeId];
    }

    public ColumnTypeId GetLabelTypeId(LabelId labelId)
    {
      ColumnTypeId labelTypeId;
      QUAREVIAUtils.Verify(_labelIdToLabelTypeIdMap.TryGetValue(labelId, out labelTypeId), "Label type id for label id {0} is not defined.", labelId);
      return labelTypeId;
    }

    /// <summary>
    /// The method changes label specifications replacing them with related values, according to provided quote mode.
    /// </summary>
    /// <param name="quoteMode"> The quote mode. </param>
    public void SetQuoteMode(QuoteMode quoteMode)
    {
      // Setting the current mode again does nothing and raises no event.
      if (_quoteMode == quoteMode)
        return;

      _quoteMode = quoteMode;

      // Only the two price label types are rebuilt for the new mode. Each existing output of those
      // types switches to the CDP id from getSymbolRelatedLabelData, and
      // LabelSpecificationCollectionChanged then tells subscribers to reread specifications.
      replaceLabels(ColumnTypeId.PRICE_LABEL_TYPE_ID, ColumnTypeId.PRICE_NC_LABEL_TYPE_ID);

      EventsHelper.InvokeEventHandler(LabelSpecificationCollectionChanged, this, EventArgs.Empty);
    }

    /// <summary>
    /// Enabling adds outputs for non-mandatory labels only if metadata is ready; otherwise
    /// processLabelList adds them later. Disabling releases every non-mandatory output and leaves
    /// the mandatory price outputs in place.
    /// </summary>
    public void SetLabelsEnablement(Boolean isEnabled)
    {
      if (_areLabelsEnabled == isEnabled)
        return;
      _areLabelsEnabled = isEnabled;
      if (_areLabelsEnabled)
        addOutputs();
      else
        removeOutputs();
    }

    /// <summary>
    /// Unlike the private isLabelEnabled, this ignores the mandatory rule: a known price label
    /// reports false while labels are disabled, even though its outputs exist.
    /// </summary>
    public Boolean IsLabelEnabled(LabelId labelId)
    {
      ColumnTypeId labelTypeId;
      return _labelIdToLabelTypeIdMap.TryGetValue(labelId, out labelTypeId) && _areLabelsEnabled;
    }

    public void SuspendSubscriptions()
    {
      _aggregatingLabelProvider.SuspendSubscriptions();
    }

    public void ResumeSubscriptions()
    {
      _aggregatingLabelProvider.ResumeSubscriptions();
    }

    /// <summary>
    /// Outputs are released, but the maps are not cleared. Removing the readiness handler is
    /// harmless when it was already removed, since removing an unsubscribed delegate from an event
    /// does nothing.
    /// </summary>
    public void Dispose()
    {
      Log.Info("[LabelSupervisor.Dispose] Started.");
      _columnMetaDataProvider.IsMetaDataReadyChanged -= onColumnMetaDataProviderCollectionChanged;
      foreach (Dictionary<LabelId, ISubscribableValueOutput> labelIdToOutputMap in _symbolIdToLabelsOutputsMap.Values)
      {
        foreach (ISubscribableValueOutput output in labelIdToOutputMap.Values)
          ((IReleasable)output).Release();
      }
      Log.Info("[LabelSupervisor.Dispose] Finished.");
    }

    /// <summary>
    /// The layout is the version byte followed by the three count-prefixed sections written by
    /// serializeRecentVersion, which deserializeVersion2 reads back in the same order.
    /// </summary>
    public void Serialize(IBitWriter archive)
    {
      Log.Debug("[LabelSupervisor.Serialize] Started. Version: {0}.", SERIALIZATION_VERSION);
      QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

      archive.WriteByte(SERIALIZATION_VERSION);
      serializeRecentVersion(archive);
      Log.Debug("[LabelSupervisor.Serialize] Finished.");
    }

    /// <summary>
    /// Archived entries are merged: each deserialize routine keeps entries already present, such as
    /// the price specifications made in initialize, over archived ones. Afterwards, unreferenced
    /// type entries are dropped, metadata rebuilds specifications and outputs if ready, and each
    /// label id is reported once, so two ids of one type report twice.
    /// </summary>
    public void Deserialize(IBitReader archive)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");

      Byte serializationVersion = archive.ReadByte();
      Log.Info("[LabelSupervisor.Deserialize] Started. Version: {0}.", serializationVersion);
      switch (serializationVersion)
      {
        case 0:
          deserializeVersion0(archive);
          break;
        case 1:
          deserializeVersion1(archive);
          break;
        case 2:
          deserializeVersion2(archive);
          break;
        default:
          // No map is read for an unknown version; the version goes to Verify with a false
          // condition.
          QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", serializationVersion, GetType());
          break;
      }

      cleanLabelTypeIds();

      if (_columnMetaDataProvider.IsMetaDataReady)
        processLabelList();

      foreach (ColumnTypeId labelTypeId in _labelIdToLabelTypeIdMap.Values)
      {
        reportLabelAddition(labelTypeId);
      }
      Log.Info("[LabelSupervisor.Deserialize] Finished.");
    }

    #endregion

    #region static methods

    /// <summary>
    /// Creates instance of <see cref="LabelSupervisor"/>.
    /// </summary>
    /// <param name="labelProvider"> Label provides interface. </param>
    /// <returns> <see cref="LabelSupervisor"/> object. </returns>
    public static LabelSupervisor Create(ILabelProvider labelProvider, IScaleProvider scaleProvider, ITimeZoneManager timeZoneManager,
      ISymbolSupervisor symbolSupervisor, IColumnMetaDataProvider columnMetaDataProvider, IPortfolioMonitorMetricReporter metricReporter, Guid optionContextId)
    {
      // Because the constructor is private, this factory is the only way to get an instance, and
      // initialize always runs. When metadata is already ready,
      // LabelSpecificationCollectionChanged fires inside initialize, before the caller can have
      // subscribed.
      LabelSupervisor result = new LabelSupervisor(labelProvider, scaleProvider, timeZoneManager, symbolSupervisor, columnMetaDataProvider, metricReporter, optionContextId);
      result.initialize();
      return result;
    }

    #endregion

    #region private methods

    private void initialize()
    {
      // Only type-level entries for the price labels are made here, since no label ids exist yet;
      // their outputs come once AddLabel or Deserialize supplies ids. If metadata is not ready,
      // processLabelList is deferred to the one-shot readiness handler.
      addMandatoryLabels();
      if (_columnMetaDataProvider.IsMetaDataReady)
      {
        processLabelList();
      }
      else
      {
        _columnMetaDataProvider.IsMetaDataReadyChanged += onColumnMetaDataProviderCollectionChanged;
      }
    }

    /// <summary>
    /// Replaces label specifications with related values, according to mode.
    /// </summary>  
    private void replaceLabels(params ColumnTypeId[] labelTypeIds)
    {
      // Every ReplaceLabel call in the loop happens while the aggregating provider's subscriptions
      // are suspended; they are resumed once at the end.
      SuspendSubscriptions();

      foreach (ColumnTypeId labelTypeId in labelTypeIds)
      {
        // The type's shared entry is refreshed for the current quote mode first, because
        // getSymbolRelatedLabelData reads it for symbols that do not take the quote-mode override.
        createLabelSpecificationAndCdpTypeId(labelTypeId);
        foreach (KeyValuePair<SymbolId, Dictionary<LabelId, ISubscribableValueOutput>> labelsOutputsBySymbolId in _symbolIdToLabelsOutputsMap)
          foreach (LabelId labelId in labelsOutputsBySymbolId.Value.Keys)
          {
            if (_labelIdToLabelTypeIdMap[labelId].Equals(labelTypeId))
            {
              // The cast assumes every output of these types is a LabelOutput<Double>; only Item1
              // of the tuple, the CDP id, is passed to ReplaceLabel.
              LabelOutput<Double> label = (LabelOutput<Double>) labelsOutputsBySymbolId.Value[labelId];
              Tuple<String, LabelSpecification> symbolRelatedLabelData = getSymbolRelatedLabelData(labelsOutputsBySymbolId.Key, labelTypeId);
              label.ReplaceLabel(symbolRelatedLabelData.Item1);
            }
          }
      }

      ResumeSubscriptions();
    }

    /// <summary>
    /// Unsubscribing first makes the rebuild run once, on the first raise of the event; the handler
    /// does not check the new value of IsMetaDataReady.
    /// </summary>
    private void onColumnMetaDataProviderCollectionChanged(Object sender, EventArgs e)
    {
      _columnMetaDataProvider.IsMetaDataReadyChanged -= onColumnMetaDataProviderCollectionChanged;
      processLabelList();
    }

    /// <summary>
    /// Builds one symbol's outputs for every label id whose type is enabled and valid, limited to
    /// mandatory types while metadata is not ready. The inner map is stored only when non-empty, so
    /// a symbol with no outputs gets no outer entry.
    /// </summary>
    private void addOutputs(SymbolId symbolId)
    {
      Dictionary<LabelId, ISubscribableValueOutput> currentLabels = new Dictionary<LabelId, ISubscribableValueOutput>();
      foreach (KeyValuePair<LabelId, ColumnTypeId> labelIdColumnTypeIdPair in _labelIdToLabelTypeIdMap)
      {
        if (isLabelEnabled(labelIdColumnTypeIdPair.Value) && isValidLabel(labelIdColumnTypeIdPair.Value))
        {
          if (_columnMetaDataProvider.IsMetaDataReady || isMandatoryLabel(labelIdColumnTypeIdPair.Value))
          {
            ISubscribableValueOutput labelOutput = createLabelOutput(symbolId, labelIdColumnTypeIdPair.Value);
            currentLabels.Add(labelIdColumnTypeIdPair.Key, labelOutput);
          }
        }
      }
      if (currentLabels.Count > 0)
        _symbolIdToLabelsOutputsMap.Add(symbolId, currentLabels);
    }

    /// <summary>
    /// Returns the CDP id and specification for one symbol and type. For example, in Trade mode a
    /// symbol with HasNoTradeQuotes asking for a price label gets Quote-mode label data, built
    /// fresh on each call. Every other case reads the shared maps, whose indexers throw if the type
    /// has no entry.
    /// </summary>
    private Tuple<String, LabelSpecification> getSymbolRelatedLabelData(SymbolId symbolId, ColumnTypeId labelTypeId)
    {
      LabelSpecification labelSpecification;
      String cdpLabelTypeId;
      SymbolSpecification symbol = _symbolSupervisor.GetSymbolSpecification(symbolId);

      // In trade mode a symbol without trade quotes takes the price labels' quote-mode data
      // instead of the shared entry built for the current mode.
      if (_quoteMode == QuoteMode.Trade && symbol.HasNoTradeQuotes && isMandatoryLabel(labelTypeId))
      {
        LabelData labelData = _columnMetaDataProvider.GetLabelData(labelTypeId, QuoteMode.Quote);
        labelSpecification = LabelUtility.CreateLabelSpecification(labelData);
        cdpLabelTypeId = labelData.CdpLabelTypeId;
      }
      else
      {
        labelSpecification = _labelTypeIdToLabelSpecificationMap[labelTypeId];
        cdpLabelTypeId = _labelTypeIdToCdpLabelTypeIdMap[labelTypeId];
      }

      return new Tuple<string, LabelSpecification>(cdpLabelTypeId, labelSpecification);
    }

    private void createLabelSpecificationAndCdpTypeId(ColumnTypeId labelTypeId)
    {
      // Before metadata is ready, a non-mandatory type gets a provisional specification and no CDP
      // id. Otherwise, label data for the current quote mode replaces both entries; null label
      // data leaves any earlier entries unchanged.
      if (!_columnMetaDataProvider.IsMetaDataReady && !isMandatoryLabel(labelTypeId))
      {
        var labelRawData = _columnMetaDataProvider.GetRawColumnData(labelTypeId);
        LabelSpecification labelSpecification;

        if (labelRawData == null)
        {
            // With no raw data, the column key fills all four names; for example, a key "Vol"
            // yields a specification whose name, long name, short name and description are all
            // "Vol".
            String dataPath = labelTypeId.GetColumnKey<String>();
            labelSpecification = new LabelSpecification(dataPath, dataPath, dataPath, dataPath);
        }
        else
        {
            labelSpecification = new LabelSpecification(labelRawData.Name, labelRawData.LongName, 
                labelRawData.ShortName, labelRawData.Description);
        }

        _labelTypeIdToLabelSpecificationMap[labelTypeId] = labelSpecification;
        return;
      }

      LabelData labelData = _columnMetaDataProvider.GetLabelData(labelTypeId, _quoteMode);
      if (labelData == null)
        return;
      LabelSpecification result = LabelUtility.CreateLabelSpecification(labelData);
      _labelTypeIdToLabelSpecificationMap[labelTypeId] = result;
      _labelTypeIdToCdpLabelTypeIdMap[labelTypeId] = labelData.CdpLabelTypeId;
    }

    /// <summary>
    /// Adds this label's output to every resolved symbol, creating the symbol's inner map when
    /// missing. Dictionary.Add throws if the symbol already holds an output for this label id, so
    /// this must be called only for labels without outputs.
    /// </summary>
    private void addOutputs(LabelId labelId, ColumnTypeId labelTypeId)
    {
      if (!isLabelEnabled(labelTypeId) || !isValidLabel(labelTypeId))
        return;

      foreach (SymbolId symbolId in _symbolSupervisor.GetResolvedSymbolIds())
      {
        Dictionary<LabelId, ISubscribableValueOutput> symbolIdToLabelsOutputs;
        if (!_symbolIdToLabelsOutputsMap.TryGetValue(symbolId, out symbolIdToLabelsOutputs))
        {
          symbolIdToLabelsOutputs = new Dictionary<LabelId, ISubscribableValueOutput>();
          _symbolIdToLabelsOutputsMap.Add(symbolId, symbolIdToLabelsOutputs);
        }

        ISubscribableValueOutput referencedLabelOutput = createLabelOutput(symbolId, labelTypeId);
        symbolIdToLabelsOutputs.Add(labelId, referencedLabelOutput);
      }
    }

    /// <summary>
    /// Runs after metadata readiness and on enabling. Mandatory labels are skipped here; their
    /// outputs come from AddLabel or AddSymbol.
    /// </summary>
    private void addOutputs()
    {
      if (!_columnMetaDataProvider.IsMetaDataReady)
          return;

      foreach (KeyValuePair<LabelId, ColumnTypeId> labelIdColumnTypeIdPair in _labelIdToLabelTypeIdMap)
      {
        if (!isMandatoryLabel(labelIdColumnTypeIdPair.Value))
          addOutputs(labelIdColumnTypeIdPair.Key, labelIdColumnTypeIdPair.Value);
      }
    }

    private void removeOutputs()
    {
      // Only the inner per-symbol maps change, so enumerating the outer keys while releasing is
      // allowed; outer entries stay even when emptied.
      foreach (KeyValuePair<LabelId, ColumnTypeId> labelIdColumnTypeIdPair in _labelIdToLabelTypeIdMap)
      {
        if (isMandatoryLabel(labelIdColumnTypeIdPair.Value))
          continue;
        foreach (SymbolId symbolId in _symbolIdToLabelsOutputsMap.Keys)
        {
          releaseOutput(_symbolIdToLabelsOutputsMap[symbolId], labelIdColumnTypeIdPair.Key);
        }
      }
    }

    /// <summary>
    /// The symbol's AoExpressionId is passed as the expression chain, together with the CDP id and
    /// specification chosen by getSymbolRelatedLabelData.
    /// </summary>
    private ISubscribableValueOutput createLabelOutput(SymbolId symbolId, ColumnTypeId labelTypeId)
    {
      SymbolSpecification symbol = _symbolSupervisor.GetSymbolSpecification(symbolId);
      Tuple<String, LabelSpecification> symbolRelatedLabelData = getSymbolRelatedLabelData(symbolId, labelTypeId);
      String cdpLabelTypeId = symbolRelatedLabelData.Item1;
      String expressionChain = symbol.AoExpressionId;
      LabelSpecification labelSpecification = symbolRelatedLabelData.Item2;

      return LabelUtility.CreateLabelOutput(_aggregatingLabelProvider, _scaleProvider, _timeZoneManager, _optionContextId, expressionChain,
        cdpLabelTypeId, labelSpecification);
    }



    /// <summary>
    /// There are three sections, each an Int32 count followed by its entries: type id and CDP id;
    /// label id and type id; type id and the four specification strings in Name, FullName,
    /// ShortName, Description order.
    /// </summary>
    private void serializeRecentVersion(IBitWriter archive)
    {
      ArchiveUtils.WriteInt32(archive, _labelTypeIdToCdpLabelTypeIdMap.Count);
      foreach (KeyValuePair<ColumnTypeId, string> pair in _labelTypeIdToCdpLabelTypeIdMap)
      {
        pair.Key.Serialize(archive);
        archive.WriteString(pair.Value);
      }

      ArchiveUtils.WriteInt32(archive, _labelIdToLabelTypeIdMap.Count);
      foreach (KeyValuePair<LabelId, ColumnTypeId> pair in _labelIdToLabelTypeIdMap)
      {
        pair.Key.Serialize(archive);
        pair.Value.Serialize(archive);
      }

      ArchiveUtils.WriteInt32(archive, _labelTypeIdToLabelSpecificationMap.Count);
      foreach (KeyValuePair<ColumnTypeId, LabelSpecification> pair in _labelTypeIdToLabelSpecificationMap)
      {
        pair.Key.Serialize(archive);
        archive.WriteString(pair.Value.Name);
        archive.WriteString(pair.Value.FullName);
        archive.WriteString(pair.Value.ShortName);
        archive.WriteString(pair.Value.Description);
      }
    }

    /// <summary>
    /// Version 0 keyed label types by GUID, read from counted byte arrays. Each GUID with a
    /// specification becomes a ColumnTypeId: the two price GUIDs are recognised by comparing
    /// upper-case strings with the price column keys, and any other becomes a data label id built
    /// from the specification's name. Label ids whose GUID has no specification are not restored.
    /// </summary>
    private void deserializeVersion0(IBitReader archive)
    {
      Int32 dataCount = ArchiveUtils.ReadInt32(archive);
      Dictionary<Guid, String> guidToCdpLabelTypeIdMap = new Dictionary<Guid, string>(dataCount);
      for (Int32 i = 0; i < dataCount; i++)
      {
        Guid guid = new Guid(archive.ReadCountedByteArray());
        string cdpTypeId = archive.ReadString();
        guidToCdpLabelTypeIdMap.Add(guid, cdpTypeId);
      }

      dataCount = ArchiveUtils.ReadInt32(archive);
      Dictionary<LabelId, Guid> labelIdToLabelTypeIdGuidMap = new Dictionary<LabelId, Guid>(dataCount);
      for (Int32 i = 0; i < dataCount; i++)
      {
        LabelId labelId = new LabelId(archive);
        Guid guid = new Guid(archive.ReadCountedByteArray());
        labelIdToLabelTypeIdGuidMap.Add(labelId, guid);
      }

      dataCount = ArchiveUtils.ReadInt32(archive);
      Dictionary<Guid, LabelSpecification> guidToLabelSpecificationMap = new Dictionary<Guid, LabelSpecification>(dataCount);
      for (Int32 i = 0; i < dataCount; i++)
      {
        Guid guid = new Guid(archive.ReadCountedByteArray());
        LabelSpecification labelSpecification = LabelUtility.DeserializeLegacyLabelSpecification(archive);
        guidToLabelSpecificationMap.Add(guid, labelSpecification);
      }

      String priceIdString = ColumnTypeId.PRICE_LABEL_TYPE_ID.GetColumnKey<String>().ToUpper();
      String noTradePriceIdString = ColumnTypeId.PRICE_NC_LABEL_TYPE_ID.GetColumnKey<String>().ToUpper();
      foreach (KeyValuePair<Guid, LabelSpecification> pair in guidToLabelSpecificationMap)
      {
        LabelSpecification legacySpecification = pair.Value;
        ColumnTypeId labelTypeId;
        String pairKeyString = pair.Key.ToString().ToUpper();
        if (pairKeyString == priceIdString)
          labelTypeId = ColumnTypeId.PRICE_LABEL_TYPE_ID;
        else if (pairKeyString == noTradePriceIdString)
          labelTypeId = ColumnTypeId.PRICE_NC_LABEL_TYPE_ID;
        else
          labelTypeId = ColumnTypeId.CreateDataLabelId(legacySpecification.Name);

        if (!_labelTypeIdToLabelSpecificationMap.ContainsKey(labelTypeId))
          _labelTypeIdToLabelSpecificationMap[labelTypeId] = legacySpecification;

        String cdpLabelTypeId;
        if (!_labelTypeIdToCdpLabelTypeIdMap.ContainsKey(labelTypeId) &&
            guidToCdpLabelTypeIdMap.TryGetValue(pair.Key, out cdpLabelTypeId))
          _labelTypeIdToCdpLabelTypeIdMap[labelTypeId] = cdpLabelTypeId;

        // When some label id already maps to this type, for example from an earlier GUID whose
        // name gave the same type, the label ids of this GUID are not bound.
        if (_labelIdToLabelTypeIdMap.ContainsValue(labelTypeId))
          continue;

        // Every archived label id carrying this GUID is bound to the resolved type.
        foreach (KeyValuePair<LabelId, Guid> pairCompare in labelIdToLabelTypeIdGuidMap)
        {
          if (pairCompare.Value == pair.Key)
            _labelIdToLabelTypeIdMap[pairCompare.Key] = labelTypeId;
        }
      }
    }

    /// <summary>
    /// Version 1 shares the first two sections with version 2; only the specifications use the
    /// legacy encoding that LabelUtility reads.
    /// </summary>
    private void deserializeVersion1(IBitReader archive)
    {
      deserializeLabelTypeIdToCdpLabelTypeIdMap(archive);
      deserializeLabelIdToLabelTypeIdMap(archive);

      Int32 dataCount = ArchiveUtils.ReadInt32(archive);

      for (Int32 i = 0; i < dataCount; i++)
      {
        ColumnTypeId labelTypeId = new ColumnTypeId(archive);
        LabelSpecification labelSpecification = LabelUtility.DeserializeLegacyLabelSpecification(archive);

        if (!_labelTypeIdToLabelSpecificationMap.ContainsKey(labelTypeId))
          _labelTypeIdToLabelSpecificationMap[labelTypeId] = labelSpecification;
      }
    }

    /// <summary>
    /// Reads the layout written by serializeRecentVersion; as in the other sections, an entry
    /// already present wins over the archived one.
    /// </summary>
    private void deserializeVersion2(IBitReader archive)
    {
      deserializeLabelTypeIdToCdpLabelTypeIdMap(archive);
      deserializeLabelIdToLabelTypeIdMap(archive);

      Int32 dataCount = ArchiveUtils.ReadInt32(archive);

      for (Int32 i = 0; i < dataCount; i++)
      {
        ColumnTypeId labelTypeId = new ColumnTypeId(archive);
        string name = archive.ReadString();
        string fullName = archive.ReadString();
        string shortName = archive.ReadString();
        string description = archive.ReadString();
        LabelSpecification labelSpecification = new LabelSpecification(name, fullName, shortName, description);

        if (!_labelTypeIdToLabelSpecificationMap.ContainsKey(labelTypeId))
            _labelTypeIdToLabelSpecificationMap[labelTypeId] = labelSpecification;
      }
    }

    private void deserializeLabelIdToLabelTypeIdMap(IBitReader archive)
    {
      // An existing label id keeps its current type, and the archived one is discarded.
      Int32 dataCount = ArchiveUtils.ReadInt32(archive);
      for (Int32 i = 0; i < dataCount; i++)
      {
        LabelId labelId = new LabelId(archive);
        ColumnTypeId labelTypeId = new ColumnTypeId(archive);
        if (!_labelIdToLabelTypeIdMap.ContainsKey(labelId))
          _labelIdToLabelTypeIdMap[labelId] = labelTypeId;
      }
    }

    private void deserializeLabelTypeIdToCdpLabelTypeIdMap(IBitReader archive)
    {
      // Existing CDP ids win, so ids built from metadata before deserializing are not overwritten.
      Int32 dataCount = ArchiveUtils.ReadInt32(archive);
      for (Int32 i = 0; i < dataCount; i++)
      {
        ColumnTypeId labelTypeId = new ColumnTypeId(archive);
        string cdpLabelTypeId = archive.ReadString();
        if (!_labelTypeIdToCdpLabelTypeIdMap.ContainsKey(labelTypeId))
          _labelTypeIdToCdpLabelTypeIdMap[labelTypeId] = cdpLabelTypeId;
      }
    }

    /// <summary>
    /// Clears unused Id records on the base of <see cref="_labelIdToLabelTypeIdMap"/>.
    /// </summary>  
    private void cleanLabelTypeIds()
    {
      // The keys are copied to a list because removing from a dictionary while enumerating its key
      // collection throws InvalidOperationException. Only types present in the CDP id map are
      // checked, so a specification for a type without a CDP id is kept.
      foreach (ColumnTypeId labelTypeId in new List<ColumnTypeId>(_labelTypeIdToCdpLabelTypeIdMap.Keys))
      {
        if (!_labelIdToLabelTypeIdMap.ContainsValue(labelTypeId))
        {
          _labelTypeIdToCdpLabelTypeIdMap.Remove(labelTypeId);
          _labelTypeIdToLabelSpecificationMap.Remove(labelTypeId);
        }
      }
    }

    private bool isValidLabel(ColumnTypeId labelTypeId)
    {
      LabelSpecification specification;
      // A label counts as valid only with a specification whose type is not Undefined.
      return _labelTypeIdToLabelSpecificationMap.TryGetValue(labelTypeId, out specification) && specification.Type != LabelOutputType.Undefined;
    }

    private void processLabelList()
    {
      // Rebuilds the specification and CDP id of each label id's type, once per id, so a shared
      // type is rebuilt repeatedly. Non-mandatory outputs are added after that, then
      // LabelSpecificationCollectionChanged is raised.
      foreach (ColumnTypeId labelTypeId in _labelIdToLabelTypeIdMap.Values)
        createLabelSpecificationAndCdpTypeId(labelTypeId);
      addOutputs();

      EventsHelper.InvokeEventHandler(LabelSpecificationCollectionChanged, this, EventArgs.Empty);
    }

    private void addMandatoryLabels()
    {
      // These are the types isMandatoryLabel recognises. Their data is fetched from metadata even
      // before it is ready, since createLabelSpecificationAndCdpTypeId exempts them from the
      // provisional path.
      createLabelSpecificationAndCdpTypeId(ColumnTypeId.PRICE_LABEL_TYPE_ID);
      createLabelSpecificationAndCdpTypeId(ColumnTypeId.PRICE_NC_LABEL_TYPE_ID);
    }

    private Boolean isLabelEnabled(ColumnTypeId labelTypeId)
    {
      // The mandatory price labels count as enabled even while labels are disabled.
      return _areLabelsEnabled || isMandatoryLabel(labelTypeId);
    }

    private void reportLabelAddition(ColumnTypeId labelTypeId)
    {
      // Skips the report if the label type has no specification, which can happen when metadata
      // returned no label data.
      LabelSpecification labelSpecification;
      if (_labelTypeIdToLabelSpecificationMap.TryGetValue(labelTypeId, out labelSpecification))
        _metricReporter.ReportAddLabel(labelSpecification.Name);
    }

    private static void releaseOutput(Dictionary<LabelId, ISubscribableValueOutput> outputs, LabelId labelId)
    {
      ISubscribableValueOutput output;
      // A label id with no output for this symbol is ignored; otherwise the output is released
      // before it leaves the map.
      if (outputs.TryGetValue(labelId, out output))
      {
        ((IReleasable)output).Release();
        outputs.Remove(labelId);
      }
    }

    private static Boolean isMandatoryLabel(ColumnTypeId labelTypeId)
      => labelTypeId.Equals(ColumnTypeId.PRICE_LABEL_TYPE_ID) || labelTypeId.Equals(ColumnTypeId.PRICE_NC_LABEL_TYPE_ID);

    #endregion
  }
}
