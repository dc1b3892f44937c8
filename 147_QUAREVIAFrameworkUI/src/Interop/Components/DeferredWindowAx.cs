using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Framework.Interop.Components
{
    /// <summary>
    /// A window whose content (controller and control) may be released while it is not shown and
    /// created again later ("sleeping"). The content's state is written by
    /// <see cref="DeferredSerialize"/> into a deferred archive when the window goes to sleep and
    /// read back by <see cref="DeferredDeserialize"/> when it wakes up. A window restored from its
    /// archive starts asleep, holding the deferred archive, and wakes up when its initialization
    /// is completed, that is when it is shown.
    /// </summary>
    public abstract class DeferredWindowAx : WindowAx
    {
        private const byte SERIALIZATION_VERSION = 0;

        private byte[] _deferredArchive;
        private bool _isSleeping;

        /// <summary>
        /// Whether the content is released.
        /// </summary>
        internal bool IsSleeping
        {
            get { return _isSleeping; }
        }

        /// <summary>
        /// Releases the content, keeping its state (used by the sleeping strategy of a tab).
        /// </summary>
        internal bool EnterSleepingState()
        {
            return _isSleeping || OnSleepingStateChanged(true);
        }

        /// <summary>
        /// Creates the content again from the kept state.
        /// </summary>
        internal bool LeaveSleepingState()
        {
            return !_isSleeping || OnSleepingStateChanged(false);
        }

        /// <summary>
        /// A restored window starts asleep: its content is created when it is shown.
        /// </summary>
        protected override void Initialize(IBitReader reader)
        {
            _isSleeping = true;
            base.Initialize(reader);
        }

        /// <summary>
        /// Wakes the window up when it is still asleep.
        /// </summary>
        protected override void CompleteInitialization()
        {
            base.CompleteInitialization();
            if (_isSleeping)
            {
                OnSleepingStateChanged(false);
            }
        }

        /// <summary>
        /// Enters (<paramref name="toEnter"/>) or leaves the sleeping state. On entering the base
        /// keeps the content's state, so a derived window calls it before it releases its content;
        /// on leaving the base restores the state, so a derived window calls it after it created
        /// its content again.
        /// </summary>
        /// <returns>Whether the change was made.</returns>
        protected virtual bool OnSleepingStateChanged(bool toEnter)
        {
            Log.Info("[{0}.OnSleepingStateChanged] To enter: {1}.", InheritorName, toEnter);
            if (toEnter)
            {
                _deferredArchive = writeDeferredArchive();
                _isSleeping = true;
            }
            else
            {
                _isSleeping = false;
                byte[] deferredArchive = _deferredArchive;
                _deferredArchive = null;
                if (deferredArchive != null && deferredArchive.Length > 0)
                {
                    DeferredDeserialize(new BitReader(deferredArchive));
                }
            }

            return true;
        }

        /// <summary>
        /// Writes the state of the content.
        /// </summary>
        protected virtual void DeferredSerialize(IBitWriter writer)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(writer, "writer");
            writer.WriteByte(SERIALIZATION_VERSION);
        }

        /// <summary>
        /// Reads the state of the content.
        /// </summary>
        protected virtual void DeferredDeserialize(IBitReader reader)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(reader, "reader");
            byte version = reader.ReadByte();
            QUAREVIAUtils.Verify(version == SERIALIZATION_VERSION, "Not supported serialization version {0} of type {1}.", version, typeof(DeferredWindowAx));
        }

        /// <summary>
        /// Writes the window's archive and then the deferred archive: the kept one while asleep,
        /// otherwise the content's current state.
        /// </summary>
        protected override void Serialize(IBitWriter writer)
        {
            base.Serialize(writer);
            writer.WriteCountedByteArray(_isSleeping ? (_deferredArchive ?? new byte[0]) : writeDeferredArchive());
        }

        /// <summary>
        /// Reads the window's archive and the deferred archive, which is applied at once when the
        /// content exists and otherwise kept for the wake-up.
        /// </summary>
        protected override void Deserialize(IBitReader reader)
        {
            base.Deserialize(reader);
            byte[] deferredArchive = reader.ReadCountedByteArray();
            if (_isSleeping)
            {
                _deferredArchive = deferredArchive;
            }
            else if (deferredArchive.Length > 0)
            {
                DeferredDeserialize(new BitReader(deferredArchive));
            }
        }

        private byte[] writeDeferredArchive()
        {
            var writer = new BitWriter();
            DeferredSerialize(writer);
            return writer.Bytes;
        }
    }
}
