/*
 * Copies a collection, in enumeration order, into a new read-only list of a base type; each item
 * is added as is because TInput converts to TOutput.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace QUAREVIA.Market.Service.StudyEngine
{
	internal static class CollectionConverter {

		public static ReadOnlyCollection< TOutput > ConvertAll< TOutput, TInput >( ICollection< TInput > collection ) where TInput : TOutput {
			var	convertedItems	= new List< TOutput >( collection.Count );
			foreach ( TInput item in collection ) {
				convertedItems.Add( item );
			}
			return new ReadOnlyCollection< TOutput >( convertedItems );
		}

	}
}
