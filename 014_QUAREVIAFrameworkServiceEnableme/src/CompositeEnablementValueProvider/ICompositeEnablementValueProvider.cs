/*
 * Contract between CompositeEnablementObserver and its value providers: the observers to watch and
 * how to combine them.
 */
using QUAREVIA.Framework.Domain.DataContract.Observers;
using System.Collections.Generic;

namespace QUAREVIA.Framework.Service.Enablements.CompositeEnablementValueProvider
{
	internal interface ICompositeEnablementValueProvider
	{
		IEnumerable<IObserver<bool>> Observers { get; }
		bool CalculateCompositeEnablement();
	}
}
