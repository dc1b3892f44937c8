/*
 * Static helpers for the visual-parameters UI: they load images embedded in this assembly by short
 * resource name, apply one set of tooltip settings for dialogs, and expose a read-only map between
 * QUAREVIAButtonStyle and AppearanceStyle that is built once when the class is initialized.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using QUAREVIA.Framework.Core.PreferencesContract.SystemWide;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.Collections;
using QUAREVIA.Framework.Domain.DataContract.Collections;
using QUAREVIA.Framework.UI.Controls.ToolTip;
using QUAREVIA.Framework.UI.Controls.Types;
using QUAREVIA.Market.Service.VisualParametersContract;


namespace QUAREVIA.Market.UI.VisualParameters
{
  public static class Utility
  {
    /// <summary>
    /// Filled by generateMap during static initialization and exposed only through the read-only
    /// interface, so callers cannot change the pairs.
    /// </summary>
    public static readonly IReadOnlyDualMap<QUAREVIAButtonStyle, AppearanceStyle> ButtonStyleMap = generateMap();

    private const string RESOURCE_NAME_FORMAT = "QUAREVIA.Market.UI.VisualParameters.Resources.{0}";
    public const int MAX_TOOL_TIP_WIDTH = 285;

    public static Image CreateImageFromResource(string resourceName)
    {
      QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(resourceName, "resourceName");
      // The short name is appended to the namespace prefix in RESOURCE_NAME_FORMAT, so "x.png" is
      // looked up under that full dotted path.
      string fullResourceName = string.Format(null, RESOURCE_NAME_FORMAT, new object[1]
      {
        resourceName
      });
      Stream manifestResourceStream = typeof (Utility).Assembly.GetManifestResourceStream(fullResourceName);
      // A missing resource returns null rather than throwing, so callers must check the result.
      if (manifestResourceStream == null)
        return null;
      using (ImageList imageList = new ImageList())
      {
        imageList.ColorDepth = ColorDepth.Depth32Bit;
        Image image = Image.FromStream(manifestResourceStream);
        // Matching ImageSize to the image's own size keeps the list from rescaling it to its
        // default size.
        imageList.ImageSize = image.Size;
        imageList.Images.Add(image);
        // The list is disposed when the using block ends, so a clone is returned to outlive it.
        return (Image) imageList.Images[0].Clone();
      }
    }

    public static void InitializeDialogToolTip(QUAREVIA.Framework.UI.Controls.ToolTip.ToolTip toolTip)
    {
      QUAREVIAUtils.VerifyArgumentNotNull((object) toolTip, nameof (toolTip));
      toolTip.InitialDelay = 1000;
      toolTip.MaxWidth = MAX_TOOL_TIP_WIDTH;
      toolTip.Padding = new Padding(2);
      toolTip.PopUpDelay = int.MaxValue;
      toolTip.ShowAlways = true;
    }

    private static IReadOnlyDualMap<QUAREVIAButtonStyle, AppearanceStyle> generateMap()
    {
      DualMap<QUAREVIAButtonStyle, AppearanceStyle> dualMap = new DualMap<QUAREVIAButtonStyle, AppearanceStyle>();
      dualMap.Add(QUAREVIAButtonStyle.Normal, AppearanceStyle.Flat);
      dualMap.Add(QUAREVIAButtonStyle.Outline, AppearanceStyle.Skinned);
      dualMap.Add(QUAREVIAButtonStyle._3D, AppearanceStyle._3D);
      return dualMap;
    }
  }
}
