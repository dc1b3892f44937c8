/*
 * Holds an object reference, keeping it reachable, until Dispose clears it.
 */
using System;

namespace QUAREVIA.Market.Service.StudyEngine
{
	internal sealed class ScopedReference : IDisposable
	{
		private object _obj;

		public ScopedReference(object obj)
		{
			_obj = obj;
		}

		public void Dispose()
		{
			_obj = null;
		}
	}
}
