using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Market.Service.VisualParametersContract.BasicFormatting;
using QUAREVIA.Monitor.Service.MonitorControllerContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract.PortfolioMonitor;
using System.Collections.Generic;
using System.Linq;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    /// The visual parameters context of several selected columns, rows or cells edited together.
    /// Its parameters hold the values the selected contexts share (a basic formatting value they
    /// disagree on is marked unknown); each context's own parameters are its children.
    /// </summary>
    public sealed class MixedVisualParametersContext : VisualParametersContext
    {
        /// <summary>
        /// Separates the ids and captions of the selected contexts in the mixed id and captions.
        /// </summary>
        const string SEPARATOR = ", ";

        /// <summary>
        /// The contexts edited together, in the order of the parameters' children.
        /// </summary>
        readonly List<IMonitorVisualParametersContext> _contexts;

        /// <summary>
        /// Initializes a new instance of the <see cref="MixedVisualParametersContext"/> class.
        /// For deserialization purposes only.
        /// </summary>
        public MixedVisualParametersContext()
        {
            _contexts = new List<IMonitorVisualParametersContext>();
        }

        MixedVisualParametersContext(VisualParameters parameters, string id, List<IMonitorVisualParametersContext> contexts)
            : base(parameters, id)
        {
            _contexts = contexts;
        }

        /// <summary>
        /// Applies the parameters to each of the mixed contexts.
        /// </summary>
        /// <returns>The providers of the contexts whose parameters changed.</returns>
        public IEnumerable<IVisualParametersContextProvider> Apply(IMonitorDataSource dataSource, VisualParameters parameters, bool isPreviewMode)
        {
            Apply(parameters, isPreviewMode);

            // The dialog keeps one child per context, in the same order, merged with the edits.
            bool hasChildPerContext = parameters.Children.Count == _contexts.Count;
            List<IVisualParametersContextProvider> staleProviders = new List<IVisualParametersContextProvider>();
            for (int i = 0; i < _contexts.Count; i++)
            {
                IVisualParametersContextProvider provider = GetContextProvider(dataSource, _contexts[i]);
                if (provider == null || provider.Context == null)
                    continue;

                VisualParameters oldParameters = (VisualParameters)provider.Context.Parameters.Clone();
                provider.Context.Apply(hasChildPerContext ? parameters.Children[i] : parameters, isPreviewMode);
                if (!VisualParameters.Equals(oldParameters, provider.Context.Parameters))
                    staleProviders.Add(provider);
            }
            return staleProviders;
        }

        /// <summary>
        /// Returns the column, row or cell the context belongs to, or null.
        /// </summary>
        public static IVisualParametersContextProvider GetContextProvider(IMonitorDataSource dataSource, IVisualParametersContext context)
        {
            return dataSource.GetColumn(context) ?? dataSource.GetRow(context) ?? dataSource.GetCell(context);
        }

        /// <summary>
        /// Returns the providers of the context, or of each context a mixed context spans.
        /// </summary>
        public static List<IVisualParametersContextProvider> GetAssociatedContextProviders(IMonitorDataSource dataSource, IVisualParametersContext context)
        {
            MixedVisualParametersContext mixedContext = context as MixedVisualParametersContext;
            IEnumerable<IVisualParametersContext> contexts = (mixedContext != null)
                ? mixedContext._contexts.Cast<IVisualParametersContext>()
                : new[] { context };

            return contexts.Select(item => GetContextProvider(dataSource, item)).Where(provider => provider != null).ToList();
        }

        /// <summary>
        /// Returns the context to edit for the selected contexts: null for none, the context itself
        /// for one, and a mixed context for several.
        /// </summary>
        public static IMonitorVisualParametersContext GetContext(IEnumerable<IVisualParametersContext> selectedContexts, IMetadataProvider metadataProvider)
        {
            List<IMonitorVisualParametersContext> contexts = selectedContexts == null
                ? new List<IMonitorVisualParametersContext>()
                : selectedContexts.OfType<IMonitorVisualParametersContext>().Distinct().ToList();

            if (contexts.Count == 0)
                return null;
            if (contexts.Count == 1)
                return contexts[0];

            IMonitorVisualParametersContext first = contexts[0];
            VisualParameters parameters = (VisualParameters)first.Parameters.Clone();
            if (metadataProvider != null)
                parameters.InitializeIfNecessary(first.DefaultParameters, metadataProvider);
            foreach (IMonitorVisualParametersContext context in contexts.Skip(1))
                markConflictedValuesUnknown(parameters.BasicFormatting, context.Parameters.BasicFormatting);
            parameters.Children = contexts.Select(context => (VisualParameters)context.Parameters.Clone()).ToList();

            string id = string.Join(SEPARATOR, contexts.Select(context => (context as VisualParametersContext)?.Id ?? context.LongCaption));
            MixedVisualParametersContext mixedContext = new MixedVisualParametersContext(parameters, id, contexts);
            string longCaption = string.Join(SEPARATOR, contexts.Select(context => context.LongCaption).Where(caption => !string.IsNullOrEmpty(caption)));
            if (!string.IsNullOrEmpty(longCaption))
                mixedContext.LongCaption = longCaption;
            string shortCaption = string.Join(SEPARATOR, contexts.Select(context => context.ShortCaption).Where(caption => !string.IsNullOrEmpty(caption)));
            if (!string.IsNullOrEmpty(shortCaption))
                mixedContext.ShortCaption = shortCaption;
            return mixedContext;
        }

        /// <summary>
        /// Marks unknown in <paramref name="mixed"/> each basic formatting value that <paramref name="other"/> holds otherwise.
        /// </summary>
        static void markConflictedValuesUnknown(BasicFormattingGroup mixed, BasicFormattingGroup other)
        {
            if (mixed == null || other == null)
                return;

            markUnknownIf(mixed, BasicFormattingGroupParameters.ForeColor, mixed.ForeColor != other.ForeColor);
            markUnknownIf(mixed, BasicFormattingGroupParameters.BackColor, mixed.BackColor != other.BackColor);
            markUnknownIf(mixed, BasicFormattingGroupParameters.ForeColorUsed, mixed.IsForeColorUsed != other.IsForeColorUsed);
            markUnknownIf(mixed, BasicFormattingGroupParameters.BackColorUsed, mixed.IsBackColorUsed != other.IsBackColorUsed);
            markUnknownIf(mixed, BasicFormattingGroupParameters.FontFamily, mixed.FontFamily != other.FontFamily);
            markUnknownIf(mixed, BasicFormattingGroupParameters.FontStyle, !Equals(mixed.FontStyle, other.FontStyle));
            markUnknownIf(mixed, BasicFormattingGroupParameters.FontSize, !Equals(mixed.FontSize, other.FontSize));
            markUnknownIf(mixed, BasicFormattingGroupParameters.ContentAlignment, !Equals(mixed.ContentAlignment, other.ContentAlignment));
        }

        static void markUnknownIf(BasicFormattingGroup group, BasicFormattingGroupParameters flag, bool isConflicted)
        {
            if (isConflicted)
                group.SetValueKnownState(flag, isKnown: false);
        }
    }
}
