using System;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.Data;
using QUAREVIA.Framework.Domain.DataContract;

namespace QUAREVIA.Market.Service.VisualParametersContract
{
	/// <summary>
	/// Base of a group of visual parameters (basic formatting, conditional colouring, histogram, heat
	/// map, market depth colouring, filtering and their items): whether it is active and whether it
	/// has been filled with its defaults. A group is its archive: two groups are equal when they
	/// write the same archive, and a copy is read back from the archive of the original.
	/// </summary>
	public abstract class VisualParametersGroupBase : IArchiveSerializable, ICloneable
	{
		/// <summary>
		/// Raising this requires a new branch in Deserialize.
		/// </summary>
		private const byte SERIALIZATION_VERSION = 0;

		private bool? _activeState;

		/// <summary>
		/// Initializes an inactive group.
		/// </summary>
		protected VisualParametersGroupBase()
			: this(false)
		{
		}

		/// <summary>
		/// Initializes a group with the given active state.
		/// </summary>
		protected VisualParametersGroupBase(bool? activeState)
		{
			_activeState = activeState;
		}

		/// <summary>
		/// Whether the group applies: true or false, or null while it is unknown (as for several
		/// contexts edited together that differ).
		/// </summary>
		public virtual bool? ActiveState
		{
			get { return _activeState; }
			set { _activeState = value; }
		}

		/// <summary>
		/// Whether the group applies; an unknown state counts as inactive.
		/// </summary>
		public bool IsActive
		{
			get { return ActiveState == true; }
			set { ActiveState = value; }
		}

		/// <summary>
		/// Whether the group has been filled with its defaults; a group that is not is filled when it
		/// is next initialized, and it never applies.
		/// </summary>
		public bool IsInitialized { get; set; }

		/// <summary>
		/// Whether the group holds nothing to apply.
		/// </summary>
		public virtual bool IsEmpty
		{
			get { return false; }
		}

		/// <summary>
		/// Takes the group back to not initialized, so it no longer applies and gets its defaults
		/// when it is next initialized.
		/// </summary>
		public void Reset()
		{
			IsInitialized = false;
		}

		/// <summary>
		/// Marks the values of the group as unknown.
		/// </summary>
		public virtual void ResetToUnknownValues()
		{
			ActiveState = null;
		}

		/// <summary>
		/// Whether <paramref name="other"/> is a group of the same kind with the same values.
		/// </summary>
		public abstract bool Equals(VisualParametersGroupBase other);

		/// <inheritdoc />
		public abstract object Clone();

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return Equals(obj as VisualParametersGroupBase);
		}

		/// <inheritdoc />
		public override int GetHashCode()
		{
			var hashCode = HashCodeUtility.SEED;
			foreach (var value in getArchiveBytes(this))
				hashCode = HashCodeUtility.hash(hashCode, value);
			return hashCode;
		}

		/// <summary>
		/// Whether both groups write the same archive (or are both null).
		/// </summary>
		public static bool Equals<T>(T first, T second) where T : VisualParametersGroupBase
		{
			if (ReferenceEquals(first, second))
				return true;
			if (first == null || second == null)
				return false;
			return getArchiveBytes(first).SequenceEqual(getArchiveBytes(second));
		}

		/// <summary>
		/// A new group read from the archive of <paramref name="group"/>; null for null.
		/// </summary>
		public static T Copy<T>(T group) where T : VisualParametersGroupBase, new()
		{
			if (group == null)
				return null;

			var copy = new T();
			CopyValues(group, copy);
			return copy;
		}

		/// <summary>
		/// Reads the archive of <paramref name="source"/> into <paramref name="destination"/>.
		/// </summary>
		internal static void CopyValues(VisualParametersGroupBase source, VisualParametersGroupBase destination)
		{
			destination.Deserialize(new BitReader(getArchiveBytes(source)));
		}

		#region IArchiveSerializable Members

		/// <inheritdoc />
		public virtual void Serialize(IBitWriter archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			archive.WriteByte(SERIALIZATION_VERSION);
			archive.WriteBool(ActiveState.HasValue);
			archive.WriteBool(ActiveState == true);
			archive.WriteBool(IsInitialized);
		}

		/// <inheritdoc />
		public virtual void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			byte version = archive.ReadByte();
			QUAREVIAUtils.Verify(version == SERIALIZATION_VERSION, "Not supported serialization version {0} of the type {1}.", version, typeof(VisualParametersGroupBase));
			bool hasActiveState = archive.ReadBool();
			bool activeState = archive.ReadBool();
			ActiveState = hasActiveState ? activeState : (bool?)null;
			IsInitialized = archive.ReadBool();
		}

		#endregion

		private static byte[] getArchiveBytes(VisualParametersGroupBase group)
		{
			var archive = new BitWriter();
			group.Serialize(archive);
			return archive.Bytes;
		}
	}
}
