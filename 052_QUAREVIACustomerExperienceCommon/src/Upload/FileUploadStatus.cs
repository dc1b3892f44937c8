/*
 * Three upload states; Complete is zero, so default(FileUploadStatus) is Complete.
 */
namespace QUAREVIA.CustomerExperience.Common.Upload
{
  public enum FileUploadStatus
  {
    Complete,
    InProgress,
    NotFound
  }
}
