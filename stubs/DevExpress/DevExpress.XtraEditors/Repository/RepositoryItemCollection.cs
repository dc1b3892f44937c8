// Stands in for the DevExpress library: the editor settings a grid or tree list holds.
using System;
using System.Collections.ObjectModel;
using DevExpress.XtraEditors.Registrator;

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>Editor settings held by a control, by name.</summary>
    public class RepositoryItemCollection : Collection<RepositoryItem>
    {
        /// <summary>Creates and adds the settings of a registered editor kind.</summary>
        public RepositoryItem Add(string editorTypeName)
        {
            EditorClassInfo info = EditorRegistrationInfo.Default.Editors[editorTypeName];
            if (info == null)
                throw new ArgumentException("No editor is registered as '" + editorTypeName + "'.", nameof(editorTypeName));
            var item = (RepositoryItem)Activator.CreateInstance(info.PropertiesType);
            Add(item);
            return item;
        }

        /// <summary>Adds several settings.</summary>
        public void AddRange(RepositoryItem[] items)
        {
            foreach (RepositoryItem item in items)
                Add(item);
        }

        /// <summary>The settings of a name, or null.</summary>
        public RepositoryItem this[string name]
        {
            get
            {
                foreach (RepositoryItem item in this)
                {
                    if (item.Name == name)
                        return item;
                }
                return null;
            }
        }
    }
}
