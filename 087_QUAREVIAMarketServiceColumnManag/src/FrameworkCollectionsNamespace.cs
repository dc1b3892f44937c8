namespace QUAREVIA.Framework.Core.Collections.Generic
{
    // Holds nothing. OrderColumnProvider imports this framework namespace though it uses no type of
    // it; the empty declaration keeps the import resolving.
}
