using System.Xml;

namespace QUAREVIA.Framework.UI.Charting.Config
{
	/// <summary>
	/// Interface used to store splitter properties within xml configuration file.
	/// </summary>
	public interface IChartSerializable
	{
		/// <summary>
		/// Writes or reads this object's settings in the XML chart configuration.
		/// </summary>
		void Serialize(XmlWriter configuration);
		void Deserialize(XmlReader configuration);
	}
}
