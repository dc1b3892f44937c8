/*
 * Applies a set of visual parameters within a visual-parameters context on the monitor controller,
 * optionally as a preview, as a command that can be written to a bit archive. The constructor
 * accepts the context interface but keeps it only as the concrete VisualParametersContext, whose
 * own Serialize and Deserialize are used. Serialize writes a version byte, the context, the
 * parameters and the preview flag. Reading version 0 creates a fresh context and a fresh
 * parameters object and fills them in that same order.
 */
using System.Diagnostics;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Service.MonitorController;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.ExternalCommands
{
    // IMPORTANT: Because of the complexity of the serialization and deserialization algorithms of VisualParametersContext,
    //            it's essential that ApplyVisualParametersCommand be kept synchronized with it.
    public sealed class ApplyVisualParametersCommand : ExternalCommandBase
    {
        private const byte SERIALIZATION_VERSION = 0;
        VisualParametersContext _context;
        VisualParameters _parameters;
        bool _isPreviewMode;

        public ApplyVisualParametersCommand(IVisualParametersContext context, VisualParameters parameters,
                                      bool isPreviewMode)
            : this()
        {
            // The 'as' cast yields null for any other IVisualParametersContext implementation, so
            // such a context is rejected here with the same error as a null one.
            _context = QUAREVIAUtils.EnsureArgumentNotNull(context as VisualParametersContext, nameof(context));
            _parameters = QUAREVIAUtils.EnsureArgumentNotNull(parameters, nameof(parameters));
            _isPreviewMode = isPreviewMode;
        }

        public ApplyVisualParametersCommand()
            : base(ExternalCommandType.ApplyVisualParameters)
        {
        }

        /// <summary>
        /// Read-only; it is set only by the constructor or by Deserialize.
        /// </summary>
        public bool IsPreviewMode
        {
            [DebuggerStepThrough]
            get { return _isPreviewMode; }
        }

        public override void Execute(IMonitorController monitorController)
        {
            Log.Info("[ApplyVisualParametersCommand.Execute] Start.");
            QUAREVIAUtils.VerifyArgumentNotNull(monitorController, nameof(monitorController));
            QUAREVIAUtils.VerifyArgumentNotNull(_context, nameof(_context));

            monitorController.VisualParametersContextHolder.Apply(_context, _parameters, _isPreviewMode);

            Log.Info("[ApplyVisualParametersCommand.Execute] Finish.");
        }

        public override void Serialize(IBitWriter archive)
        {
            archive.WriteByte(SERIALIZATION_VERSION);
            _context.Serialize(archive);
            _parameters.Serialize(archive);
            archive.WriteBool(_isPreviewMode);
        }

        public override void Deserialize(IBitReader archive)
        {
            byte version = archive.ReadByte();

            if (version == 0)
            {
                deserializeVersion0(archive);
                return;
            }

            QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of type {1}.", version, typeof(ApplyVisualParametersCommand));
        }

        private void deserializeVersion0(IBitReader archive)
        {
            // The reading order must mirror Serialize exactly: context first, then parameters,
            // then the preview flag.
            _context = new VisualParametersContext();
            _context.Deserialize(archive);
            _parameters = new VisualParameters();
            _parameters.Deserialize(archive);
            _isPreviewMode = archive.ReadBool();
        }
    }
}
