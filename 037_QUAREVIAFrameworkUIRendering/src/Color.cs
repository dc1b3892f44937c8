using System;

namespace QUAREVIA.Framework.UI.Rendering
{
	/// <summary>
	/// Represents an ARGB color.
	/// </summary>
	[Serializable]
	public struct Color
	{
		/// <summary>
		/// Black
		/// </summary>
		public static readonly Color Black = new Color(0xFF000000);

		/// <summary>
		/// White
		/// </summary>
		public static readonly Color White = new Color(0xFFFFFFFF);

		/// <summary>
		/// Red
		/// </summary>
		public static readonly Color Red = new Color(0xFFFF0000);

		/// <summary>
		/// Green
		/// </summary>
		public static readonly Color Green = new Color(0xFF00ff00);

		/// <summary>
		/// Blue
		/// </summary>
		public static readonly Color Blue = new Color(0xFF0000ff);

		/// <summary>
		/// Purple
		/// </summary>
		public static readonly Color Purple = new Color(128, 0, 255);

		/// <summary>
		/// DarkBlue
		/// </summary>
		public static readonly Color DarkBlue = new Color(0, 61, 121);

		/// <summary>
		/// Packed as 0xAARRGGBB.
		/// </summary>
		private uint _value;

		/// <summary>
		/// Initializes a new instance of the Color using given ARGB value
		/// </summary>
		/// <param name="argb">ARGB value in format: 0xAARRGGBB</param>
		public Color(uint argb)
		{
			// No alpha is added, so 0x00FF0000 is fully transparent red. The int overload reuses
			// the same bits, so -16777216 arrives here as 0xFF000000.
			_value = argb;
		}

		/// <summary>
		/// Initializes a new instance of the Color using given ARGB value
		/// </summary>
		/// <param name="argb">ARGB value in format: 0xAARRGGBB</param>
		public Color(int argb) : this((uint)argb)
		{
		}

		/// <summary>
		/// Initializes a new instance of the Color using given alpha and base rgb color
		/// </summary>
		/// <param name="alpha">alpha value of given color</param>
		/// <param name="color">color that will be used as the base rgb colors</param>
		public Color(byte alpha, Color color) : this(alpha, color.R, color.G, color.B)
		{
		}

		/// <summary>
		/// Initializes a new instance of the Color using given rgb colors
		/// </summary>
		/// <param name="red">red color component</param>
		/// <param name="green">green color component</param>
		/// <param name="blue">blue color component</param>
		public Color(byte red, byte green, byte blue) : this(255, red, green, blue)
		{
		}

		/// <summary>
		/// Initializes a new instance of the Color using given alpha and rgb colors
		/// </summary>
		/// <param name="alpha">alpha value of given color</param>
		/// <param name="red">red color component</param>
		/// <param name="green">green color component</param>
		/// <param name="blue">blue color component</param>
		public Color(byte alpha, byte red, byte green, byte blue)
		{
			// For example, (255, 128, 0, 255) packs to 0xFF8000FF, and (255, 0, 61, 121) packs to
			// 0xFF003D79.
			_value = ((((uint)alpha << 0x18) | ((uint)red << 0x10)) 
				| ((uint)green << 8)) | blue;
		}

		/// <summary>
		/// Alpha component of the Color
		/// </summary>
		public byte A
		{
			// Shifting right by 24 leaves only the top byte, so no mask is needed.
			get { return (byte)(_value >> 0x18); }
		}

		/// <summary>
		/// Red component of the Color
		/// </summary>
		public byte R
		{
			get { return (byte)((_value >> 0x10) & 0xFF); }
		}

		/// <summary>
		/// Green component of the Color
		/// </summary>
		public byte G
		{
			get { return (byte)((_value >> 8) & 0xFF); }
		}

		/// <summary>
		/// Blue component of the Color
		/// </summary>
		public byte B
		{
			get { return (byte)(_value & 0xFF); }
		}

		/// <summary>
		/// Holds integer value of the color as ARGB bytes: 0xAARRGGBB
		/// </summary>
		public uint ARGB
		{
			get { return _value; }
		}

		/// <summary>
		/// Gets a hash code for the Color
		/// </summary>
		/// <returns>hash code</returns>
		public override int GetHashCode()
		{
			// Equal colours have equal packed values, so their hashes match.
			return _value.GetHashCode();
		}

		/// <summary>
		/// Determines whether specified Color instances are equal
		/// </summary>
		/// <param name="obj">Color to compare with</param>
		/// <returns><c>true</c> if instance are equal</returns>
		public override bool Equals(System.Object obj)
		{
			// Null and any non-Color object give false.
			return (obj is Color) ? ((Color)obj) == this : false;
		}

		/// <summary>
		/// Returns string representation of the some Color object
		/// </summary>
		/// <returns>string representation of current Color</returns>
		public override string ToString()
		{
			// The "X" format drops leading zeros, so transparent red prints as {ARGB=0xFF0000}.
			return "{ARGB=0x" + _value.ToString("X") + "}";
		}

		/// <summary>
		/// Gets the color with the specified name.
		/// </summary>
		/// <param name="name">name of color</param>
		/// <returns>instance of Color class with awaited ARGB value</returns>
		/// <exception cref="ArgumentNullException">given name is null</exception>
		/// <exception cref="ArgumentException">given name is not represent any predefined color</exception>
		public static Color FromName(string name)
		{
			if (name == null)
				throw new ArgumentNullException("name");
			// The empty string is rejected before lookup. A whitespace name reaches the default
			// case and throws as unknown.
			if (name == "")
				throw new ArgumentException("name");
			
			// Matching ignores case through invariant upper-casing. Only the names listed below
			// are recognized.
			switch (name.ToUpperInvariant())
			{
				case "BLACK":
					return Color.Black;
				case "GREEN":
					return Color.Green;
				case "PURPLE":
					return Color.Purple;
				case "RED":
					return Color.Red;
				case "WHITE":
					return Color.White;
				case "DARKBLUE":
					return Color.DarkBlue;
				default:
					throw new ArgumentException("name", "Unknown color, " + name);
			}
		}

		/// <summary>
		/// Determines whether specified objects are equal
		/// </summary>
		/// <param name="left">first operand</param>
		/// <param name="right">right operand</param>
		/// <returns><c>true</c> if specified objects are equal</returns>
		public static bool operator ==(Color left, Color right)
		{
			// Alpha takes part in equality, so the same RGB values with different alpha are
			// unequal.
			return left._value == right._value;
		}

		/// <summary>
		/// Compares specified objects
		/// </summary>
		/// <param name="left">first operand</param>
		/// <param name="right">right operand</param>
		/// <returns><c>true</c> if specified objects are not equal</returns>
		public static bool operator !=(Color left, Color right)
		{
			return !(left == right);
		}
	}
}
