using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using QUAREVIA.CustomerExperience.Common.DataContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data.ComponentModel;

namespace QUAREVIA.CustomerExperience.Common.Metadata
{
    /// <summary>
    /// Represents an account source.
    /// </summary>
    [Serializable]
    public class AccountSourceData
    {
        /// <summary>
        /// Fields are plain mutable state set by the constructor or the property setters.
        /// </summary>
        private int _id;
        private string _name;
        private string _connectionString;
        private bool _isEnabled;

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        /// <param name="id">
        /// The ID of the account source.
        /// </param>
        /// <param name="name">
        /// The name of the account source.
        /// </param>
        /// <param name="connectionString"> 
        /// The connection string of the account source.
        /// </param>
        /// <param name="isEnabled">
        /// Indicates whether the account source is enabled.
        /// </param>
        public AccountSourceData(int id, string name, string connectionString, bool isEnabled)
        {
            _id = id;
            _name = name;
            _connectionString = connectionString;
            _isEnabled = isEnabled;
        }

        /// <summary>
        /// Initializes a new instance of the class.
        /// </summary>
        public AccountSourceData()
        {
        }

        ///<summary>
        /// Gets or sets the ID of the account source(used for db storage).
        ///</summary>
        [Browsable(false)]
        public int ID
        {
            [DebuggerStepThrough]
            get { return _id; }
            [DebuggerStepThrough]
            set { _id = value; }
        }

        /// <summary>
        /// Gets or sets the account source name.
        /// </summary>
        [DisplayName("Account Source Name")]
        [Description("The configured account source name.")]
        [Category("Basic Information")]
        public string Name
        {
            [DebuggerStepThrough]
            get { return _name; }
            [DebuggerStepThrough]
            set { _name = value; }
        }

        /// <summary>
        /// Gets or sets the connection string of the account source.
        /// </summary>
        [DisplayName("Connection String")]
        [Description("The configured connection string to the account source.")]
        [Category("Basic Information")]
        [EditorAppearance(TextMode = TextBoxMode.MultiLine, Height = 100)]
        public string ConnectionString
        {
            [DebuggerStepThrough]
            get { return _connectionString; }
            [DebuggerStepThrough]
            set { _connectionString = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the account source is enabled.
        /// </summary>
        [Browsable(false)]
        public bool IsEnabled
        {
            [DebuggerStepThrough]
            get { return _isEnabled; }
            [DebuggerStepThrough]
            set { _isEnabled = value; }
        }

        ///<summary>
        /// See <see cref="System.Object.Equals(object)" />.
        ///</summary>
        ///<param name="obj"><inheritdoc /></param>
        ///<returns><inheritdoc /></returns>
        public override bool Equals(object obj)
        {
            // Equality is delegated to the AreEqual helper; a non-AccountSourceData argument
            // arrives as null.
            return ObjectUtil.AreEqual(this, obj as AccountSourceData);
        }

        ///<summary>
        /// Not implemented.
        ///</summary>
        ///<returns>Always 0.</returns>
        public override int GetHashCode()
        {
            // return 0 to avoid collection errors
            return 0;
        }

        ///<summary>
        ///Returns a <see cref="System.String"/> that represents this instance.
        ///</summary>
        ///<returns>
        /// A <see cref="System.String"/> that represents this instance.
        ///</returns>
        public override string ToString()
        {
            // Text form comes from the generic ToString helper for this type.
            return ObjectUtil.ToString(this);
        }
    }
}
