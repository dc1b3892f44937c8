using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;

namespace QUAREVIA.Market.UI.StudyEngineUtility.Dialogs
{
    /// <summary>
    /// Base class for dialogs.
    /// </summary>
    public abstract class DialogBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="QUAREVIA.Market.UI.StudyEngineUtility.Dialogs.DialogBase"/> class.
        /// </summary>
        /// <param name="factory">Factory for making COM objects.</param>
        protected DialogBase(IAoObjectsFactory factory)
        {
            // Null factories are rejected here, so derived dialogs can use AoObjectsFactory
            // without checking it.
            _aoObjectsFactory = factory.EnsureArgumentNotNull("factory");
        }

        protected IAoObjectsFactory AoObjectsFactory
        {
            get { return _aoObjectsFactory; }
        }

        private readonly IAoObjectsFactory _aoObjectsFactory;
    }
}
