using System;

using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.UI.VisualParametersContract
{
    using VisualParameters = QUAREVIA.Market.Service.VisualParametersContract.VisualParameters;

    /// <summary>
    /// Editor of visual parameters shown by a visual parameters presenter; it edits the attached
    /// parameters in place and reports the user's changes.
    /// </summary>
    public interface IVisualParametersEditor
    {
        /// <summary>
        /// Occurs when user has changed data.
        /// </summary>
        event EventHandler<EventArgs> DataChanged;

        /// <summary>
        /// Occurs when context help with the given identifier is requested.
        /// </summary>
        event EventHandler<DataEventArgs<int>> ContextHelpRequested;

        /// <summary>
        /// Starts editing of the given parameters; the defaults fill groups the parameters lack.
        /// </summary>
        void AttachToData(VisualParameters visualParameters, VisualParameters defaultParameters);
    }
}
