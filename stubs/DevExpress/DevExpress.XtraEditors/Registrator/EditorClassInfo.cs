// Stands in for the DevExpress library: the registration of an editor kind (editor, properties, view info, painter).
using System;
using DevExpress.XtraEditors.Drawing;

namespace DevExpress.XtraEditors.Registrator
{
    /// <summary>What makes up an editor kind of a name: the editor control, its repository item, its view info and its painter.</summary>
    public class EditorClassInfo
    {
        /// <summary>Registers an editor kind.</summary>
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, EditImageIndexes? image)
            : this(name, editorType, propertiesType, viewInfoType, painter, designTimeVisible, image, null)
        {
        }

        /// <summary>Registers an editor kind with its accessibility type.</summary>
        public EditorClassInfo(string name, Type editorType, Type propertiesType, Type viewInfoType, BaseEditPainter painter, bool designTimeVisible, EditImageIndexes? image, Type accessibleType)
        {
            Name = name;
            EditorType = editorType;
            PropertiesType = propertiesType;
            ViewInfoType = viewInfoType;
            Painter = painter;
            DesignTimeVisible = designTimeVisible;
            Image = image;
            AccessibleType = accessibleType;
        }

        /// <summary>The editor type name.</summary>
        internal string Name { get; }

        /// <summary>The editor control type.</summary>
        internal Type EditorType { get; }

        /// <summary>The repository item type.</summary>
        internal Type PropertiesType { get; }

        /// <summary>The view info type; it has a constructor taking the repository item.</summary>
        internal Type ViewInfoType { get; }

        /// <summary>The painter shared by all editors of the kind.</summary>
        internal BaseEditPainter Painter { get; }

        internal bool DesignTimeVisible { get; }

        internal EditImageIndexes? Image { get; }

        internal Type AccessibleType { get; }
    }
}
