using System;
using System.Collections.Generic;
using System.Drawing;
using QUAREVIA.Framework.Domain.DataContract.Observers;

namespace QUAREVIA.Market.UI.AccessoriesContract.Preferences
{
	/// <summary>
	/// Identifies commands that are exposed via context menu
	/// </summary>
	public enum ColorThemeEditorCommand
	{
		/// <summary>
		/// Duplicate the selected color theme
		/// </summary>
		Duplicate,

		/// <summary>
		/// Rename the selected color theme
		/// </summary>
		Rename,

		/// <summary>
		/// Delete the selected color theme
		/// </summary>
		Delete
	}

	/// <summary>
	/// Defines a contract for the color theme editor widget
	/// </summary>
	public interface IColorThemeEditor
	{
		/// <summary>
		/// Event to report when a color theme command has been requested from the context menu
		/// </summary>
		event EventHandler<DataEventArgs<ColorThemeEditorCommand>> CommandRequested;

		/// <summary>
		/// Event to report when the selected color theme has changed
		/// </summary>
		event EventHandler<EventArgs> SelectedColorThemeChanged;

		/// <summary>
		/// Event to report when the selected color theme has been renamed
		/// </summary>
		event EventHandler<EventArgs> SelectedColorThemeRenamed;

		/// <summary>
		/// Gets a list of all color theme identifiers
		/// </summary>
		IEnumerable<Guid> ColorThemeIdList { get; }

		/// <summary>
		/// Gets or sets the identifier of the selected color theme
		/// </summary>
		Guid SelectedColorThemeId { get; set; }

		/// <summary>
		/// Gets or sets whether the user is allowed to add or remove color themes to this collection
		/// </summary>
		bool IsUserAllowedToAddRemoveColorThemes { get; set; }

		/// <summary>
		/// Gets whether a valid color theme is selected
		/// </summary>
		bool HasSelectedColorTheme { get; }

		/// <summary>
		/// Gets the base color for the given color theme
		/// </summary>
		/// <param name="colorThemeId">color theme identifier</param>
		/// <returns>color associated with the color theme</returns>
		Color GetColorThemeBaseColor(Guid colorThemeId);

		/// <summary>
		/// Gets the name for the given color theme
		/// </summary>
		/// <param name="colorThemeId">color theme identifier</param>
		/// <returns>color theme name</returns>
		string GetColorThemeName(Guid colorThemeId);

		/// <summary>
		/// Gets whether the given color theme is editable
		/// </summary>
		/// <param name="colorThemeId">color theme identifier</param>
		/// <returns>true if the theme is editable; otherwise false</returns>
		bool IsEditable(Guid colorThemeId);

		/// <summary>
		/// Adds a new color theme to the editor and highlights it.
		/// </summary>
		/// <param name="colorThemeId">color theme identifier</param>
		/// <param name="colorThemeName">color theme name</param>
		/// <param name="colorThemeColor">color theme base color</param>
		/// <param name="isEditable">true if the theme is user editable</param>
		void AddColorTheme(Guid colorThemeId, string colorThemeName, Color colorThemeColor, bool isEditable);

		/// <summary>
		/// Sets the color theme's base color
		/// </summary>
		/// <param name="colorThemeId">color theme identifier</param>
		/// <param name="colorThemeColor">color theme base color</param>
		void SetColorThemeBaseColor(Guid colorThemeId, Color colorThemeColor);

		/// <summary>
		/// Sets the color theme's name
		/// </summary>
		/// <param name="colorThemeId">color theme identifier</param>
		/// <param name="colorThemeName">color theme name</param>
		void SetColorThemeName(Guid colorThemeId, string colorThemeName);

		/// <summary>
		/// Removes the color theme from the list.
		/// </summary>
		/// <param name="colorThemeId">color theme identifier</param>
		void RemoveColorTheme(Guid colorThemeId);

		/// <summary>
		/// Removes all color themes from the list.
		/// </summary>
		void RemoveAllColorThemes();

		/// <summary>
		/// Method to request different color views get color theme names
		/// </summary>
		/// <param name="command">color theme command</param>
		/// <param name="colorThemeName">color theme name</param>
		/// <returns>true if theme name was obtained successfully, else false</returns>
		bool RequestColorThemeName(ColorThemeEditorCommand command, ref string colorThemeName);

		/// <summary>
		/// Method to prevent the control being bounded to the anchor from updating its layout as items get added or removed.
		/// </summary>
		void SuspendLayout();

		/// <summary>
		/// Method to resume the control bounded to the anchor for updating its layout as items get added or removed.
		/// </summary>
		void ResumeLayout();
	}
}
