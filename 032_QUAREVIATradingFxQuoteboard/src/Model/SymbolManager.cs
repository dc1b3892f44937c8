/*
 * Keeps the registry of symbol ids and their specifications that the price and position managers
 * query, and stores it in an archive. AddSymbol creates the id, ReplaceSymbol swaps the
 * specification of an existing id, and lookups return null for unknown ids. Serialization writes a
 * version byte, the entry count and then each id with its proposed symbol. Only that text is
 * stored, so restored specifications start in the not-started state and must be resolved again.
 */
namespace QUAREVIA.Trading.FxQuoteboard.Model
{
  using System.Collections.Generic;
  using System.Linq;
  using QUAREVIA.Framework.Core.Utility;
  using QUAREVIA.Framework.Domain.DataContract;
  using QUAREVIA.Trading.FxQuoteboard.Domain.Exception;
  using QUAREVIA.Trading.FxQuoteboard.ModelContract;

  //=========================================================================
  // SymbolManager.
  //=========================================================================
  internal sealed class SymbolManager : IArchiveSerializable
  {
    private const int SERIALIZATION_VERSION = 0;

    /// <summary>
    /// Keys are the ids returned by AddSymbol; values hold the specification, including its
    /// resolution state.
    /// </summary>
    private readonly IDictionary<Domain.SymbolId, SymbolSpecification> _symbolIdToSymbolSpecification;

    public SymbolManager()
    {
      _symbolIdToSymbolSpecification = new Dictionary<Domain.SymbolId, SymbolSpecification>();
    }

    //-----------------------------------------------------------------------
    public void Serialize(IBitWriter archive)
    {
      Log.Info("[SymbolManager.Serialize] Serialize version: {0}.", SERIALIZATION_VERSION);
      // The version byte comes first so Deserialize can choose the matching reader before reading
      // the rest.
      archive.WriteByte(SERIALIZATION_VERSION);

      serializeRecentVersion(archive);
      Log.Info("[SymbolManager.Serialize] Finish.");
    }

    //-----------------------------------------------------------------------
    public void Deserialize(IBitReader archive)
    {
      var serializationVersion = archive.ReadByte();
      Log.Info("[SymbolManager.Deserialize] Deserialize version: {0}.", serializationVersion);

      if (serializationVersion == 0)
      {
        deserializeVersion0(archive);
      }
      else
      {
        // Any other version is rejected with a logged exception, and nothing past the version byte
        // is read.
        throw ExceptionUtility.CreateAndLog("SymbolManager", "Deserialize", "Not supported serialization version {0}.", serializationVersion);
      }

      Log.Info("[SymbolManager.Deserialize] Finish.");
    }

    //-----------------------------------------------------------------------
    public Domain.SymbolId AddSymbol(SymbolSpecification symbolSpecification)
    {
      // A new id object for each call; the caller keeps it for all later lookups.
      var symbolId = new Domain.SymbolId();
      // Dictionary.Add throws if an equal key is already present.
      _symbolIdToSymbolSpecification.Add(symbolId, symbolSpecification);
      return symbolId;
    }

    //-----------------------------------------------------------------------
    public void RemoveSymbol(Domain.SymbolId symbolId)
    {
      _symbolIdToSymbolSpecification.Remove(symbolId);
    }

    //-----------------------------------------------------------------------
    public void ReplaceSymbol(Domain.SymbolId symbolId, SymbolSpecification symbolSpecification)
    {
      // Replacing an unknown id fails here instead of silently adding it.
      ExceptionUtility.Verify(
        _symbolIdToSymbolSpecification.ContainsKey(symbolId),
        "Symbol specification with id {0} wasn't found.", symbolId);

      _symbolIdToSymbolSpecification[symbolId] = symbolSpecification;
    }

    //-----------------------------------------------------------------------
    public IEnumerable<Domain.SymbolId> GetSymbolIds()
    {
      // A live view of the keys, not a copy: adding or removing symbols while a caller enumerates
      // it makes the enumeration throw.
      return _symbolIdToSymbolSpecification.Keys;
    }

    //-----------------------------------------------------------------------
    public SymbolSpecification GetSymbolSpecification(Domain.SymbolId symbolId)
    {
      SymbolSpecification symbolSpecification;
      _symbolIdToSymbolSpecification.TryGetValue(symbolId, out symbolSpecification);

      return symbolSpecification;
    }

    //-----------------------------------------------------------------------
    public bool HasRequestsInProgress
    {
      get
      {
        // True while at least one specification is still being resolved; an empty registry gives
        // false.
        return _symbolIdToSymbolSpecification.Values.Any(
         spec => spec.ResolutionState == Domain.ResolutionState.InProgress);
      }
    }

    //-----------------------------------------------------------------------
    private void serializeRecentVersion(IBitWriter archive)
    {
      // Layout after the version byte: an Int32 count, then each id followed by its proposed
      // symbol string. For example, two symbols write the count 2 and then two id and string
      // pairs.
      archive.WriteInt32(_symbolIdToSymbolSpecification.Count);
      foreach (var pair in _symbolIdToSymbolSpecification)
      {
        pair.Key.Serialize(archive);
        archive.WriteString(pair.Value.ProposedSymbol);
      }
    }

    //-----------------------------------------------------------------------
    private void deserializeVersion0(IBitReader archive)
    {
      var count = archive.ReadInt32();

      for (var i = 0; i < count; ++i)
      {
        var symbolId = new Domain.SymbolId(archive);
        // Only the proposed symbol was stored, so each restored specification starts not started
        // and must be resolved again.
        var symbolSpecification = SymbolSpecification.CreateInNotStartedState(archive.ReadString());
        // Entries are added to whatever the map already holds; an id already present makes Add
        // throw.
        _symbolIdToSymbolSpecification.Add(symbolId, symbolSpecification);
      }
    }
  }
}
