using System;
using System.Collections.Generic;

using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract.Observers;
using QUAREVIA.Framework.Interop.Components;
using QUAREVIA.Options.Domain.Data;
using QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapperContract.OptionPricingContextHolderManager;
using QUAREVIA.Options.OptionWindow.Service.OptionPricingContextHolderManager.Contract;

namespace QUAREVIA.Options.OptionWindow.OBVONIA.ApplicationWrapper.OptionPricingContextHolderManager
{
    /// <summary>
    /// The option pricing context holder manager ax control.
    /// </summary>
    public class OptionPricingContextHolderManagerAx : FeedbackAxBase<IOptionPricingContextHolderManagerAxCallback>, IOptionPricingContextHolderManagerAx, IOptionPricingContextHolderManager
    {
        /// <summary>
        /// Creates a new group.
        /// </summary>
        /// <returns>The group id.</returns>
        public Guid CreateGroup()
        {
            // Every host call checks that the callback is attached before using it, so a call made
            // before the host registers fails at the check and never reaches a null Callback.
            Log.Info("[OptionPricingContextHolderManagerAx.CreateGroup] Start.");
            VerifyCallbackSet();
            var ret = Callback.CreateGroup();
            Log.Info("[OptionPricingContextHolderManagerAx.CreateGroup] Finish.");
            return ret;
        }

        /// <summary>
        /// Removes an existing group.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        public void RemoveGroup(Guid groupId)
        {
            Log.Info("[OptionPricingContextHolderManagerAx.RemoveGroup] Start.");
            VerifyCallbackSet();
            Callback.RemoveGroup(groupId);
            Log.Info("[OptionPricingContextHolderManagerAx.RemoveGroup] Finish.");
        }

        /// <summary>
        /// Selects a group.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        public void SelectGroup(Guid groupId)
        {
            Log.Info("[OptionPricingContextHolderManagerAx.SelectGroup] Start.");
            VerifyCallbackSet();
            Callback.SelectGroup(groupId);
            Log.Info("[OptionPricingContextHolderManagerAx.SelectGroup] Finish.");
        }

        /// <summary>
        /// Creates a new option pricing context holder.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <param name="yearCode">The year code.</param>
        /// <param name="monthCode">The month code.</param>
        /// <param name="optionType">The option type.</param>
        /// <returns>The option pricing context holder id.</returns>
        public Guid CreateOptionPricingContextHolder(Guid groupId, int yearCode, string monthCode, OptionType optionType)
        {
            Log.Info("[OptionPricingContextHolderManagerAx.CreateOptionPricingContextHolder] Start.");
            VerifyCallbackSet();
            // The host works with integer option types, so the enum is converted before it crosses
            // the interop boundary.
            var convertedOptionType = convertOptionType(optionType);
            var ret = Callback.CreateOptionPricingContextHolder(groupId, yearCode, monthCode, convertedOptionType);
            Log.Info("[OptionPricingContextHolderManagerAx.CreateOptionPricingContextHolder] Finish.");
            return ret;
        }

        /// <summary>
        /// Removes an option pricing context holder.
        /// </summary>
        /// <param name="optionPricingContextHolderId">The option pricing context holder id.</param>
        public void RemoveOptionPricingContextHolder(Guid optionPricingContextHolderId)
        {
            Log.Info("[OptionPricingContextHolderManagerAx.RemoveOptionPricingContextHolder] Start.");
            VerifyCallbackSet();
            Callback.RemoveOptionPricingContextHolder(optionPricingContextHolderId);
            Log.Info("[OptionPricingContextHolderManagerAx.RemoveOptionPricingContextHolder] Finish.");
        }

        /// <summary>
        /// Sets the commodity.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <param name="commodityName">The commodity name.</param>
        public void SetCommodity(Guid groupId, string commodityName)
        {
            Log.Info("[OptionPricingContextHolderManagerAx.SetCommodity] Start.");
            VerifyCallbackSet();
            Callback.SetCommodity(groupId, commodityName);
            Log.Info("[OptionPricingContextHolderManagerAx.SetCommodity] Finish.");
        }

        /// <summary>
        /// Gets the option pricing context holder ids of the option pricing context holders.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <returns>The option pricing context holder ids.</returns>
        public IEnumerable<OptionPricingContextHolderIdData> GetOptionPricingContextHolderIds(Guid groupId)
        {
            Log.Info("[OptionPricingContextHolderManagerAx.GetOptionPricingContextHolderIds] Start.");
            VerifyCallbackSet();
            // A null collection from the host becomes an empty list, so callers can always
            // enumerate the result.
            var ret = convertOptionPricingContextHolderIds(Callback.GetOptionPricingContextHolderIdData(groupId));
            Log.Info("[OptionPricingContextHolderManagerAx.GetOptionPricingContextHolderIds] Finish.");
            return ret;
        }

        /// <summary>
        /// Gets the what if parameters.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        /// <returns>The what if parameters.</returns>
        public IEnumerable<WhatIfParameterData> GetWhatIfParameters(Guid groupId)
        {
            Log.Info("[OptionPricingContextHolderManagerAx.GetWhatIfParameters] Start.");
            VerifyCallbackSet();
            var ret = convertWhatIfParameters(Callback.GetWhatIfParameters(groupId));
            Log.Info("[OptionPricingContextHolderManagerAx.GetWhatIfParameters] Finish.");
            return ret;
        }

