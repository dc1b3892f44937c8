/*
 * Wraps a help context number as event data; the read-only field is set only by the constructor.
 */
using System;


namespace QUAREVIA.Trading.Presentation.ParametersContract
    {
    public class ContextHelpEventArgs : EventArgs
        {
        public readonly ulong Context;
        public ContextHelpEventArgs(ulong context)
            {
            Context = context;
            }
        }
    }
