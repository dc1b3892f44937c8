using System;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.VisualParametersContract;
using QUAREVIA.Monitor.Service.MonitorControllerContract;

namespace QUAREVIA.Monitor.Service.MonitorController
{
    /// <summary>
    ///     The visual parameters context.
    /// </summary>
    public class VisualParametersContext : IMonitorVisualParametersContext
    {
        /// <summary>
        /// Written as the first byte. Deserialize accepts only this value.
        /// </summary>
        private const byte SERIALIZATION_VERSION = 0;

        /// <summary>
        ///     The parameters that were applied for this context.
        /// </summary>
        private readonly VisualParameters _appliedParameters;
        /// <summary>
        ///     The parameters that for the parameters preview.
        /// </summary>
        private VisualParameters _previewParameters;

        /// <summary>
        ///     The id of this context.
        /// </summary>
        private string _id;

        /// <summary>
        ///     The default parameters.
        /// </summary>
        private readonly VisualParameters _defautParameters;

        /// <summary>
        ///     The long caption.
        /// </summary>
        private string _longCaption = string.Empty;

        /// <summary>
        ///     The short caption (for legend).
        /// </summary>
        private string _shortCaption = string.Empty;

        /// <summary>
        ///     Initializes the new instance of the <see cref="VisualParametersContext"/> class.
        /// </summary>
        /// <param name="parameters">The parameters of this context.</param>
        /// <param name="id">The unique id.</param>
        /// <param name="defaultParameters">The default parameters.</param>
        public VisualParametersContext(VisualParameters parameters, string id, VisualParameters defaultParameters = null)
        {
            // Never null, and the reference is never replaced. Apply and Deserialize update this
            // object in place.
            _appliedParameters = parameters.EnsureArgumentNotNull(nameof(parameters));
            // Goes through the setter, so a null or empty id throws here.
            this.Id = id;
            _defautParameters = defaultParameters;
        }

        /// <summary>
        ///     Initializes the new instance of the <see cref="VisualParametersContext"/> class.
        ///     For deserialization purposes only.
        /// </summary>
        public VisualParametersContext()
        {
            // Leaves the id null, so Equals returns false until Deserialize sets it.
            _appliedParameters = new VisualParameters();
        }

        /// <summary>
        ///     Gets or sets the id.
        /// </summary>
        public string Id
        {
            [System.Diagnostics.DebuggerStepThrough]
            get => _id;
            set => _id = value.EnsureArgumentNotNullOrEmpty(nameof(value));
        }

        /// <summary>
        ///     Gets or sets the long caption.
        /// </summary>
        public string LongCaption
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _longCaption; }
            set { _longCaption = value.EnsureArgumentNotNullOrEmpty(nameof(LongCaption)); }
        }

        /// <summary>
        /// Gets or sets the short caption (for legend).
        /// </summary>
        public string ShortCaption
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _shortCaption; }
            set { _shortCaption = value.EnsureArgumentNotNullOrEmpty(nameof(ShortCaption)); }
        }

        /// <summary>
        ///     Gets the parameters of this context.
        /// </summary>
        public VisualParameters Parameters => _previewParameters ?? _appliedParameters;

        /// <summary>
        ///     Gets the default parameters.
        /// </summary>
        public VisualParameters DefaultParameters
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return _defautParameters; }
        }

        /// <inheritdoc />
        public virtual void Serialize(IBitWriter archive)
        {
            archive.VerifyArgumentNotNull(nameof(archive));

            // The field order here (version, id, long caption, short caption, parameters) must
            // match deserializeVersion0 exactly.
            archive.WriteByte(SERIALIZATION_VERSION);

            archive.WriteString(_id);
            archive.WriteString(LongCaption);
            archive.WriteString(ShortCaption);

            _appliedParameters.Serialize(archive);
        }

        /// <inheritdoc />
        public virtual void Deserialize(IBitReader archive)
        {
            archive.VerifyArgumentNotNull(nameof(archive));

            // Any active preview is dropped, so Parameters shows the loaded applied values.
            _previewParameters = null;

            byte version = archive.ReadByte();
            switch (version)
            {
                case 0:
                    this.deserializeVersion0(archive);
                    break;
                default:
                    QUAREVIAUtils.Verify(false, "Not supported serialization version {0} of the type {1}.", version, typeof(VisualParameters));
                    break;
            }
        }

        /// <inheritdoc />
        public virtual void Apply(VisualParameters sourceParameters, bool isPreviewMode)
        {
            sourceParameters.VerifyArgumentNotNull("parameters");

            // Each preview is a fresh clone of the applied parameters merged with the source.
            // Previews do not accumulate, and the applied parameters stay untouched.
            if (isPreviewMode)
            {
                var tempParameters = (VisualParameters)_appliedParameters.Clone();
                VisualParameters.MergeParameters(sourceParameters, tempParameters);
                _previewParameters = tempParameters;
            }
            else
            {
                // Committing discards the preview and merges the source into the applied
                // parameters.
                _previewParameters = null;
                VisualParameters.MergeParameters(sourceParameters, _appliedParameters);
            }
        }

        /// <inheritdoc />
        public VisualParameters GetParameters(bool isPreviewMode)
        {
            // In preview mode this returns null when no preview is active.
            return isPreviewMode ? _previewParameters : _appliedParameters;
        }

        /// <inheritdoc />
        public bool Equals(IVisualParametersContext other)
        {
            // Identity is the Id alone, and only when both ids are non-empty. Two contexts without
            // an id are never equal, not even to themselves. GetHashCode also uses only the Id.
            if (!(other is VisualParametersContext otherContext))
                return false;

            if (string.IsNullOrEmpty(this.Id) || string.IsNullOrEmpty(otherContext.Id))
                return false;

            return this.Id.Equals(otherContext.Id);
        }

        /// <inheritdoc />
        public override bool Equals(object obj)
        {
            return this.Equals(obj as IVisualParametersContext);
        }

        /// <inheritdoc />
        public override int GetHashCode()
        {
            return HashCodeUtility.hash(HashCodeUtility.SEED, this.Id);
        }

        /// <summary>
        /// Deserializes version 0 of the context instance.
        /// </summary>
        /// <param name="archive">Bit archive.</param>
        private void deserializeVersion0(IBitReader archive)
        {
            // Assigned directly, so a stored id is not checked for being empty. The captions below
            // are assigned directly as well, since they may be stored empty.
            _id = archive.ReadString();
            _longCaption = archive.ReadString();
            _shortCaption = archive.ReadString();

            _appliedParameters.Deserialize(archive);
        }
    }
}