        /// <summary>
        /// The event fired when what if parameters data changes.
        /// </summary>
        public event EventHandler<DataEventArgs<IEnumerable<WhatIfParameterData>>> WhatIfParametersChanged;

        /// <summary>
        /// The event fired when what if parameters data resets.
        /// </summary>
        public event EventHandler<DataEventArgs<Guid>> WhatIfParametersReset;

        /// <summary>
        /// Sets the what if parameters.
        /// </summary>
        /// <param name="whatIfParameterDataAxCollection">The what if parameter data ax collection.</param>
        public void SetWhatIfParameters(IWhatIfParameterDataAx[] whatIfParameterDataAxCollection)
        {
            Log.Info("[OptionPricingContextHolderManagerAx.SetWhatIfParameters] Start.");
            // Host data is converted to domain objects before the event fires, so subscribers
            // never see interop types.
            var whatIfParameterDataCollection = convertWhatIfParameters(whatIfParameterDataAxCollection);
            // A null or empty batch raises no event and returns early, so the Finish entry is not
            // logged for it.
            if (whatIfParameterDataCollection.Count == 0)
            {
                return;
            }
            // Subscribers filter by group id themselves, because one batch can mix parameters for
            // several groups.
            EventsHelper.InvokeEventHandler(WhatIfParametersChanged, this, new DataEventArgs<IEnumerable<WhatIfParameterData>>(whatIfParameterDataCollection));
            Log.Info("[OptionPricingContextHolderManagerAx.SetWhatIfParameters] Finish.");
        }

        /// <summary>
        /// Resets the what if parameters.
        /// </summary>
        /// <param name="groupId">The group id.</param>
        public void ResetWhatIfParameters(Guid groupId)
        {
            // Only the group id is sent; each listener decides whether the reset applies to its
            // own group.
            EventsHelper.InvokeEventHandler(WhatIfParametersReset, this, new DataEventArgs<Guid>(groupId));
        }

        /// <summary>
        /// Converts the option pricing context holder ids.
        /// </summary>
        /// <param name="idAxDataCollection">The id ax data collection.</param>
        /// <returns>The option pricing context holder ids.</returns>
        private static IEnumerable<OptionPricingContextHolderIdData> convertOptionPricingContextHolderIds(ICollection<IOptionPricingContextHolderIdDataAx> idAxDataCollection)
        {
            // A null host collection is treated as empty rather than as an error.
            if (idAxDataCollection == null)
            {
                return new List<OptionPricingContextHolderIdData>();
            }
            var ret = new List<OptionPricingContextHolderIdData>(idAxDataCollection.Count);
            foreach (var idAxData in idAxDataCollection)
            {
                var idData = new OptionPricingContextHolderIdData(idAxData.Id, idAxData.YearCode, idAxData.MonthCode, convertOptionType(idAxData.OptionType));
                ret.Add(idData);
            }
            return ret;
        }

        /// <summary>
        /// Converts the what if parameters.
        /// </summary>
        /// <param name="whatIfParameterDataAxCollection">The what if parameter data ax collection.</param>
        /// <returns>The what if parameters.</returns>
        private static IList<WhatIfParameterData> convertWhatIfParameters(ICollection<IWhatIfParameterDataAx> whatIfParameterDataAxCollection)
        {
            if (whatIfParameterDataAxCollection == null)
            {
                return new List<WhatIfParameterData>();
            }
            // GroupId is copied along with each entry, because listeners use it to ignore data for
            // other groups.
            var ret = new List<WhatIfParameterData>(whatIfParameterDataAxCollection.Count);
            foreach (var whatIfParameterDataAx in whatIfParameterDataAxCollection)
            {
                var whatIfParameterData = new WhatIfParameterData(whatIfParameterDataAx.GroupId, whatIfParameterDataAx.YearCode,
                    whatIfParameterDataAx.MonthCode, convertOptionType(whatIfParameterDataAx.OptionType), whatIfParameterDataAx.FormattedUnderlyingPrice,
                    whatIfParameterDataAx.FormattedVolatility, whatIfParameterDataAx.FormattedImpliedVolatilityShift,
                    whatIfParameterDataAx.FormattedInterestRate, whatIfParameterDataAx.FormattedDaysToExpiration);
                ret.Add(whatIfParameterData);
            }
            return ret;
        }

        /// <summary>
        /// Converts the option type.
        /// </summary>
        /// <param name="optionType">The option type.</param>
        /// <returns>The option type.</returns>
        private static int convertOptionType(OptionType optionType)
        {
            // Any value other than Call maps to the put code, so a new enum member would be sent
            // as a put.
            if (optionType == OptionType.Call)
            {
                return AxCallOptionType;
            }
            return AxPutOptionType;
        }

        /// <summary>
        /// Converts the option type.
        /// </summary>
        /// <param name="optionType">The option type.</param>
        /// <returns>The option type.</returns>
        private static OptionType convertOptionType(int optionType)
        {
            // Any integer other than the call code, including unknown values, is read back as Put.
            if (optionType == AxCallOptionType)
            {
                return OptionType.Call;
            }
            return OptionType.Put;
        }

        /// <summary>
        /// These codes must match the host's integer encoding: call is 1 and put is 0.
        /// </summary>
        private const int AxCallOptionType = 1;
        private const int AxPutOptionType = 0;
    }
}
