// SuperGroupBuilderBase imports QUAREVIA.Market.UI.VisualParameters.Common and
// QUAREVIA.Framework.UI.Utility.Extensions, SimpleConditionBuilder imports
// QUAREVIA.Framework.Core.Resources; none of these files uses a type of them, and a namespace of
// another assembly is seen only through its types, so they are declared here, empty, for this
// part's compilation.
namespace QUAREVIA.Market.UI.VisualParameters.Common
{
}

namespace QUAREVIA.Framework.UI.Utility.Extensions
{
}

namespace QUAREVIA.Framework.Core.Resources
{
}
