/*
 * Describes a named, numbered request that produces key/value pairs from a DataRequestData. The
 * work is done either by a delegate passed to the public constructor or, for subclasses that use
 * the protected constructor, by an override of DefaultDataRequestHandler. Execute forwards to
 * whichever delegate was stored.
 */
using System;
using System.Collections.Generic;

using QUAREVIA.CustomerExperience.Common.Metadata;
using QUAREVIA.Framework.Core.Utility;

namespace QUAREVIA.CustomerExperience.Common
{
	[Serializable]
	public class DataRequest
	{
		#region Delegates
		public delegate IEnumerable<KeyValuePair<string, object>> DataRequestHandler(DataRequestData requestData);
		#endregion

		#region Private Members
		private readonly int _id;
		private readonly string _name;
		private readonly Type _configurationType;
		private readonly DataRequestHandler _handler; 
		#endregion

		#region Constructors
		/// <summary>
		/// Chains to the protected constructor first, which assigns the default handler, and then
		/// replaces it with the supplied non-null delegate.
		/// </summary>
		public DataRequest(int id, string name, Type configurationType, DataRequestHandler handler)
			: this(id, name, configurationType)
		{
			this._handler = QUAREVIAUtils.EnsureArgumentNotNull(handler, "handler");
		}

		protected DataRequest(int id, string name, Type configurationType)
		{
			this._id = id;
			this._name = QUAREVIAUtils.EnsureArgumentNotNullOrEmpty(name, "name");
			this._configurationType = QUAREVIAUtils.EnsureArgumentNotNull(configurationType, "configurationType");

			// GetConstructor(Type.EmptyTypes) finds only a public parameterless constructor. _id
			// and _name are assigned above, so the failure message, formatted with this, shows
			// them through ToString.
			QUAREVIAUtils.Verify(
				configurationType.GetConstructor(Type.EmptyTypes) != null,
				"Default constructor not found in configuration type of data request {0}.", this);

			// Binding the virtual method here means the delegate dispatches to a subclass
			// override. Without an override, Execute throws InvalidOperationException.
			this._handler = this.DefaultDataRequestHandler;
		} 
		#endregion

		#region Properties
		public int ID
		{ 
			get { return _id; } 
		}
		
		public string Name
		{
			get { return _name; }
		}

		public Type ConfigurationType
		{
			get { return _configurationType; }
		} 
		#endregion
		
		#region Methods
		public IEnumerable<KeyValuePair<string, object>> Execute(DataRequestData requestData)
		{
			QUAREVIAUtils.VerifyArgumentNotNull(requestData, "requestData");

			return _handler(requestData);
		}
		#endregion

		#region Event Handlers
		protected virtual IEnumerable<KeyValuePair<string, object>> DefaultDataRequestHandler(DataRequestData requestData)
		{
			throw new InvalidOperationException("Inheritor must override this method.");
		}
		#endregion

		#region Object Overrides
		public override string ToString()
		{
			return string.Format("ID={0}, Name='{1}'", this.ID, this.Name);
		} 
		#endregion
	}
}
