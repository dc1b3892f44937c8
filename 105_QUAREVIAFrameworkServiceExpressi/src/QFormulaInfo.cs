namespace QUAREVIA.Framework.Service.ExpressionResolutionManagerContract
{
	using System;
	using QUAREVIA.Framework.Core.Utility;
	using QUAREVIA.Framework.Domain.Data;

	/// <summary>
	/// Represents QFormulaInfo datatype.
	/// </summary>
	public struct QFormulaInfo
	{
		/// <summary>
		/// The fields unqiue identifier.
		/// </summary>
		public readonly Guid Id;

		/// <summary>
		/// Char sequence to identify fields type.
		/// </summary>
		public readonly string Name;


		/// <summary>
		/// Single symbol representation as string.
		/// </summary>
		public readonly string Code;

		/// <summary>
		/// The function description string.
		/// </summary>
		public readonly string Description;

		/// <summary>
		/// Used for fields description.
		/// </summary>
		public readonly string Tooltip;

		/// <summary>
		/// Initializes a new instance of the QFormulaInfo structure.
		/// </summary>
		/// <param name="id">The fields unique identifier.</param>
		/// <param name="name">The fields identifier string.</param>
		/// <param name="code">The fields code.</param>
		/// <param name="description">The fields description.</param>
		/// <param name="tooltip">The fields tooltip.</param>
		public QFormulaInfo(
			Guid id, string name, string code, string description, string tooltip)
		{
			// All four strings must be non-null, although empty strings pass. Id is a value type
			// and is never checked, so Guid.Empty is allowed. The checks come before any
			// assignment, so a failed argument leaves no partly built value behind.
			QUAREVIAUtils.VerifyArgumentNotNull(name, "name");
			QUAREVIAUtils.VerifyArgumentNotNull(code, "code");
			QUAREVIAUtils.VerifyArgumentNotNull(description, "description");
			QUAREVIAUtils.VerifyArgumentNotNull(tooltip, "tooltip");

			this.Id = id;
			this.Name = name;
			this.Code = code;
			this.Description = description;
			this.Tooltip = tooltip;
		}

		/// <summary>
		/// Returns a string that represents the current object.
		/// </summary>
		/// <returns>A string that represents the current object.</returns>
		public override string ToString()
		{
			// Every field is appended in declaration order under its own name. A new field should
			// be added here too, or it will not show in logs. A default QFormulaInfo, created
			// without this constructor, can still have null strings here.
			var info = new ToStringUtility(typeof(QFormulaInfo));
			info.Append("Id", this.Id);
			info.Append("Name", this.Name);
			info.Append("Code", this.Code);
			info.Append("Description", this.Description);
			info.Append("Tooltip", this.Tooltip);
			return info.ToString();
		}
	}
}
