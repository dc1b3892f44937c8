/*
 * Base for groups whose data is a list of items, each shown by a child builder, with a plus button
 * on the group row that adds an item. The plus button policy and its image are created with the
 * group row policies and wired in InitializeGridCells. DestroyGroupRowPolicies unhooks the policy
 * and disposes the image. Whenever data is attached or an item is added, child builders are
 * appended until their count reaches GetDataItemsCount.
 */
using System.Collections.Generic;
using System.Drawing;

using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Framework.UI.Controls.Utility;
using QUAREVIA.Framework.UI.Controls.VerticalLayout;
using QUAREVIA.Framework.UI.Controls.VerticalLayout.Rows;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.UI.VisualParameters.GridBuilders
{
  public abstract class CollectionGroupBuilderBase<TData, TMetadata, TMetadaEnum> :
    SuperGroupBuilderBase<TData, TMetadata, TMetadaEnum>
    where TData : VisualParametersGroupBase, new()
    where TMetadata : class, IVisualParametersGroupMetadata<TData, TMetadaEnum>
  {
    private GroupRowGridButtonPolicy _groupRowPlusButtonPolicy;
    private Image _plusButtonImage;

    protected CollectionGroupBuilderBase(bool isResetSupported)
      : base(isResetSupported)
    {
    }

    public static Image CreatePlusButtonImage()
    {
      return ResourceUtils.CreatePlusButtonImage();
    }

    /// <summary>
    /// Reports no colors until data is applied.
    /// </summary>
    protected override IEnumerable<BasicColors> GetUsedColors()
    {
      return IsDataApplied ? base.GetUsedColors() : new BasicColors[0];
    }

    protected override List<GroupRowControlPolicyBase> InitializeGroupRowPolicies()
    {
      var groupRowPolicies = base.InitializeGroupRowPolicies();
      _plusButtonImage = CreatePlusButtonImage();
      _groupRowPlusButtonPolicy = new GroupRowGridButtonPolicy(_plusButtonImage);
      groupRowPolicies.Add(_groupRowPlusButtonPolicy);
      return groupRowPolicies;
    }

    protected override void InitializeGridCells(
      VisualParametersGridBulderInfo parentGridBuilderInfo)
    {
      // The handler is hooked here and unhooked in DestroyGroupRowPolicies.
      _groupRowPlusButtonPolicy.ButtonClick += groupRowPlusButtonPolicyButtonClick;
      _groupRowPlusButtonPolicy.ButtonTooltip = Metadata.PlusButtonMetadata.ToolTip;

      base.InitializeGridCells(parentGridBuilderInfo);
    }

    protected override void DestroyGroupRowPolicies()
    {
      base.DestroyGroupRowPolicies();

      _groupRowPlusButtonPolicy.ButtonClick -= groupRowPlusButtonPolicyButtonClick;
      _groupRowPlusButtonPolicy = null;
      DisposeUtility.Dispose(ref _plusButtonImage);
    }

    protected override void DoAttachToData(
      QUAREVIA.Market.Service.VisualParametersContract.VisualParameters visualParameters)
    {
      base.DoAttachToData(visualParameters);
      addExtraChildBuilders();
    }

    protected override void DoRemoveChildBuilder(int index)
    {
      // The next automatic data activation is cancelled before the base removes the child builder.
      CancelNextOneDataAutoActivation();
      base.DoRemoveChildBuilder(index);
    }

    protected abstract int DoAddNewDataItem();

    protected abstract VisualParametersGridBuilder CreateChildBuilder();

    /// <summary>
    /// A negative index from DoAddNewDataItem means nothing was added, and the grid is left
    /// unchanged. Otherwise the new item gets a builder, the group row expands, the grid refreshes
    /// from data and scrolls to the new child.
    /// </summary>
    private void groupRowPlusButtonPolicyButtonClick(object sender, System.EventArgs e)
    {
      int newItemIndex = DoAddNewDataItem();
      if (newItemIndex < 0)
      {
        return;
      }
      addExtraChildBuilders();
      GroupRow.Collapsed = false;
      UpdateGridFromData(true);
      ScrollToChildBuilder(newItemIndex);
    }

    /// <summary>
    /// Only adds builders and never removes them. When builders already match or outnumber the
    /// items, the count is zero or negative and the loop does nothing. Example: 5 items and 3
    /// builders add 2.
    /// </summary>
    private void addExtraChildBuilders()
    {
      int extraBuilderCount = GetDataItemsCount() - ChildBuildersCount;
      for (int i = 0; i < extraBuilderCount; i++)
      {
        AddChildBuilder(CreateChildBuilder());
      }
    }

    protected abstract int GetDataItemsCount();
  }
}
