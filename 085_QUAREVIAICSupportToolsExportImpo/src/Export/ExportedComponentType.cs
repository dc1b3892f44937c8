using System;
using System.Diagnostics;
using QUAREVIA.Framework.Core.DIOContract;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.ICSupportTools.ExportImport.Export
{
    /// <summary>
    /// A class to define DIO Component types. Can use a DIOComponentType enum value, or a CustomExportedComponentType value. Either is stored as the 'ID' property
    /// </summary>
    public sealed class ExportedComponentType : IComparable<ExportedComponentType>
    {
        #region Fields

        /// <summary>
        /// The kind of the exported component.
        /// </summary>
        private readonly ExportedComponentKind _kind;

        /// <summary>
        /// The component type ID.
        /// </summary>
        private readonly Enum _id;

        /// <summary>
        /// The description.
        /// </summary>
        private readonly string _description;

        #endregion Fields

        #region Construction

        /// <summary>
        /// Initializes an instance of the <see cref="ExportedComponentType" /> class.
        /// </summary>
        /// <param name="kind">The kind.</param>
        /// <param name="id">The ID.</param>
        private ExportedComponentType(ExportedComponentKind kind, Enum id)
        {
            // Kind records which enum ID holds, so callers should read Kind before casting ID to
            // DIOComponentType or CustomExportedComponentType.
            _kind = kind;
            _id = id;
            // Description is resolved once here. CompareTo sorts on it, so the sort key stays
            // fixed for the life of the instance.
            _description = EnumUtil.GetEnumDescription(id);
        }

        /// <summary>
        /// Initializes an instance of the <see cref="ExportedComponentType"/> class.
        /// </summary>
        /// <param name="dioComponentType">Type of the dio component.</param>
        public ExportedComponentType(DIOComponentType dioComponentType) 
            : this(ExportedComponentKind.DIO, dioComponentType)
        {
            
        }

        /// <summary>
        /// Initializes an instance of the <see cref="ExportedComponentType"/> class.
        /// </summary>
        /// <param name="customExportedComponentType">Type of the custom exported component.</param>
        public ExportedComponentType(CustomExportedComponentType customExportedComponentType)
            :this(ExportedComponentKind.Custom, customExportedComponentType)
        {
            
        }

        #endregion Construction

        #region Properties

        /// <summary>
        /// Gets the kind of the exported component.
        /// </summary>
        /// <value>The kind.</value>
        public ExportedComponentKind Kind
        {
            [DebuggerStepThrough]
            get { return _kind; }
        }

        /// <summary>
        /// Gets the DIO component type ID.
        /// </summary>
        /// <value>The ID.</value>
        public Enum ID
        {
            [DebuggerStepThrough]
            get { return _id; }
        }

        /// <summary>
        /// Gets the description.
        /// </summary>
        /// <value>The description.</value>
        public string Description
        {
            [DebuggerStepThrough]
            get { return _description; }
        }

        #endregion Properties

        #region Implementation Of IComparable<in ExportedComponentType>

        /// <summary>
        /// Compares the current object with another object of the same type 
        /// </summary>
        /// <param name="other">An object to compare with this object.</param>
        /// <returns>
        /// A value that indicates the relative order of the objects being compared. 
        /// The return value has the following meanings: 
        /// Value Meaning Less than zero This object is less than the <paramref name="other"/> parameter.
        /// Zero This object is equal to <paramref name="other"/>.
        /// Greater than zero This object is greater than <paramref name="other"/>.
        /// </returns>
        public int CompareTo(ExportedComponentType other)
        {
            if(other == null)
            {
                // A null other sorts before every instance, so this instance compares greater.
                return 1;
            }
            // Ordering uses only Description, with String.Compare's culture-sensitive rules. Two
            // types with the same description compare equal even when Kind or ID differ.
            return String.Compare(Description, other.Description);
        }

        #endregion
    }
}
