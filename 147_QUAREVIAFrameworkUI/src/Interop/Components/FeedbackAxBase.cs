using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.Framework.Interop.Components
{
    /// <summary>
    /// Base of a component the host creates and talks back to through a callback object it hands
    /// over with <see cref="SetCallback"/>.
    /// </summary>
    /// <typeparam name="TCallback">The host's callback interface.</typeparam>
    public abstract class FeedbackAxBase<TCallback>
        where TCallback : class
    {
        /// <summary>
        /// The host's callback, or null before <see cref="SetCallback"/> and after <see cref="ResetCallback"/>.
        /// </summary>
        protected TCallback Callback { get; private set; }

        /// <summary>
        /// Takes the host's callback.
        /// </summary>
        public void SetCallback(TCallback callback)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(callback, "callback");
            Callback = callback;
        }

        /// <summary>
        /// Releases the host's callback.
        /// </summary>
        public void ResetCallback()
        {
            int referenceCount = RcwProxy.Release(Callback);
            if (referenceCount != 0)
            {
                Log.Warn("[{0}.ResetCallback] The callback RCW was not released, its reference count is {1}.", GetType().Name, referenceCount);
            }

            Callback = null;
        }

        /// <summary>
        /// Fails unless the host's callback is set.
        /// </summary>
        protected void VerifyCallbackSet()
        {
            QUAREVIAUtils.Verify(Callback != null, "The callback of {0} is not set.", GetType().Name);
        }
    }
}
