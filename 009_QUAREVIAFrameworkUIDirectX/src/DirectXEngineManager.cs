/*
 * Hands out a lazily created DirectXEngine: the stub never provides one, while the manager creates
 * it once, on the first request, if the system check passes, and disposes it when stopped.
 */
using System;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.UI.DirectX
{
    public sealed class DirectXEngineManagerStub : IDirectXEngineManager
    {
        public DirectXEngine GetEngine()
        {
            return null;
        }
    }

    public class DirectXEngineManager : IDirectXEngineManager, IRunnableComponent
    {
        private DirectXEngine _directXEngine;
        private bool _isInitialized;

        public DirectXEngineManager()
        {
            _directXEngine = null;
            _isInitialized = false;
        }

        public DirectXEngine GetEngine()
        {
            if (_isInitialized)
            {
                return _directXEngine;
            }

            // The outcome of this first attempt is cached, because _isInitialized is set below
            // whatever happens, so an unsupported system or a thrown exception leaves the engine
            // null for every later call.
            try
            {
                if (Simple2DRendererCaps.CheckSystemCapability())
                {
                    _directXEngine = new DirectXEngine();
                }
                else
                {
                    Log.Warn("[DirectXEngineManager.GetEngine] DirectX is not supported. Always use GDI.");
                }
            }
            catch (Exception exception)
            {
                Log.Error("[DirectXEngineManager.GetEngine] Cannot create DirectX engine due to following problems: {0}. DirectX will be disabled permanently.", exception.Message);
            }

            _isInitialized = true;
            return _directXEngine;
        }

        public void Start()
        {
        }

        /// <summary>
        /// _isInitialized stays true here, so GetEngine after Stop returns null rather than
        /// creating a new engine.
        /// </summary>
        public void Stop()
        {
            if (_directXEngine != null)
            {
                _directXEngine.Dispose();
                _directXEngine = null;
            }
        }
    }
}
