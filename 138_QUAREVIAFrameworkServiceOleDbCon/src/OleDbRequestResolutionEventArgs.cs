/*
 * Carries the outcome of an OLE DB request to event handlers: a resolution state and the resulting
 * rowset, both fixed when code in this assembly constructs it.
 */
using System;

namespace QUAREVIA.Framework.Service.OleDbConsumer
{
    public sealed class OleDbRequestResolutionEventArgs : EventArgs
    {
        private readonly OleDbRequestResolutionState _state;
        private readonly OleDbRowset _rowset;

        internal OleDbRequestResolutionEventArgs(OleDbRequestResolutionState resolutionState, OleDbRowset rowset)
        {
            _state = resolutionState;
            _rowset = rowset;
        }

        public OleDbRequestResolutionState ResolutionState
        {
            get { return _state; }
        }

        public OleDbRowset ResultRowset
        {
            get { return _rowset; }
        }
    }
}
