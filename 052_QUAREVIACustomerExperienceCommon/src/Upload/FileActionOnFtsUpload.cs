/*
 * Two file actions for FTS upload; Copy, zero, is default.
 */
namespace QUAREVIA.CustomerExperience.Common.Upload
{
  public enum FileActionOnFtsUpload
  {
    Copy,
    Move
  }
}
