/*
 * Writes ChartSpecification objects to bit archives and reads them back, prefixing each with a
 * one-byte format version. Serialize packs the root study and bar build spec into a new study
 * manager through the objects factory and serializes that manager. Deserialize reads the version
 * byte and dispatches to the matching reader; each reader ends by building a ChartSpecification
 * from a study manager.
 */
using AutomationLib;
using QUAREVIA.Framework.Core.Utility;
using QUAREVIA.Framework.Domain.DataContract;
using QUAREVIA.Framework.Service.AoObjectsFactory;

namespace QUAREVIA.Market.Service.StudyEngine
{
	internal sealed class ChartSpecificationSerializationFactory {

		private const int SERIALIZATION_VERSION = 1;

		private readonly IAoObjectsFactory	_aoObjectsFactory;


		public ChartSpecificationSerializationFactory( IAoObjectsFactory aoObjectsFactory ) {
			_aoObjectsFactory = aoObjectsFactory;
		}

		public void Serialize( IBitWriter archive, ChartSpecification chartSpecification ) {
			archive.WriteByte( SERIALIZATION_VERSION );
			ICQGStudyManager	quareviaStudyManager	= AOUtils.CreateQuareviaStudyManager( chartSpecification.QuareviaRootStudy,
																				 chartSpecification.QuareviaBarBuildSpec,
																				 _aoObjectsFactory );
			AOUtils.SerializeQuareviaStudyManager( archive, quareviaStudyManager );
		}

		public ChartSpecification Deserialize( IBitReader archive ) {
			byte	version	= archive.ReadByte();
			switch ( version ) {
				case 0 :
					return deserializeVersion0( archive );
				case SERIALIZATION_VERSION :
					return deserializeVersion1( archive );
			}
			// Any other version byte is reported through Verify; the null return is reached only
			// if Verify returns.
			QUAREVIAUtils.Verify( false, "Not supported serialization version {0} of type {1}.", version, typeof(ChartSpecification) );
			return null;	// to make the compiler happy.
		}

		// Private

		private ChartSpecification deserializeVersion0( IBitReader archive ) {
			// In version 0 archives the bar build spec follows the manager. It must be attached
			// with SetBarBuildSpec before the ChartSpecification constructor reads the manager's
			// BarBuildSpec.
			ICQGStudyManager	quareviaStudyManager	= AOUtils.DeserializeQuareviaStudyManager( archive, _aoObjectsFactory );
			ICQGBarBuildSpec	quareviaBarBuildSpec	= AOUtils.DeserializeQuareviaBarBuildSpec( archive, _aoObjectsFactory );
			quareviaStudyManager.SetBarBuildSpec( quareviaBarBuildSpec );
			return new ChartSpecification( quareviaStudyManager );
		}

		private ChartSpecification deserializeVersion1( IBitReader archive ) {
			return new ChartSpecification( AOUtils.DeserializeQuareviaStudyManager( archive, _aoObjectsFactory ) );
		}

	}
}
