using System.Data;
using System.Xml;
using QUAREVIA.Metadata.Service.ProvisioningContract.Exceptions;

namespace QUAREVIA.Metadata.System.Provisioning.DB.StoredProcedures
{
	/// <summary>
	/// Helpers that turn ConfigurationXML result rows into one combined document.
	/// </summary>
	internal class ReaderHelpers
	{
		private const string _fieldName = "ConfigurationXML";

		/// <summary>
		/// Read the xml data from result of any stored procedure into a single XmlDocument instance.
		/// </summary>
		/// <param name="reader">The stored procedure IDataReader instance.</param>
		/// <returns>Xml Document with the read info, or null, if no data to read.</returns>
		public static XmlDocument Read(IDataReader reader)
		{
			if (reader == null)
			{
				return null;
			}

			XmlDocument document = new XmlDocument();
			XmlElement root = document.CreateElement("components");
			document.AppendChild(root);
			// Each non-empty row becomes one child of the components root, in row order.
			while (reader.Read())
			{
				string xmlStr = GetField(reader, _fieldName);
				// NULL and empty fields are both skipped, because GetField maps NULL to "".
				if (xmlStr.Length > 0)
				{
					try
					{
						XmlDocument doc = new XmlDocument();
						doc.LoadXml(xmlStr);
						XmlElement element = (XmlElement)document.ImportNode(doc.DocumentElement, true);
						document.DocumentElement.AppendChild(element);
					}
					catch (XmlException ex)
					{
						// The whole invalid XML text goes into the message, so large values make
						// long messages.
						throw new ConfigurationXMLException(string.Format("Invalid XML in Configuration: {0}", xmlStr), ex);
					}
				}
			}

			// Returns null, not an empty root, when no row held XML.
			if (document.DocumentElement.ChildNodes.Count == 0)
			{
				return null;
			}
			else
			{
				return document;
			}
		}

		public static string GetField(IDataReader reader, string fieldName)
		{
			// Throws if the result set has no column with this name.
			int fieldIndex = reader.GetOrdinal(fieldName);
			if (reader.IsDBNull(fieldIndex))
			{
				return "";
			}
			else
			{
				return reader.GetString(fieldIndex);
			}
		}
	}
}
