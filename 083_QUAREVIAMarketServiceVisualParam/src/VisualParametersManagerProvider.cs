/*
 * Lazily creates and caches one parameters manager per ParametersManagerType, and disposes all of
 * them when the component stops. GetManager returns the cached instance if there is one. Otherwise
 * it builds the matching subclass with the shared object factory and preference manager, then
 * caches it. Stop disposes and clears the cache, so a later GetManager call builds fresh managers
 * with no dialog or copied parameters.
 */
using System.Collections.Generic;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.PreferencesContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.AoObjectsFactory;
using QUAREVIA.Market.Service.VisualParametersContract;

namespace QUAREVIA.Market.Service.VisualParameters
{
    internal sealed class VisualParametersManagerProvider : IRunnableComponent, IVisualParametersManagerProvider
    {
        private readonly IAoObjectsFactory _aoObjectsFactory;
        private readonly IPreferenceManager _preferencesManager;
        /// <summary>
        /// Keyed by manager type, so at most one manager per type exists at a time and its dialog
        /// and copied parameters are shared by every caller.
        /// </summary>
        private readonly IDictionary<ParametersManagerType, VisualParametersManagerBase> _managers =
            new Dictionary<ParametersManagerType, VisualParametersManagerBase>();
        public VisualParametersManagerProvider(IAoObjectsFactory aoObjectsFactory, IPreferenceManager preferencesManager)
        {
            _aoObjectsFactory = QUAREVIAUtils.EnsureArgumentNotNull(aoObjectsFactory, "aoObjectsFactory");
            _preferencesManager = QUAREVIAUtils.EnsureArgumentNotNull(preferencesManager, "preferencesManager");
        }

        #region IRunnableComponent implementation
        void IRunnableComponent.Start()
        {
            Log.Info("[VisualParametersManagerProvider.Start] Started visual parameters manager.");
        }

        /// <summary>
        /// Each cached manager is disposed, which releases its holder and closes its dialog. The
        /// dictionary is then emptied.
        /// </summary>
        void IRunnableComponent.Stop()
        {
            foreach(VisualParametersManagerBase manager in _managers.Values)
            { manager.Dispose(); }
            _managers.Clear();

            Log.Info("[VisualParametersManagerProvider.Stop] Stopped visual parameters manager.");
        }
        #endregion

        public IVisualParametersManager GetManager(ParametersManagerType managerType)
        {
            VisualParametersManagerBase manager = null;
            if(_managers.TryGetValue(managerType, out manager))
            { return manager; }

            Log.Info("[parametersManagerProvider.GetManager] Creating {0}.", managerType);
            // Each supported type maps to its own subclass. Any other value is reported through
            // Verify(false).
            switch(managerType)
            {
                case ParametersManagerType.VisualParametersManager:
                    manager = new VisualParametersManager(_aoObjectsFactory, _preferencesManager);
                    break;

                case ParametersManagerType.FilteringParametersManager:
                    manager = new FilteringParametersManager(_aoObjectsFactory, _preferencesManager);
                    break;

                default:
                    QUAREVIAUtils.Verify(false, "Not supported manager type {0} is requested.", managerType);
                    break;
            }

            // The instance is cached before it is returned, so later requests for the same type
            // get this manager and its state.
            _managers.Add(managerType, manager);
            return manager;
        }
    }
}
