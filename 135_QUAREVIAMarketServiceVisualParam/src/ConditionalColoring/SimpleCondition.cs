/*
 * A condition that adds a fore and a back color to ConditionBase, each with a flag saying whether
 * it is used. Serialize writes the base data, a version byte and the four color fields.
 * Deserialize reads version 0, which also held the operator and parameter strings after the
 * colors, or version 1, which holds only the colors.
 */
using System.Drawing;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.VisualParametersContract.ConditionalColoring
{
  public sealed class SimpleCondition : ConditionBase
  {
    private const byte SERIALIZATION_VERSION = 1;

    public Color ForeColor { get; set; }
    public bool IsForeColorUsed { get; set; }

    public Color BackColor { get; set; }
    public bool IsBackColorUsed { get; set; }

    public override void Serialize(IBitWriter archive)
    {
      base.Serialize(archive);
      // The field order must match deserializeVersion1.
      archive.WriteByte(SERIALIZATION_VERSION);
      archive.WriteColor(ForeColor);
      archive.WriteBool(IsForeColorUsed);
      archive.WriteColor(BackColor);
      archive.WriteBool(IsBackColorUsed);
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
          QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, typeof(SimpleCondition));
          break;
      }
    }

    public override bool Equals(VisualParametersGroupBase other)
    {
      return VisualParametersGroupBase.Equals(this, other as SimpleCondition);
    }

    public override object Clone()
    {
      return VisualParametersGroupBase.Copy(this);
    }

    private void deserializeVersion0(IBitReader archive)
    {
      ForeColor = archive.ReadColor();
      IsForeColorUsed = archive.ReadBool();
      BackColor = archive.ReadColor();
      IsBackColorUsed = archive.ReadBool();
      Operator = (ConditionOperator)archive.ReadByte();
      // Entries beyond Parameters.Length are still read and dropped so the reader stays aligned: a
      // stored length of 3 with two slots fills both and skips the third.
      int length = archive.ReadInt32();
      for (int i = 0; i < length; ++i)
      {
        if (i < Parameters.Length) 
          Parameters[i] = archive.ReadNullableString();
        else
          archive.ReadNullableString();
      }
    }

    /// <summary>
    /// Reads only the four color fields; the operator and parameters are not read in this version.
    /// </summary>
    private void deserializeVersion1(IBitReader archive)
    {
      ForeColor = archive.ReadColor();
      IsForeColorUsed = archive.ReadBool();
      BackColor = archive.ReadColor();
      IsBackColorUsed = archive.ReadBool();
    }
  }
}
