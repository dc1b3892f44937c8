using QUAREVIA.Framework.Core.DIOContract;

namespace QUAREVIA.ICSupportTools.ExportImport.Import
{
	/// <summary>
	/// Error page of the import: the error, and which package failed.
	/// </summary>
	internal class ImportErrorPageControl : ExportImportErrorPageControl
	{
		/// <summary>
		/// Shows the package: its name and creator when known, and its file.
		/// </summary>
		public void SetPacGeneralInfo(DIOPacGeneralInfo pacGeneralInfo, string pacFilePath)
		{
			DetailsLabel.Text = pacGeneralInfo == null
				? string.Format("Package file: {0}", pacFilePath)
				: string.Format("Package: {0} (created by {1})\r\nPackage file: {2}", pacGeneralInfo.Name, pacGeneralInfo.Creator, pacFilePath);
		}
	}
}
