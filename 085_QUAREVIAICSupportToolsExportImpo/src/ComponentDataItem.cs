#region Using Directives

using System;
using System.Diagnostics;

using QUAREVIA.Framework.Core.DIOContract;

#endregion

namespace QUAREVIA.ICSupportTools.ExportImport
{
    /// <summary>
    /// The ComponentDataItem represents a component.
    /// It includes data for such things as its id (DIO node id), name, and size.
    /// </summary>
    public sealed class ComponentDataItem
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="ComponentDataItem"/> class.
        /// </summary>
        /// <param name="id">Id (DIO node id) of the component.</param>
        /// <param name="componentInfo">General information about component.</param>
        /// <param name="isLocked"><see langword="true"/> if component is locked; otherwise <see langword="false"/>.</param>
        /// <param name="doesExist"><see langword="true"/> if component does exist; otherwise <see langword="false"/>.</param>
        public ComponentDataItem(Guid id, DIOComponentGeneralInfo componentInfo, bool isLocked, bool doesExist)
        {
            // The info object is stored as given, not copied, so the passworded, read-only and
            // other flag setters below write through to it.
            _componentInfo = componentInfo;
            _id = id;
            _isLocked = isLocked;
            _doesExist = doesExist;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the id (DIO node id) of the component.
        /// </summary>
        public Guid ID
        {
            [DebuggerStepThrough]
            get { return _id; }
        }

        /// <summary>
        /// Gets the name of component.
        /// </summary>
        public string Name
        {
            [DebuggerStepThrough]
            get { return _componentInfo.Name; }
        }

        /// <summary>
        /// Gets the name of component with clue about transitivity level. 
        /// </summary>
        public string NameWithTransitivityLevel
        {
            get
            {
                // Level 0 shows the plain name, level 1 adds one dash, and any other value,
                // including 2 or higher and negative values, adds two dashes. For example, level 3
                // for "RSI" gives "- - RSI".
                switch (TransitivityLevel)
                {
                    case 0:
                        return Name;

                    case 1:
                        return string.Format("- {0}", Name);

                    default:
                        return string.Format("- - {0}", Name);
                }
            }
        }

        /// <summary>
        /// Gets a general information about component.
        /// </summary>
        public DIOComponentGeneralInfo Info
        {
            [DebuggerStepThrough]
            get { return _componentInfo; }
        }

        /// <summary>
        /// Gets or sets a value whether the component is passworded.
        /// </summary>
        public bool IsPassworded
        {
            [DebuggerStepThrough]
            get { return _componentInfo.IsPassworded; }
            set
            {
                // The value is written to the shared info object only when it actually changes.
                // The same pattern is used by the setters below.
                if (IsPassworded != value)
                {
                    _componentInfo.IsPassworded = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a value whether the component is read-only.
        /// </summary>
        public bool IsReadOnly
        {
            [DebuggerStepThrough]
            get { return _componentInfo.IsReadOnly; }
            set
            {
                if (IsReadOnly != value)
                {
                    _componentInfo.IsReadOnly = value;
                }
            }
        }

        /// <summary>
        /// Reads and writes the copy-denied flag on the shared component info.
        /// </summary>
        public bool IsCopyingDenied
        {
            [DebuggerStepThrough]
            get { return _componentInfo.IsCopyingDenied; }
            set
            {
                if (IsCopyingDenied != value)
                {
                    _componentInfo.IsCopyingDenied = value;
                }
            }
        }

        /// <summary>
        /// Reads and writes the export-denied flag on the shared component info. CanBeExported
        /// depends on this flag.
        /// </summary>
        public bool IsExportingDenied
        {
            [DebuggerStepThrough]
            get { return _componentInfo.IsExportingDenied; }
            set
            {
                if (IsExportingDenied != value)
                {
                    _componentInfo.IsExportingDenied = value;
                }
            }
        }

        public bool UseEnablement
        {
            [DebuggerStepThrough]
            get { return _componentInfo.UseEnablement; }
            set 
            { 
                if (UseEnablement != value)
                {
                    _componentInfo.UseEnablement = value; 
                }
            } 
        }

        /// <summary>
        /// Null is compared and stored like any other value, so setting null replaces a stored
        /// number.
        /// </summary>
        public int? Enablement 
        { 
            [DebuggerStepThrough]
            get { return _componentInfo.Enablement; }
            set 
            { 
                if (Enablement != value)
                {
                    _componentInfo.Enablement = value; 
                }
            } 
        }

        /// <summary>
        /// Gets a value whether the component is locked (requires specifying password).
        /// </summary>
        public bool IsLocked
        {
            [DebuggerStepThrough]
            get { return _isLocked; }
            [DebuggerStepThrough]
            private set { _isLocked = value; }
        }

        /// <summary>
        /// Gets a value whether the component does exist.
        /// </summary>
        public bool DoesExist
        {
            [DebuggerStepThrough]
            get { return _doesExist; }
            [DebuggerStepThrough]
            private set { _doesExist = value; }
        }

        /// <summary>
        /// Expected password for a passworded component. When it is null, Unlock accepts any
        /// password.
        /// </summary>
        public string Password
        {
            [DebuggerStepThrough]
            get { return _password; }
            [DebuggerStepThrough]
            set { _password = value; }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Clones the component data item.
        /// </summary>
        public ComponentDataItem Clone()
        {
            // The clone shares the same info object, so flag changes on the clone are visible in
            // the original. TransitivityLevel is not carried over and restarts at 0.
            return new ComponentDataItem(ID, _componentInfo, IsLocked, DoesExist)
                       {
                           Password = Password,
                           ReferencedByComponent = ReferencedByComponent
                       };
        }

        /// <summary>
        /// Compares component name of two items.
        /// </summary>
        public static int CompareByName(ComponentDataItem x, ComponentDataItem y)
        {
            // Null items sort before non-null ones, and two nulls compare as equal. The name
            // comparison is culture-sensitive and throws if x.Name is null.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                else
                {
                    return x.Name.CompareTo(y.Name);
                }
            }
        }

        /// <summary>
        /// Applies provided password to unlock component.
        /// </summary>
        /// <param name="password">Password to unlock component.</param>
        /// <returns><see langword="true"/> if component is unlocked; otherwise <see langword="false"/>.</returns>
        public bool Unlock(string password)
        {
            // Only a component that is both passworded and still locked can be unlocked. Every
            // other case returns false, including components that are already unlocked.
            if (IsPassworded && IsLocked)
            {
                // A null Password accepts any input. Otherwise the match is an exact,
                // case-sensitive string comparison.
                if ((Password == null) || (Password == password))
                {
                    IsLocked = false;
                    return true;
                }
            }
            return false;
        }

        #endregion

        #region Implementation

        /// <summary>
        /// Gets a detail item which has a dependency to this component.
        /// </summary>
        public ComponentDataItem ReferencedByComponent
        {
            [DebuggerStepThrough]
            get { return _referencedByComponent; }
            [DebuggerStepThrough]
            set { _referencedByComponent = value; }
        }

        /// <summary>
        /// Gets a level of transitivity of the component item.
        /// </summary>
        public int TransitivityLevel
        {
            [DebuggerStepThrough]
            get { return _transitivityLevel; }
            [DebuggerStepThrough]
            set { _transitivityLevel = value; }
        }

        /// <summary>
        /// Gets flag that informs whether the component can be exported (means if its exists and it is not locked, or 
        /// it has no forbidden for export flag).
        /// </summary>
        public bool CanBeExported
        {
            // The component must exist. A locked component also needs its export-denied flag
            // cleared, while an unlocked one is exportable whatever that flag says.
            get { return DoesExist && (!IsExportingDenied || !IsLocked); }
        }

        #region Private Data

        private readonly Guid _id;
        private DIOComponentGeneralInfo _componentInfo;

        private bool _isLocked;
        private bool _doesExist;

        private string _password;
        private ComponentDataItem _referencedByComponent;
        private int _transitivityLevel;

        #endregion

        #endregion
    }
}
