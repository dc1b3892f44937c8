/*
 * Carries the kind of connection change that SoapLoginModule raises through
 * ConnectionDynamicEvent. The value is set once in the constructor and is only read afterwards.
 */
using System;

namespace QUAREVIA.IM.Service.Login
{
	[Serializable()]
	public class ConnectionDynamicEventArgs : EventArgs
	{
		private TypeOfConnectionDynamic _typeOfConnectionDynamic;

		public TypeOfConnectionDynamic TypeOfConnectionDynamic
		{
			get { return this._typeOfConnectionDynamic; }
		}
		
		public ConnectionDynamicEventArgs(TypeOfConnectionDynamic typeOfConnectionDynamic)
		{
			this._typeOfConnectionDynamic = typeOfConnectionDynamic;	
		}
	}
}
