/*
 * Link filter values; None, the default, carries the Description text All.
 */
using System.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.Models
{
  public enum SimilarCallstackLinkedToDsiSearchOption
  {
    [Description("All")] None,
    Linked,
    [Description("Not Linked")] NotLinked,
  }
}
