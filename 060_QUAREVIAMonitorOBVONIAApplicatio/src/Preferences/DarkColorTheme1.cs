namespace QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences
{
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// Monitor color theme:  Default Dark Color Theme, read from the embedded resources.
    /// </summary>
    [GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "15.0.0.0")]
    [DebuggerNonUserCode]
    internal class DarkColorTheme1
    {
        private static ResourceManager resourceMan;
        private static CultureInfo resourceCulture;

        internal DarkColorTheme1()
        {
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new ResourceManager("QUAREVIA.Monitor.OBVONIA.ApplicationWrapper.Preferences.DarkColorTheme1", typeof(DarkColorTheme1).Assembly);
                }
                return resourceMan;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Advanced)]
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static Guid ThemeId
        {
            get { return (Guid)ResourceManager.GetObject("ThemeId", resourceCulture); }
        }

        internal static string Name
        {
            get { return ResourceManager.GetString("Name", resourceCulture); }
        }

        internal static System.Drawing.Color HeaderBackgroundColor
        {
            get { return (System.Drawing.Color)ResourceManager.GetObject("HeaderBackgroundColor", resourceCulture); }
        }

        internal static System.Drawing.Color HeaderTextColor
        {
            get { return (System.Drawing.Color)ResourceManager.GetObject("HeaderTextColor", resourceCulture); }
        }

        internal static System.Drawing.Color TextColor
        {
            get { return (System.Drawing.Color)ResourceManager.GetObject("TextColor", resourceCulture); }
        }

        internal static System.Drawing.Color OddRowsColor
        {
            get { return (System.Drawing.Color)ResourceManager.GetObject("OddRowsColor", resourceCulture); }
        }

        internal static System.Drawing.Color EvenRowsColor
        {
            get { return (System.Drawing.Color)ResourceManager.GetObject("EvenRowsColor", resourceCulture); }
        }

        internal static System.Drawing.Color GridlinesColor
        {
            get { return (System.Drawing.Color)ResourceManager.GetObject("GridlinesColor", resourceCulture); }
        }

        internal static System.Drawing.Color HeaderDividerColor
        {
            get { return (System.Drawing.Color)ResourceManager.GetObject("HeaderDividerColor", resourceCulture); }
        }
    }
}
