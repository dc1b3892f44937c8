using System.Collections.Generic;
using System.Linq;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Market.Service.VisualParametersContract.Matcher;

namespace QUAREVIA.Market.Service.VisualParametersContract
{
	/// <summary>
	/// Base of a condition on a cell value (a colouring rule or a filter): an operator and its text
	/// parameters, as many as <see cref="GetParametersCount"/> tells for the operator.
	/// </summary>
	public abstract class ConditionBase : VisualParametersGroupBase, IConditionBase
	{
		/// <summary>
		/// Raising this requires a new branch in Deserialize.
		/// </summary>
		private const byte SERIALIZATION_VERSION = 0;

		/// <summary>
		/// The most parameters an operator takes (Between and NotBetween).
		/// </summary>
		private const int MAX_PARAMETERS_COUNT = 2;

		private readonly string[] _parameters = new string[MAX_PARAMETERS_COUNT];

		/// <summary>
		/// Operator the value is compared by.
		/// </summary>
		public ConditionOperator Operator { get; set; }

		/// <summary>
		/// The operator's parameters, in invariant culture; the array has a slot for each parameter
		/// any operator takes, and the operator reads the first <see cref="GetParametersCount"/>.
		/// </summary>
		public string[] Parameters
		{
			get { return _parameters; }
			set
			{
				// The array keeps its slots; the given values are copied in and the slots past
				// them are cleared.
				for (int i = 0; i < _parameters.Length; i++)
					_parameters[i] = (value != null && i < value.Length) ? value[i] : null;
			}
		}

		/// <summary>
		/// Number of parameters <paramref name="conditionOperator"/> takes.
		/// </summary>
		public static int GetParametersCount(ConditionOperator conditionOperator)
		{
			switch (conditionOperator)
			{
				case ConditionOperator.Between:
				case ConditionOperator.NotBetween:
					return 2;
				case ConditionOperator.GreaterThan:
				case ConditionOperator.LessThan:
				case ConditionOperator.EqualsTo:
				case ConditionOperator.NotEqualsTo:
				case ConditionOperator.Contains:
				case ConditionOperator.NotContains:
					return 1;
				default:
					return 0;
			}
		}

		/// <summary>
		/// Those of <paramref name="operators"/>, in their order, that a condition on values of
		/// <paramref name="dataType"/> can take (the ones its matcher compares by).
		/// </summary>
		public static IEnumerable<ConditionOperator> GetSupportedOperators(DataType dataType, IEnumerable<ConditionOperator> operators)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(operators, "operators");
			return operators.Where(conditionOperator => isSupported(dataType, conditionOperator));
		}

		#region IArchiveSerializable Members

		/// <inheritdoc />
		public override void Serialize(IBitWriter archive)
		{
			base.Serialize(archive);
			archive.WriteByte(SERIALIZATION_VERSION);
			archive.WriteByte((byte)Operator);
			archive.WriteInt32(_parameters.Length);
			foreach (var parameter in _parameters)
				archive.WriteNullableString(parameter);
		}

		/// <inheritdoc />
		public override void Deserialize(IBitReader archive)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(archive, "archive");
			base.Deserialize(archive);
			byte version = archive.ReadByte();
			QUAREVIAUtils.Verify(version == SERIALIZATION_VERSION, "Not supported serialization version {0} of the type {1}.", version, typeof(ConditionBase));
			Operator = (ConditionOperator)archive.ReadByte();
			int length = archive.ReadInt32();
			for (int i = 0; i < length; ++i)
			{
				var parameter = archive.ReadNullableString();
				if (i < _parameters.Length)
					_parameters[i] = parameter;
			}
		}

		#endregion

		private static bool isSupported(DataType dataType, ConditionOperator conditionOperator)
		{
			switch (conditionOperator)
			{
				case ConditionOperator.HasValue:
				case ConditionOperator.HasNoValue:
					return dataType == DataType.Double || dataType == DataType.Bool || dataType == DataType.String;
				case ConditionOperator.EqualsTo:
				case ConditionOperator.NotEqualsTo:
					return dataType == DataType.Double || dataType == DataType.String;
				case ConditionOperator.GreaterThan:
				case ConditionOperator.LessThan:
				case ConditionOperator.Between:
				case ConditionOperator.NotBetween:
					return dataType == DataType.Double;
				case ConditionOperator.IsTrue:
				case ConditionOperator.IsFalse:
					return dataType == DataType.Bool;
				case ConditionOperator.Contains:
				case ConditionOperator.NotContains:
					return dataType == DataType.String;
				default:
					return false;
			}
		}
	}
}
