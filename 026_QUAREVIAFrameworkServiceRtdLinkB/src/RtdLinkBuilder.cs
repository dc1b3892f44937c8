/*
 * Adapts a link-building component from a components factory to the IRtdLinkBuilder interface. The
 * constructor fetches the component once and keeps it, and BuildLink forwards each call to it,
 * turning any exception into a logged error.
 */
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Service.ComponentsFactoryContract;
using QUAREVIA.Framework.Service.RtdLinkBuilderContract;
using DotNetComponentsLib;
using System;

namespace QUAREVIA.Framework.Service.RtdLinkBuilder
{
    internal sealed class RtdLinkBuilder
      : IRtdLinkBuilder
    {
        private readonly IRTDLinkBuilder _builder;

        public RtdLinkBuilder(IComponentsFactory componentsFactory)
        {
            QUAREVIAUtils.VerifyArgumentNotNull(componentsFactory, nameof (componentsFactory));
            // If the factory returns null, construction stops here, so _builder is never null
            // afterward.
            this._builder = QUAREVIAUtils.EnsureValueNotNull<IRTDLinkBuilder>(componentsFactory.CreateComponent<IRTDLinkBuilder>(), "RTDLinkBuilder component creation failed.");
        }

        public string BuildLink(string symbol, string labelName)
        {
            try
            {
                return this._builder.BuildLink(symbol, labelName);
            }
            catch (Exception ex)
            {
                Log.Error(ex, "[RtdLinkBuilder.BuildLink] Call failed for symbol: {0} and label name: {1}.", symbol, labelName);
                // Callers get an empty string instead of an exception.
                return string.Empty;
            }
        }
    }
}
