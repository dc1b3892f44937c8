/*
 * Declares an event that is raised to request help for a context number.
 */
using System;

namespace QUAREVIA.Trading.Presentation.ParametersContract
    {
    public interface IContextHelpRequestor
        {
        event EventHandler<ContextHelpEventArgs> ContextHelpRequested;
        }
    }
