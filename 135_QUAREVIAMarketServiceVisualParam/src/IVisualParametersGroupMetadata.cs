/*
 * Metadata for one kind of group: a default check, a reset, per-parameter captions and tooltips,
 * and the reset and plus buttons.
 */
namespace QUAREVIA.Market.Service.VisualParametersContract
{
  /// <summary>
  /// Both type parameters are contravariant, so metadata for a base group type can serve where a
  /// more derived type is expected.
  /// </summary>
  public interface IVisualParametersGroupMetadata<in TMetadataGroup, in TMetadataEnum> : IVisualParametersMetadata, IContextHelpProvider
    where TMetadataGroup : VisualParametersGroupBase
  {
    bool IsDefault(TMetadataGroup group);

    void Reset(TMetadataGroup group);

    IVisualParametersMetadata GetParameterMetadata(TMetadataEnum parameter, TMetadataGroup group);

    IVisualParametersMetadata ResetButtonMetadata { get; }

    IVisualParametersMetadata PlusButtonMetadata { get; }
  }
}
