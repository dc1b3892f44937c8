using System;
using System.Drawing;
using System.Runtime.InteropServices;

namespace QUAREVIA.Trading.Parameters.COMInterop
{
	/// <summary>
	/// The dialog COM interface.
	/// </summary>
	[ComVisible(true)]
	[InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
	[Guid("3FAD7A5C-AF9E-4de5-B352-5DF4256E9998")]
	public interface IDialog
	{
		/// <summary>
		/// Displays dialog (sets its visibility to <c>true</c>)
		/// </summary>
		void Show(IntPtr ownerHandle);

		/// <summary>
		/// Displays this dialog as a  modal dialog box. (sets its visibility to <c>true</c>)
		/// </summary>
		[return: MarshalAs(UnmanagedType.VariantBool)]
		bool ShowModal(IntPtr ownerHandle);

		/// <summary>
		/// Activates a dialog which was hidden already. If that dailog is being shown, just reveals it to the top (restore hidden/minimized window or activates shown).
		/// 
		/// </summary>
		/// <remarks>
		/// <para>This method is useful when you've hidden your dialog, but need to bring into focus again. Use <see cref="Activate"/> in such case, <see cref="Show"/> will attempt to create/show new dialog.</para>
		/// <para>Note that <see cref="Activate"/> will not display dialog if it's been closed, it will only activate visible instace.</para>
		/// </remarks>
		void Activate();

		/// <summary>
		/// Hides dialog (sets its visibility to <c>false</c>)
		/// </summary>
		void Hide();
		
		/// <summary>
		/// Relayouts the model used in user interface to default positions.
		/// </summary>
		void Reset();

		/// <summary>
		/// Shows or hides window (hide/shows). 
		/// 
		/// </summary>
		/// <remarks>See remarks for <see cref="Show"/> and <see cref="Hide"/> methods and <see cref="Activate"/> methods.</remarks>
		/// <value><c>true</c> if visible; otherwise, <c>false</c>.</value>
		bool Visible { [return: MarshalAs(UnmanagedType.VariantBool)] get; set; }

		/// <summary>
		/// Gets or sets the height of the dialog.
		/// 
		/// </summary>
		/// <value>
		/// A <see cref="T:System.Int32"></see> value representing the height (in pixels) of the dialog.
		/// The default value is size depends on content.
		/// </value>
		int Height { get; set; }

		/// <summary>
		/// Gets or sets dialog origin location of the dialog	.
		/// </summary>
		/// <value>A <see cref="T:System.Drawing.Point"></see> that represents the upper-left corner of the dialog.</value>
		Point Location { get; set; }

		/// <summary>
		/// Gets or sets the title of the dialog panel
		/// </summary>
		/// <value>The title of the dialog panel.</value>
		string Title { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

		/// <summary>
		/// Gets or sets color attributes of the dialog	chrome 
		/// </summary>
		/// <value>The style of the color.</value>
		ChromeStyle ChromeStyle { get; set; }

		/// <summary>
		/// Gets or sets the global font size of controls and text inside the dialog
		/// </summary>
		/// <value>The size of the font.</value>
		FontSize GlobalFontSize { get; set; }

		/// <summary>
		/// Shows or hides q formula button in the dialog.
		/// 
		/// </summary>
		/// <remarks>
		/// <para>Use it to display button to run's QFormula compiling and execution.</para>
		/// </remarks>
		/// <value><c>true</c> if consuming global formula through the button; otherwise, <c>false</c> (default value).</value>
		bool QFormulaButtonVisible { [return: MarshalAs(UnmanagedType.VariantBool)] get; set; }

		/// <summary>
		/// Gets or sets the QFormula button text.
		/// 
		/// </summary>
		/// <value>The QFormula button text.</value>
		string QFormulaButtonText { [return: MarshalAs(UnmanagedType.BStr)] get; [param: MarshalAs(UnmanagedType.BStr)] set; }

		/// <summary>
		/// Applies parameters in the dialog to all T/I.
		/// </summary>
		bool ApplyToAllTradingInterfacesVisible { [return: MarshalAs(UnmanagedType.VariantBool)] get; set; }

		/// <summary>
		/// Determines whether parameters will be applied to all T/I. Reserved for future use
		/// </summary>
		bool ApplyToAllTradingInterfacesChecked { [return: MarshalAs(UnmanagedType.VariantBool)] get; set; }

		/// <summary>
		/// Sets new default parameters in the QFormula. 
		/// </summary>
		bool ChangeQFormulaDefaultsVisible { [return: MarshalAs(UnmanagedType.VariantBool)] get; set; }

		/// <summary>
		/// Determines default parameters in QFormula will be changed to parameters in the dialog .  Reserved for future use
		/// </summary>
		bool ChangeQFormulaDefaultsChecked { [return: MarshalAs(UnmanagedType.VariantBool)] get; set; }

		/// <summary>
		/// Apply a model
		/// </summary>
		IModel ApplyModel(
			ModelType modelType,
			IModelParameters parameters,
			IModelEnablements enablements,
			IPropertyBag modelVisualSettings);
	}

	/// <summary>
	/// Determines how T/I trading dialog will look.
	/// 
	/// </summary>
	/// <remarks>
	/// <para>Trading dialog chrome visually consists of two parts almost equal in size: the left one and the right one.</para>
	/// </remarks>
	[ComVisible(true)]
	[Guid("A5F7033F-6F8D-4E17-98D1-291847A4B350")]
	public enum ChromeStyle
	{
		/// <summary>
		/// The left and the right part of the trading dialog form will have the same color.
		/// </summary>
		Flat,
		/// <summary>
		/// Each part of the color will have a subtle gradient. Each gradient will represent the same hue but with the contrasting lightness components.
		/// </summary>
		SubtleGradient,
		/// <summary>
		/// Each part of the color will have its own hue and lightness components of its gradient.
		/// </summary>
		DoubleGradient
	}

	/// <summary>
	/// Determines dynamically how the font inside T/I trading dialog will look.
	/// 
	/// </summary>
	/// <remarks>
	/// <para>Font sizing describes how all UI elements' fonts and control sizes are defined.</para>
	/// </remarks>
	[ComVisible(true)]
	[Guid("2A470FF7-8311-4B5D-8E88-3D2E2F4998A5")]
	public enum FontSize
	{
		/// <summary>
		/// The values are point sizes sent over COM as raw integers, so they must stay fixed.
		/// </summary>
		ExtraSmall = 11,
		Small = 12,
		Medium = 13,
		Large = 14
	}
}
