namespace QUAREVIA.Monitor.UI.Domain
{
	using System.ComponentModel;
	using System.Drawing;

	using QUAREVIA.Framework.Core.Utility;

	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ColorPickerStyle : ControlStyleBase
	{
		/// <summary>
		/// Creates new instance of <see cref="ColorPickerStyle"/> class.
		/// </summary>
		public ColorPickerStyle()
		{
		}

		/// <summary>
		/// Creates new instance of <see cref="ColorPickerStyle"/> class with
		/// <paramref name="parentStyle"/> as parent style.
		/// </summary>
		public ColorPickerStyle(ControlStyleBase parentStyle) : base(parentStyle)
		{
		}

		#region Properties

		public Color[] PredefinedColors
		{
			// The getter hands out a clone, so editing the returned array never changes this
			// style; assign a new array to apply changes.
			get { return (Color[])_predefinedColors.Clone(); }
			set
			{
				// Null is rejected; an empty array is allowed and is the initial value.
				QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
				UpdateCollectionProperty(ref _predefinedColors, value);
			}
		}

		public Color[] CustomColors
		{
			get { return (Color[])_customColors.Clone(); }
			set
			{
				QUAREVIAUtils.VerifyArgumentNotNull(value, "value");
				UpdateCollectionProperty(ref _customColors, value);
			}
		}

		#endregion Properties

		#region Fields

		private Color[] _predefinedColors = new Color[0];
		private Color[] _customColors = new Color[0];

		#endregion Fields
	}
}
