/*
 * Maps a curve type and a contract id to the scale descriptor a chart axis should use, and raises
 * CurveTypeChanged when either value changes after construction. Callers change state through the
 * CurveType setter or SetPriceScale, and both go through onCurveTypeChange. Subscribers can then
 * call GetScaleDescriptor to read the descriptor for the current state.
 */
using System;
using QUAREVIA.Framework.UI.Charting.DataRepresentations;
using QUAREVIA.Framework.UI.Charting.Services;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Market.UI.Widget.CurveBase.DataRepresentations;
using QUAREVIA.Market.UI.Widget.CurveBase.Manager;

namespace QUAREVIA.Market.UI.Widget.CurveBase.Scales
{
	public class CurveTypeService : ICurveTypeService
	{

		public CurveTypeService(CurveType curveType, int contractId, ICustomServiceProvider hostServices)
		{
			_curveType = curveType;
            _hostServices = hostServices;
			// Passes false, so the constructor stores the starting contract without raising
			// CurveTypeChanged.
			setPriceScale(false, contractId);
		}
        
        /// <summary>
        /// With contract id 0, GetScaleDescriptor() returns the empty descriptor until
        /// SetPriceScale stores a nonzero id.
        /// </summary>
        public CurveTypeService(CurveType curveType, ICustomServiceProvider hostServices) : this(curveType, 0, hostServices)
		{
		}

		#region Implementation of ICurveTypeService
		public event EventHandler CurveTypeChanged;

		public CurveType CurveType
		{
			get { return _curveType; }
			set
			{
				// Assigning the current type again raises no event.
				if (_curveType != value)
				{
					_curveType = value;
					onCurveTypeChange();
				}
			}
		}

		/// <summary>
		/// Raises CurveTypeChanged only when the id differs from the stored one: with 5 stored,
		/// SetPriceScale(5) does nothing and SetPriceScale(7) raises the event.
		/// </summary>
		public void SetPriceScale(int contractId)
		{
			setPriceScale(true, contractId);
		}

        public ScaleDescriptor GetScaleDescriptor()
		{
			// Zero means no contract, so the empty descriptor is returned whatever the curve type.
			if (_contractId != 0)
			{
				return GetScaleDescriptor(_contractId);
			}

			return _emptyScaleDescriptor;
		}

        public ScaleDescriptor GetScaleDescriptor(int contractId)
        {
            ScaleDescriptor returnDescriptor; 

			// Yield and NCPercent share static descriptors, Forward and NC get a new price
			// descriptor for the given contract on each call, and any other type falls back to the
			// empty descriptor.
			switch (_curveType)
			{
				case CurveType.Yield:
					returnDescriptor = _yieldScaleDesriptor;
                    break;

                case CurveType.NCPercent:
                    returnDescriptor = _ncPercentScaleDesriptor;
                    break;

				case CurveType.Forward:
				case CurveType.NC:
                    returnDescriptor = new PriceScaleDescriptor(string.Empty, contractId, _hostServices);
                    break;

				default:
					returnDescriptor = _emptyScaleDescriptor;
					break;
			}

            return returnDescriptor;
		}
		#endregion


		#region Private methods
		private void setPriceScale(bool fireEvent, int contractId)
		{
			bool isChanged = false;
			if (_contractId != contractId)
			{
				_contractId = contractId;
				isChanged = true;
			}

			if (isChanged && fireEvent)
			{
				onCurveTypeChange();
			}
		}

		private void onCurveTypeChange()
		{
			EventsHelper.SafeInvoke(CurveTypeChanged, this, EventArgs.Empty);
		}
		#endregion



		private CurveType _curveType;
		private int _contractId;

		/// <summary>
		/// Static fields, so every instance returns these same descriptor objects.
		/// </summary>
		static private readonly EmptyScaleDescriptor _emptyScaleDescriptor = new EmptyScaleDescriptor();
		static private readonly PercentScaleDescriptor _yieldScaleDesriptor = new PercentScaleDescriptor(3);
        static private readonly PercentScaleDescriptor _ncPercentScaleDesriptor = new PercentScaleDescriptor(4);
        
        private readonly ICustomServiceProvider _hostServices;
	}
}
