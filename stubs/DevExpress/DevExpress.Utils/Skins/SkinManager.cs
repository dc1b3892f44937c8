// Stands in for the DevExpress library: the registry of skins; skins do not change painting in this stand-in.
using System;
using System.Collections;
using System.Reflection;

namespace DevExpress.Skins
{
    /// <summary>The registered skins, by name.</summary>
    public class SkinManager
    {
        private const string DEFAULT_SKIN_NAME = "DevExpress Style";

        /// <summary>The application-wide registry.</summary>
        public static SkinManager Default { get; } = new SkinManager();

        /// <summary>The registered skins.</summary>
        public SkinContainerCollection Skins { get; } = new SkinContainerCollection();

        /// <summary>The name itself when such a skin is registered, else the default skin's name.</summary>
        public string GetValidSkinName(string skinName)
        {
            return Skins[skinName] != null ? skinName : DEFAULT_SKIN_NAME;
        }

        /// <summary>Registers every skin an assembly declares (its public <see cref="SkinContainer"/> types).</summary>
        public void RegisterAssembly(Assembly assembly)
        {
            foreach (Type type in assembly.GetExportedTypes())
            {
                if (type.IsAbstract || !typeof(SkinContainer).IsAssignableFrom(type) || type.GetConstructor(Type.EmptyTypes) == null)
                    continue;
                var skin = (SkinContainer)Activator.CreateInstance(type);
                if (Skins[skin.SkinName] == null)
                    Skins.Add(skin);
            }
        }
    }

    /// <summary>A registered skin.</summary>
    public class SkinContainer
    {
        /// <summary>Creates a skin of a name.</summary>
        public SkinContainer(string skinName)
        {
            SkinName = skinName;
        }

        /// <summary>The skin's name.</summary>
        public string SkinName { get; }

        /// <summary>Whether the skin was loaded.</summary>
        internal bool IsLoaded { get; private set; }

        /// <summary>Loads the skin.</summary>
        public void Load()
        {
            IsLoaded = true;
        }
    }

    /// <summary>The registered skins.</summary>
    public class SkinContainerCollection : CollectionBase
    {
        /// <summary>The skin of a name, or null.</summary>
        public SkinContainer this[string skinName]
        {
            get
            {
                foreach (SkinContainer skin in InnerList)
                {
                    if (skin.SkinName == skinName)
                        return skin;
                }
                return null;
            }
        }

        internal void Add(SkinContainer skin)
        {
            InnerList.Add(skin);
        }
    }
}
