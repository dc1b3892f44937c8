using System;
using QUAREVIA.Framework.UI.Rendering;
using QUAREVIA.Framework.Core.ComponentsContract;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.Domain.Data;
using QUAREVIA.Market.UI.Utility;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Manager
{
	#region [ContractData]

	/// <summary>Represents contract information.</summary>
	public class ContractData
	{
		#region [Fields]

		public const int DEF_CONTRACT_ID = 0;

		private readonly string _name;

		private string _fullName;
		private string _displayName;
		private string _errorMessage;
		private ContractDataState _state;
		private bool _selected;

		private double _tickSize;
		private DisplayScale _displayScale;
		private uint _decimalDisplayPrecision;

		private int _contractId;
		private string _commodityName;
		private DateTime _expiration;

		#endregion

		#region [StartUp]
		/// <summary>Initializes a new instance of the ContractData.</summary>
		/// <remarks>The displayName will be replaced with fullName, after the contract is resolved.</remarks>
		/// <param name="name">User entered symbol.</param>
		public ContractData(string name)
		{
			// The symbol the user typed is required, since DisplayName falls back to it until the
			// contract is resolved.
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(name, "name");

			_name = name;

			_fullName = string.Empty;
			_displayName = string.Empty;
			_state = ContractDataState.Undefined;
			_selected = false;
			_errorMessage = string.Empty;

			// Tick size starts as the null marker rather than zero, so a consumer can tell an
			// unresolved contract from a zero tick.
			_tickSize = DoubleUtility.NullValue;
			_displayScale = default(DisplayScale);
			_decimalDisplayPrecision = 0;
		}

		/// <summary>Sets the resolved name information.</summary>
		/// <remarks>ContractData state is changed to <see cref="ContractDataState.Resolved"/> state and getting the <see cref="CurveBase.Manager.ContractData.DisplayName"/> property will return the <paramref name="displayName"/> parameter.</remarks>
		/// <param name="contractId">ContractId given by the QUAREVIA servers.</param>
		/// <param name="fullName">Full name of the resolved contract</param>
		/// <param name="displayName">Display name of the resolved contract</param>
		public void Resolve(int contractId, string fullName, string displayName, string commodityName, DateTime expiration,
			double tickSize, DisplayScale displayScale, uint decimalDisplayPrecision)
		{
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(fullName, "fullName");
			QUAREVIAUtils.VerifyArgumentNotNullOrEmpty(displayName, "displayName");
			// DEF_CONTRACT_ID is reserved for the unresolved and error states, so a resolved
			// contract must carry a different id.
			QUAREVIAUtils.VerifyArgument(contractId != DEF_CONTRACT_ID, "contractId");

			_contractId = contractId;

			_fullName = fullName;
			_displayName = displayName;

			_commodityName = commodityName;
			_expiration = expiration;

			// The state is set before the display settings, but nothing reads them in between, so
			// the order within this method is free.
			_state = ContractDataState.Resolved;

			_tickSize = tickSize;
			_displayScale = displayScale;
			_decimalDisplayPrecision = decimalDisplayPrecision;
		}

		/// <summary>Sets the invalid contract state.</summary>
		/// <remarks>ContractData state is changed to <see cref="ContractDataState.Error"/> state and getting the <see cref="CurveBase.Manager.ContractData.ErrorMessage"/> property will return the <paramref name="errorMessage"/> parameter.</remarks>
		public void ResolveError(string errorMessage)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(errorMessage, "errorMessage");

			// Tick size, scale, precision and names from an earlier resolve are kept; only the id
			// and state mark the failure.
			_contractId = DEF_CONTRACT_ID;

			_errorMessage = errorMessage;

			_state = ContractDataState.Error;
		}
		#endregion

		#region [Properties]
		/// <summary>Name of the contract.</summary>
		public string Name
		{
			get { return _name; }
		}

		/// <summary>Contract Id of a future contract.</summary>
		/// <value>Contract Id of a future contract, if state is resolved (se <see cref="CurveBase.Manager.ContractData.State">State</see>) otherwise, <see cref="DEF_CONTRACT_ID"/></value>
		public int ContractId
		{
			get { return _contractId; }
			// The setter bypasses Resolve, so State is not changed and the id may disagree with
			// it.
			set {_contractId = value;}
		}

		/// <summary>Full name of the contract.</summary>
		/// <value>Full name of the contract.</value>
		public string FullName
		{
			get { return _fullName; }
		}

		/// <summary>Expiration of the contract.</summary>
		/// <value>Expiration of the contract.</value>
		public DateTime Expiration
		{
			get { return _expiration; }
		}

		/// <summary>Commodity of the contract or empty string if later one is unknown.</summary>
		public string CommodityName
		{
			get { return _commodityName; }
		}

		/// <summary>State of the contract.</summary>
		/// <value>State of the contract.</value>
		public ContractDataState State
		{
			get { return _state; }
		}

		/// <summary>Display name will be used by the controls.</summary>
		/// <value>Name of the contract if resolved is false, otherwise, the value is value where set on resolve</value>
		public string DisplayName
		{
			// The resolved display name is shown only in the Resolved state; after Reset or an
			// error the entered symbol is shown again.
			get { return (State == ContractDataState.Resolved) ? _displayName : Name; }
		}

		/// <summary>Error message of the resolved contract.</summary>
		/// <value>Error message if error occurred during the resolve, string.Empty otherwise.</value>
		public string ErrorMessage
		{
			get { return _errorMessage; }
		}

		/// <summary>Has ContractsControl.Nodes selected state set</summary>
		/// <value>Has ContractsControl.Nodes selected state set</value>
		public bool Selected
		{
			get { return _selected; }
			set { _selected = value; }
		}

		public double TickSize
		{
			get {return _tickSize;}
		}

		public DisplayScale DisplayScale
		{
			get {return _displayScale;}
		}


		public uint DecimalDisplayPrecision
		{
			get {return _decimalDisplayPrecision;}
		}

		/// <summary> Resolved and known full contract name </summary>
		public bool CanUseDateFormat
		{
			// An expiration equal to the OLE automation zero date, 30 December 1899, is treated as
			// unknown, so date labels fall back to the contract name.
			get { return State == ContractDataState.Resolved && !string.IsNullOrEmpty(CommodityName) && Expiration != DateTime.FromOADate(0);}
		}

		#endregion

		#region Public methods

		/// <summary>Gets the custom label for expiration.</summary>
		/// <returns>Custom label for the expiration for the <paramref name="labelType"/>.</returns>
		public string GetLabel(ContractLabelType labelType)
		{
			// Every date label uses Expiration, which is meaningful only when CanUseDateFormat is
			// true.
			switch (labelType)
			{
					case ContractLabelType.LongDate:
					return ExpirationConversion.ToLongExpirationMonth(Expiration);
					case ContractLabelType.Date:
					return ExpirationConversion.ToShortExpirationMonth(Expiration);
					case ContractLabelType.ShortDate:
					return ExpirationConversion.ToExpirationMonth(Expiration);
					case ContractLabelType.Contract:
					return DisplayName;
				default:
					// An undefined enum value is rejected rather than mapped to a default label.
					throw new ArgumentOutOfRangeException("labelType");
			}
		}

		/// <summary>
		/// Resets the contract back to initial state by removing resolved values. 
		/// </summary>
		public void Reset()
		{
			// Names, error text and tick settings are left in place; only the id and state are
			// cleared, so DisplayName reverts to Name.
			_contractId = DEF_CONTRACT_ID;
			_state = ContractDataState.Undefined;
		}
		#endregion
	}

	#endregion
}
