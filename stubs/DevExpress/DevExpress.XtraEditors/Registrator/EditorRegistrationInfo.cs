// Stands in for the DevExpress library: the registry of editor kinds by name.
using System.Collections.ObjectModel;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors.Registrator
{
    /// <summary>The editor kinds known by name; the built-in kinds are registered first.</summary>
    public class EditorRegistrationInfo
    {
        private static EditorRegistrationInfo _default;

        private EditorRegistrationInfo()
        {
            Editors.Add(new EditorClassInfo(EditorNames.TextEdit, typeof(TextEdit), typeof(RepositoryItemTextEdit), typeof(TextEditViewInfo), new TextEditPainter(), true, EditImageIndexes.TextEdit));
            Editors.Add(new EditorClassInfo(EditorNames.ButtonEdit, typeof(ButtonEdit), typeof(RepositoryItemButtonEdit), typeof(ButtonEditViewInfo), new ButtonEditPainter(), true, EditImageIndexes.ButtonEdit));
            Editors.Add(new EditorClassInfo(EditorNames.BaseSpinEdit, typeof(BaseSpinEdit), typeof(RepositoryItemBaseSpinEdit), typeof(BaseSpinEditViewInfo), new ButtonEditPainter(), true, EditImageIndexes.SpinEdit));
            Editors.Add(new EditorClassInfo(EditorNames.CheckEdit, typeof(CheckEdit), typeof(RepositoryItemCheckEdit), typeof(CheckEditViewInfo), new CheckEditPainter(), true, EditImageIndexes.CheckEdit));
            Editors.Add(new EditorClassInfo(EditorNames.PictureEdit, typeof(PictureEdit), typeof(RepositoryItemPictureEdit), typeof(PictureEditViewInfo), new PictureEditPainter(), true, EditImageIndexes.PictureEdit));
        }

        /// <summary>The application-wide registry.</summary>
        public static EditorRegistrationInfo Default
        {
            get
            {
                if (_default == null)
                    _default = new EditorRegistrationInfo();
                return _default;
            }
        }

        /// <summary>The registered kinds.</summary>
        public EditorClassInfoCollection Editors { get; } = new EditorClassInfoCollection();
    }

    /// <summary>The registered editor kinds; a name may be registered more than once and the first registration counts.</summary>
    public class EditorClassInfoCollection : Collection<EditorClassInfo>
    {
        /// <summary>Whether a kind of a name is registered.</summary>
        public bool Contains(string name)
        {
            return this[name] != null;
        }

        /// <summary>The kind of a name, or null.</summary>
        public EditorClassInfo this[string name]
        {
            get
            {
                foreach (EditorClassInfo info in this)
                {
                    if (info.Name == name)
                        return info;
                }
                return null;
            }
        }
    }

    /// <summary>The type names of the built-in editor kinds.</summary>
    internal static class EditorNames
    {
        public const string TextEdit = "TextEdit";
        public const string ButtonEdit = "ButtonEdit";
        public const string BaseSpinEdit = "BaseSpinEdit";
        public const string CheckEdit = "CheckEdit";
        public const string PictureEdit = "PictureEdit";
    }
}
