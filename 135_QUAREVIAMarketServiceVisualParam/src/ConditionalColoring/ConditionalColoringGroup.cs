/*
 * Holds an ordered list of SimpleCondition entries and the DataType their values are compared as,
 * and writes both to an archive. ConditionalColoringMatcher reads Conditions and DataType when it
 * is constructed to decide which conditions match a value.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring
{
  public sealed class ConditionalColoringGroup : VisualParametersGroupBase
  {
    private const byte SERIALIZATION_VERSION = 1;

    /// <summary>
    /// The field is readonly, so the list instance handed out by Conditions stays the same;
    /// deserialization clears and refills it in place.
    /// </summary>
    private readonly List<SimpleCondition> _conditions = new List<SimpleCondition>();

    public ConditionalColoringGroup(DataType dataType)
    {
      DataType = dataType;
    }

    public ConditionalColoringGroup()
      : this(DataType.None)
    { }

    public IList<SimpleCondition> Conditions
    {
      get { return _conditions; }
    }

    public DataType DataType { get; set; }

    /// <summary>
    /// Counts every condition, active or not, so a group holding only inactive conditions is not
    /// empty.
    /// </summary>
    public override bool IsEmpty
    {
      get { return Conditions.Count == 0; }
    }

    /// <summary>
    /// Writes version 1: the conditions list, then DataType as a single byte.
    /// </summary>
    public override void Serialize(IBitWriter archive)
    {
      base.Serialize(archive);
      archive.WriteByte(SERIALIZATION_VERSION);
      archive.WriteListOfT(Conditions);
      archive.WriteByte((byte)DataType);
    }

    public override void Deserialize(IBitReader archive)
    {
      QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
      base.Deserialize(archive);
      byte version = archive.ReadByte();
      switch (version)
      {
        case 0:
          deserializeVersion0(archive);
          break;
        case 1:
          deserializeVersion1(archive);
          break;
        default:
          QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, typeof(ConditionalColoringGroup));
          break;
      }
    }

    public override bool Equals(VisualParametersGroupBase other)
    {
      return VisualParametersGroupBase.Equals(this, other as ConditionalColoringGroup);
    }

    public override object Clone()
    {
      return VisualParametersGroupBase.Copy(this);
    }

    private void deserializeVersion0(IBitReader archive)
    {
      _conditions.Clear();

      _conditions.AddRange(archive.ReadListOfT<SimpleCondition>());
    }

    /// <summary>
    /// Version 0 archives end after the list, so DataType keeps its prior value there, which is
    /// None when the parameterless constructor built the group.
    /// </summary>
    private void deserializeVersion1(IBitReader archive)
    {
      deserializeVersion0(archive);
      DataType = (DataType)archive.ReadByte();
    }
  }
}
